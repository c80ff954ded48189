/*
 * Color step directions; codes 1 and 3 match Up and Down in MoveModeEnum.
 */
namespace RenriLia.Matter.Models.Enums.ColorControl
{
    public enum StepModeEnum : byte
    {
        Up = 0x01,
        Down = 0x03,
    }
}
