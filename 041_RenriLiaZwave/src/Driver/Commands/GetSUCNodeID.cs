/*
 * Sends a parameterless request for the SUC node id. The content of the reply is never read; the
 * reply only resumes the queue.
 */
using System.Threading.Tasks;
using RenriLia.Zwave.Driver.Common;

namespace RenriLia.Zwave.Driver.Commands
{
    public class GetSUCNodeID : ZwaveQueueItem
    {
        public sealed override byte Command { get { return (byte)MessageSerialType.GetSucNodeId; } }

        public GetSUCNodeID()
        {
            Data = CreateRequestBytes(Command);

        }
        public override async Task CheckResponseAsync(byte[] data)
        {
            await ResumeAsync();
        }
    }
}
