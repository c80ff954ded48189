/*
 * Control command codes running without gaps from 0x84 to 0x91, directly after ArmMode's 0x80 to
 * 0x83.
 */
namespace RenriLia.Satel.Driver.Data
{
    public enum Control
    {
        Disarm = 0x84,
        ClearAlarm = 0x85,
        ZonesBypass = 0x86,
        ZonesUnbypass = 0x87,
        OutputsOn = 0x88,
        OutputsOff = 0x89,
        OpenDoor = 0x8A,
        ClearTroubleMem = 0x8B,
        ReadEvent = 0x8C,
        Enter1StCode = 0x8D,
        SetRtCclock = 0x8E,
        GetEventText = 0x8F,
        ZonesIsolate = 0x90,
        OutputsSwitch = 0x91
    }
}
