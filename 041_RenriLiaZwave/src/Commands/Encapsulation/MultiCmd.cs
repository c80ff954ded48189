/*
 * Splits a multi-command frame into its embedded commands and feeds each back through
 * driver.UpdateStatusAsync as its own status on instance 0. Like the CRC wrapper, the instance
 * side only marks itself configured.
 */
using RenriLia.Zwave.Common;
using RenriLia.Zwave.Driver.Common;
using System;
using System.Runtime.Serialization;
using System.Threading.Tasks;

namespace RenriLia.Zwave.Commands.Encapsulation
{
    [Serializable]
    public class MultiCmd : CommandClassInternal
    {
        public MultiCmd() : base() { }

        /// <summary>
        /// Serializable constructor
        /// </summary>
        /// <param name="info"></param>
        /// <param name="ctxt"></param>
        public MultiCmd(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt) { }

        public override byte CommandClassId => (byte)CommandClasses.MULTI_CMD;

        private enum MultiCmdCmd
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
            // If parsing throws part way through, entries already dispatched stay delivered and
            // the method returns false.
            try
            {
                // Data[1] is the command count, and each entry at _base is a length byte, a class
                // id, then length-1 payload bytes, so length counts the class id plus the payload.
                if (status.ClassId == (byte)CommandClasses.MULTI_CMD && (byte)MultiCmdCmd.Encap == status.Data[0])
                {
                    int _base = 2;
                    for (int i = 0; i < status.Data[1]; i++)
                    {
                        byte length = status.Data[_base];
                        byte classid = status.Data[_base + 1];

                        byte[] newdata = new byte[length - 1];
                        Array.Copy(status.Data, _base + 2, newdata, 0, length - 1);
                        await driver.UpdateStatusAsync(new ZwaveStatus(status.NodeId, classid, newdata, 0));
                        // This skips the length byte plus length bytes. With Data 01 02 | 03 25 03
                        // FF | 02 80 03, the first entry gives class 0x25 with payload 03 FF and
                        // moves _base from 2 to 6, and the second gives class 0x80 with payload
                        // 03.
                        _base = _base + length + 1;
                    }

                    return true;
                }
            }
            catch (Exception ex)
            {
                driver.Device.DeviceException("MultiCmd parser error.", ex);
            }
            return false;
        }
    }
}
