/*
 * Maps white-balance codes to display labels through UserName, covering auto, light-source
 * presets, three custom settings and an error value.
 */
namespace CanonPRLib
{
    /// <summary>
    /// Codes 0 to 4 match WhiteBalanceEnum's AUTO through FLUORESCENT, but the rest differ:
    /// CustomWB1 is 9 here and CUSTOM_1 is 0x0F there. A cast between the two enums therefore keeps
    /// its meaning only for 0 to 4, and 5 is not defined here.
    /// </summary>
    internal enum WBSettingsEnum
    {
        [UserName("Ошибка")]
        Invalid = 0xE,
        /// <summary>
        /// FluorescentH and MissingNumber are the only members without a UserName label.
        /// </summary>
        FluorescentH = 0xD,
        MissingNumber = 0xC,
        [UserName("Пользовательские установки 3")]
        CustomWB3 = 0xB,
        [UserName("Пользовательские установки 2")]
        CustomWB2 = 0xA,
        [UserName("Пользовательские установки 1")]
        CustomWB1 = 9,
        [UserName("Color Temperature")]
        ColorTemperature = 8,
        [UserName("Флуоресцентная лампа H")]
        Fluorescent_H = 7,
        [UserName("Предустановка")]
        Preset = 6,
        [UserName("Флуоресцентная лампа")]
        Fluorescent = 4,
        [UserName("Лампа накаливания")]
        Tungsten = 3,
        [UserName("Облачно")]
        Cloudy = 2,
        [UserName("Дневной свет")]
        Daylight = 1,
        [UserName("TTL-автоматический режим")]
        Auto = 0
    }
}
