/*
 * Writes one property value of an object to its device with WriteProperty. On success it stores
 * the value locally as the object's present value. Resume is called on both the success and the
 * failure paths.
 */
using BOSCommon.Log.Data;
using RenriLia.BACnet.Common;
using System.IO.BACnet;

namespace RenriLia.BACnet.Driver.Common
{
    public class BACnetQueueObjectWrite : BACnetQueueObject
    {
        public object Value { get; set; }

        public BacnetPropertyIds PropertyId { get; set; }

        public BacnetValue BacnetValue { get; set; }

        public BACnetQueueObjectWrite(BACnetObjectBase bacnetObject, BacnetPropertyIds propertyId, BacnetValue bacnetValue) : base(bacnetObject)
        {
            // Value holds the plain object inside the BacnetValue, which is the form later handed
            // to SetPresentValue.
            Value = bacnetValue.Value;
            PropertyId = propertyId;
            BacnetValue = bacnetValue;
        }

        public override void Write(BacnetClient client)
        {
            BacnetValue[] bacnetValue = new BacnetValue[] { BacnetValue };

            var asyncResult = client.BeginWritePropertyRequest(Address,
                                                             new BacnetObjectId(BACnetObject.ObjectType, (uint)BACnetObject.ObjectInstance),
                                                             PropertyId, bacnetValue);

            client.EndWritePropertyRequest(asyncResult, out var error);
            if (error == null)
            {
                // A null out error is not enough. The async result's own Error is also checked,
                // and if it is set the local value is left unchanged.
                if (asyncResult is BacnetAsyncResult)
                {
                    var lastException = (asyncResult as BacnetAsyncResult).Error;
                    if (lastException != null)
                    {
                        BACnetNode.WriteDebug(DebugLogSourceType.Error, lastException.Message);
                        Resume();
                        return;
                    }
                }

                BACnetNode.WriteDebug(DebugLogSourceType.Send, "Write for " + BACnetObject.ObjectName + " successful.");
                // The local present value is set only after the device accepts the write. This
                // happens whatever PropertyId was written.
                BACnetObject.SetPresentValue(Value);
            }
            else
            {
                BACnetNode.WriteDebug(DebugLogSourceType.Error, error.Message);
            }

            // Reached after a successful write and after an out error, so both paths end with
            // Resume.
            Resume();
        }
    }
}
