/*
 * Queue item that expects an acknowledgement and carries a message type and group address.
 * AckTimeout returns 5000.
 */
using System;
using BOSCommon.Drivers.Common;
using RenriLia.EIB.Driver.Common;

namespace RenriLia.EIB.Driver.TPUART
{
	public class TPUARTQueueItem : QueueItemAck
	{
		public KNXMessageType Type { get; }
		public ushort Address { get; }
		public override double AckTimeout { get { return 5000d; } }

		public TPUARTQueueItem(string name, KNXMessageType type, ushort address, byte[] message = null)
		{
			Name = name;
			Data = message;
			Type = type;
			Address = address;
		}

		public override void OnAck()
		{
			// Matches the Name given in Start, so renaming the reset item would stop
			// ConnectionEstablished from being called.
			if (Name == "Reset") Driver.ConnectionEstablished();
			base.OnAck();
		}
	}
}
