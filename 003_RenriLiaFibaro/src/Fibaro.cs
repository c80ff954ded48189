/*
 * Connects to a Fibaro hub and manages the device nodes found below this node in the tree. It
 * keeps the hub URL, username and password as settings, and builds a request driver and an event
 * driver in OnInit. Start opens the event connection when the node is enabled, and stop closes it.
 * Child nodes send commands through WriteAsync, which reconnects the request driver if needed.
 * Adding, removing or renaming a child node rebuilds DiscoveredNodes through UpdateNodeList, so
 * the published list matches the tree.
 */
using BOSCommon.Drivers;
using BOSCommon.Drivers.Common;
using BOSCommon.Helpers;
using BOSCommon.Node;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSCommon.Node.Object;
using RenriLia.Fibaro.Driver;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using RenriLia.Fibaro.Common;
using Exception = System.Exception;

namespace RenriLia.Fibaro
{
    /// <inheritdoc />
    [NodeInfo(
        DisplayName = "Fibaro",
        Icon = "Fibaro.svg",
        Info = "Universal driver HTTP requests.",
        Parents = "DorroFen.Devices, DorroFen",
        InDevelopment = true
    )]
    [Serializable]
    public class Fibaro : NodeBaseDeviceDemo
    {
        /// <summary>
        /// Device driver.
        /// </summary>
        private FibaroDriver mDriver;
        /// <summary>
        /// Event connection, kept apart from mDriver. OnStartAsync opens it and OnStopAsync closes
        /// it, while mDriver serves WriteAsync and GetDevices.
        /// </summary>
        private FibaroEventDriver mEventDriver;

        public Fibaro()
        {
        }

        /// <summary>
        /// Creates no drivers; those are built in OnInit, so Driver returns null until OnInit has
        /// run.
        /// </summary>
        public Fibaro(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {
        }

        private string url;
        /// <summary>
        /// Server URL
        /// </summary>
        [NodeSetting(DisplayName = "Host URL", Description = "Host URL (e.g. http://192.168.1.100/).")]
        public string Url
        {
            get => url;
            set
            {
                url = value;
                // Only stores the value and raises a change; the existing drivers are not rebuilt
                // here.
                this.OnPropertyChanged(nameof(Url));
            }
        }

        /// <summary>
        /// Username.
        /// </summary>
        private string username;

        /// <summary>
        /// Username.
        /// </summary>
        [NodeSetting(DisplayName = "Username", Description = "Username for request.")]
        public string Username
        {
            get => username;
            set
            {
                username = value;
                this.OnPropertyChanged(nameof(Username));
            }
        }

        /// <summary>
        /// Password.
        /// </summary>
        private string password;

        /// <summary>
        /// Password.
        /// </summary>
        [NodeSetting(DisplayName = "Password", PasswordField = true, Description = "Password for request.")]
        public string Password
        {
            get => password;
            set
            {
                password = value;
                this.OnPropertyChanged(nameof(Password));
            }
        }

        /// <summary>
        /// Always returns the same fixed text; the setting exists to host the panel named in
        /// ConfigControl.
        /// </summary>
        [NodeSetting(DisplayName = "Devices", Description = "List of devices included in the network.",
            ConfigControl = "Devices.Fibaro.DevicesPanel")]
        public string Devices => "Devices";

        /// <summary>
        /// Replaced as a whole by UpdateNodeList after each add, remove or rename, never edited in
        /// place.
        /// </summary>
        private List<BasicNodeInfo> discoveredNodes;

        [NodeValue(Hidden = true)]
        public List<BasicNodeInfo> DiscoveredNodes
        {
            get => discoveredNodes;
            set
            {
                discoveredNodes = value;
                this.OnPropertyChanged(nameof(DiscoveredNodes));
            }
        }
        protected override void OnInit()
        {
            base.OnInit();
            mDriver = new FibaroDriver(this);
            mEventDriver = new FibaroEventDriver(this);
            // Publishes the current DiscoveredNodes without rebuilding it.
            Host.ForcePropertyChange(nameof(DiscoveredNodes));
        }
        [NodeFunction(Hidden = true)]
        public List<BasicNodeInfo> GetNodeInfo()
        {
            // Builds one entry per descendant Node, in tree order, from its path, id, name, type
            // and state; with no nodes the result is an empty list.
            List<BasicNodeInfo> ls = [];
            foreach (Node node in Nodes)
            {
                ls.Add(new BasicNodeInfo(node.Host.Path, node.NodeId, node.Name, node.DeviceType, node.DeviceState));
            }
            return ls;
        }

        /// <summary>
        /// Nodes.
        /// </summary>
        public IEnumerable<Node> Nodes => Host.GetDescendantsNodeObjectsOfType<Node>();

        [NodeFunction(Hidden = true)]
        public List<Node> GetNodes()
        {
            // Sorts by NodeId in ascending order; OrderBy is stable, so nodes with equal ids keep
            // their tree order. Ids 7, 2, 5 come back as 2, 5, 7.
            return Nodes.ToList().OrderBy(x =>x.NodeId).ToList();

        }
        [NodeFunction(Hidden = true)]
        public Node GetNode(string name)
        {
            // Returns null when no node has that name; if the found node's object is not a Node,
            // the cast throws.
            return (Node)Host.GetNode(name, true)?.NodeObject;
        }
        public Node FindNode(int nodeId)
        {
            // With duplicate ids, the first one in tree order wins; an unknown id gives null.
            return Nodes.FirstOrDefault(gc => (gc.NodeId == nodeId));
        }
        private string nodeAdded;

        [NodeValue(Hidden = true)]
        public string NodeAdded
        {
            get => nodeAdded;
            set
            {
                nodeAdded = value;
                this.OnPropertyChanged(nameof(NodeAdded));
            }
        }

        private int nodeRemoved;

        [NodeValue(Hidden = true)]
        public int NodeRemoved
        {
            get => nodeRemoved;
            set
            {
                nodeRemoved = value;
                this.OnPropertyChanged(nameof(NodeRemoved));
            }
        }

        [NodeFunction(Hidden = true)]
        public void RenameNode(string oldName, string newName)
        {
            // For a hosted Node, Name is its host name. The first match in NodeId order is
            // renamed, and nothing happens if no node matches.
            Node node = GetNodes().FirstOrDefault(gc => (gc.Name == oldName));
            if (node?.Host == null)
                return;
            node.Host.Rename(newName);
            UpdateNodeList();
        }
        /// <summary>
        /// Retrieves the devices.
        /// </summary>
        [NodeFunction(Hidden = true)]
        public void GetDevices()
        {
            // Blocks the caller until the device query finishes; exceptions from the query reach
            // the caller unwrapped.
            mDriver.GetDevicesAsync().GetAwaiter().GetResult();
        }
        private string statusString;
        [NodeSetting(Hidden = true)]
        public string StatusString
        {
            get => statusString;
            protected set
            {
                statusString = value;
                this.OnPropertyChanged(nameof(StatusString));
            }
        }
        protected override async Task OnStartAsync()
        {
            await base.OnStartAsync();
            // Only the event connection opens here, and only when Enabled; the request driver
            // connects lazily in WriteAsync.
            if (Enabled)
            {
                await mEventDriver.ConnectAsync();
            }
        }
        protected override async Task OnStopAsync()
        {
            await base.OnStopAsync();
            await mEventDriver.DisconnectAsync();
        }
        /// <inheritdoc />
        public override IDriver Driver => mDriver;

        /// <summary>
        /// If connected, the command goes straight out. If enabled but not connected, Reconnecting
        /// is set, the request driver connects and the command is then written. Otherwise
        /// NotConnectedException is thrown with the host path. A failing ConnectAsync skips the
        /// write.
        /// </summary>
        internal async Task WriteAsync(string command, JObject jsonBody)
        {
            if (Connected)
            {
                await mDriver.WriteAsync(command, jsonBody);
            }
            else if (Enabled)
            {
                Reconnecting = true;
                await mDriver.ConnectAsync();
                await mDriver.WriteAsync(command, jsonBody);
            }
            else
            {
                throw new BOSCommon.Drivers.Exceptions.NotConnectedException(Host.Path, "[DeviceNotConnected]");
            }
        }
        public NodeHost AddNode(Node node)
        {
            // The subnode is keyed by node.Name. A null host means nothing was added, and then the
            // tree and the list stay untouched.
            NodeHost host = Host.AddSubnode(node.Name, node);
            if (host != null)
            {
                Host.Config?.RefreshTreeNode(Host);
                UpdateNodeList();
            }

            return host;
        }

        internal void RemoveNode(int nodeId)
        {
            // Removes the first node with that id; unknown ids are ignored.
            Node node = Nodes.FirstOrDefault(gc => gc.NodeId == nodeId);
            if (node?.Host != null)
            {
                node.Host.Remove();
                UpdateNodeList();
            }
        }

        public void UpdateNodeList()
        {
            // Assigning a fresh list always raises a change, even when its contents are the same.
            DiscoveredNodes = GetNodeInfo();
        }
        public void UpdateStatus(Node node, string statusString)
        {
            // A node named "Lamp" with id 12 and status "Timeout" gives "Lamp (12): Timeout".
            StatusString = (node.Name + " (" + node.NodeId + "): " + statusString);
        }

        /// <summary>
        /// Set to true by WriteAsync just before it reconnects the request driver.
        /// </summary>
        public bool Reconnecting;
    }
}
