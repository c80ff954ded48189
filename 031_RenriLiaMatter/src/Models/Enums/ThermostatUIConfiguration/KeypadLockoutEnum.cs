namespace RenriLia.Matter.Models.Enums.ThermostatUIConfiguration
{
    /// <summary>
    /// Matter KeypadLockoutEnum (values as the Matter specification numbers them).
    /// </summary>
    public enum KeypadLockoutEnum : byte
    {
        NoLockout = 0,
        Lockout1 = 1,
        Lockout2 = 2,
        Lockout3 = 3,
        Lockout4 = 4,
        Lockout5 = 5,
    }
}
