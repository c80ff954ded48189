// Stand-in for: a matter.js Matter server as its WebSocket API (ws://127.0.0.1:<port>/ws, schema 13) shows it to a client.
// What it does: sends its server info on connect and answers each command {message_id, command, args} with
// {message_id, result} or {message_id, error_code, details} from the fabric it keeps: a temperature sensor
// (node 1, with a Binding cluster) and an on/off light waiting to be commissioned with its setup code (or PIN).
// commission_with_code / commission_on_network add the device to the fabric and push node_added to the clients that
// started listening; an OnOff device_command (On, Off, Toggle), write_attribute or set_acl_entry (the root endpoint's
// ACL) changes the attribute (a Binding list or ACL entry kept under its fields' tags, as a device reports it) and
// pushes attribute_updated; remove_node takes a node out and pushes node_removed. Every command received is recorded.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using LGTV.StandIn;
using Newtonsoft.Json.Linq;

namespace MatterServer.StandIn
{
    public sealed class MatterServerStandIn : IDisposable
    {
        private const int NodeNotExists = 5, NodeCommissionFailed = 1, InvalidArguments = 8, InvalidCommand = 9;

        private readonly TcpListener mListener;
        private readonly List<Client> mClients = new List<Client>();
        private readonly List<MatterDevice> mDevices = new List<MatterDevice>();
        private ulong mNextNodeId = 1;
        private string mFabricLabel = "";
        private bool mWifiSet, mThreadSet;

        public MatterServerStandIn(int port = 0, string lightCode = "34970112332", int lightPin = 20202021)
        {
            mListener = new TcpListener(IPAddress.Loopback, port);
            var sensor = new MatterDevice(null, 0, MatterDevice.Attributes1("Temperature Sensor", 0x0302,
                (1026, 0, 2150), (1026, 1, -4000), (1026, 2, 12500), (1026, 65533, 4), (30, 0, new JArray())));
            Commission(sensor);
            mDevices.Add(new MatterDevice(lightCode, lightPin, MatterDevice.Attributes1("On/Off Light", 0x0100,
                (6, 0, false), (6, 65532, 1), (6, 65529, new JArray(0, 1, 2)), (6, 65533, 6))));
        }

        public int Port => ((IPEndPoint)mListener.LocalEndpoint).Port;

        /// <summary>The command names received, in order.</summary>
        public List<string> Commands { get; } = new List<string>();

        /// <summary>The commissioned nodes.</summary>
        public List<MatterDevice> Nodes
        {
            get { lock (mDevices) return mDevices.Where(d => d.NodeId != 0).ToList(); }
        }

        public void Start()
        {
            mListener.Start();
            new Thread(AcceptLoop) { IsBackground = true }.Start();
        }

        /// <summary>Changes an attribute as the device would report it, and pushes attribute_updated.</summary>
        public void SetAttribute(ulong nodeId, string path, JToken value)
        {
            lock (mDevices)
            {
                mDevices.Single(d => d.NodeId == nodeId).Attributes[path] = value;
            }
            PushEvent("attribute_updated", new JArray(nodeId, path, value));
        }

        public JToken GetAttribute(ulong nodeId, string path)
        {
            lock (mDevices) return mDevices.Single(d => d.NodeId == nodeId).Attributes[path];
        }

        private void Commission(MatterDevice device)
        {
            device.NodeId = mNextNodeId++;
            device.Commissioned = DateTime.UtcNow;
            if (!mDevices.Contains(device))
            {
                mDevices.Add(device);
            }
        }

        private void AcceptLoop()
        {
            while (true)
            {
                TcpClient tcp;
                try
                {
                    tcp = mListener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }
                new Thread(() => Serve(tcp)) { IsBackground = true }.Start();
            }
        }

        /// <summary>One client: the server info first, then one reply for each command it sends.</summary>
        private void Serve(TcpClient tcp)
        {
            var client = new Client(new WebSocketConnection(tcp.GetStream()));
            try
            {
                if (!client.Socket.Accept() || client.Socket.Path != "/ws")
                {
                    return;
                }
                lock (mClients) mClients.Add(client);
                client.Socket.Send(ServerInfo().ToString(Newtonsoft.Json.Formatting.None));
                string message;
                while ((message = client.Socket.Receive()) != null)
                {
                    client.Socket.Send(Answer(client, JObject.Parse(message)).ToString(Newtonsoft.Json.Formatting.None));
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                lock (mClients) mClients.Remove(client);
                client.Socket.Dispose();
            }
        }

        private JObject ServerInfo() => new JObject
        {
            ["fabric_id"] = "1",
            ["compressed_fabric_id"] = "1311768467294899695",
            ["schema_version"] = 13,
            ["min_supported_schema_version"] = 9,
            ["sdk_version"] = "stand-in",
            ["wifi_credentials_set"] = mWifiSet,
            ["thread_credentials_set"] = mThreadSet,
            ["bluetooth_enabled"] = false,
        };

        /// <summary>The reply to one command; events it causes are pushed before it.</summary>
        private JObject Answer(Client client, JObject request)
        {
            string command = (string)request["command"];
            JObject args = request["args"] as JObject ?? new JObject();
            lock (Commands) Commands.Add(command);
            var reply = new JObject { ["message_id"] = request["message_id"] };
            try
            {
                reply["result"] = Execute(client, command, args);
            }
            catch (MatterError e)
            {
                reply["error_code"] = e.Code;
                reply["details"] = e.Message;
            }
            return reply;
        }

        private JToken Execute(Client client, string command, JObject args)
        {
            switch (command)
            {
                case "start_listening":
                    client.Listening = true;
                    return NodeList();
                case "get_nodes":
                    return NodeList();
                case "get_node":
                    return Node(args).ToJson();
                case "server_info":
                    return ServerInfo();
                case "diagnostics":
                    return new JObject { ["info"] = ServerInfo(), ["nodes"] = NodeList(), ["events"] = new JArray() };
                case "get_vendor_names":
                    return new JObject { ["65521"] = "Test Vendor" };
                case "set_loglevel":
                case "interview_node":
                case "resync_icd":
                    return null;
                case "set_default_fabric_label":
                    mFabricLabel = (string)args["label"];
                    return null;
                case "get_fabric_label":
                    return new JObject { ["fabric_label"] = mFabricLabel };
                case "set_wifi_credentials":
                    mWifiSet = true;
                    return null;
                case "set_thread_dataset":
                    mThreadSet = true;
                    return null;
                case "get_network_topology":
                    return new JObject { ["collected_at"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(), ["connections"] = new JArray(),
                        ["nodes"] = new JArray(Nodes.Select(d => new JObject { ["id"] = "node-" + d.NodeId, ["kind"] = "matter", ["network_type"] = "ethernet", ["node_id"] = d.NodeId, ["available"] = true })) };
                case "get_thread_border_routers":
                case "get_thread_diagnostics":
                    return new JArray();
                case "discover":
                    // Every device waiting to be commissioned is reported with the same fixed
                    // discriminator, vendor id and commissioning mode. A real server reports what
                    // each device advertises.
                    lock (mDevices) return new JArray(mDevices.Where(d => d.NodeId == 0).Select(d => new JObject { ["long_discriminator"] = 3840, ["vendor_id"] = 65521, ["device_name"] = d.ProductName, ["commissioning_mode"] = 1 }));
                case "commission_with_code":
                    return CommissionBy(d => d.SetupCode == (string)args["code"], "code " + args["code"]);
                case "commission_on_network":
                    return CommissionBy(d => d.SetupPin == (int?)args["setup_pin_code"], "PIN " + args["setup_pin_code"]);
                case "remove_node":
                    MatterDevice removed = Node(args);
                    lock (mDevices) mDevices.Remove(removed);
                    PushEvent("node_removed", removed.NodeId);
                    return null;
                case "ping_node":
                    Node(args);
                    // The node only has to exist. No ping is sent, and the reply is always the
                    // loopback address marked reachable, where a real server pings the node's own
                    // addresses.
                    return new JObject { ["127.0.0.1"] = true };
                case "get_node_ip_addresses":
                    Node(args);
                    // The reply is always the loopback address, whatever addresses the node has.
                    return new JArray("127.0.0.1");
                case "check_node_update":
                    Node(args);
                    // Nothing is checked. The node only has to exist, and the reply is always
                    // null.
                    return null;
                case "get_icd_state":
                    Node(args);
                    // The reply is always "not supported, not registered", whatever the node is.
                    return new JObject { ["supported"] = false, ["lit_supported"] = false, ["registered"] = false };
                case "read_attribute":
                    MatterDevice read = Node(args);
                    string readPath = (string)args["attribute_path"];
                    lock (mDevices) return new JObject(read.Attributes.Properties().Where(p => p.Name == readPath).Select(p => new JProperty(p.Name, p.Value)));
                case "write_attribute":
                    string writePath = (string)args["attribute_path"];
                    SetAttribute(Node(args).NodeId, writePath, writePath.Split('/')[1] == "30" ? Tagged(args["value"], BindingTags) : args["value"]);
                    return new JArray(new JObject { ["Path"] = args["attribute_path"], ["Status"] = 0 });
                case "set_acl_entry":
                    SetAttribute(Node(args).NodeId, "0/31/0", Tagged(args["entry"], AclTags));
                    return new JArray(new JObject { ["Path"] = "0/31/0", ["Status"] = 0 });
                case "device_command":
                    return DeviceCommand(args);
                case "open_commissioning_window":
                    Node(args);
                    // The node only has to exist. No window is opened, and every node gets these
                    // same fixed codes, where a real server opens a window on that node and
                    // returns codes generated for it.
                    return new JObject { ["setup_pin_code"] = "20202021", ["setup_manual_code"] = "34970112332", ["setup_qr_code"] = "MT:Y.K9042C00KA0648G00" };
                default:
                    throw new MatterError(InvalidCommand, $"Unknown command {command}.");
            }
        }

        private JArray NodeList() => new JArray(Nodes.Select(d => d.ToJson()));

        private static readonly Dictionary<string, string> BindingTags = new Dictionary<string, string> { ["node"] = "1", ["group"] = "2", ["endpoint"] = "3", ["cluster"] = "4" };
        private static readonly Dictionary<string, string> AclTags = new Dictionary<string, string> { ["privilege"] = "1", ["auth_mode"] = "2", ["subjects"] = "3", ["targets"] = "4" };
        private static readonly Dictionary<string, string> AclTargetTags = new Dictionary<string, string> { ["cluster"] = "0", ["endpoint"] = "1", ["device_type"] = "2" };

        /// <summary>A written list of structs (Binding targets, ACL entries) as the device reports it: each field under its tag.</summary>
        private static JToken Tagged(JToken value, Dictionary<string, string> tags)
        {
            return value is JArray list
                ? new JArray(list.Select(item => new JObject(((JObject)item).Properties().Select(p =>
                    new JProperty(tags.TryGetValue(p.Name, out string tag) ? tag : p.Name, p.Name == "targets" ? Tagged(p.Value, AclTargetTags) : p.Value)))))
                : value;
        }

        private MatterDevice Node(JObject args)
        {
            ulong nodeId = (ulong?)args["node_id"] ?? 0;
            lock (mDevices) return mDevices.FirstOrDefault(d => d.NodeId == nodeId && nodeId != 0) ?? throw new MatterError(NodeNotExists, $"Node {nodeId} does not exist.");
        }

        private JToken CommissionBy(Func<MatterDevice, bool> matches, string what)
        {
            MatterDevice device;
            lock (mDevices)
            {
                device = mDevices.FirstOrDefault(d => d.NodeId == 0 && matches(d)) ?? throw new MatterError(NodeCommissionFailed, $"Commissioning failed: no device in commissioning mode answers {what}.");
                Commission(device);
            }
            PushEvent("node_added", device.ToJson());
            return device.ToJson();
        }

        /// <summary>The OnOff cluster's On, Off and Toggle change attribute 0 of the endpoint.</summary>
        private JToken DeviceCommand(JObject args)
        {
            MatterDevice device = Node(args);
            string path = $"{args["endpoint_id"]}/{args["cluster_id"]}/0";
            string name = (string)args["command_name"];
            if ((int?)args["cluster_id"] != 6 || device.Attributes[path] == null || !new[] { "On", "Off", "Toggle" }.Contains(name))
            {
                throw new MatterError(InvalidArguments, $"Command {name} is not supported on {path}.");
            }
            bool on = name == "On" || name == "Toggle" && !(bool)device.Attributes[path];
            SetAttribute(device.NodeId, path, on);
            return null;
        }

        private void PushEvent(string name, JToken data)
        {
            string message = new JObject { ["event"] = name, ["data"] = data }.ToString(Newtonsoft.Json.Formatting.None);
            Client[] clients;
            lock (mClients) clients = mClients.Where(c => c.Listening).ToArray();
            foreach (Client client in clients)
            {
                client.Socket.Send(message);
            }
        }

        public void Dispose()
        {
            mListener.Stop();
            Client[] clients;
            lock (mClients) clients = mClients.ToArray();
            foreach (Client client in clients)
            {
                client.Socket.Dispose();
            }
        }

        private sealed class Client
        {
            public Client(WebSocketConnection socket)
            {
                Socket = socket;
            }

            public WebSocketConnection Socket { get; }

            public bool Listening { get; set; }
        }

        private sealed class MatterError : Exception
        {
            public MatterError(int code, string message) : base(message)
            {
                Code = code;
            }

            public int Code { get; }
        }
    }
}
