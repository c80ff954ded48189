namespace RenriLia.Zwave.Driver.Common;

public enum NifType
{
    /// <summary>
    /// Values match the ASCII control codes SOH, ACK, NAK and CAN.
    /// </summary>
    SOF = 0x01,
    ACK = 0x06,
    NACK = 0x15,
    CAN = 0x18,
}
