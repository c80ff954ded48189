/*
 * Turns reads and writes of data points into Modbus request packets and queues them on one
 * transport, chosen from the connection type and serial mode. The transport turns each packet into
 * wire bytes with GetBytes and reports each sent item through OnSent. That item is kept in
 * mLastItem, and DataReceivedAsync checks the next reply against it and routes the value to the
 * data point, or through ModbusMultipleReader for block reads. OnConnected starts a background
 * loop that polls cyclic data points, and OnDisconnectedAsync must cancel and await it before the
 * token source is released.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BOSCommon;
using BOSCommon.Drivers.Common;
using BOSCommon.Log.Data;
using RenriLia.Modbus.Common;
using RenriLia.Modbus.Driver.Common;
using RenriLia.Modbus.Sys;

namespace RenriLia.Modbus.Driver
{
    public class ModbusDriver : IDriver
    {
        public readonly Modbus Modbus;
        /// <summary>
        /// The transport for TCP, serial ASCII or serial RTU. It stays null for any other
        /// connection type.
        /// </summary>
        private readonly IModbusDriver mDriver;
        /// <summary>
        /// Set by OnSent when the transport sends an item, and cleared by DataReceivedAsync after
        /// any reply. A reply is only ever matched to the most recent send.
        /// </summary>
        private ModbusQueueItem mLastItem = null;
        public int Timeout
        {
            get { return Modbus.CommandTimeout; }
        }

        /// <summary>
        /// Only created when ReadType is ReadMultiple. The block-read branches of
        /// ProcessReadListAsync and DataReceivedAsync depend on it.
        /// </summary>
        private readonly ModbusMultipleReader mMultipleReader;

        private Task mReadTask;
        private CancellationTokenSource mCancel;
        public ModbusDriver(Modbus device)
        {
            Modbus = device;
            if (device.ConnectionType == ModbusConnectionType.TCP)
            {
                mDriver = new ModbusTCP(device, this);
            }
            else if (device.ConnectionType is ModbusConnectionType.Serial or ModbusConnectionType.Jigsaw)
            {
                if (device.SerialTransmissionMode == SerialTransmissionModes.ASCII)
                {
                    mDriver = new ModbusASCII(device, this);
                }
                else
                {
                    mDriver = new ModbusRTU(device, this);
                }
            }

            if (device.ReadType == ModbusReadType.ReadMultiple)
            {
                mMultipleReader = new ModbusMultipleReader(device);
            }
        }

        public byte[] GetBytes(byte[] packet)
        {
            return mDriver.GetBytes(packet);
        }

        public async Task ConnectAsync()
        {
            await mDriver.ConnectAsync();
        }

        public async Task DisconnectAsync()
        {
            // Close connection
            await mDriver.DisconnectAsync();
        }

        public void OnConnected()
        {
            // A new token source on each connect, so a loop from an earlier connection never
            // shares its token.
            mCancel = new CancellationTokenSource();
            mReadTask = Task.Run(ProcessReadListAsync);
        }

        public async Task OnDisconnectedAsync()
        {
            // The order matters. The source is cancelled first, then the loop is awaited until it
            // exits, and only then is the source disposed and nulled, because the loop reads
            // mCancel on every pass.
            if (mCancel != null)
                await mCancel.CancelAsync();

            if (mReadTask != null)
            {
                await mReadTask;
                mReadTask.Dispose();
                mReadTask = null;
            }

            mCancel?.Dispose();
            mCancel = null;
        }

        private void EnqueueCommand(ModbusQueueItem modbusQueueItem)
        {
            mDriver.SendCommand(modbusQueueItem);
        }

        public void OnSent(QueueItem item)
        {
            if (item is ModbusQueueItem modbusQueueItem)
            {
                mLastItem = modbusQueueItem;
            }
        }

        private async Task ProcessReadListAsync()
        {
            // Each pass queries the host tree again for points with ReadCyclically, so points
            // added or changed between passes are picked up.
            while (!mCancel.IsCancellationRequested)
            {
                try
                {
                    var dataPoints = Modbus.Host.GetDescendantsNodeObjectsOfType<ModbusDataPoint>().Where(x => x.ReadCyclically);
                    if (Modbus.ReadType == ModbusReadType.ReadMultiple)
                    {
                        // Only one block is requested per pass. A null block queues nothing, and
                        // the loop just waits ReadInterval.
                        var block = mMultipleReader.GetNextBlock(dataPoints.ToList());
                        if (block != null)
                        {
                            // Passing a nonzero quantity makes Read flag the item as a block read,
                            // so its reply goes through mMultipleReader.UpdateDataPoints.
                            Read(block.FirstDataPoint, (ushort) block.Quantity);
                        }

                        // Waiting for the queue to drain before the delay keeps the loop from
                        // queueing a new read while earlier items are still being sent.
                        await mDriver.WaitQueueEmptyAsync(mCancel.Token);
                        await Task.Delay(Modbus.ReadInterval, mCancel.Token);
                    }
                    else
                    {
                        // Points are read one at a time, waiting for the queue to empty and for
                        // ReadInterval after each. An exception from any step skips the rest of
                        // the points for that pass.
                        foreach (var dataPoint in dataPoints)
                        {
                            Read(dataPoint);
                            await mDriver.WaitQueueEmptyAsync(mCancel.Token);
                            await Task.Delay(Modbus.ReadInterval, mCancel.Token);
                            if (mCancel.IsCancellationRequested)
                                return;
                        }
                    }
                }
                catch (OperationCanceledException)
                {
                    // Cancellation during a wait or delay ends the loop quietly.
                    return;
                }
                catch (Exception ex)
                {
                    Modbus.WriteDebug(DebugLogSourceType.Error, ex.Message);
                    // Task.WhenAny does not throw when the wrapped delay is cancelled. A
                    // disconnect during this pause just returns, and the while check then ends the
                    // loop.
                    await Task.WhenAny(Task.Delay(Modbus.ReadInterval, mCancel.Token));
                }
            }
        }

        public async Task DataReceivedAsync(byte[] data)
        {
            // A reply that arrives with no item recorded is ignored.
            if (mLastItem != null)
            {
                // The reply is parsed using the function code of the last sent item. A false
                // result means it did not fit that request, and the slave is flagged with a
                // communication error.
                var res = ModbusPacket.ParsePacket(data, mLastItem.FunctionCode, out var isException, out object resultValue, out string error);
                if (!res)
                {
                    Modbus.WriteDebug(DebugLogSourceType.Error, "Different package");
                    if (mLastItem.DataPoint.Slave != null)
                    {
                        mLastItem.DataPoint.Slave.SetCommunicationError(true);
                    }
                }
                else
                {
                    // A Modbus exception reply is reported as a device exception, and the slave is
                    // also flagged with a communication error.
                    if (isException)
                    {
                        Modbus.DeviceException($"Package error {mLastItem.Address}: {error}");
                        if (mLastItem.DataPoint.Slave != null)
                        {
                            mLastItem.DataPoint.Slave.SetCommunicationError(true);
                        }
                    }
                    else
                    {
                        if (mLastItem.DataPoint.Slave != null)
                        {
                            mLastItem.DataPoint.Slave.SetCommunicationError(false);
                        }

                        // A non-null value is a read result. A null value is handled as
                        // confirmation of a write, and the point is told its current ValueObject
                        // was sent.
                        if (resultValue != null)
                        {
                            if (mLastItem.SingleDataPointRead)
                            {
                                mLastItem.DataPoint.DataReceived(resultValue);
                                Modbus.WriteDebug(DebugLogSourceType.Receive, $"Response from slave {mLastItem.DataPoint.SlaveAddress}, address {mLastItem.Address}, length: {data[8]}");
                            }
                            else
                            {
                                // For a block read, all data points under the host are passed, not
                                // only the cyclic ones, and the multiple reader picks those in the
                                // returned range.
                                var list = Modbus.Host.GetDescendantsNodeObjectsOfType<ModbusDataPoint>().ToList();
                                mMultipleReader.UpdateDataPoints(list, resultValue, mLastItem.FunctionCode, mLastItem.Address, mLastItem.DataPoint.SlaveAddress, mLastItem.MultipleReadQuantity);
                                Modbus.WriteDebug(DebugLogSourceType.Receive, $"Response from slave {mLastItem.DataPoint.SlaveAddress}, starting address {mLastItem.Address}, length: {data[8]}");
                            }
                        }
                        else
                        {
                            mLastItem.DataPoint.OnDataSent(mLastItem.DataPoint.ValueObject);
                            Modbus.WriteDebug(DebugLogSourceType.Receive, $"Response from slave {mLastItem.DataPoint.SlaveAddress}, address {mLastItem.Address}, length: {data[8]}");
                        }
                    }
                }

                // The item is acknowledged whatever the parse outcome. mLastItem is then cleared,
                // so a second reply to the same request finds nothing to match.
                await mLastItem.OnAckAsync();
            }

            mLastItem = null;
        }
        /// <summary>
        /// Create a read coils packet and queue it for sending
        /// </summary>
        public void ReadCoil(ushort startingAddress, ushort quantity, byte slave, bool singleDataPointRead,
            ModbusDataPoint dataPoint)
        {
            // Each read method follows the same steps. It builds a packet with the address offset,
            // converts it with the transport's GetBytes and queues an item that stores the
            // function code, single-read flag, quantity, data point and CommandTimeout for
            // matching the reply.
            byte[] packet = ModbusPacket.CreateSinglePacket(startingAddress, GetAddressOffset(), quantity, slave, (byte)ModbusFunctionCode.ReadCoils);
            ModbusQueueItem mi = new ModbusQueueItem($"Read coil from slave {slave} on address {startingAddress}, quantity {quantity}", startingAddress, GetBytes(packet), (byte)ModbusFunctionCode.ReadCoils, singleDataPointRead, quantity, dataPoint, Timeout);
            EnqueueCommand(mi);
        }

        /// <summary>
        /// Create a read discrete inputs packet and queue it for sending
        /// </summary>
        public void ReadInput(ushort startingAddress, ushort quantity, byte slave, bool singleDataPointRead, ModbusDataPoint dataPoint)
        {
            byte[] packet = ModbusPacket.CreateSinglePacket(startingAddress, GetAddressOffset(), quantity, slave, (byte)ModbusFunctionCode.ReadDiscreteInputs);
            ModbusQueueItem mi = new ModbusQueueItem($"Read discrete inputs from slave {slave} on address {startingAddress}, quantity {quantity}", startingAddress, GetBytes(packet), (byte)ModbusFunctionCode.ReadDiscreteInputs, singleDataPointRead, quantity, dataPoint, Timeout);
            EnqueueCommand(mi);
        }

        /// <summary>
        /// Create a read holding register packet and queue it for sending
        /// </summary>
        public void ReadHoldingRegister(ushort startingAddress, ushort quantity, byte slave, bool singleDataPointRead,
            ModbusDataPoint dataPoint)
        {
            byte[] packet = ModbusPacket.CreateSinglePacket(startingAddress, GetAddressOffset(), quantity, slave, (byte)ModbusFunctionCode.ReadHoldingRegisters);
            ModbusQueueItem mi = new ModbusQueueItem($"Read {quantity} holding registers from slave {slave} on address {startingAddress}, quantity {quantity}", startingAddress, GetBytes(packet), (byte)ModbusFunctionCode.ReadHoldingRegisters, singleDataPointRead, quantity, dataPoint, Timeout);
            EnqueueCommand(mi);
        }

        /// <summary>
        /// Create a read input register packet and queue it for sending
        /// </summary>
        public void ReadInputRegister(ushort startingAddress, ushort quantity, byte slave, bool singleDataPointRead,
            ModbusDataPoint dataPoint)
        {
            byte[] packet = ModbusPacket.CreateSinglePacket(startingAddress, GetAddressOffset(), quantity, slave, (byte)ModbusFunctionCode.ReadInputRegister);
            ModbusQueueItem mi = new ModbusQueueItem($"Read input registers from slave {slave} on address {startingAddress}, quantity {quantity}", startingAddress, GetBytes(packet), (byte)ModbusFunctionCode.ReadInputRegister, singleDataPointRead, quantity, dataPoint, Timeout);
            EnqueueCommand(mi);
        }

        /// <summary>
        /// Create a read multiple registers packet and queue it for sending
        /// </summary>
        public void ReadWriteMultipleRegisters(int startingAddressRead, int quantityRead, int startingAddressWrite,
            byte slave, int[] values, ModbusDataPoint dataPoint)
        {
            byte[] packet = ModbusPacket.CreateMultipleReadWritePacket(startingAddressRead, startingAddressWrite,
                GetAddressOffset(), slave,
                values, (byte)ModbusFunctionCode.ReadWriteMultipleRegisters,
                quantityRead);
            // Queued as a single-point read with quantity 0, so its result goes straight to
            // dataPoint.DataReceived.
            ModbusQueueItem mi = new ModbusQueueItem($"Read multiple registers from slave {slave} on address {startingAddressRead}, quantity {quantityRead} and write values to {startingAddressWrite}", startingAddressRead, GetBytes(packet), (byte)ModbusFunctionCode.ReadWriteMultipleRegisters, true, 0, dataPoint, Timeout);
            EnqueueCommand(mi);
        }

        /// <summary>
        /// Create a Write multiple coils packet and queue it for sending
        /// </summary>
        public void WriteMultipleCoils(int startingAddress, byte slave, bool[] values, ModbusDataPoint dataPoint)
        {
            // The byte count is values.Length / 8 + 1. One coil gives a byte count of 1, length
            // bytes from 8 and a capacity of 16. BitConverter gives the length as four bytes in
            // machine byte order.
            byte byteCount = (byte) (values.Length / 8 + 1);
            byte[] length = BitConverter.GetBytes(7 + values.Length / 8 + 1);
            int capacity = 16 + values.Length / 8;
            byte[] packet = ModbusPacket.CreateMultiplePacket(startingAddress, GetAddressOffset(), values, slave, byteCount, length, (byte)ModbusFunctionCode.WriteMultipleCoils, capacity);
            ModbusQueueItem mi = new ModbusQueueItem($"Write multiple coils to slave {slave} on address {startingAddress}", startingAddress, GetBytes(packet), (byte)ModbusFunctionCode.WriteMultipleCoils, true, 0, dataPoint, Timeout);
            EnqueueCommand(mi);
        }

        /// <summary>
        /// Create a Write multiple registers packet and queue it for sending
        /// </summary>
        public void WriteMultipleRegisters(int startingAddress, byte slave, int[] values, ModbusDataPoint dataPoint)
        {
            // Two bytes per register. Two values give a byte count of 4, length bytes from 11 and
            // a capacity of 19.
            byte byteCount = (byte) (values.Length * 2);
            byte[] length = BitConverter.GetBytes(7 + values.Length * 2);
            int capacity = 15 + values.Length * 2;
            byte[] packet = ModbusPacket.CreateMultiplePacket(startingAddress, GetAddressOffset(), values, slave, byteCount, length, (byte)ModbusFunctionCode.WriteMultipleRegisters, capacity);
            ModbusQueueItem mi = new ModbusQueueItem($"Write multiple registers to slave {slave} on address {startingAddress}", startingAddress, GetBytes(packet), (byte)ModbusFunctionCode.WriteMultipleRegisters, true, 0, dataPoint, Timeout);
            EnqueueCommand(mi);
        }

        /// <summary>
        /// Create a Write Coil packet and queue it for sending
        /// </summary>
        public void WriteCoil(ushort startingAddress, bool value, byte slave, ModbusDataPoint dataPoint)
        {
            // On is sent as 0xFF00 and off as 0x0000, the values Modbus uses for a single coil
            // write.
            int data = 0;
            if (value)
            {
                data = 0xFF00;
            }

            byte[] packet = ModbusPacket.CreateSinglePacket(startingAddress, GetAddressOffset(), data, slave, (byte)ModbusFunctionCode.WriteSingleCoil);
            ModbusQueueItem mi = new ModbusQueueItem($"Write coil to slave {slave} on address {startingAddress}", startingAddress, GetBytes(packet), (byte)ModbusFunctionCode.WriteSingleCoil, false, 0, dataPoint, Timeout);
            EnqueueCommand(mi);
        }

        /// <summary>
        /// Create a Write Holding register packet and queue it for sending
        /// </summary>
        public void WriteHoldingRegister(ushort startingAddress, ushort value, byte slave, ModbusDataPoint dataPoint)
        {
            byte[] packet = ModbusPacket.CreateSinglePacket(startingAddress, GetAddressOffset(), value, slave, (byte)ModbusFunctionCode.WriteSingleRegister);
            ModbusQueueItem mi = new ModbusQueueItem($"Write holding register to slave {slave} on address {startingAddress}", startingAddress, GetBytes(packet), (byte)ModbusFunctionCode.WriteSingleRegister, false, 0, dataPoint, Timeout);
            EnqueueCommand(mi);
        }

        /// <summary>
        /// Reads data from the remote node
        /// </summary>
        /// <param name="dataPoint">Data point with all connection details</param>
        /// <param name="quantity">Quantity to read, only relevant for some data types</param>
        public void Read(ModbusDataPoint dataPoint, ushort quantity = 0)
        {
            ushort length;
            bool singleRead = true;
            // A quantity of 0 means a single-point read sized by GetDataLength. Any other quantity
            // is a block read of exactly that many items, flagged not single.
            if (quantity != 0)
            {
                singleRead = false;
                length = quantity;
            }
            else
            {
                length = (ushort) dataPoint.GetDataLength();
            }

            // Reads use ReadTableType and ReadAddress, while Write uses TableType and Address. A
            // table type not listed queues nothing.
            switch (dataPoint.ReadTableType)
            {
                case ModbusTableEnum.Coils:
                    ReadCoil(dataPoint.ReadAddress, length, dataPoint.SlaveAddress, singleRead, dataPoint);
                    break;
                case ModbusTableEnum.Inputs:
                    ReadInput(dataPoint.ReadAddress, length, dataPoint.SlaveAddress, singleRead, dataPoint);
                    break;
                case ModbusTableEnum.HoldingRegisters:
                    ReadHoldingRegister(dataPoint.ReadAddress, length, dataPoint.SlaveAddress, singleRead, dataPoint);
                    break;
                case ModbusTableEnum.InputRegisters:
                    ReadInputRegister(dataPoint.ReadAddress, length, dataPoint.SlaveAddress, singleRead, dataPoint);
                    break;
            }
        }

        public void Write(ModbusDataPoint dataPoint, object value)
        {
            switch (dataPoint.TableType)
            {
                case ModbusTableEnum.Coils:
                    // The value must be a bool, or the cast throws InvalidCastException. In
                    // multiple-write mode a single coil is still sent as a one-element array.
                    if (Modbus.WriteType == ModbusWriteType.WriteSingle)
                    {
                        WriteCoil(dataPoint.Address, (bool) value, dataPoint.SlaveAddress, dataPoint);
                    }
                    else
                    {
                        bool[] values = new[] {(bool) value};
                        WriteMultipleCoils(dataPoint.Address, dataPoint.SlaveAddress, values, dataPoint);
                    }

                    break;
                case ModbusTableEnum.HoldingRegisters:
                    // The value is split into 16-bit words according to the point's format.
                    var valueList = ModbusWord.GetWordFromValue(Modbus, value, dataPoint.TableType, dataPoint.Format);
                    if (Modbus.WriteType == ModbusWriteType.WriteSingle)
                    {
                        ushort offset = 0;
                        // In single-write mode each word gets its own request at consecutive
                        // addresses. Two words for Address 100 write to 100 and 101.
                        foreach (var val in valueList)
                        {
                            WriteHoldingRegister((ushort) (dataPoint.Address + offset), val, dataPoint.SlaveAddress, dataPoint);
                            offset++;
                        }
                    }
                    else
                    {
                        WriteMultipleRegisters(dataPoint.Address, dataPoint.SlaveAddress, valueList.Select(i => (int) i).ToArray(), dataPoint);
                    }

                    break;
            }
        }

        /// <summary>
        /// Returns 1 when AddressOffset is set, else 0. Every packet builder receives it.
        /// </summary>
        private int GetAddressOffset()
        {
            if (Modbus.AddressOffset)
            {
                return 1;
            }

            return 0;
        }
    }
}
