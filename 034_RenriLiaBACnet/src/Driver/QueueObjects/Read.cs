/*
 * Reads an object's properties from its device when the queue sends the item, provided the device
 * is online. If the device supports ReadPropertyMultiple, one request asks for all properties.
 * Otherwise each id from the object's property reader is read separately, and the reader is told
 * of every success and failure. Values are passed to UpdateReportedValues, stamped with the send
 * time. A successful response marks the device online. An error whose message contains "timeout"
 * marks it offline for the address used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO.BACnet;
using BOSCommon.Log.Data;
using System.Threading.Tasks;
using RenriLia.BACnet.Common;

namespace RenriLia.BACnet.Driver.QueueObjects
{
    public class Read : BACnetQueueItem
    {
        /// <summary>
        /// Captured before any request goes out and used as the timestamp for every reported value,
        /// so values carry the request time rather than the response time.
        /// </summary>
        private TimeSpan _sentAt;
        
        public Read(BACnetObjectBase bacnetObject, BacnetClient bacnetClient) : base(bacnetObject, bacnetClient)
        {
            Name = "Read " + bacnetObject.BacnetDevice.Host.Name + "/" + bacnetObject.Host.Name;
        }

        public override async Task OnSentAsync()
        {
            _sentAt = Now;
            
            if (BACnetObject.BacnetDevice.Online)
            {
                if (BACnetObject.BacnetDevice.SupportsReadPropertyMultiple)
                    ReadPropertyMultiple();
                else
                    ReadProperties();
            }
            else
            {
                BACnetNode.WriteDebug(DebugLogSourceType.SentMessage, Name, "Skip, device is offline.");
            }


            await base.OnSentAsync();
        }

        private void ReadPropertyMultiple()
        {
            BacnetAddress bacnetAddress = BACnetObject.GetAddress();
            // PROP_ALL with array index uint.MaxValue requests every property of the object in one
            // call.
            BacnetPropertyReference[] propertyReferences = [new BacnetPropertyReference((uint)BacnetPropertyIds.PROP_ALL, uint.MaxValue)];
            BacnetObjectId objectId = new(BACnetObject.ObjectType, (uint)BACnetObject.ObjectInstance);
            // Begin is followed immediately by End, so the call completes on this thread before
            // the method continues.
            IAsyncResult result = BacnetClient.BeginReadPropertyMultipleRequest(bacnetAddress, objectId, propertyReferences, false, 0);
            
            BacnetClient.EndReadPropertyMultipleRequest(result, out IList<BacnetReadAccessResult> valueList, out Exception exception);
            
            if (exception == null && valueList != null)
            {
                // Each access result is reported separately, and the device is marked online once
                // per result.
                foreach (BacnetReadAccessResult readAccessResult in valueList)
                {
                    BACnetNode.WriteDebug(DebugLogSourceType.SentMessage, Name, "Received values count: " + readAccessResult.values?.Count);
                    BACnetObject.UpdateReportedValues(readAccessResult.values.ToList(), _sentAt);
                    BACnetObject.BacnetDevice.UpdateOnlineStatus(true);
                }
            }
            else
            {
                BACnetNode.WriteDebug(DebugLogSourceType.SentMessage, Name, "Exception: " + (exception?.Message ?? "valueList is null"));
                    
                // Only a timeout message takes the device offline. Other errors, or a null list,
                // leave the status unchanged.
                if (exception is {Message: not null} && exception.Message.Contains("timeout", StringComparison.OrdinalIgnoreCase))
                    BACnetObject.BacnetDevice.UpdateOnlineStatus(false, bacnetAddress);
            }
        }
        
        /// <summary>
        /// Reads the ids one at a time, so one failing property does not stop the others. The
        /// successful values are gathered into one list.
        /// </summary>
        private void ReadProperties()
        {
            List<BacnetPropertyValue> allValues = [];
            BacnetPropertyIds[] propertyIds = [..BACnetObject.BACnetPropertyReader.GetReadPropertyIds()];
            
            foreach (BacnetPropertyIds propertyId in propertyIds)
            {
                BACnetNode.WriteDebug(DebugLogSourceType.SentMessage, Name, $"Property id: {propertyId}");
                
                BacnetPropertyValue? propertyValue = ReadProperty(propertyId);
                
                if (propertyValue != null)
                {
                    BACnetObject.BACnetPropertyReader.ReportSuccessfulRead(propertyId);
                
                    allValues.Add((BacnetPropertyValue)propertyValue);
                    BACnetObject.BacnetDevice.UpdateOnlineStatus(true);
                }
                else
                    BACnetObject.BACnetPropertyReader.ReportFailedRead(propertyId);
            }

            // With no ids, nothing is reported. With ids that all failed, an empty list is still
            // passed to UpdateReportedValues.
            if (propertyIds.Length < 1)
            {
                BACnetNode.WriteDebug(DebugLogSourceType.SentMessage, Name, "No readable properties.");

                return;
            }
            
            BACnetObject.UpdateReportedValues(allValues, _sentAt);
        }

        /// <summary>
        /// Keeps only the first value in the response and wraps it as a property value tagged with
        /// the requested id. It returns null on an exception or an empty response.
        /// </summary>
        private BacnetPropertyValue? ReadProperty(BacnetPropertyIds propertyId)
        {
            BacnetAddress address = BACnetObject.GetAddress();
            BacnetObjectId objectId = new(BACnetObject.ObjectType, (uint)BACnetObject.ObjectInstance);
            IAsyncResult result = BacnetClient.BeginReadPropertyRequest(address, objectId, propertyId, false);
            
            BacnetClient.EndReadPropertyRequest(result, out IList<BacnetValue> valueList, out Exception exception);

            if (exception != null)
                BACnetNode.WriteDebug(DebugLogSourceType.Exception, Name, $"Exception reading property {propertyId}: {exception.Message}");
            else if (valueList is {Count: > 0})
            { 
                BacnetValue value = valueList[0];
                BacnetPropertyValue propertyValue = new()
                {
                    property = new BacnetPropertyReference((uint)propertyId, uint.MaxValue),
                    value = [value]
                };
                
                BACnetObject.BacnetDevice.UpdateOnlineStatus(true);
                return propertyValue;
            }

            // This point is reached on an exception or an empty list. An empty list with no
            // exception returns null without touching the online status.
            Exception? x = exception;
            string? xMessage = x?.Message;
            if (xMessage != null && xMessage.Contains("timeout", StringComparison.OrdinalIgnoreCase))
                BACnetObject.BacnetDevice.UpdateOnlineStatus(false, address);

            return null;
        }
    }
}
