/*
 * Splits a device's readable data points into Modbus read requests and routes the returned values
 * back to the points. GetNextBlock hands out one block per call and rebuilds the whole list from
 * the supplied points each time the previous cycle is used up. CreateMultipleReadList groups
 * points by table and slave, and PopulateReadList packs each group's address-sorted points into
 * blocks no longer than the per-read limit. After a block has been read, UpdateDataPoints takes
 * the raw bit or register values together with the function code, slave and start address used,
 * and gives each matching point its slice.
 */
using RenriLia.Modbus.Common;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RenriLia.Modbus.Driver.Common
{
    public class ModbusMultipleReader
    {
        /// <summary>
        /// Byte limit of one read, taken from the device's ReadQuantity and converted into a bit or
        /// register count per table.
        /// </summary>
        private readonly int mMaxBytesPerRead;
        /// <summary>
        /// Blocks of the current cycle in build order: coils, discrete inputs, holding registers,
        /// input registers, each in slave order of first appearance.
        /// </summary>
        private readonly List<ReadingBlock> mReadingBlocks;
        /// <summary>
        /// Index of the next block to hand out; at or past the list's count it triggers a rebuild,
        /// which is also what happens on the first call.
        /// </summary>
        private int mReadingIndex;

        public ModbusMultipleReader(Modbus device)
        {
            mReadingBlocks = new List<ReadingBlock>();
            mReadingIndex = 0;
            mMaxBytesPerRead = device.ReadQuantity;
        }

        /// <summary>
        /// The readList argument is only used when a new cycle starts and is ignored between
        /// rebuilds, so changes to the points take effect on the next cycle. With no readable
        /// points it returns null, and the next call tries to build again.
        /// </summary>
        public ReadingBlock GetNextBlock(List<ModbusDataPoint> readList)
        {
            if (mReadingIndex >= mReadingBlocks.Count)
            {
                // Set to 1 because block 0 is returned by this very call.
                mReadingIndex = 1;
                CreateMultipleReadList(readList);
                if (mReadingBlocks.Count > 0)
                {
                    return mReadingBlocks[0];
                }
                else
                {
                    return null;
                }
            }
            ReadingBlock result = mReadingBlocks[mReadingIndex];
            mReadingIndex++;
            return result;
        }

        private void CreateMultipleReadList(List<ModbusDataPoint> readableDataPoints)
        {
            mReadingBlocks.Clear();
            // Group the addresses by slave ID
            //Slave ID and table type matters
            int maxReadQuantity = mMaxBytesPerRead * 8;
            // Bit tables count in bits, so a byte limit of 250 allows 2000 coils or inputs per
            // read.
            List<ModbusDataPoint> coilList = readableDataPoints.Where(x => x.ReadTableType == ModbusTableEnum.Coils).ToList();
            // Distinct slave addresses in order of first appearance; each gets its own run of
            // blocks, so a block never mixes slaves.
            List<byte> coilAddresses = coilList.GroupBy(x => x.SlaveAddress).Select(group => group.First()).Select(address => address.SlaveAddress).ToList();

            PopulateReadList(coilList, coilAddresses, maxReadQuantity);

            List<ModbusDataPoint> statusList = readableDataPoints.Where(x => x.ReadTableType == ModbusTableEnum.Inputs).ToList();
            List<byte> statusAddresses = statusList.GroupBy(x => x.SlaveAddress).Select(group => group.First()).Select(address => address.SlaveAddress).ToList();
            PopulateReadList(statusList, statusAddresses, maxReadQuantity);

            // Registers are two bytes each, so 250 bytes gives 125 registers; the floor of 4
            // applies whenever the byte limit is below 8.
            maxReadQuantity = mMaxBytesPerRead / 2;
            if (maxReadQuantity < 4)
            {
                maxReadQuantity = 4;
            }

            List<ModbusDataPoint> holdingRegistersList = readableDataPoints.Where(x => x.ReadTableType == ModbusTableEnum.HoldingRegisters).ToList();
            List<Byte> holdingRegistersAddresses = holdingRegistersList.GroupBy(x => x.SlaveAddress).Select(group => group.First()).Select(address => address.SlaveAddress).ToList();
            PopulateReadList(holdingRegistersList, holdingRegistersAddresses, maxReadQuantity);

            List<ModbusDataPoint> inputRegistersList = readableDataPoints.Where(x => x.ReadTableType == ModbusTableEnum.InputRegisters).ToList();
            List<Byte> inputRegistersAddresses = inputRegistersList.GroupBy(x => x.SlaveAddress).Select(group => group.First()).Select(address => address.SlaveAddress).ToList();
            PopulateReadList(inputRegistersList, inputRegistersAddresses, maxReadQuantity);
        }

        /// <summary>
        /// A block spans from its first point's address to the furthest end of any point that fits,
        /// gaps included, and its Quantity is that span in bits or registers. Example with a limit
        /// of 125: points at 0 (length 2), 10 (length 2) and 130 (length 1) give a block of 12
        /// starting at address 0, then a block of 1 starting at 130.
        /// </summary>
        private void PopulateReadList(List<ModbusDataPoint> dataPointsList, List<byte> slaveAddresses, int maxReadQuantity)
        {
            foreach (byte slaveAddress in slaveAddresses)
            {
                //List of DataPoints for defined slave address
                List<ModbusDataPoint> slaveAddressDataPoints = dataPointsList.Where(x => x.SlaveAddress == slaveAddress).OrderBy(x => x.ReadAddress).ToList();
                int currentStartingAddress = slaveAddressDataPoints[0].ReadAddress;
                ModbusDataPoint firstDataPoint = slaveAddressDataPoints[0];
                // The start address cancels out, so this is just the first point's length.
                int currentEndAddress = slaveAddressDataPoints[0].ReadAddress + slaveAddressDataPoints[0].GetDataLength() - currentStartingAddress;
                foreach (ModbusDataPoint dataPoint in slaveAddressDataPoints)
                {
                    //If the current datapoint is outside of the maxReadQuantity, a new block is started
                    int endAddress = dataPoint.ReadAddress + dataPoint.GetDataLength() - currentStartingAddress;
                    // endAddress is measured from the block's start, so this tests whether the
                    // block would exceed the per-read limit if this point joined it.
                    if (endAddress > maxReadQuantity)
                    {
                        //Current block is done, add first datapoint/read length to createReadList
                        ReadingBlock readingBlock = new ReadingBlock(currentEndAddress, firstDataPoint);
                        mReadingBlocks.Add(readingBlock);
                        //Next block starts from current datapoint
                        currentStartingAddress = dataPoint.ReadAddress;
                        firstDataPoint = dataPoint;
                        currentEndAddress = dataPoint.ReadAddress + dataPoint.GetDataLength() - currentStartingAddress;
                    }
                    else
                    {
                        // Max keeps the span when an earlier, longer point already reaches further
                        // than this one.
                        currentEndAddress = Math.Max(currentEndAddress, endAddress);
                        continue;
                    }
                }
                //Add final block
                if (currentEndAddress != -1)
                {
                    // The last open block of each slave is not closed inside the loop, so it is
                    // added here.
                    ReadingBlock readingBlock = new ReadingBlock(currentEndAddress, firstDataPoint);
                    mReadingBlocks.Add(readingBlock);
                }
            }
        }

        /// <summary>
        /// data must be a bool[] for coil and discrete-input reads and an int[] for register reads;
        /// the casts below throw otherwise. Function codes other than these four reads return
        /// without touching any point.
        /// </summary>
        public void UpdateDataPoints(List<ModbusDataPoint> dataPoints, object data, byte functionCode, int dataStartingAddress, byte slaveAddress, ushort quantity)
        {
            if (functionCode == (byte)ModbusFunctionCode.ReadCoils)
            {
                dataPoints = dataPoints.Where(x => x.ReadTableType == ModbusTableEnum.Coils).ToList();
            }
            else if (functionCode == (byte)ModbusFunctionCode.ReadDiscreteInputs)
            {
                dataPoints = dataPoints.Where(x => x.ReadTableType == ModbusTableEnum.Inputs).ToList();
            }
            else if (functionCode == (byte)ModbusFunctionCode.ReadHoldingRegisters)
            {
                dataPoints = dataPoints.Where(x => x.ReadTableType == ModbusTableEnum.HoldingRegisters).ToList();
            }
            else if (functionCode == (byte)ModbusFunctionCode.ReadInputRegister)
            {
                dataPoints = dataPoints.Where(x => x.ReadTableType == ModbusTableEnum.InputRegisters).ToList();
            }
            else
            {
                return;
            }
            dataPoints = dataPoints.Where(x => x.SlaveAddress == slaveAddress).ToList();
            if (functionCode == (byte)ModbusFunctionCode.ReadCoils || functionCode == (byte)ModbusFunctionCode.ReadDiscreteInputs)
            {
                bool[] b1Array = (bool[])data;
                // Each bit goes, as a one-element array, to every point whose address equals the
                // start address plus its index.
                for (int i = 0; i < quantity; i++)
                {
                    foreach (ModbusDataPoint dataPoint in dataPoints.Where(x => x.ReadAddress == dataStartingAddress + i).ToList())
                    {
                        dataPoint.OnDataReceived(b1Array.Skip(i).Take(1).ToArray());
                    }
                }
            }
            else
            {
                int[] iArray = (int[])data;
                // Walks the whole array; a point at offset i receives its GetDataLength() values
                // starting there. Example: start 100 with four values, a point at 102 of length 2
                // gets values 2 and 3, while one at 103 of length 2 is skipped because it would
                // run past the end.
                for (int i = 0; i < iArray.Length;)
                {
                    foreach (ModbusDataPoint dataPoint in dataPoints.Where(x => x.ReadAddress == dataStartingAddress + i).ToList())
                    {
                        int length = dataPoint.GetDataLength();
                        if (iArray.Length >= i + length)
                        {
                            dataPoint.OnDataReceived(iArray.Skip(i).Take(length).ToArray());
                        }
                    }
                    i++;
                }
            }
        }
    }
}
