/*
 * Fills the caption table of RussianEnumConverter with a Russian caption for each of the seven
 * FlashMode values, so those values show and parse as these strings rather than their names.
 */
namespace CanonPRLib
{
    public class FlashModeConverter : RussianEnumConverter
    {
        public FlashModeConverter() : base(typeof(FlashMode)) 
        {
            standartValues[FlashMode.Off] = "Выключена";
            standartValues[FlashMode.Auto] = "Автоматически";
            standartValues[FlashMode.On] = "Включена";
            standartValues[FlashMode.Red_eye] = "Защита от 'красных глаз'";
            standartValues[FlashMode.Slow_sync] = "Медленная синхронизация";
            standartValues[FlashMode.Auto_plus_red_eye] = "Автоматически с защитой от 'красных глаз'";
            standartValues[FlashMode.On_plus_red_eye] = "Включена с защитой от 'красных глаз'";
        }
    }
}
