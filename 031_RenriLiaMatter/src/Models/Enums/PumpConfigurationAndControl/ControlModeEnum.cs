namespace RenriLia.Matter.Models.Enums.PumpConfigurationAndControl
{
    /// <summary>
    /// Matter ControlModeEnum (values as the Matter specification numbers them).
    /// </summary>
    public enum ControlModeEnum : byte
    {
        ConstantSpeed = 0,
        ConstantPressure = 1,
        ProportionalPressure = 2,
        ConstantFlow = 3,
        ConstantTemperature = 5,
        Automatic = 7,
    }
}
