/*
 * Generic alarm reset request holding the alarms to reset as a TAlarmBitmap value.
 */
namespace RenriLia.Matter.Models.Commands.Alarm
{
    public class ResetCommand<TAlarmBitmap>
    {
        public ResetCommand(TAlarmBitmap alarms)
        {
            Alarms = alarms;
        }

        public TAlarmBitmap Alarms { get; set; }
    }
}
