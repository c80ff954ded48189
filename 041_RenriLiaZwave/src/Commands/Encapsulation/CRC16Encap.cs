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

        public override byte CommandClassId => 0x56;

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

        public static async Task<bool> StatusReceivedAsync(IZwaveDriver driver, ZwaveStatus status)
        {
            try
            {
                if (status.ClassId == 0x56 && 0x01 == status.Data[0])
                {
                    int len = status.Data.Length - 4;
                    var newdata = new byte[len];
                    Array.Copy(status.Data, 1, newdata, 0, len - 1);
                    await driver.UpdateStatusAsync(new ZwaveStatus(status.NodeId, newdata[0], status.Data.ToList().GetRange(2, status.Data.Length - 2).ToArray(), 0));
                    return true;
                }
            }
            catch (Exception ex)
            {
                driver.Device.DeviceException("CRC16Encap parser error.", ex);
            }
            return false;
        }
    }
}
