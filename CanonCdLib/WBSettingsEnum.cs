/*
 * Enumerates white-balance modes with fixed integer codes, each tagged through UserName with a
 * Russian display label; members are not declared in numeric order.
 */
using CanonPRLib;

namespace CanonCdLib
{
    public enum WBSettingsEnum
    {
        [UserName("Вспышка")]
        Flash = 5,

        [UserName("Флуоресцентная лампа")]
        Fluorescent = 4,

        [UserName("Лампа накаливания")]
        Tungsten = 3,

        [UserName("Облачно")]
        Cloudy = 2,

        [UserName("Дневной свет")]
        Daylight = 1,

        [UserName("TTL-автоматический режим")]
        Auto = 0,

        /// <summary>
        /// Codes 7 and 13 have no member, and Custom, Custom1 and Custom2 carry labels numbered 1,
        /// 2 and 3.
        /// </summary>
        [UserName("Ручной 3")]
        Custom2 = 16,

        [UserName("Ручной 2")]
        Custom1 = 15,

        [UserName("Флуоресцентная лампа H")]
        FluorescentH = 14,

        [UserName("Программные установки 3")]
        PCSET3 = 12,

        [UserName("Программные установки 2")]
        PCSET2 = 11,

        [UserName("Программные установки 1")]
        PCSET1 = 10,

        [UserName("Кельвин")]
        KELVIN = 9,

        [UserName("Тень")]
        SHADE = 8,

        [UserName("Ручной 1")]
        Custom = 6,
    }
}
