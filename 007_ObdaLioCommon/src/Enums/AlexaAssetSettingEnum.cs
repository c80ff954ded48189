using System.ComponentModel;

namespace ObdaLio.Common.Enums
{
    /// <summary>Alexa catalogue name of a Range controller instance; None uses the friendly name text. The description is the asset id.</summary>
    public enum AlexaAssetSettingEnum
    {
        [Description("None")]
        None,
        [Description("Alexa.Setting.Opening")]
        Opening,
        [Description("Alexa.Setting.Temperature")]
        Temperature,
        [Description("Alexa.Setting.FanSpeed")]
        FanSpeed,
        [Description("Alexa.Setting.Mode")]
        Mode,
        [Description("Alexa.Setting.Preset")]
        Preset,
        [Description("Alexa.Setting.Direction")]
        Direction,
        [Description("Alexa.Setting.Heat")]
        Heat,
        [Description("Alexa.Setting.Night")]
        Night,
        [Description("Alexa.Setting.Quiet")]
        Quiet
    }
}
