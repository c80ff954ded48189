/*
 * Carries one AlarmModeBitmap naming which alarms to enable or disable for boolean state
 * configuration, set through the constructor.
 */
using RenriLia.Matter.Models.Bitmaps.BooleanStateConfiguration;

namespace RenriLia.Matter.Models.Commands.BooleanStateConfiguration.Request
{
    public class EnableDisableAlarmCommand
    {
        public EnableDisableAlarmCommand(
            AlarmModeBitmap alarmsToEnableDisable)
        {
            AlarmsToEnableDisable = alarmsToEnableDisable;
        }

        public AlarmModeBitmap AlarmsToEnableDisable { get; set; }
    }
}
