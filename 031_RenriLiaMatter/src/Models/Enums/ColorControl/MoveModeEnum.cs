/*
 * Byte codes for color move commands; value 2 is named Reserved.
 */
namespace RenriLia.Matter.Models.Enums.ColorControl
{
    public enum MoveModeEnum : byte
    {
        Stop = 0x00,
        Up = 0x01,
        Reserved = 0x02,
        Down = 0x03,
    }
}
