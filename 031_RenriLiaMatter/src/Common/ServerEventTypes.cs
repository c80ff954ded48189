/*
 * Event type names as string constants. They cover node lifecycle, node events, attribute updates,
 * endpoint changes, server info, server shutdown, Thread diagnostics and network topology. Every
 * value is the constant's name in lowercase snake_case.
 */
namespace RenriLia.Matter.Common
{
    public static class ServerEventTypes
    {
        public const string NodeAdded = "node_added";

        public const string NodeUpdated = "node_updated";

        public const string NodeRemoved = "node_removed";

        public const string NodeEvent = "node_event";

        public const string AttributeUpdated = "attribute_updated";

        public const string ServerShutdown = "server_shutdown";

        public const string EndpointAdded = "endpoint_added";

        public const string EndpointRemoved = "endpoint_removed";

        public const string ServerInfoUpdated = "server_info_updated";

        public const string ThreadDiagnosticsUpdated = "thread_diagnostics_updated";

        public const string NetworkTopologyUpdated = "network_topology_updated";
    }
}
