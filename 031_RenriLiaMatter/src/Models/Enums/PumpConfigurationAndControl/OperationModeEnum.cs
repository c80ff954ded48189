/*
 * Byte-backed pump operation modes 0 to 3, with Normal as the default value 0.
 */
namespace RenriLia.Matter.Models.Enums.PumpConfigurationAndControl
{
    public enum OperationModeEnum : byte
    {
        Normal = 0,
        Minimum = 1,
        Maximum = 2,
        Local = 3,
    }
}
