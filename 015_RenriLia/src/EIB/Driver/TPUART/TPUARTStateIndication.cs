/*
 * Decodes a TP-UART state byte into five flags, one bit each from 0x80 down to 0x08, and leaves
 * the three low bits unread. For example, 0xA7 sets only SlaveCollision and TransmitterError.
 */
namespace RenriLia.EIB.Driver.TPUART
{
    public class TPUARTStateIndication
    {
        public bool SlaveCollision { get; }
        public bool ReceiveError { get; }
        public bool TransmitterError { get; }
        public bool ProtocolError { get; }
        public bool TemperatureWarning { get; }
        public TPUARTStateIndication(byte state)
        {
            SlaveCollision = (state & 0x80) > 0;
            ReceiveError = (state & 0x40) > 0;
            TransmitterError = (state & 0x20) > 0;
            ProtocolError = (state & 0x10) > 0;
            TemperatureWarning = (state & 0x08) > 0;
        }
    }
}
