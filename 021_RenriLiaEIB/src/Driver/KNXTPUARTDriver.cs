/*
 * Drives a KNX TP-UART interface over a serial port. Write, Read and Response build a KNX standard
 * frame for a group address, wrap it in TP-UART byte pairs and queue it; EnqueueCemi does the same
 * for cEMI frames from the KNX server. OnReceive takes what the parser completes: a single control
 * byte acknowledges the pending item, and longer buffers are relayed to the KNX server and
 * reported to the device.
 */
using System.Linq;
using System.Collections.Generic;
using BOSCommon.Drivers;
using BOSCommon.Drivers.Common;
using BOSCommon.Log.Data;
using RenriLia.EIB.Common;
using RenriLia.EIB.Driver.Common;
using RenriLia.EIB.Driver.TPUART;

namespace RenriLia.EIB.Driver
{
	public class KNXTPUARTDriver : BOSSerialClient, IKNXDriver
	{
		private readonly KNX mDevice;
		private readonly CEMIConverter mCEMIConverter;

		public override int WriteDelay { get { return mDevice.SendingDelay; } }

		public override int ReadDelay { get { return mDevice.ReadDelay; } }

		/// <summary>
		/// Serial settings are the device's TP-UART COM port at 19200 baud, 8 data bits, even
		/// parity, one stop bit and no handshake.
		/// </summary>
		public KNXTPUARTDriver(KNX device) : base(device, device.COMPortTPUART, 19200, 8, System.IO.Ports.Parity.Even, System.IO.Ports.StopBits.One, System.IO.Ports.Handshake.None)
		{
			mDevice = device;
			mCEMIConverter = new CEMIConverter();
		}

		public override void Start()
		{
			// Reset is queued first as an acknowledged item, whose OnAck marks the connection
			// established. CRC activation follows, because the parser only completes frames that
			// end in a matching CRC16.
			Parser = new TPUARTPacketParser();

			Enqueue(new TPUARTQueueItem("Reset", KNXMessageType.Write, 0, Commands.ResetRequest));
			Enqueue(new TPUARTNoAckQueueItem("ActivateCRC", Commands.ActivateCRC));
		}

		public override void Stop()
		{
		}

		public void Write(EIBDataPoint dataPoint, object value)
		{
			var address = dataPoint.Address;
			var groupAddress = AddressHelper.StringToGroup(address);
			var data = dataPoint.GetSendData(value);
			var bytes = KNXStandardFrame.GetKNXStandardFrameBytes(APCIEnum.GroupValueWrite, mDevice.SourceAddress, groupAddress, data, dataPoint.ShortData);
			Enqueue(new TPUARTQueueItem("Write", KNXMessageType.Write, groupAddress, GetTPUART2Bytes(bytes)));
		}

		public void Read(EIBDataPoint eibDataPoint, string address)
		{
			var groupAddress = AddressHelper.StringToGroup(address);
			// A read carries a single 0x00 data byte with short data set.
			var bytes = KNXStandardFrame.GetKNXStandardFrameBytes(APCIEnum.GroupValueRead, mDevice.SourceAddress, groupAddress, new byte[1] { 0x00 }, true);
			Enqueue(new TPUARTQueueItem("Read", KNXMessageType.Read, groupAddress, GetTPUART2Bytes(bytes)));
		}

		public void Poll(EIBDataPoint eibDataPoint, string address)
		{
			this.Read(eibDataPoint, address);
		}

		public void Response(EIBDataPoint dataPoint, object value)
		{
			var address = dataPoint.Address;
			var groupAddress = AddressHelper.StringToGroup(address);
			var data = dataPoint.GetSendData(value);
			var bytes = KNXStandardFrame.GetKNXStandardFrameBytes(APCIEnum.GroupValueResponse, mDevice.SourceAddress, groupAddress, data, dataPoint.ShortData);
			Enqueue(new TPUARTQueueItem("Response", KNXMessageType.Response, groupAddress, GetTPUART2Bytes(bytes)));
		}

		public void EnqueueCemi(byte[] cemiBytes)
		{
			var knxStandardFrame = this.mCEMIConverter.CemiToKnxFrame(cemiBytes);
			// Queued without acknowledgement, so the ack call in OnReceive, which only reaches a
			// TPUARTQueueItem, leaves it alone.
			Enqueue(new TPUARTNoAckQueueItem("KNX Server to TP-UART", GetTPUART2Bytes(knxStandardFrame)));
		}

		public override void OnReceive(byte[] data)
		{
			// Dropping a leading 0x00 matches the two-byte control reply form that the parser
			// accepts.
			if (data[0] == 0)
			{
				data = data.Skip(1).ToArray();
			}
			if (data.Length == 1)
			{
				var dataByte = data[0];
				var controlMessage = TPUARTControlServices.GetControlService(dataByte);
				// Any recognised control byte acknowledges the last sent packet. The as-cast makes
				// this a no-op for no-ack items.
				if (controlMessage != TPUARTControlServicesEnum.None) (LastPacket as TPUARTQueueItem)?.OnAck();
				if (controlMessage == TPUARTControlServicesEnum.StateIndication)
				{
					var stateIndication = new TPUARTStateIndication(dataByte);
					if (stateIndication.ProtocolError) mDevice.WriteDebug(DebugLogSourceType.DriverSend, "TP-UART Protocol Error");
					if (stateIndication.ReceiveError) mDevice.WriteDebug(DebugLogSourceType.DriverSend, "TP-UART Receive Error");
					if (stateIndication.SlaveCollision) mDevice.WriteDebug(DebugLogSourceType.DriverSend, "TP-UART Slave Collision");
					if (stateIndication.TemperatureWarning) mDevice.WriteDebug(DebugLogSourceType.DriverSend, "TP-UART Temperature Warning");
					if (stateIndication.TransmitterError) mDevice.WriteDebug(DebugLogSourceType.DriverSend, "TP-UART Transmitter Error");
				}

				return;
			}

			// GetBytes strips the trailing CRC, and the same frame is then relayed to the KNX
			// server and decoded for the device.
			var retreivedKNXStandardParserBytes = TPUARTPacketParser.GetBytes(data);
			var knxStandardFrame = new KNXStandardFrame(retreivedKNXStandardParserBytes);
			mDevice.SendTunnelingRequestToKNXServer(this.mCEMIConverter.KNXFrameToCemi(retreivedKNXStandardParserBytes));

			var returnData = knxStandardFrame.GetKNXReturnData();
			mDevice.WriteDebug(DebugLogSourceType.DriverReceive, returnData.Address + ", " + knxStandardFrame.APCI.ToString(), knxStandardFrame.Data);
			mDevice.OnDataReceived(returnData);
		}


		/// <summary>
		/// Each frame byte is prefixed with 0x80 plus its index, and the last byte with 0x40 plus
		/// its index. For example, frame [a,b,c] becomes [0x80,a,0x81,b,0x42,c]. The frame must be
		/// non-empty, since Last() throws on an empty array.
		/// </summary>
		private byte[] GetTPUART2Bytes(byte[] knxStandardFrameBytes)
		{
			var bytes = new List<byte>();
			for (var i = 0; i < knxStandardFrameBytes.Length - 1; i++)
			{
				bytes.Add((byte)(0x80 + i));
				bytes.Add(knxStandardFrameBytes[i]);
			}
			bytes.Add((byte)(knxStandardFrameBytes.Length + 0x3F));
			bytes.Add(knxStandardFrameBytes.Last());
			return bytes.ToArray();
		}
	}
}
