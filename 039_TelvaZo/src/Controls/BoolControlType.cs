/*
 * Five boolean control kinds, numbered 0 to 4 in declared order.
 */
namespace TelvaZo.Controls
{
    public enum BoolControlType
    {
        ToggleButton,
        Label,
        SetButton,
        MouseDownButton,
        BlindActuator
    }
}
