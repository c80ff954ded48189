/*
 * Request model for proxy discovery carrying the source node ID and the numbers of attribute and
 * event paths, each count an unsigned 16-bit value.
 */
namespace RenriLia.Matter.Models.Commands.ProxyDiscovery.Request
{
    public class ProxyDiscoverRequestCommand
    {
        public ProxyDiscoverRequestCommand(ulong sourceNodeId, ushort numAttributePaths, ushort numEventPaths)
        {
            SourceNodeId = sourceNodeId;
            NumAttributePaths = numAttributePaths;
            NumEventPaths = numEventPaths;
        }
        public ulong SourceNodeId { get; set; }
        public ushort NumAttributePaths { get; set; }
        public ushort NumEventPaths { get; set; }
    }
}
