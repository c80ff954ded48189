/*
 * Turns lamp and group requests into two-byte DALI frames queued on an SMBus client, and runs a
 * background loop that polls lamps. Commands and power levels are queued without expecting a
 * reply. Queries use DaliQueueItem, whose OnSentAsync routes the reply either into a new lamp node
 * during discovery or into UpdateStatus of the lamps with that address.
 */
using BOSCommon.Drivers;
using BOSCommon.Drivers.SendQueue;
using BOSCommon.Log.Data;
using BOSCommon.Node.Common;
using BOSCommon.Drivers.Common;
using RenriLia.Dali.Common;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Linq;
using RenriLia.Dali.Devices;
using System;

namespace RenriLia.Dali.Driver
{
    public class DaliDriver : BOSSMBusClient
    {
        private readonly Dali mDali;
        private Task mReadTask;
        private CancellationTokenSource mCancel;

        public DaliDriver(Dali device, string busFileName, int addressI2C) : base(device, busFileName, addressI2C)
        {
            mDali = device;
        }

        public override Task StartAsync()
        {
            mCancel = new CancellationTokenSource();
            // The cancellation source must exist before the loop starts, since the loop reads
            // mCancel; the task is kept so StopAsync can await it.
            mReadTask = ProcessReadListTaskAsync();
            ConnectionEstablished();
            return Task.CompletedTask;
        }

        public override async Task StopAsync()
        {
            if (mCancel != null)
                await mCancel.CancelAsync();

            if (mReadTask != null)
            {
                // Awaiting lets the loop see the cancellation and return; Task.Delay gets no
                // token, so a stop can wait up to one ReadInterval.
                await mReadTask;
                mReadTask.Dispose();
                mReadTask = null;
            }

            mCancel?.Dispose();
            mCancel = null;
        }

        public void SendCommand(CommandType commandType, DaliAddress address)
        {
            var data = new byte[2];
            data[0] = address.GetAddress(SelectionBit.Command);
            data[1] = (byte)commandType;

            // The item is tagged with the six-bit address, not the frame byte, and no reply is
            // expected.
            var item = new SMBusQueueItem(name: $"Command to {address.Address}", data, address.Address, requireResponse: false);
            mDali.WriteDebug(DebugLogSourceType.Driver, item.Name, item.Data);
            Enqueue(item);
        }

        public void SendQuery(QueryCommand queryCommand, DaliAddress address, bool discovery = false)
        {
            var data = new byte[2];
            data[0] = address.GetAddress(SelectionBit.Command);
            data[1] = (byte)queryCommand;

            // The discovery flag travels on the item, so OnSentAsync knows whether to create a
            // lamp or update existing ones.
            var item = new DaliQueueItem(name: $"Query {data[1]} for {address.Address}", data, address.Address, requireResponse: true)
            {
                Discovery = discovery
            };

            mDali.WriteDebug(DebugLogSourceType.Driver, item.Name, item.Data);
            Enqueue(item);
        }

        public void DiscoverLamps()
        {
            // Queries every short address from 0 to 63; each answer arrives later through
            // DaliQueueItem.OnSentAsync.
            for (byte i = 0; i < 64; i++)
                SendQuery(QueryCommand.QueryDeviceType, new DaliAddress(DeviceAddressType.Short, i), true);
        }

        public void SendDirectPowerLevel(byte powerLevel, DaliAddress address)
        {
            // A level of 255 is sent as 254.
            if (powerLevel > 254)
                powerLevel = 254;

            var data = new byte[2];
            // With the selection bit clear, the second byte is a power level; e.g. short address 5
            // gives address byte 0x0A.
            data[0] = address.GetAddress(SelectionBit.DirectLampPower);
            data[1] = powerLevel;

            var item = new SMBusQueueItem(name: $"Direct Lamp Power {data[1]} for {address.Address}", data, address.Address, requireResponse: false);
            mDali.WriteDebug(DebugLogSourceType.Driver, item.Name, item.Data);
            Enqueue(item);
        }

        public async Task ProcessReadListTaskAsync()
        {
            try
            {
                while (!mCancel.IsCancellationRequested)
                {
                    // The list is rebuilt on each pass, so lamps added or switched in the meantime
                    // are picked up.
                    var lampsList = mDali.Lamps.Where(x => x.CyclicalRead).ToList();
                    // With no lamps to read the pass still waits, so the loop never spins (nor
                    // holds StartAsync, which runs it up to its first wait).
                    if (lampsList.Count == 0)
                        await Task.Delay(mDali.ReadInterval);
                    foreach (var lamp in lampsList)
                    {
                        // A lamp that fails (one just added, whose driver is not set yet) is
                        // skipped for this pass, so the others are still read.
                        try
                        {
                            lamp.GetStatus();
                            lamp.GetActualLevel();
                        }
                        catch (Exception)
                        {

                        }

                        // Each lamp gets its two queries and then one ReadInterval wait, so lamps
                        // are polled one at a time; cancellation is checked after each wait.
                        await Task.Delay(mDali.ReadInterval);
                        if (mCancel.IsCancellationRequested)
                            return;
                    }
                }
            }
            catch (Exception)
            {

            }
        }
    }

    public class DaliQueueItem : SMBusQueueItem
    {
        public Dali Device => (Dali)Driver.NodeObject;

        public DaliQueueItem(string name, byte[] data, byte address, bool requireResponse) : base(name, data, address, requireResponse)
        {
        }

        public override async Task OnSentAsync()
        {
            if (Discovery)
            {
                // A zero response counts as no device; a nonzero one adds an OnOffLamp named after
                // the address.
                if (Response > 0)
                {
                    Device.WriteDebug(DebugLogSourceType.Driver, "Received discovery response with data: " + Response + ", Address: " + Address);
                    Device.Host.AddSubnode($"Lamp{Address}", new OnOffLamp { Address = Address });
                }
                else
                    Device.WriteDebug(DebugLogSourceType.Driver, "No device found on address " + Address);
            }
            else if ((Data[0] & 0x01) > 0 && Data[0] < 128)//when command is to device address A0000001
            {
                var lampsUpd = Device.Lamps.Where(x => x.Address == Address);
                foreach (var lamp in lampsUpd)
                    lamp.UpdateStatus(Response, Data[1], Address);
            }

            // The base handling runs after the reply has been routed.
            await base.OnSentAsync();
        }
    }
}
