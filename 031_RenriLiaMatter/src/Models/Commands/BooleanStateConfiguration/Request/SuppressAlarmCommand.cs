/*
 * Holds an AlarmModeBitmap selecting the alarms to suppress; it shares that bitmap type with the
 * enable/disable alarm request.
 */
using RenriLia.Matter.Models.Bitmaps.BooleanStateConfiguration;

namespace RenriLia.Matter.Models.Commands.BooleanStateConfiguration.Request
{
    public class SuppressAlarmCommand
    {
        public SuppressAlarmCommand(
            AlarmModeBitmap alarmsToSuppress)
        {
            AlarmsToSuppress = alarmsToSuppress;
        }

        public AlarmModeBitmap AlarmsToSuppress { get; set; }
    }
}
