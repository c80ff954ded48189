/*
 * Writes one value to one property of an object when the queue sends the item, provided the device
 * is online. Present-value writes are tracked through PresentValueWrites: Requested at
 * construction, Acknowledged after a successful write, and Finished in a finally block whatever
 * the outcome. After a successful write, a non-null Value is also applied locally. A timeout marks
 * the device offline.
 */
using System;
using System.IO.BACnet;
using BOSCommon.Log.Data;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using RenriLia.BACnet.Common;

namespace RenriLia.BACnet.Driver.QueueObjects
{
    public class Write : BACnetQueueItem
    {
        /// <summary>
        /// The raw value taken from BacnetValue, kept for the acknowledgement and the local update.
        /// </summary>
        public object? Value { get; set; }
        public BacnetPropertyIds PropertyId { get; set; }
        public BacnetValue BacnetValue { get; set; }

        public Write(BACnetObjectBase bacnetObject,
                     BacnetClient bacnetClient,
                     BacnetPropertyIds propertyId,
                     BacnetValue bacnetValue) : base(bacnetObject, bacnetClient)
        {
            Value = bacnetValue.Value;
            PropertyId = propertyId;
            BacnetValue = bacnetValue;
            Name = "Write " + bacnetObject.BacnetDevice.Host.Name + "/" + bacnetObject.Host.Name;
            
            // Registered as soon as the item is created, before it is sent. The Finished call in
            // OnSentAsync is its counterpart.
            if (propertyId == BacnetPropertyIds.PROP_PRESENT_VALUE)
            {
                bacnetObject.PresentValueWrites.Requested();
            }
        }

        public override async Task OnSentAsync()
        {
            try
            {
                if (BACnetObject.BacnetDevice.Online)
                    await SendWriteAsync();
                else
                    BACnetNode.WriteDebug(DebugLogSourceType.SentMessage, Name, "Skip, device is offline.");
            }
            finally
            {
                // Runs in finally, so a skipped or throwing write still ends its tracking.
                if (PropertyId == BacnetPropertyIds.PROP_PRESENT_VALUE)
                {
                    BACnetObject.PresentValueWrites.Finished();
                }
            }

            await base.OnSentAsync();
        }

        public async Task SendWriteAsync()
        {
            BacnetAddress address = BACnetObject.GetAddress();
            BacnetValue[] values = [BacnetValue];
            BacnetObjectId objectId = new(BACnetObject.ObjectType, (uint)BACnetObject.ObjectInstance);
            IAsyncResult result = BacnetClient.BeginWritePropertyRequest(address, objectId, PropertyId, values, false, 0);
            
            BacnetClient.EndWritePropertyRequest(result, out Exception exception);
            
            if (exception == null)
            {
                // An error carried on the result without an exception is logged and returns early.
                // There is no acknowledgement and no local update, and the online status is
                // unchanged.
                if (result is BacnetAsyncResult bacnetAsyncResult && bacnetAsyncResult.Error is { } error)
                {
                    BACnetNode.WriteDebug(DebugLogSourceType.Exception, Name, error.Message);
                    await ResumeAsync();
                    
                    return;
                }
                
                BACnetNode.WriteDebug(DebugLogSourceType.SentMessage, Name, "Success");
                
                if (PropertyId == BacnetPropertyIds.PROP_PRESENT_VALUE)
                {
                    BACnetObject.PresentValueWrites.Acknowledged(Value, Now);
                }
                
                // The local update happens only after a successful write, and only when Value is
                // non-null.
                if (Value != null)
                    BACnetObject.SetPresentValue(Value);
            }
            else
            {
                BACnetNode.WriteDebug(DebugLogSourceType.Exception, Name, exception.ToString());
                
                // Only a timeout message takes the device offline. ResumeAsync below still runs on
                // this path.
                if (exception.Message.Contains("timeout", StringComparison.OrdinalIgnoreCase))
                    BACnetObject.BacnetDevice.UpdateOnlineStatus(false, address);
            }

            await ResumeAsync();
        }
    }
}
