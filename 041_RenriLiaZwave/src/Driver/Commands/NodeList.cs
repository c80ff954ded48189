/*
 * Requests the controller's init data, passes the node ids decoded from offset 7 of the reply to
 * Resp, then resumes.
 */
using System.Threading.Tasks;
using RenriLia.Zwave.Driver.Common;
using RenriLia.Zwave.Driver.Helpers;

namespace RenriLia.Zwave.Driver.Commands
{
    public class NodeList : ZwaveQueueItem
    {
        public NodeListDelegate Resp;

        public sealed override byte Command { get { return (byte)MessageSerialType.SerialApiGetInitData; } }

        public NodeList( NodeListDelegate response)
        {
            Resp = response;
            Data = CreateRequestBytes(Command);

        }
        public override async Task CheckResponseAsync(byte[] data)
        {
            // Resp must be set, because it is invoked without a null check.
            Resp.Invoke(IdDecoder.GetNodeIds(data, 7));

            await ResumeAsync();
        }
    }
}
