/*
 * Byte codes for the EVSE supply state: enabled for charging, for discharging or in general, or
 * disabled, with error and diagnostics variants.
 */
namespace RenriLia.Matter.Models.Enums.EnergyEVSE
{
    public enum SupplyStateEnum : byte
    {
        Disabled = 0x00,
        ChargingEnabled = 0x01,
        DishargingEnabled = 0x02,
        DisabledError = 0x03,
        DisabledDiagnostics = 0x04,
        Enabled = 0x05,
    }
}
