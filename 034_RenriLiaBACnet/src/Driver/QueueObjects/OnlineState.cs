/*
 * Queue item that polls a remote device's system status when sent and updates its online flag. A
 * failed read marks the device offline and sends a Who-Is to its address, while an enumerated
 * reply marks it online.
 */
using System.Threading.Tasks;
using RenriLia.BACnet.Common;
using System.IO.BACnet;
using BOSCommon.Drivers.Common;
using BOSCommon.Log.Data;

namespace RenriLia.BACnet.Driver.QueueObjects;

public class OnlineState : QueueItem
{
    private readonly BACnetDevice _BACnetDevice;
    private readonly BacnetClient _BACnetClient;

    public OnlineState(BACnetDevice bacnetDevice, BacnetClient bacnetClient)
    {
        _BACnetDevice = bacnetDevice;
        _BACnetClient = bacnetClient;
        Name = "OnlineState " + bacnetDevice.Host.Name;
    }

    public override async Task OnSentAsync()
    {
        // The blocking status read finishes before the base send handling runs.
        QueryDeviceOnlineState();
        await base.OnSentAsync();
    }

    private void QueryDeviceOnlineState()
    {
        if (_BACnetClient.ReadPropertyRequest(
                _BACnetDevice.GetAddress(),
                new BacnetObjectId(BacnetObjectTypes.OBJECT_DEVICE, (uint)_BACnetDevice.DeviceId),
                BacnetPropertyIds.PROP_SYSTEM_STATUS, out var value, 0, uint.MaxValue) == false)
        {
            _BACnetDevice.UpdateOnlineStatus(false,null);
            // Passing -1 for both limits sends the Who-Is without an instance range.
            _BACnetClient.WhoIs(-1, -1, _BACnetDevice.GetAddress());
            return;
            
        }

        // A reply whose first value is not enumerated leaves the online status unchanged.
        if (value!=null && value.Count > 0 && value[0].Tag == BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED)
        {
            // The parse result is ignored, so a failed parse leaves parsedState at 0.
            byte.TryParse(value[0].Value.ToString(), out var parsedState);
            var deviceState = (BacnetDeviceStatus)parsedState;
            
            _BACnetDevice.WriteDebug(DebugLogSourceType.Network, Name,deviceState.ToString());
            _BACnetDevice.UpdateOnlineStatus(true,null);
        }
    }
}
