/*
 * A queued Modbus request that carries the packet, target address, function code and the data
 * point it serves, with a timeout set per item for the acknowledgement. After sending, it hands
 * itself to the driver's OnSent before the base send handling runs. When no acknowledgement
 * arrives in time, it flags a communication error on the slave. It then reconnects, logs and
 * resumes, or just resumes, according to the driver's error-handling setting.
 */
using System.Threading.Tasks;
using RenriLia.Modbus.Common;
using BOSCommon.Drivers.Common;
using ErrorHandlingTypes = RenriLia.Modbus.Modbus.ErrorHandlingTypes;

namespace RenriLia.Modbus.Driver.Common
{
	public class ModbusQueueItem : QueueItemAck
	{
		public int Address;
		public byte FunctionCode;
        public ModbusDataPoint DataPoint;
        public bool SingleDataPointRead;
		public ushort MultipleReadQuantity;

        /// <summary>
        /// Fixed at construction and returned as AckTimeout.
        /// </summary>
        private readonly int mTimeout;

        public IModbusDriver ModbusDriver
        {
            get
            {
                // The cast throws if the assigned driver does not implement IModbusDriver.
                return (IModbusDriver)this.Driver;
            }
        }

        public override double AckTimeout
        {
            get
            {
                return this.mTimeout;
            }
        }

        public ModbusQueueItem(string name, int address, byte[] packet, byte functionCode, bool signleRead, ushort multipleReadQuantity,
			ModbusDataPoint dataPoint, int timeout)
		{
			Name = name;
			Address = address;
			Data = packet;
			DataPoint = dataPoint;
            SingleDataPointRead = signleRead;
			FunctionCode = functionCode;
			MultipleReadQuantity = multipleReadQuantity;
            mTimeout = timeout;
        }
	
        /// <summary>
        /// Override of virtual OnSent method.
        /// </summary>
        public override async Task OnSentAsync()
        {
            // The driver sees the item before the base class processes the send.
            this.ModbusDriver.OnSent(this);
            await base.OnSentAsync();
        }

        /// <summary>
        /// No ack timeout callback method.
        /// </summary>
        public override async Task OnAckTimeoutAsync()
        {
            // Skipped when the point has no slave.
            this.DataPoint.Slave?.SetCommunicationError(true);

            // An ErrorHandling value outside these three cases does nothing further, and the item
            // is not resumed.
            switch (this.ModbusDriver.Modbus.ErrorHandling)
            {
                case ErrorHandlingTypes.Reconnect:
                    // Unlike the other two branches, this one does not call ResumeAsync.
                    this.Driver.Reconnect("No response: " + this.DataPoint.Host.Path, 3000);
                    break;
                case ErrorHandlingTypes.WriteToLog:
                    this.Driver.WriteError("No response: " + this.DataPoint.Host.Path);
                    await this.ResumeAsync();
                    break;
                case ErrorHandlingTypes.Resume:
                    await this.ResumeAsync();
                    break;
            }
        }
    }
}
