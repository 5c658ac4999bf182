namespace CanonPRLib
{
    /// <summary>
    /// Members are listed from the highest value down to Off = 0, so a value of 0 means the flash
    /// is disabled; each UserName attribute supplies the Russian label shown to the user.
    /// </summary>
    internal enum StrobeSettingsEnum
    {
        /// <summary> Вкл + ПКЭКГ </summary>
        [UserName("Включена + Подавление эффекта красных глаз")]
        OnAndRedEyeSuppression = 6,
        /// <summary> Авто + ПКЭКГ </summary>
        [UserName("Авто + Подавление эффекта красных глаз")]
        AutoAndRedEyeSuppression = 5,
        [UserName("Низкоскоростная синхронизация")]
        LowSpeedSynchronization = 4,
        [UserName("Подавление эффекта красных глаз")]
        RedEyeSuppression = 3,
        /// <summary> Вспышка включена/вкл </summary>
        [UserName("Включена")]
        On = 2,
        /// <summary> Вспышка автоматически включается, если условия съемки требуют дополнительного света </summary>
        [UserName("Авто")]
        Auto = 1,
        /// <summary> Вспышка не требуется </summary>
        [UserName("Отключена")]
        Off = 0,
    } 
}
