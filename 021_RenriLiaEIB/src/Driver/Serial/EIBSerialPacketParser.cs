/*
 * Decides when the receive buffer holds one whole reply: an acknowledge byte, a 2-byte reply
 * starting with 0x10, or a 0x68 frame whose declared length is fully present. Returning false
 * means keep reading.
 */
using BOSCommon.Drivers.Common;

namespace RenriLia.EIB.Driver.Serial
{
    public class EIBSerialPacketParser : ParserBase
    {
        public override bool IsCommandComplete(byte[] buffer, int length)
        {
            //acknowledge answer
            if (length > 0 && buffer[0] == EIBMessages.peiAcknowledge[0])
                return true;

            //control characters answer from bus
            if (length == 2 && buffer[0] == 16)
                return true;

            //raw message from bus
            if (length > 0 && Defines.EIB_TYPE_BYTE_VALUE == buffer[0])
            {
                int currentMessageSize = 1;
                int tmp = Defines.EIB_SIZE_OF_PEI_HEADER - 1;

                // Needs at least 5 bytes before reading the header; the frame is then complete
                // once length reaches L + 6, so 9 bytes for L = 3. The checksum is not checked
                // here.
                if (tmp <= length - 1 - currentMessageSize)
                {
                    currentMessageSize += tmp;
                    tmp = (int)EibReceiveMessage.checkPeiMessageHeader(buffer);
                    if (-1 == tmp)
                        return false;

                    if (tmp <= length - 1 - currentMessageSize + 1)
                        return true;
                }
            }
            return false;
        }
    }
}
