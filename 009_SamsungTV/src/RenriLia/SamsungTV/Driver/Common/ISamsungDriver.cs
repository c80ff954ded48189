/*
 * Driver contract that both transports implement, adding one call that sends a key to the TV.
 */
using BOSCommon.Drivers.Common;
using RenriLia.SamsungTV.Common;

namespace RenriLia.SamsungTV.Driver.Common;

internal interface ISamsungDriver : IDriver
{
	void SendKey(Keycode keycode);
}
