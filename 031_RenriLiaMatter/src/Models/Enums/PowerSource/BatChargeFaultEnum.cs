namespace RenriLia.Matter.Models.Enums.PowerSource
{
    /// <summary>
    /// Matter BatChargeFaultEnum (values as the Matter specification numbers them).
    /// </summary>
    public enum BatChargeFaultEnum : byte
    {
        Unspecified = 0,
        AmbientTooHot = 1,
        AmbientTooCold = 2,
        BatteryTooHot = 3,
        BatteryTooCold = 4,
        BatteryAbsent = 5,
        BatteryOverVoltage = 6,
        BatteryUnderVoltage = 7,
        ChargerOverVoltage = 8,
        ChargerUnderVoltage = 9,
        SafetyTimeout = 10,
    }
}
