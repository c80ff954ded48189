/*
 * Wraps one ZwaveCommand into a send request for its node. The constructor copies the packet's
 * fields and builds the frame, and CheckResponseAsync handles the transmit result. For SetGet
 * packets, the driver then offers incoming statuses to StatusResponse until one matches or the
 * timeout fires.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using RenriLia.Zwave.Common;
using RenriLia.Zwave.Driver.Common;

namespace RenriLia.Zwave.Driver.Commands
{
    public class SendData : ZwaveQueueItemNode
    {
        public override byte Command { get { return (byte)MessageSerialType.ApplicationCommandSend; } }

        public ZwaveCommand Packet;
        public ZwavePacketType Type { get; set; }
        public CommandClass RequestCommand;
        public int Instance;
        public byte ResumeCommand { get; set; }
        public StatusHandlerDelegate StatusHandler;
        public override double ResponseTimeout { get { return 65 * 1000; } } // 65 Seconds

        public SendData(ZwaveCommand packet)
            : base(packet.CommandClass.Node)
        {
            Packet = packet;
            Type = packet.Type;
            RequestCommand = packet.CommandClass;
            ResumeCommand = packet.ResponseCommand;
            StatusHandler = packet.StatusHandler;
            Name = packet.Name;
            // Instance must be set before FinalizeFrame runs below, because it decides whether the
            // multi instance header is added.
            Instance = packet.CommandClass.Instance;
            Value = packet.Value;

            // The payload is the command class id, then the command byte if there is one, then any
            // data bytes.
            var msg = new List<byte> { packet.CommandClass.CommandClassId };

            if (packet.Command != null)
            {
                msg.Add(Convert.ToByte(packet.Command));
            }
            if (packet.Data != null)
            {
                msg.AddRange(packet.Data.ToList());
            }

            Data = FinalizeFrame(msg.ToArray(), Node.NodeId);
        }

        /// <summary>
        /// Set to true once a SetGet packet has been transmitted, so a later timeout can tell a
        /// missing reply from a failed send.
        /// </summary>
        private bool mSent;

        public override async Task CheckResponseAsync(byte[] data)
        {
            if (data[5] == 0)  // Transmit ok
            {
                Node.PacketSent(Packet);
                if (Type == ZwavePacketType.SetGet)
                {
                    // The item is not resumed here; it waits for StatusResponse to match a reply,
                    // or for the timeout.
                    mSent = true;
                    WaitForStatus(5000); //5 segundos
                }
                else if (Type == ZwavePacketType.Set)
                {
                    if (RequestCommand is CommandClassValueSet set)
                    {
                        set.SetValueAck( Value);
                    }

                    await ResumeAsync();
                }
            }
            else
            {
                // Any non-zero transmit status counts as no response and resumes at once.
                Node.PacketNoResponse(Packet);
                await ResumeAsync();
            }
        }

        private byte[] FinalizeFrame(byte[] msg, int nodeId)
        {
            // Example: a 3 byte payload with Instance 2 gives nodeId, 7, 0x60, 0x0D, 0x01, 0x02,
            // then the payload, then 0x25. With Instance 0 the length byte is 3 and no header is
            // added.
            int msgExtra = (Instance > 0) ? 4 : 0; // n for multi instance command
            var frameBytes = new List<byte> { (byte)nodeId, (byte)(msg.Length + msgExtra) };
            if (Instance > 0)
            {
                frameBytes.Add(0x60); // Multi Instance
                frameBytes.Add(0x0D); // Multi Instance
                frameBytes.Add(0x01); // Encapsulated
                frameBytes.Add((byte)Instance);
            }
            frameBytes.AddRange(msg);
            frameBytes.Add(0x25); //TRANSMIT_OPTION_ACK | TRANSMIT_OPTION_AUTO_ROUTE | 
            return CreateRequestBytes(Command, frameBytes.ToArray(), 255);
        }

        #region Overrides

        public override async Task OnResponseTimeoutAsync()
        {
            RequestCommand.SetTimeout(mSent);
            await base.OnResponseTimeoutAsync();
        }

        public override bool StatusResponse(ZwaveStatus zw)
        {
            try
            {
                // A status matches only when it has the same node, instance and command class and
                // its first data byte equals ResumeCommand. The handler then decides, and a true
                // result makes the driver resume this item instead of passing the status to the
                // device.
                if ((zw.NodeId == NodeId && zw.Instance  == Instance && zw.ClassId == RequestCommand.CommandClassId 
                     && zw.Data[0] == ResumeCommand )) 
                {
                    return StatusHandler != null && StatusHandler(zw.Data);

                }
                
                
            }
            catch (Exception e)
            {
                // Errors such as an empty Data array are reported to the node and treated as no
                // match.
                Node.DeviceException("StatusResponse error in command class " + RequestCommand.GetType().Name, e);
            }
            return false;
        }

        #endregion
    }
}
