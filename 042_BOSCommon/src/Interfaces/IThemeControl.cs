namespace BOSCommon.Interfaces
{
    /// <summary>
    /// The settings of one control of a visualization theme (TelvaZo's ControlBase and its
    /// controls); a control template holds one. Its members come with the theme's part.
    /// </summary>
    public interface IThemeControl
    {
    }
}
