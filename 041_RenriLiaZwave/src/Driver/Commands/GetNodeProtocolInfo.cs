/*
 * Requests protocol info for one node and passes the decoded reply to the node, together with the
 * class list and the Discovery procedure captured when the request was built.
 */
using System.Threading.Tasks;
using RenriLia.Zwave.Driver.Common;
using RenriLia.Zwave.Procedures;

namespace RenriLia.Zwave.Driver.Commands
{
    public class GetNodeProtocolInfo : ZwaveQueueItemNode
    {
        public byte[] Classes;
        private readonly Discovery mProcedure;
        
        public sealed override byte Command { get { return (byte)MessageSerialType.GetNodeProtocolInfo; } }

        public static class SecurityFlags 
        {
           public const byte SECURITY_FLAG_SENSOR_250_MS = 0x20;
           public const byte SECURITY_FLAG_SENSOR_1000_MS = 0x40;
           public const byte SECURITY_FLAG_BEAM_CAPABILITY = 0x10;
        }

        public GetNodeProtocolInfo(Node node, byte[] classes, Discovery procedure)
            :base(node)
        {
            mProcedure = procedure;
            Classes = classes;
            Data = CreateRequestBytes(Command, new[]
                                                    {
                                                        NodeId,
                                                    });
        }
        public override async Task CheckResponseAsync(byte[] data)
        {
            // Listening is the top bit of offset 4. Routing is true if either bit of mask 0x60 at
            // offset 5 is set, so 0x20 and 0x40 both count.
            bool listen = (data[4] & 0x80) != 0;
            bool routing = (data[5] & 0x60) != 0;
            var basic = data[7];
            var generic = data[8];
            var specific = data[9];

            // Classes comes from the constructor, not from this reply.
            Node.OnGetNodeProtocolInfo(generic, specific, basic, listen, routing, Classes, mProcedure);

            await ResumeAsync();
        }
    }
}
