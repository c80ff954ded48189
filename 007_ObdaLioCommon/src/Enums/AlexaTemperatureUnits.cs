namespace ObdaLio.Common.Enums
{
    /// <summary>Scale of a reported temperature (sent by name).</summary>
    public enum AlexaTemperatureUnits
    {
        CELSIUS,
        FAHRENHEIT,
        KELVIN
    }
}
