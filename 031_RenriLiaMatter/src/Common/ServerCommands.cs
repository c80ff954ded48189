/*
 * Holds the command names as string constants, one for each server command. The string value, not
 * the constant's identifier, is the text that has to match what the server accepts. Several
 * identifiers differ from their values, so search by value when tracing a command.
 */
namespace RenriLia.Matter.Common
{
    public static class ServerCommands
    {
        /// <summary>
        /// The identifier is DiscoverCommissionableNodes, but the text is only "discover".
        /// </summary>
        public const string DiscoverCommissionableNodes = "discover";

        public const string DeviceCommand = "device_command";

        public const string InterviewNode = "interview_node";

        public const string OpenCommissioningWindow = "open_commissioning_window";

        public const string CommissionWithCode = "commission_with_code";

        public const string CommissionOnNetwork = "commission_on_network";

        public const string RemoveNode = "remove_node";

        public const string SetThreadDataset = "set_thread_dataset";

        public const string SetWifiCredentials = "set_wifi_credentials";

        public const string StartListening = "start_listening";

        public const string PingNode = "ping_node";

        public const string GetNodeIPAddresses = "get_node_ip_addresses";

        public const string GetNodes = "get_nodes";

        public const string GetNode = "get_node";

        /// <summary>
        /// GetServerInfo and GetServerDiagnostics drop the get_ prefix: their values are
        /// server_info and diagnostics.
        /// </summary>
        public const string GetServerInfo = "server_info";

        public const string GetServerDiagnostics = "diagnostics";

        public const string GetThreadBorderRouters = "get_thread_border_routers";

        public const string GetThreadDiagnostics = "get_thread_diagnostics";

        public const string GetNetworkTopology = "get_network_topology";

        public const string GetVendorNames = "get_vendor_names";

        public const string ReadAttribute = "read_attribute";

        public const string WriteAttribute = "write_attribute";

        public const string CheckNodeUpdate = "check_node_update";

        public const string UpdateNode = "update_node";

        public const string SetDefaultFabricLabel = "set_default_fabric_label";

        public const string SetAclEntry = "set_acl_entry";

        public const string SetNodeBinding = "set_node_binding";

        /// <summary>
        /// set_loglevel writes loglevel as one word, unlike the underscore-separated words
        /// elsewhere.
        /// </summary>
        public const string SetLogLevel = "set_loglevel";

        public const string GetFabricLabel = "get_fabric_label";

        public const string GetIcdState = "get_icd_state";

        public const string RegisterIcd = "register_icd";

        public const string UnregisterIcd = "unregister_icd";

        public const string ResyncIcd = "resync_icd";
    }
}
