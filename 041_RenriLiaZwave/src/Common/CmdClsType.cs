namespace RenriLia.Zwave.Common
{
    /// <summary>Command class ids as Basic, Battery, CentralScene, Clock and ColorSwitch name them.</summary>
    public enum CmdClsType : byte
    {
        Basic = 0x20,
        ColorSwitch = 0x33,
        CentralScene = 0x5B,
        Battery = 0x80,
        Clock = 0x81,
    }
}
