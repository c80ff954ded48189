/*
 * Binds the Z-Wave serial driver for the given device to the fixed serial port /dev/ttyAMA0.
 */
using RenriLia.Zwave;
using RenriLia.Zwave.Driver.Common;

namespace RenriLia.Colibri.Driver
{
    public class ZwaveDriverSerial : ZwaveSerial
    {
        public ZwaveDriverSerial(Zwave.Zwave device) : base(device, "/dev/ttyAMA0")
        {
            Device = device;
        }
    }
}
