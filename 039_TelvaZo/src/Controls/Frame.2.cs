using BOSCommon.Interfaces;
using System.Text.Json.Serialization;

namespace TelvaZo.Controls
{
    public enum FrameOrientation
    {
        Vertical,
        Horizontal,
    }

    public enum FrameMenuControl
    {
        None,
        First,
        Last,
    }
    /// <summary>
    /// Automatic and Manual follow the same pattern as ButtonBaseStyle.
    /// </summary>
    public enum FrameStyle
    {
        Automatic,
        Main,
        Internal,
        Menu,
        Manual
    }
    /// <summary>
    /// Builds a Frame to be shown on the given panel.
    /// </summary>
    public interface IDeviceFormBuilder
    {
        Frame GetForm(IThemePanel panel);
    }
}
