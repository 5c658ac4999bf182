using CanonPRLib;

namespace CanonCdLib
{
    /// <summary>
    /// White-balance codes with display names. The codes are not contiguous: 7 and 13 have no
    /// member, so a camera value of 7 or 13 matches no name.
    /// </summary>
    public enum WBSettingsEnum
    {
        [UserName("Вспышка")]
        Flash = 5, // 0x00000005,

        [UserName("Флуоресцентная лампа")]
        Fluorescent = 4, // 0x00000004,

        [UserName("Лампа накаливания")]
        Tungsten = 3, // 0x00000003,

        [UserName("Облачно")]
        Cloudy = 2, // 0x00000002,

        [UserName("Дневной свет")]
        Daylight = 1, // 0x00000001,

        [UserName("TTL-автоматический режим")]
        Auto = 0, // 0x00000000,

        /// <summary>
        /// Custom2 is shown as "Ручной 3" and Custom1 as "Ручной 2", because the plain Custom
        /// member carries "Ручной 1".
        /// </summary>
        [UserName("Ручной 3")]
        Custom2 = 16, // 0x00000010,

        [UserName("Ручной 2")]
        Custom1 = 15, // 0x0000000F,

        [UserName("Флуоресцентная лампа H")]
        FluorescentH = 14, // 0x0000000E,        

        [UserName("Программные установки 3")]
        PCSET3 = 12, // 0x0000000C,

        [UserName("Программные установки 2")]
        PCSET2 = 11, // 0x0000000B,

        [UserName("Программные установки 1")]
        PCSET1 = 10, // 0x0000000A,

        [UserName("Кельвин")]
        KELVIN = 9, // 0x00000009,

        [UserName("Тень")]
        SHADE = 8, // 0x00000008,

        [UserName("Ручной 1")]
        Custom = 6, // 0x00000006,
    }
}
