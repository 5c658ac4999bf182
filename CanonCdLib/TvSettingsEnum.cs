/*
 * Defines the shutter-speed choices as an enum with fixed integer codes, each member tagged
 * through the UserName attribute from CanonPRLib with its display text. Members run from the
 * fastest speed down to 30 seconds and Bulb, and codes fall as exposure time grows, so sorting by
 * value also sorts by speed. C# enums accept any integer by cast, so a code missing here still
 * converts but matches no member and has no label.
 */
using CanonPRLib;

namespace CanonCdLib
{
    public enum TvSettingsEnum
    {
        /// <summary>
        /// Consecutive codes differ by 2 or 3, as in 168, 165, 163 for 1/16000, 1/12000, 1/10000,
        /// so a code between two listed values has no member.
        /// </summary>
        [UserName("1/16000")]
        tv_16000 = 168,

        [UserName("1/12000")]
        tv_12000 = 165,

        [UserName("1/10000")]
        tv_10000 = 163,

        [UserName("1/8000")]
        tv_8000 = 160,

        [UserName("1/6400")]
        tv_6400 = 157,

        [UserName("1/5000")]
        tv_5000 = 155,

        [UserName("1/4000")]
        tv_4000 = 152,

        [UserName("1/3200")]
        tv_3200 = 149,

        [UserName("1/2500")]
        tv_2500 = 147,

        [UserName("1/2000")]
        tv_2000 = 144,

        [UserName("1/1600")]
        tv_1600 = 141,

        [UserName("1/1250")]
        tv_1250 = 139,

        [UserName("1/1000")]
        tv_1000 = 136,

        [UserName("1/800")]
        tv_800 = 133,

        [UserName("1/640")]
        tv_640 = 131,

        [UserName("1/500")]
        tv_500 = 128,

        [UserName("1/400")]
        tv_400 = 125,

        [UserName("1/320")]
        tv_320 = 123,

        [UserName("1/250")]
        tv_250 = 120,

        [UserName("1/200")]
        tv_200 = 117,

        [UserName("1/160")]
        tv_160 = 115,

        [UserName("1/125")]
        tv_125 = 112,

        [UserName("1/100")]
        tv_100 = 109,

        [UserName("1/80")]
        tv_80 = 107,

        [UserName("1/60")]
        tv_60 = 104,

        [UserName("1/50")]
        tv_50 = 101,

        [UserName("1/40")]
        tv_40 = 99,

        [UserName("1/30")]
        tv_30 = 96,

        [UserName("1/25")]
        tv_25 = 93,

        [UserName("1/20")]
        tv_20 = 91,

        [UserName("1/15")]
        tv_15 = 88,

        [UserName("1/13")]
        tv_13 = 85,

        [UserName("1/10")]
        tv_10 = 83,

        [UserName("1/8")]
        tv_8 = 80,

        [UserName("1/6")]
        tv_6 = 77,

        [UserName("1/5")]
        tv_5 = 75,

        [UserName("1/4")]
        tv_4 = 72,

        /// <summary>
        /// From here labels give seconds with a quote mark between the whole and decimal parts, so
        /// 0"3 labels tv_0_sec_3 and 1" labels tv_1_sec.
        /// </summary>
        [UserName("0\"3")]
        tv_0_sec_3 = 69,

        [UserName("0\"4")]
        tv_0_sec_4 = 67,

        [UserName("0\"5")]
        tv_0_sec_5 = 64,

        [UserName("0\"6")]
        tv_0_sec_6 = 61,

        [UserName("0\"8")]
        tv_0_sec_8 = 59,

        [UserName("1\"")]
        tv_1_sec = 56,

        [UserName("1\"3")]
        tv_1_sec_3 = 53,

        [UserName("1\"6")]
        tv_1_sec_6 = 51,

        [UserName("2\"")]
        tv_2_sec = 48,

        [UserName("2\"5")]
        tv_2_sec_5 = 45,

        [UserName("3\"2")]
        tv_3_sec_2 = 43,

        [UserName("4\"")]
        tv_4_sec = 40,

        [UserName("5\"")]
        tv_5_sec = 37,

        [UserName("6\"")]
        tv_6_sec = 35,

        [UserName("8\"")]
        tv_8_sec = 32,

        [UserName("10\"")]
        tv_10_sec = 29,

        [UserName("13\"")]
        tv_13_sec = 27,

        [UserName("15\"")]
        tv_15_sec = 24,

        [UserName("20\"")]
        tv_20_sec = 21,

        [UserName("25\"")]
        tv_25_sec = 19,

        [UserName("30\"")]
        tv_30_sec = 16,

        /// <summary>
        /// Bulb's code 4 sits 12 below the 30-second code 16, and tv_na takes 65535, so sorting by
        /// value places tv_na after every real speed.
        /// </summary>
        [UserName("Bulb")]
        tv_Bulb = 4,

        /// <summary>
        /// Shown when the camera reports no usable shutter speed.
        /// </summary>
        [UserName("Неизвестно")] 
        tv_na = ushort.MaxValue
    }
}
