/*
 * Byte-backed message priorities that rise numerically from Low at 0 to Critical at 3, so numeric
 * comparison follows the order of the names.
 */
namespace RenriLia.Matter.Models.Enums.Messages
{
    public enum MessagePriority : byte
    {
        Low = 0,
        Medium = 1,
        High = 2,
        Critical = 3,
    }
}
