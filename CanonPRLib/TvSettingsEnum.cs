/*
 * Maps shutter-speed codes to display labels, one member per selectable time, from 1/4000 down to
 * 30 seconds, plus Bulb. Members are listed fastest first, and their codes fall strictly as
 * exposure lengthens, so comparing two codes orders them by speed. Each label is given through the
 * UserName attribute.
 */
namespace CanonPRLib
{
    /// <summary>
    /// Codes are not contiguous, so a raw value can fall between members, for example 0x97. The
    /// value 0, which is default(TvSettingsEnum), matches no member either.
    /// </summary>
    internal enum TvSettingsEnum
    {
        /// <summary>
        /// Highest code; fraction-style labels continue down to 1/4, at 0x48.
        /// </summary>
        [UserName("1/4000")]
        tv_1_4000 = 0x98,
        [UserName("1/3200")]
        tv_1_3200 = 0x95,
        [UserName("1/3000")]
        tv_1_3000 = 0x94,
        [UserName("1/2500")]
        tv_1_2500 = 0x93,
        [UserName("1/2000")]
        tv_1_2000 = 0x90,
        [UserName("1/1600")]
        tv_1_1600 = 0x8D,
        [UserName("1/1500")]
        tv_1_1500 = 0x8C,
        [UserName("1/1250")]
        tv_1_1250 = 0x8B,
        [UserName("1/1000")]
        tv_1_1000 = 0x88,
        [UserName("1/800")]
        tv_1_800 = 0x85,
        [UserName("1/750")]
        tv_1_750 = 0x84,
        [UserName("1/640")]
        tv_1_640 = 0x83,
        [UserName("1/500")]
        tv_1_500 = 0x80,
        [UserName("1/400")]
        tv_1_400 = 0x7D,
        [UserName("1/350")]
        tv_1_350 = 0x7C,
        [UserName("1/320")]
        tv_1_320 = 0x7B,
        [UserName("1/250")]
        tv_1_250 = 0x78,
        [UserName("1/200")]
        tv_1_200 = 0x75,
        [UserName("1/180")]
        tv_1_180 = 0x74,
        [UserName("1/160")]
        tv_1_160 = 0x73,
        [UserName("1/125")]
        tv_1_125 = 0x70,
        [UserName("1/100")]
        tv_1_100 = 0x6D,
        [UserName("1/90")]
        tv_1_90 = 0x6C,
        [UserName("1/80")]
        tv_1_80 = 0x6B,
        [UserName("1/60")]
        tv_1_60 = 0x68,
        [UserName("1/50")]
        tv_1_50 = 0x65,
        [UserName("1/45")]
        tv_1_45 = 0x64,
        [UserName("1/40")]
        tv_1_40 = 0x63,
        [UserName("1/30")]
        tv_1_30 = 0x60,
        [UserName("1/25")]
        tv_1_25 = 0x5D,
        [UserName("1/20")]
        tv_1_20 = 0x5C,
        /// <summary>
        /// Two codes, 0x5C and 0x5B, both show 1/20, so the second label gets a (1/3) suffix to
        /// stay distinct. The same is done at 1/10, 1/6, 0"3, 6", 10" and 20".
        /// </summary>
        [UserName("1/20 (1/3)")]
        tv_1_20_3 = 0x5B,
        [UserName("1/15")]
        tv_1_15 = 0x58,
        [UserName("1/13")]
        tv_1_13 = 0x55,
        [UserName("1/10")]
        tv_1_10 = 0x54,
        [UserName("1/10 (1/3)")]
        tv_1_10_3 = 0x53,
        [UserName("1/8")]
        tv_1_8 = 0x50,
        [UserName("1/6 (1/3)")]
        tv_1_6_3 = 0x4D,
        [UserName("1/6")]
        tv_1_6 = 0x4C,
        [UserName("1/5")]
        tv_1_5 = 0x4B,
        [UserName("1/4")]
        tv_1_4 = 0x48,
        /// <summary>
        /// From here labels use the quote-mark notation, where 0"3 reads as 0.3 seconds and 1"3 as
        /// 1.3 seconds.
        /// </summary>
        [UserName("0\"3 (1/3)")]
        tv_0_3_3 = 0x45,
        [UserName("0\"3")]
        tv_0_3 = 0x44,
        [UserName("0\"4")]
        tv_0_4 = 0x43,
        [UserName("0\"5")]
        tv_0_5 = 0x40,
        [UserName("0\"6")]
        tv_0_6 = 0x3D,
        [UserName("0\"7")]
        tv_0_7 = 0x3C,
        [UserName("0\"8")]
        tv_0_8 = 0x3B,
        /// <summary>
        /// Names in this range drop the decimal point, so tv_10 is labelled 1" and tv_13 is
        /// labelled 1"3.
        /// </summary>
        [UserName("1\"")]
        tv_10 = 0x38,
        [UserName("1\"3")]
        tv_13 = 0x35,
        [UserName("1\"5")]
        tv_15 = 0x34,
        [UserName("1\"6")]
        tv_16 = 0x33,
        [UserName("2\"")]
        tv_20 = 0x30,
        [UserName("2\"5")]
        tv_25 = 0x2D,
        [UserName("3\"")]
        tv_30 = 0x2C,
        [UserName("3\"2")]
        tv_32 = 0x2B,
        [UserName("4\"")]
        tv_40 = 0x28,
        [UserName("5\"")]
        tv_50 = 0x25,
        [UserName("6\"")]
        tv_60 = 0x24,
        [UserName("6\" (1/3)")]
        tv_60_3 = 0x23,
        [UserName("8\"")]
        tv_80 = 0x20,
        [UserName("10\" 1/3)")]
        tv_100_3 = 0x1D,
        [UserName("10\"")]
        tv_100 = 0x1C,
        [UserName("13\"")]
        tv_130 = 0x1B,
        [UserName("15\"")]
        tv_150 = 0x18,
        [UserName("20\" (1/3)")]
        tv_200_3 = 0x15,
        [UserName("20\"")]
        tv_200 = 0x14,
        [UserName("25\"")]
        tv_250 = 0x13,
        /// <summary>
        /// Longest timed exposure, labelled 30 seconds.
        /// </summary>
        [UserName("30\"")]
        tv_300 = 0x10,
        /// <summary>
        /// Bulb is the only value below 0x10 and has no fixed exposure time.
        /// </summary>
        [UserName("Bulb")]
        tv_Bulb = 4,
    };
}
