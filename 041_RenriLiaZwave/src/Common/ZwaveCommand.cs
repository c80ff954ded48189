/*
 * Describes one Z-Wave packet: the command class that owns it, the command identifier, the packet
 * type and payload, and an optional response command and status handler. IsTheSameAs compares
 * packets by type, class, command and payload.
 */
using System;
using BOSCommon.Helpers;

namespace RenriLia.Zwave.Common
{
    public class ZwaveCommand
    {
        public CommandClass CommandClass;
        public Enum Command;
        public byte ResponseCommand { get; set; }
        public ZwavePacketType Type;
        public byte[] Data;
        public StatusHandlerDelegate StatusHandler;


        public string Name { get; set; }

        public object Value { get; set; }
        /// <summary>
        /// Read through the command class's node on each access, so CommandClass must be set.
        /// </summary>
        public byte NodeId { get { return CommandClass.Node.NodeId; } }

        public byte[] ExpectData { get; set; }

        public override string ToString()
        {
            return CommandClass.ID.ToString() + " " + CommandClass.GetType().Name + " " + Type.ToString() + " ";
        }

        public ZwaveCommand(CommandClass cmd, Enum identifier, ZwavePacketType type, byte[] data = null, byte responseCommand = 0, StatusHandlerDelegate statusHandler = null)
        {
            CommandClass = cmd;
            Command = identifier;
            Type = type;
            Data = data;
            ResponseCommand = responseCommand;
            StatusHandler = statusHandler;

            // Name is the class name, or class and command joined by a dot when a command is
            // given, such as "Association.Set" for AssociationCmd.Set.
            Name = CommandClass.GetType().Name;
            if (Command != null)
            {
                Name = CommandClass.GetType().Name + "." + Command?.ToString();
            }
        }

        public byte[] WriteData { get; set; }

        public bool IsTheSameAs(ZwaveCommand zwPacket)
        {
            if (Type != zwPacket.Type)
                return false;

            if (CommandClass != zwPacket.CommandClass)
                return false;

            // Equals matches equal enum values even when they are separate boxed objects.
            if (!Equals(Command, zwPacket.Command))
                return false;

            if (Type != zwPacket.Type)
                return false;

            // Value, ResponseCommand, ExpectData and StatusHandler are not compared.
            return ByteArrayUtil.Compare(Data, zwPacket.Data);
        }
    }
}
