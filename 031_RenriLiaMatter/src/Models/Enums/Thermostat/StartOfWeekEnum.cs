namespace RenriLia.Matter.Models.Enums.Thermostat
{
    /// <summary>
    /// Matter StartOfWeekEnum (values as the Matter specification numbers them).
    /// </summary>
    public enum StartOfWeekEnum : byte
    {
        Sunday = 0,
        Monday = 1,
        Tuesday = 2,
        Wednesday = 3,
        Thursday = 4,
        Friday = 5,
        Saturday = 6,
    }
}
