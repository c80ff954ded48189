/*
 * Queued request that starts or stops adding a node: the constructor picks a start or stop payload
 * and wraps it, together with Command, through CreateRequestBytes.
 */
using RenriLia.Zwave.Driver.Common;

namespace RenriLia.Zwave.Driver.Commands
{
    public class AddNodeToNetwork : ZwaveQueueItem
    {
        public override byte Command { get { return (byte)MessageSerialType.AddNodeToNetwork; } }

        public AddNodeToNetwork(bool start)
        {
            Data = start ? StartData() : StopData();
        }

        /// <summary>
        /// Command is virtual, so while a subclass such as ControllerChange is being constructed,
        /// these calls already use the subclass's Command value.
        /// </summary>
        private byte[] StartData()
        {
            return CreateRequestBytes(Command, new byte[] { (byte)CommandMode.StartAnyOptions }, 1);
        }
        private byte[] StopData()
        {
            return CreateRequestBytes(Command, new byte[] { (byte)CommandMode.Stop }, 1);
        }
    }
}
