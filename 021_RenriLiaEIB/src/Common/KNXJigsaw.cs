/*
 * Defines the contract for writing, reading and polling data-point values on a KNX bus, attaching
 * or detaching a KNX driver and queuing cEMI messages, beside an enum of connect-time actions.
 */
namespace RenriLia.EIB.Common
{
    public enum OnConnectedActionEnum
    {
        None,
        ReadFromAddress,
        ReadFromStatusAddress,
        WriteToAddress
    }

    public interface IKNXJigsaw
    {
        string SourceAddress { get; set; }

        void WriteDataToBus(EIBDataPoint dataPoint, object value);
        void ReadDataFromBus(EIBDataPoint eibDataPoint, string address);
        void WriteResponseToBus(EIBDataPoint dataPoint, object value);
        void PollDataFromBus(EIBDataPoint eibDataPoint, string address);
        void RegisterKNXDriver(KNX knx);
        void RemoveKNXDriver();
        void EnqueueCemi(Driver.Common.CEMIMessage cemiMessage);
    }
}
