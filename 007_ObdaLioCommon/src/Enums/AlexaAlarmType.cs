using System.ComponentModel;

namespace ObdaLio.Common.Enums
{
    /// <summary>Alarm a security panel reports; the description is the Alexa property name.</summary>
    public enum AlexaAlarmType
    {
        [Description("burglaryAlarm")]
        Burglary,
        [Description("fireAlarm")]
        Fire,
        [Description("carbonMonoxideAlarm")]
        CarbonMonoxide,
        [Description("waterAlarm")]
        Water
    }
}
