/*
 * Unwraps CRC-16 encapsulated frames: the static StatusReceivedAsync checks the trailing checksum
 * against ComputeCrc16 and hands the inner command back to the driver as a new status. The
 * instance side has nothing to request or handle and only marks itself configured.
 */
using RenriLia.Zwave.Common;
using RenriLia.Zwave.Driver.Common;
using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading.Tasks;

namespace RenriLia.Zwave.Commands.Encapsulation
{
    [Serializable]
    public class CRC16Encap : CommandClassInternal
    {
        public CRC16Encap() : base() { }

        /// <summary>
        /// Serializable constructor
        /// </summary>
        /// <param name="info"></param>
        /// <param name="ctxt"></param>
        public CRC16Encap(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt) { }

        public override byte CommandClassId => (byte)CommandClasses.CRC_16_ENCAP;

        private enum CRC16EncapCmd
        {
            Encap = 0x01,
        }


        public override void OnStatusReceived(byte[] data)
        {
        }

        /// <inheritdoc/>
        public override void ConfigureCommandClass()
        {
            SetConfigured();
        }

        /// <summary>
        /// Expected layout: Data[0] is the encap command, Data[1] the inner class id, Data[2..n-3]
        /// the inner payload and the last two bytes a big-endian CRC. It returns false on a CRC
        /// mismatch, on another class or command, or on any exception, which is reported through
        /// driver.Device.
        /// </summary>
        public static async Task<bool> StatusReceivedAsync(IZwaveDriver driver, ZwaveStatus status)
        {
            try
            {
                if (status.ClassId == (byte)CommandClasses.CRC_16_ENCAP && (byte)CRC16EncapCmd.Encap == status.Data[0])
                {
                    int len = status.Data.Length - 4;
                    // For a 7-byte frame, bytes 5 and 6 form the CRC and the forwarded payload is
                    // Data[2..4], from GetRange(2, 3).
                    ushort received = (ushort)((status.Data[status.Data.Length - 2] << 8) | status.Data[status.Data.Length - 1]);
                    if (received != ComputeCrc16(status.Data, status.Data.Length - 2))
                        return false;
                    var newdata = new byte[len];
                    Array.Copy(status.Data, 1, newdata, 0, len - 1);
                    await driver.UpdateStatusAsync(new ZwaveStatus(status.NodeId, newdata[0], status.Data.ToList().GetRange(2, status.Data.Length - 4).ToArray(), 0));
                    return true;
                }
            }
            catch (Exception ex)
            {
                driver.Device.DeviceException("CRC16Encap parser error.", ex);
            }
            return false;
        }

        private static ushort ComputeCrc16(byte[] data, int count)
        {
            ushort crc = 0x1D0F;
            // The checksum covers the class id byte followed by every data byte before the CRC,
            // shifted MSB first with polynomial 0x1021 and no final XOR.
            foreach (byte b in new byte[] { (byte)CommandClasses.CRC_16_ENCAP }.Concat(data.Take(count)))
            {
                crc ^= (ushort)(b << 8);
                for (int i = 0; i < 8; i++)
                    crc = (crc & 0x8000) != 0 ? (ushort)((crc << 1) ^ 0x1021) : (ushort)(crc << 1);
            }
            return crc;
        }
    }
}
