
/*
 * Byte-backed valve states: Closed at 0, Open at 1 and Transitioning at 2.
 */
namespace RenriLia.Matter.Models.Enums.ValveConfigurationAndControlCluster
{
    public enum ValveStateEnum : byte
    {
        Closed = 0,
        Open = 1,
        Transitioning = 2,
    }
}
