/*
 * Represents one hub device below a Fibaro node, with read-only info such as id, type and state,
 * and it owns the ValueClass subnodes that hold the device's readings. OnInit finds the parent
 * Fibaro, and WriteAsync forwards every command to it, so writes depend on OnInit having run. Name
 * comes from the host once the node is placed in the tree, and from the stored field before that.
 * AddSubnode and GetValueClasses attach and list the value objects under this node.
 */
using BOSCommon.Node;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSCommon.Node.Object;
using RenriLia.Fibaro.Common;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading.Tasks;

namespace RenriLia.Fibaro
{
    [NodeInfo(
        DisplayName = "Node",
        Icon = "Fibaro.svg",
        Info = ".",
        PreventDelete = false
    )]
    [Serializable]
    public class Node: NodeBase
    {
        /// <summary>
        /// False until OnInit has found a Fibaro parent; after that it follows the parent's
        /// DemoMode.
        /// </summary>
        public bool DemoMode => mFibaro != null && mFibaro.DemoMode;
        /// <summary>
        /// Set in OnInit; it stays null if GetParentObject finds no Fibaro.
        /// </summary>
        private Fibaro mFibaro;
        private string mName;
        private int nodeId;

        public Node()
        {
        }

        public Node(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
        {
        }

        protected override void OnCreate()
        {
            base.OnCreate();
            // New nodes start with the name "0". Once hosted, the getter returns the host's name,
            // so this value shows only while Host is null.
            Name = "0";
        }
        [NodeSetting(DisplayName = "Node Name", Category = "Info", ReadOnly = true)]
        public string Name
        {
            get => Host == null
                ? mName
                : Host.Name;
            set
            {
                // While hosted, this changes only mName and the getter still returns Host.Name, so
                // a rename has to go through the host, as Fibaro.RenameNode does.
                mName = value;
                OnPropertyChanged(nameof(Name));
            }
        }
        [NodeSetting(DisplayName = "Node ID", Category = "Info", ReadOnly = true, Description = "Network ID of the node.")]
        public int NodeId
        {
            get => nodeId;
            set
            {
                nodeId = value;
                OnPropertyChanged(nameof(NodeId));
            }
        }

        private string zwaveCompany;
        [NodeSetting(DisplayName = "Z-Wave Company", ReadOnly = true)]
        public string ZwaveCompany
        {
            get => zwaveCompany;
            set
            {
                zwaveCompany = value;
                OnPropertyChanged(nameof(ZwaveCompany));
            }
        }

        private string zwaveVersion;
        [NodeSetting(DisplayName = "Z-Wave Version", ReadOnly = true)]
        public string ZwaveVersion
        {
            get => zwaveVersion;
            set
            {
                zwaveVersion = value;
                OnPropertyChanged(nameof(ZwaveVersion));
            }
        }

        private string deviceType;
        /// <summary>
        /// Type of device.
        /// </summary>
        [NodeSetting(DisplayName = "Device Type", Category = "Info", ReadOnly = true, Description = "Type of device.")]
        public string DeviceType
        {
            get => deviceType;
            set
            {
                deviceType = value;
                OnPropertyChanged(nameof(DeviceType));
            }
        }

        private string deviceState;
        /// <summary>
        /// DeviceState.
        /// </summary>
        [NodeSetting(DisplayName = "Device state", Category = "Info", ReadOnly = true)]
        public string DeviceState
        {
            get => deviceState;
            set
            {
                deviceState = value;
                OnPropertyChanged(nameof(DeviceState));
            }
        }

        private string statusString;

        [NodeValue(Hidden = true)]
        public string StatusString
        {
            get => statusString;
            set
            {
                statusString = value;
                this.OnPropertyChanged(nameof(StatusString));
            }
        }
        protected override void OnInit()
        {
            base.OnInit();
            // Must run before WriteAsync, which uses mFibaro without a null check.
            mFibaro = (Fibaro)Host.GetParentObject(typeof(Fibaro));
        }
        public async Task WriteAsync(string command, JObject jsonBody = null)
        {
            // The parent decides whether to write, reconnect or throw; jsonBody may be null.
            await mFibaro.WriteAsync(command, jsonBody);
        }
        public NodeHost AddSubnode(ValueClass smv, string name)
        {
            // A null host means the subnode was not added. The subnode view is refreshed only on
            // success, and only when Config exists.
            var host = Host.AddSubnode(name, smv);
            if (host != null)
                Host.Config?.RefreshSubnodes(Host);
            return host;
        }
        public List<ValueClass> GetValueClasses()
        {
            // Collects ValueClass objects at any depth below this node into a new list.
            return Host.GetDescendantsNodeObjectsOfType<ValueClass>().ToList();
        }
    }
}
