/*
 * Eight kinds. SliderSetter's explicit 4 matches its position, so BarLabel is 7.
 */
namespace TelvaZo.Controls
{
    public enum DoubleControlType
    {
        Label,
        UpDownSetter,
        AngleArrow,
        WindArrow,
        SliderSetter = 4,
        SliderForm,
        KeypadSetter,
        BarLabel,
    }
}
