/*
 * Byte-coded EVSE states, from not plugged in through charging or discharging to session ending
 * and fault.
 */
namespace RenriLia.Matter.Models.Enums.EnergyEVSE
{
    public enum StateEnum : byte
    {
        NotPluggedIn = 0x00,
        PluggedInNoDemand = 0x01,
        PluggedInDemand = 0x02,
        PluggedInCharging = 0x03,
        PluggedInDischarging = 0x04,
        SeassionEnding = 0x05,
        Fault = 0x06,
    }
}
