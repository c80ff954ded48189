using System.ComponentModel;

namespace ObdaLio.Common.Enums
{
    /// <summary>Alexa semantic actions; the description is the action id.</summary>
    public enum AlexaSemanticsActionEnum
    {
        [Description("Alexa.Actions.Open")]
        Open,
        [Description("Alexa.Actions.Close")]
        Close,
        [Description("Alexa.Actions.Raise")]
        Raise,
        [Description("Alexa.Actions.Lower")]
        Lower
    }
}
