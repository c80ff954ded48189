/*
 * Byte-backed degradation direction, with Up as 0 and Down as 1.
 */
namespace RenriLia.Matter.Models.Enums.ResourceMonitoring
{
    public enum DegradationDirectionEnum : byte
    {
        Up = 0,
        Down = 1,
    }
}
