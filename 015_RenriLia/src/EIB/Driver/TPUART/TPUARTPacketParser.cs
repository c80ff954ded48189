using System.Collections.Generic;
using System.Linq;
using BOSCommon.Drivers.Common;
using RenriLia.EIB.Driver.Common;

namespace RenriLia.EIB.Driver.TPUART
{
    public class TPUARTPacketParser : ParserBase
    {
        private List<byte> mLastValidBytes;

        public TPUARTPacketParser() : base()
        {
            mLastValidBytes = new List<byte>();
        }
        /// <summary>
        /// Returns true for a one-byte control reply, a zero byte followed by a control reply, or a
        /// frame of at least ten bytes whose trailing CRC and checksum both match.
        /// </summary>
        public override bool IsCommandComplete(byte[] buffer, int length)
        {
            // Reset last valid bytes, this will only be added to if a full command is read.
            mLastValidBytes.Clear();

            // Check for states! 1 byte responses
            if (length == 1)
            {
                if (TPUARTControlServices.GetControlService(buffer[0]) != TPUARTControlServicesEnum.None)
                {
                    return true;
                }
            }
            if (length == 2)
            {
                if ((buffer[0] == 0x00) && (TPUARTControlServices.GetControlService(buffer[1]) != TPUARTControlServicesEnum.None))
                {
                    return true;
                }
            }
            if (length < 10)
            {
                return false;
            }

            // The last two bytes are the CRC, high byte first: 0x12 then 0x34 gives 0x1234.
            var crc = (ushort)(buffer[length - 1] + (buffer[length - 2] << 8));
            // Scans start positions from the end backwards, so the shortest tail that passes both
            // checks wins and leading junk is skipped.
            for (int loopIndex = length - 3; loopIndex >= 0; loopIndex--)
            {
                byte[] messageCrcArray = buffer.Skip(loopIndex).Take(length - loopIndex - 2).ToArray();
                if (CalculateCRC16(messageCrcArray) == crc)
                {
                    // Standard frame checksum check and CRC check on TPUART part
                    if (KNXStandardFrame.CalculateChecksum(messageCrcArray.Take(messageCrcArray.Length-1).ToArray()) == messageCrcArray[messageCrcArray.Length - 1])
                    {
                        // add all bytes to last valid
                        mLastValidBytes.AddRange(messageCrcArray);
                        // The CRC bytes are appended after the message so the stored command
                        // matches the received tail exactly.
                        mLastValidBytes.Add(buffer[length - 2]);
                        mLastValidBytes.Add(buffer[length - 1]);
                        return true;
                    }
                }
            }

            // Past 270 bytes without a valid frame the buffer is dropped so garbage cannot grow it
            // without limit.
            if (length > 270)
            {
                ResetBuffer();
            }

            return false;
        }

        public override byte[] GetLastValidCommandBytes() 
        {
            // Falls back to the base result when the last check found no framed packet, including
            // one-byte control replies.
            if (mLastValidBytes.Count > 0)
            {
                return mLastValidBytes.ToArray();
            }
            return base.GetLastValidCommandBytes();
        }

        /// <summary>
        /// Calculates CRC16 bit checksum for KNX TPUART devices serial communication
        /// </summary>
        /// <param name="data">Data for CRC checksum</param>
        /// <returns></returns>
        private static ushort CalculateCRC16(byte[] data)
        {
            // CRC-16 with polynomial 0x1021 and initial value 0x1D0F; an empty array returns
            // 0x1D0F.
            ushort crc = 0x1D0F;
            // data loop
            for (int i = 0; i < data.Length; i++)
            {
                // move next byte to hightest position and do XOR
                crc ^= (ushort)(data[i] << 8);
                // calculate on every index
                for (int j = 0; j < 8; j++)
                {
                    // if highest value is 1
                    if ((crc & 32768) > 0)
                    {
                        crc = (ushort)((crc << 1) ^ 0x1021);
                    }
                    else
                    {
                        crc <<= 1;
                    }
                }
            }

            return crc;
        }
    }
}
