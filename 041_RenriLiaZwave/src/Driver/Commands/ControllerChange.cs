/*
 * Variant of AddNodeToNetwork that sends the CreateNewPrimaryControllerMessage command, with its
 * own start payload and a CommandMode.Stop payload for stopping.
 */
using RenriLia.Zwave.Driver.Common;

namespace RenriLia.Zwave.Driver.Commands
{
    public class ControllerChange : AddNodeToNetwork
    {
        public sealed override byte Command { get { return (byte)MessageSerialType.CreateNewPrimaryControllerMessage; } }

        /// <summary>
        /// The base constructor has already filled Data using this class's Command, and the
        /// assignment below replaces it with this class's payloads.
        /// </summary>
        public ControllerChange(bool start)
            : base(start)
        {
            Data = start ? StartData() : StopData();
        }

        private byte[] StartData()
        {
            return CreateRequestBytes(Command, new byte[] { 0xC2 }, 1);
        }
        private byte[] StopData()
        {
            return CreateRequestBytes(Command, new[] { (byte)CommandMode.Stop }, 1);
        }
    }
}
