/*
 * Byte codes for fan step direction: increase at zero, decrease at one.
 */
namespace RenriLia.Matter.Models.Enums.FanControl
{
    public enum StepDirectionEnum : byte
    {
        Increase = 0x00,
        Decrease = 0x01,
    }
}
