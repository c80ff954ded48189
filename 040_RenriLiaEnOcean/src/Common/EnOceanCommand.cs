/*
 * Builds ASCII text commands for an EnOcean driver queue item and hooks the send step. The
 * four-argument constructor stores address, type and value, then encodes them at once through
 * MakeCommand into Data, so the properties must be set before that call. The delay-only
 * constructor leaves Data and the device fields unset. Once the item is sent, OnSentAsync has the
 * owning driver produce a virtual reply before the base completion runs.
 */
using System.Text;
using BOSCommon.Drivers.Common;
using RenriLia.EnOcean.Driver;
using System.Threading.Tasks;

namespace RenriLia.EnOcean.Common
{
    public class EnOceanCommand : QueueItemAck
    {
        /// <summary>
        /// The cast throws if the inherited Driver is not an EnOceanDriver.
        /// </summary>
        public EnOceanDriver EnOceanDriver => (EnOceanDriver)Driver;

        public EnOceanCommand(string name, string deviceAddress, string deviceType, object deviceValue)
        {
            Name = name;

            DeviceAddress = deviceAddress;
            DeviceType = deviceType;
            DeviceValue = deviceValue;

            Data = MakeCommand();
        }

        public EnOceanCommand(int delay)
        {
            Delay = delay;
        }


        public string DeviceAddress { get; set; }
        public string DeviceType { get; set; }
        public object DeviceValue { get; set; }
        public int Delay { get; set; }

        public byte[] MakeCommand()
        {
            return MakeCommand(DeviceAddress, DeviceType, DeviceValue);
        }

        public byte[] MakeCommand(string deviceAddress, string deviceType, object deviceValue)
        {
            // Only an empty address returns null; a null address passes this check.
            if (deviceAddress == string.Empty)
            {
                return null;
            }

            var command = string.Empty;

            // An unrecognised type leaves command empty, so an empty byte array is returned rather
            // than null.
            if (deviceType.Equals("R"))
            {
                // A read command ignores both the address and the value.
                command = "R" + "\r\n";
            }
            else if (deviceType.Equals("P") || deviceType.Equals("1"))
            {
                command = "W" + deviceAddress + ":" + deviceType + "=" + deviceValue + "\r\n";
            }
            else if (deviceType.Equals("4"))
            {
                // The value must be an int[] with at least four elements; for example address 01
                // with {1,2,3,4} gives "W01:4=1,2,3,4\r\n".
                command = "W" + deviceAddress + ":4=" + ((int[])deviceValue)[0] + "," + ((int[])deviceValue)[1] + "," + ((int[])deviceValue)[2] + "," + ((int[])deviceValue)[3] + "\r\n";
            }

            return Encoding.ASCII.GetBytes(command);
        }

        public override async Task OnSentAsync()
        {
            EnOceanDriver.VirtualReply(this);

            await base.OnSentAsync();
        }
    }
}
