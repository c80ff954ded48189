namespace RenriLia.Matter.Models.Enums.GeneralDiagnostics
{
    /// <summary>
    /// Matter HardwareFaultEnum (values as the Matter specification numbers them).
    /// </summary>
    public enum HardwareFaultEnum : byte
    {
        Unspecified = 0,
        Radio = 1,
        Sensor = 2,
        ResettableOverTemp = 3,
        NonResettableOverTemp = 4,
        PowerSource = 5,
        VisualDisplayFault = 6,
        AudioOutputFault = 7,
        UserInterfaceFault = 8,
        NonVolatileMemoryError = 9,
        TamperDetected = 10,
    }
}
