/*
 * Reads the device object's Protocol_Services_Supported bit string, unless the driver is
 * disconnecting. It stores selected bits as the device's capability flags, which other items
 * consult; Read, for example, checks SupportsReadPropertyMultiple. The request is synchronous. A
 * failed request marks the device offline. A successful one sets the flags and marks it online.
 */
using System;
using System.Collections.Generic;
using System.IO.BACnet;
using BOSCommon.Log.Data;
using BOSCommon.Node.Object;
using System.Threading.Tasks;
using BOSCommon.Drivers.Common;
using RenriLia.BACnet.Common;

namespace RenriLia.BACnet.Driver.QueueObjects
{
    public class SupportedServices : QueueItem
    {
        private readonly BACnetDevice _BACnetDevice;
        private readonly BacnetClient _BACnetClient;
        
        public SupportedServices(BACnetDevice bacnetDevice, BacnetClient bacnetClient)
        {
            _BACnetDevice = bacnetDevice;
            _BACnetClient = bacnetClient;
            Name = "SupportedServices " + bacnetDevice.Host.Name;
        }
        
        public override async Task OnSentAsync()
        {
            if (!Driver.Disconnecting)
                GetBACnetDeviceProtocolSupportedServices();
            else
                _BACnetDevice.BACnet.WriteDebug(DebugLogSourceType.SentMessage, Name, "Device is disconnecting, skipping getting supported services.");
            
            await base.OnSentAsync();
        }
        
        private void GetBACnetDeviceProtocolSupportedServices()
        {
            // Fetched once for the offline status update; the request itself calls GetAddress
            // again.
            BacnetAddress bacnetAddress = _BACnetDevice.GetAddress();
            bool success = _BACnetClient.ReadPropertyRequest(
                _BACnetDevice.GetAddress(),
                new BacnetObjectId(BacnetObjectTypes.OBJECT_DEVICE, (uint) _BACnetDevice.DeviceId),
                BacnetPropertyIds.PROP_PROTOCOL_SERVICES_SUPPORTED,
                out IList<BacnetValue> propertyValues,
                0,
                uint.MaxValue);
            
            // Only a failed request marks the device offline. A successful request with an empty
            // response is logged, and the flags keep their previous values.
            if (!success || propertyValues == null || propertyValues.Count < 1)
            {
                _BACnetDevice.BACnet.WriteDebug(DebugLogSourceType.Exception, Name, "Failed to get supported services.");

                if (!success)
                    _BACnetDevice.UpdateOnlineStatus(false, bacnetAddress);
                
                return;
            }
            
            // The cast assumes the first value holds a BacnetBitString. Any other type throws
            // InvalidCastException.
            BacnetBitString servicesSupported = (BacnetBitString)propertyValues[0].Value;
            _BACnetDevice.BACnet.WriteDebug(DebugLogSourceType.SentMessage, Name, servicesSupported.ToString());
            // Each flag is overwritten every time this runs, using the bit positions 5, 12, 14, 15
            // and 16 as assigned below.
            _BACnetDevice.SupportsCOVSubscription = servicesSupported.GetBit(5);
            _BACnetDevice.SupportsReadProperty = servicesSupported.GetBit(12);
            _BACnetDevice.SupportsReadPropertyMultiple = servicesSupported.GetBit(14);
            _BACnetDevice.SupportsWriteProperty = servicesSupported.GetBit(15);
            _BACnetDevice.SupportsWritePropertyMultiple = servicesSupported.GetBit(16);
            _BACnetDevice.UpdateOnlineStatus(true);
        }
    }
}
