/*
 * Thirteen integer control kinds, numbered 0 through 12 in the order declared.
 */
namespace TelvaZo.Controls
{
    public enum IntControlType
    {
        Label,
        UpDownSetter,
        SliderSetter,
        ModeSetter,
        FixedValueSender,
        SliderForm,
        KeypadSetter,
        EnumSetter,
        InfoLabel,
        StatusButton,
        UpDowmSender,
        UpDownForm,
        ConstantSender,
    }
}
