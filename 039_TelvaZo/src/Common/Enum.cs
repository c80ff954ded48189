/*
 * Option sets for buttons: long-press action, background image sizing, style and orientation.
 * ButtonBaseStyle selects the status style in the status button's AutoConfigure.
 */
namespace TelvaZo.Common
{
    public enum LongPressAction
    {
        None,
        CustomForm,
        ValueForm,
        RunFunction,
        PanelLink,
        FormOnly,
    }

    public enum BackgroundImageSizeType
    {
        Strech,
        Cover,
        Contain,
        FullSize,
    }

    public enum ButtonBaseStyle
    {
        Automatic,
        Control,
        Button,
        Icon,
        Manual,
        SingleCommand,
    }

    public enum ButtonOrientation
    {
        Automatic,
        Horizontal,
        Vertical,
    }
}
