/*
 * Generic request carrying one alarm bitmap of caller-chosen type TAlarmBitmap as Mask.
 */
namespace RenriLia.Matter.Models.Commands.Alarm
{
    public class ModifyEnabledAlarms<TAlarmBitmap>
    {
        public ModifyEnabledAlarms(TAlarmBitmap mask)
        {
            Mask = mask;
        }

        public TAlarmBitmap Mask { get; set; }
    }
}
