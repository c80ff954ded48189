/*
 * Drives a KNX TP-UART adapter over a serial port and lets only one queued packet be in flight at
 * a time. Outgoing group writes, reads and responses, and tunnelled CEMI messages, are turned into
 * standard frames and then wrapped in the TP-UART2 byte format before being queued. The replies
 * are handled in OnReceiveAsync. A single byte is a control service, which acknowledges the
 * pending Reset, StateRequest or data packet. Longer data is a bus frame, which is forwarded to
 * the KNX server and the device. CEMI items are tracked in a locked list until a data confirm
 * arrives or StopAsync flushes them, and each tracked item gets exactly one confirmation. A
 * 15-second timer sends a StateRequest only after the adapter has been silent for that long,
 * because every received byte restarts it.
 */
namespace RenriLia.Jigsaw.Drivers
{
    using System;
    using System.Collections.Generic;
    using System.IO.Ports;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Timers;
    using BOSCommon.Drivers;
    using BOSCommon.Drivers.Common;
    using BOSCommon.Log.Data;
    using RenriLia.EIB.Common;
    using RenriLia.EIB.Driver.Common;
    using RenriLia.EIB.Driver.TPUART;

    public class KNXTPUARTDriver : BOSSerialClient, IKNXDriver
    {
        /// <summary>
        /// CEMI items that have been enqueued but not yet confirmed. It is shared by the caller
        /// threads, the receive path and StopAsync, so every access holds its lock.
        /// </summary>
        private readonly List<TPUARTCemiQueueItem> _unconfirmedCemiItems = new List<TPUARTCemiQueueItem>();
        private readonly KNXJigsaw _device;
        private readonly CEMIConverter _cemiConverter;

        private Timer _pingTimer;

        public override int WriteDelay => _device.SendingDelay;

        public override int ReadDelay => _device.ReadDelay;

        protected override bool OneSenderAtATime => true;

        public KNXTPUARTDriver(KNXJigsaw device)
            : base(device, device.COMPortTPUART, 19200, 8, Parity.Even, StopBits.One, Handshake.None)
        {
            _device = device;
            _cemiConverter = new CEMIConverter();
        }

        public override Task StartAsync()
        {
            Parser = new TPUARTPacketParser();

            // AutoReset is false, so the timer fires once per restart. OnPingTimerTick and
            // OnReceiveAsync restart it through ResetPingTimer.
            _pingTimer = new Timer(15000) { AutoReset = false };
            _pingTimer.Elapsed += OnPingTimerTick;

            // Reset is queued ahead of the first StateRequest. When the reset indication comes
            // back, AfterResetActions queues SetAddress and ActivateCRC behind it.
            Enqueue(new TPUARTQueueItem("Reset", KNXMessageType.WriteValue, 0, Commands.ResetRequest));
            OnPingTimerTick(this, EventArgs.Empty);
            return Task.CompletedTask;
        }

        public override Task StopAsync()
        {
            if (_pingTimer != null)
            {
                // The handler is detached before disposal so that a tick already pending does not
                // enqueue a StateRequest after stop.
                _pingTimer.Elapsed -= OnPingTimerTick;
                _pingTimer.Stop();
                _pingTimer.Dispose();
                _pingTimer = null;
            }

            _device.ConnectionDropped();

            // The list is copied and cleared under the lock, and the failed confirmations are sent
            // outside it. A later data confirm for one of these items then finds nothing to remove
            // in Confirm, so no second confirmation is sent.
            List<TPUARTCemiQueueItem> unconfirmedCemiItems;
            lock (_unconfirmedCemiItems)
            {
                unconfirmedCemiItems = _unconfirmedCemiItems.ToList();
                _unconfirmedCemiItems.Clear();
            }

            foreach (TPUARTCemiQueueItem item in unconfirmedCemiItems)
            {
                SendConfirmation(item.KnxStandardFrame, true);
            }

            return Task.CompletedTask;
        }

        private void OnPingTimerTick(object sender, EventArgs eArgs)
        {
            Enqueue(new TPUARTQueueItem("StateRequest", KNXMessageType.WriteValue, 0, Commands.StateRequest));
            ResetPingTimer();
        }

        private void ResetPingTimer()
        {
            // StopAsync sets the timer to null, so data or a tick arriving after stop must not
            // touch it.
            if (_pingTimer == null)
            {
                return;
            }

            // Stop followed by Start restarts the full 15-second countdown instead of leaving the
            // old one running.
            _pingTimer.Stop();
            _pingTimer.Start();
        }

        public void Write(EIBDataPoint dataPoint, object value)
        {
            ushort groupAddress = AddressHelper.StringToGroup(dataPoint.Address);
            byte[] data = dataPoint.GetSendData(value);
            // The item is keyed by the destination group address, and the debug message in
            // OnDataConfirmAsync uses that key when the write is not acknowledged.
            byte[] frame = KNXStandardFrame.GetKNXStandardFrameBytes(APCIEnum.GroupValueWrite, AddressHelper.StringToGroup(_device.SourceAddress), groupAddress, data, dataPoint.ShortData);
            Enqueue(new TPUARTQueueItem("Write", KNXMessageType.WriteValue, groupAddress, this.GetTPUART2Bytes(frame)));
        }

        /// <summary>
        /// The group address comes from the address argument, not from eibDataPoint.Address, and
        /// the data point itself is unused. The frame carries a single zero data byte marked as
        /// short data.
        /// </summary>
        public void Read(EIBDataPoint eibDataPoint, string address)
        {
            ushort groupAddress = AddressHelper.StringToGroup(address);

            byte[] frame = KNXStandardFrame.GetKNXStandardFrameBytes(
                APCIEnum.GroupValueRead,
                AddressHelper.StringToGroup(_device.SourceAddress),
                groupAddress,
                new byte[] { 0 },
                true);
            Enqueue(new TPUARTQueueItem("Read", KNXMessageType.ReadValue, groupAddress, this.GetTPUART2Bytes(frame)));
        }

        public void Poll(EIBDataPoint eibDataPoint, string address)
        {
            Read(eibDataPoint, address);
        }

        public void Response(EIBDataPoint dataPoint, object value)
        {
            ushort groupAddress = AddressHelper.StringToGroup(dataPoint.Address);
            byte[] data = dataPoint.GetSendData(value);
            byte[] frame = KNXStandardFrame.GetKNXStandardFrameBytes(
                 APCIEnum.GroupValueResponse,
                 AddressHelper.StringToGroup(_device.SourceAddress),
                 groupAddress,
                 data,
                 dataPoint.ShortData);
            Enqueue(new TPUARTQueueItem("Response", KNXMessageType.Response, groupAddress, this.GetTPUART2Bytes(frame)));
        }

        public void EnqueueCemi(CEMIMessage cemi)
        {
            byte[] frame = _cemiConverter.CemiToKnxFrame(cemi);

            // When there is no connection, the message is not queued at all and the caller at once
            // gets a failed confirmation.
            if (!_device.Connected)
            {
                SendConfirmation(frame, true);
                return;
            }

            TPUARTCemiQueueItem item = new TPUARTCemiQueueItem(this, cemi.DestinationAddress, this.GetTPUART2Bytes(frame), frame);
            // The item is tracked before it is enqueued, so a data confirm that arrives right
            // after sending can find it in Confirm.
            lock (_unconfirmedCemiItems)
            {
                _unconfirmedCemiItems.Add(item);
            }

            this.Enqueue(item);
        }

        /// <summary>
        /// Remove returns false when the item was already confirmed or flushed by StopAsync.
        /// Returning early then guarantees one confirmation per item.
        /// </summary>
        public void Confirm(TPUARTCemiQueueItem item, bool failed)
        {
            lock (_unconfirmedCemiItems)
            {
                if (!_unconfirmedCemiItems.Remove(item))
                {
                    return;
                }
            }

            SendConfirmation(item.KnxStandardFrame, failed);
        }

        /// <summary>
        /// Exceptions are logged and not rethrown, so one bad frame cannot stop the StopAsync loop
        /// or the receive path.
        /// </summary>
        private void SendConfirmation(byte[] knxStandardFrameBytes, bool failed)
        {
            try
            {
                byte[] frame = _cemiConverter.KNXFrameToConfirmation(knxStandardFrameBytes, failed);
                _device.OnCEMI(frame);
                _device.SendTunnelingRequestToKNXServer(frame);
            }
            catch (Exception e)
            {
                _device.WriteDebug(DebugLogSourceType.Serial, $"Exception in KNXTPUARTDriver while sending a confirmation: {e}", knxStandardFrameBytes);
            }
        }

        public override async Task OnReceiveAsync(byte[] data)
        {
            // Any reply counts as a sign of life, so the StateRequest is sent only after 15
            // seconds of silence.
            ResetPingTimer();

            // A leading zero byte is dropped before the length test: [0x00, x] is handled as the
            // single control byte x.
            if (data[0] == 0)
            {
                data = data.Skip(1).ToArray();
            }

            if (data.Length == 1)
            {
                byte controlServiceByte = data[0];
                TPUARTControlServicesEnum controlService = TPUARTControlServices.GetControlService(controlServiceByte);

                if (controlService == TPUARTControlServicesEnum.ResetIndication)
                {
                    // The pending packet is acknowledged only if it is the Reset. Otherwise it
                    // stays pending, although the reset actions still run.
                    if ((await GetLastPacketAsync() as TPUARTQueueItem)?.Name == "Reset")
                    {
                        await AckLastPacketAsync();
                    }

                    AfterResetActions();
                }

                if (controlService is TPUARTControlServicesEnum.DataConfirmSuccess or TPUARTControlServicesEnum.DataConfirmFail)
                {
                    await OnDataConfirmAsync(controlService == TPUARTControlServicesEnum.DataConfirmFail);
                }

                if (controlService == TPUARTControlServicesEnum.StateIndication)
                {
                    // As with Reset, only a pending StateRequest is acknowledged. Any state
                    // indication still marks the connection as established and logs its error
                    // flags.
                    if ((await GetLastPacketAsync() as TPUARTQueueItem)?.Name == "StateRequest")
                    {
                        await AckLastPacketAsync();
                    }

                    _device.ConnectionEstablished();

                    TPUARTStateIndication stateIndication = new TPUARTStateIndication(controlServiceByte);
                    if (stateIndication.SlaveCollision)
                    {
                        _device.WriteDebug(DebugLogSourceType.Serial, "TP-UART Slave Collision");
                    }

                    if (stateIndication.ReceiveError)
                    {
                        _device.WriteDebug(DebugLogSourceType.Serial, "TP-UART Receive Error");
                    }

                    if (stateIndication.TransmitterError)
                    {
                        _device.WriteDebug(DebugLogSourceType.Serial, "TP-UART Transmitter Error");
                    }

                    if (stateIndication.ProtocolError)
                    {
                        _device.WriteDebug(DebugLogSourceType.Serial, "TP-UART Protocol Error");
                    }

                    if (stateIndication.TemperatureWarning)
                    {
                        _device.WriteDebug(DebugLogSourceType.Serial, "TP-UART Temperature Warning");
                    }
                }
            }
            else
            {
                try
                {
                    // The last two bytes are treated as the CRC16 and cut off. A 9-byte reply
                    // leaves 7 frame bytes.
                    byte[] dataWithoutCRC16 = data.Take(data.Length - 2).ToArray();

                    // A short frame is only logged and parsing still goes ahead. Any exception
                    // from the frame constructor is caught below.
                    if (dataWithoutCRC16.Length < 7)
                    {
                        _device.WriteDebug(DebugLogSourceType.Driver, "Data without CRC16 is less than 8 bytes long.", dataWithoutCRC16);
                    }

                    KNXStandardFrame standardFrame = new KNXStandardFrame(dataWithoutCRC16);

                    if (standardFrame.RepeatFlag == 0)
                    {
                        return;
                    }

                    // When the pending packet is a CEMI item with identical frame bytes, the frame
                    // is the adapter echoing our own transmission. It is not forwarded as a new
                    // CEMI frame, because its confirmation comes from the data confirm. The data
                    // still reaches OnDataReceived below.
                    if (!((await GetLastPacketAsync() is TPUARTCemiQueueItem item) && item.KnxStandardFrame.SequenceEqual(dataWithoutCRC16)))
                    {
                        byte[] frame = _cemiConverter.KNXFrameToCemi(dataWithoutCRC16);
                        _device.OnCEMI(frame);
                        _device.SendTunnelingRequestToKNXServer(frame);
                    }

                    // A null return ends processing, so the device never receives frames for which
                    // no return data can be built.
                    KNXReturnData rd = standardFrame.GetKNXReturnData();
                    if (rd == null)
                    {
                        return;
                    }

                    _device.WriteDebug(DebugLogSourceType.Driver, rd.Address + ", " + standardFrame.APCI.ToString(), standardFrame.Data);
                    _device.OnDataReceived(rd);
                }
                catch (Exception e)
                {
                    _device.WriteDebug(DebugLogSourceType.Serial, $"Exception in KNXTPUARTDriver while parsing data to frames: {e}", data);
                }
            }
        }

        /// <summary>
        /// CEMI items get their confirmation, and other packets are only logged when the confirm
        /// failed. In every case the pending packet is then acknowledged so that the queue can move
        /// on.
        /// </summary>
        private async Task OnDataConfirmAsync(bool failed)
        {
            QueueItem queueItem = await this.GetLastPacketAsync();

            if (queueItem is TPUARTCemiQueueItem cemiItem)
            {
                Confirm(cemiItem, failed);
            }
            else if (failed && queueItem is TPUARTQueueItem packetItem)
            {
                this._device.WriteDebug(
                    DebugLogSourceType.Driver,
                    packetItem.Name + " to " + AddressHelper.GroupToString(GroupAddressesType.ThreeLevel, packetItem.Address) + " was not acknowledged by any device.");
            }

            await AckLastPacketAsync();
        }

        private async Task AckLastPacketAsync()
        {
            if (await GetLastPacketAsync() is TPUARTQueueItem packet)
            {
                await packet.OnAckAsync();
            }
        }

        private void AfterResetActions()
        {
            // With no source address, the SetAddress command is skipped and only CRC activation is
            // queued. Both commands use items that expect no acknowledgement.
            if (!string.IsNullOrEmpty(_device.SourceAddress))
            {
                List<byte> address = new List<byte>();
                address.AddRange(Commands.SetAddress);
                // BitConverter gives the low byte first on a little-endian machine, and Reverse
                // puts the high byte first. A value of 0x110A is sent as 0x11, 0x0A.
                address.AddRange(BitConverter.GetBytes(AddressHelper.StringToGroup(_device.SourceAddress)).Reverse().ToArray());
                Enqueue(new TPUARTNoAckQueueItem("SetAddress", address.ToArray()));
            }

            Enqueue(new TPUARTNoAckQueueItem("ActivateCRC", Commands.ActivateCRC));
        }

        /// <summary>
        /// Each frame byte except the last is preceded by 0x80 plus its index. The last byte is
        /// preceded by frame length plus 0x3F, which equals 0x40 plus its index. A 3-byte frame [A,
        /// B, C] becomes [0x80, A, 0x81, B, 0x42, C].
        /// </summary>
        private byte[] GetTPUART2Bytes(byte[] knxStandardFrameBytes)
        {
            List<byte> tpuart2Bytes = new List<byte>();
            for (int i = 0; i < knxStandardFrameBytes.Length - 1; i++)
            {
                tpuart2Bytes.Add((byte)(0x80 + i));
                tpuart2Bytes.Add(knxStandardFrameBytes[i]);
            }

            // Append length and last character (with no prefix)
            tpuart2Bytes.Add((byte)(knxStandardFrameBytes.Length + 0x3f));
            tpuart2Bytes.Add(knxStandardFrameBytes.Last());

            return tpuart2Bytes.ToArray();
        }
    }
}
