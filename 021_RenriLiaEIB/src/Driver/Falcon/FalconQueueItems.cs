/*
 * Two queue entries carry the arguments of a pending operation. The read entry holds only an
 * address string. The write entry pairs an EIBDataPoint with the value to send, which is typed as
 * object, so any kind of value can be stored.
 */
using RenriLia.EIB.Common;
using BOSCloud;
using BOSCommon.Log.Data;
using BOSCommon.Node;
using BOSCommon.Node.Common;
using Knx.Falcon.Sdk;
using Knx.Falcon;
using Knx.Falcon.Configuration;
using RenriLia.EIB.Driver.Falcon.Settings;
using BOSCommon;
using BOSCommon.Drivers.Common;
using System.Runtime.CompilerServices;

namespace RenriLia.EIB.Driver.Falcon
{
    public class FalconReadItem : QueueItem
    {
        public string Address;

        public FalconReadItem(string address)
        {
            Address = address;
        }
    }

    class FalconWriteItem : QueueItem
    {
        public EIBDataPoint DataPoint;
        public object Value;

        public FalconWriteItem(EIBDataPoint dataPoint, object value)
        {
            DataPoint = dataPoint;
            Value = value;
        }
    }   
}
