/*
 * Adds KNX operations to the base driver contract. Each takes a data point plus a value to send or
 * an address to read or poll.
 */
using BOSCommon.Drivers.Common;
using RenriLia.EIB.Common;

namespace RenriLia.EIB.Driver.Common
{
    public interface IKNXDriver : IDriver
    {
        void Write(EIBDataPoint dataPoint, object value);
        void Read(EIBDataPoint eibDataPoint, string address);
        void Poll(EIBDataPoint eibDataPoint, string address);
        void Response(EIBDataPoint dataPoint, object value);
    }
}
