/*
 * Reads an object's properties from its device and passes the results to the object's
 * UpdateValues. Write sends one ReadPropertyMultiple request for all properties when the device
 * supports it. Otherwise it sends one ReadProperty request per id from the object's property
 * reader and reports each success or failure back to that reader. Each Begin call is followed at
 * once by its End call, so the requests run one after another.
 */
using BOSCommon.Log.Data;
using RenriLia.BACnet.Common;
using System.Collections.Generic;
using System.IO.BACnet;
using System.Linq;

namespace RenriLia.BACnet.Driver.Common
{
    public class BACnetQueueObjectRead : BACnetQueueObject
    {
        public BACnetQueueObjectRead(BACnetObjectBase bacnetObject) : base(bacnetObject)
        {
        }

        public override void Write(BacnetClient client)
        {
            if (BACnetObject.BacnetDevice.SupportsReadPropertyMultiple)
            {
                ReadPropertyMultiple(client);
            }
            else
            {
                ReadProperties(client);
            }
        }

        private void ReadPropertyMultiple(BacnetClient client)
        {
            // PROP_ALL asks for every property in one request, and uint.MaxValue as the array
            // index requests whole values rather than one array element.
            var propertyReferences =
                new BacnetPropertyReference[]
                {
                    new((uint)BacnetPropertyIds.PROP_ALL, uint.MaxValue)
                };

            var bacnetObjectId = new BacnetObjectId(BACnetObject.ObjectType, (uint)BACnetObject.ObjectInstance);

            var asyncResult = client.BeginReadPropertyMultipleRequest(Address,
                bacnetObjectId,
                propertyReferences);

            client.EndReadPropertyMultipleRequest(asyncResult, out var valueList, out var error);

            // A read must have no error and a non-null list to count. Each access result's values
            // go to UpdateValues separately, so one read can call UpdateValues more than once.
            if (error == null && valueList != null)
            {
                foreach (BacnetReadAccessResult btn in valueList)
                {
                    BACnetObject.UpdateValues(btn.values.ToList());
                }
            }
            else
            {
                // On failure nothing is passed to UpdateValues, so the object keeps whatever
                // values it already had.
                BACnetNode.WriteDebug(DebugLogSourceType.Send, "Read exception for " + BACnetObject.ObjectName + ": " + (error?.Message ?? "valueList is null"));
            }
        }

        private void ReadProperties(BacnetClient client)
        {
            List<BacnetPropertyValue> bacnetPropertyValues = new List<BacnetPropertyValue>();

            // The ids are copied into an array before the loop, so the loop runs over the set as
            // it was at that moment even if the Report calls below change the reader's collection.
            foreach (BacnetPropertyIds propertyId in BACnetObject.BACnetPropertyReader.GetReadPropertyIds().ToArray())
            {
                BACnetNode.WriteDebug(DebugLogSourceType.Send, $"Reading property {propertyId} for {BACnetObject.ObjectName}.");

                BacnetPropertyValue? bacnetPropertyValue = ReadProperty(propertyId, client);

                if (bacnetPropertyValue != null)
                {
                    BACnetObject.BACnetPropertyReader.ReportSuccessfulRead(propertyId);
                    bacnetPropertyValues.Add(bacnetPropertyValue.Value);
                }
                else
                {
                    BACnetObject.BACnetPropertyReader.ReportFailedRead(propertyId);
                }
            }

            // UpdateValues is called even when every read failed, in which case it receives an
            // empty list.
            BACnetObject.UpdateValues(bacnetPropertyValues);
        }

        /// <summary>
        /// Returns null when the device reports an error or returns no values. Otherwise it wraps
        /// the first returned value under the requested property id.
        /// </summary>
        private BacnetPropertyValue? ReadProperty(BacnetPropertyIds propertyId, BacnetClient client)
        {
            var bacnetObjectId = new BacnetObjectId(BACnetObject.ObjectType, (uint)BACnetObject.ObjectInstance);

            var asyncResult = client.BeginReadPropertyRequest(Address, bacnetObjectId, propertyId);

            client.EndReadPropertyRequest(asyncResult, out var valueList, out var error);

            if (error != null)
            {
                BACnetNode.WriteDebug(DebugLogSourceType.Error, $"Error reading property {propertyId} for {BACnetObject.ObjectName}: {error.Message}");
                return null;
            }

            // The loop returns on its first pass, so only the first value is kept. An empty list
            // falls through to null.
            foreach (BacnetValue bacnetValue in valueList)
            {
                //assume that the first property returned will have the correct id
                return new BacnetPropertyValue()
                {
                    property = new BacnetPropertyReference((uint)propertyId, uint.MaxValue),
                    value = new List<BacnetValue> { bacnetValue }
                };
            }

            return null;
        }
    }
}
