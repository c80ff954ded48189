/*
 * Fault codes an EVSE reports, one byte each: 0 means no fault, 1 to 15 name particular failures
 * and Other takes 255. A cast from a byte in the gap from 16 to 254 yields an unnamed value.
 */
namespace RenriLia.Matter.Models.Enums.EnergyEVSE
{
    /// <summary>
    /// Matter FaultStateEnum (values as the Matter specification numbers them).
    /// </summary>
    public enum FaultStateEnum : byte
    {
        NoError = 0,
        MeterFailure = 1,
        OverVoltage = 2,
        UnderVoltage = 3,
        OverCurrent = 4,
        ContactWetFailure = 5,
        ContactDryFailure = 6,
        GroundFault = 7,
        PowerLoss = 8,
        PowerQuality = 9,
        PilotShortCircuit = 10,
        EmergencyStop = 11,
        EVDisconnected = 12,
        WrongPowerSupply = 13,
        LiveNeutralSwap = 14,
        OverTemperature = 15,
        Other = 255,
    }
}
