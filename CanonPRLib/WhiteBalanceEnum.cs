namespace CanonPRLib
{
    /// <summary>
    /// Тип баланса белого, используемого при съемке.
    /// В качестве порогового значения баланса белого по умолчанию выбрано значение "Custom 1"(Особый 1).
    /// </summary>
    public enum WhiteBalanceEnum {
        /// <remarks>Пользовательские установки 2</remarks>
        CUSTOM_2 = 0x10,
        /// <remarks>Пользовательские установки 1</remarks>
        CUSTOM_1 = 0x0F,
        FLUORESCENT_H = 0x0E,   // Недокументирован. Используем 14.   
        PCSET3 = 0x0C,
        PCSET2 = 0x0B,
        /// <summary>
        /// PCSET1 to PCSET3 take values 10 to 12, and value 13 is skipped between them and
        /// FLUORESCENT_H.
        /// </summary>
        PCSET1 = 0x0A,
        KELVIN = 0x09,          // Color temperature
        SHADE = 0x08,
        FLASH = 0x05,
        /// <remarks>Флуоресцентная лампа</remarks>
        FLUORESCENT = 0x04,
        /// <remarks>Лампа накаливания</remarks>
        TUNGSTEN = 0x03,
        /// <remarks>Облачно</remarks>
        CLOUDY = 0x02,
        /// <remarks>Дневной свет</remarks>
        DAY_LIGHT = 0x01,
        /// <summary>
        /// Members are not listed in value order: BW = 7 and CUSTOM = 6 come after DAY_LIGHT, so
        /// the declaration order cannot be used as a value ordering.
        /// </summary>
        BW = 0x07,
        /// <remarks>Пользовательские установки 3</remarks>
        CUSTOM = 0x06,
        /// <remarks>TTL-автоматический режим</remarks>
        AUTO = 0x00,
    }
}
