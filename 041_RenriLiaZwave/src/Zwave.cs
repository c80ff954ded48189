/*
 * Represents a Z-Wave controller in the host tree. OnInit picks the driver, and the Driver
 * property exposes it: in Colibri mode that is the one owned by the first ZwaveNode child of the
 * general host, otherwise a new serial driver. Device children of type Node are looked up in the
 * tree by id, created on demand and summarized into DiscoveredNodes for the devices panel. At most
 * one procedure runs at a time through CurrentProcedure; StartProcedure fills it, and
 * StopProcedure or ProcedureFinished clear it and blank the published Procedure and
 * ProcedureStatus values.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using RenriLia.Zwave.Common;
using RenriLia.Zwave.Driver;
using RenriLia.Zwave.Driver.Commands;
using RenriLia.Zwave.Driver.Enums;
using RenriLia.Zwave.Procedures;
using BOSCommon.Drivers.Common;
using BOSCommon.Log.Data;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using RenriLia.Zwave.Properties;
using BOSCommon.Helpers.Hardware;
using ControllerChange = RenriLia.Zwave.Procedures.ControllerChange;

namespace RenriLia.Zwave
{
    [System.Serializable]
    [NodeInfoAttribute(DisplayName = "Z-Wave", Icon = "Zwave.svg", Info = "Zwave is used for connecting to ZWave adapters.", Parents = "DorroFen.Devices, DorroFen")]
    public class Zwave : ZwaveNode
    {
        public Zwave()
        {

        }
        public Zwave(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt) : base(info, ctxt)
        {

        }
        protected override void OnCreate()
        {
            base.OnCreate();
            // New instances start with a read delay of 250 between cyclical reads; base.OnCreate
            // runs first.
            ReadDelay = 250;
        }

        [NodeSetting(DisplayName = "Connection Type")]
        public ZwaveConnectionTypes ColibriConnectionType
        {
            get { return this.mColibriConnectionType; }
            set
            {
                this.mColibriConnectionType = value;
                // Each setting setter stores the value and raises OnPropertyChanged with the
                // property's own name.
                OnPropertyChanged("ColibriConnectionType");
            }
        }
        private ZwaveConnectionTypes mColibriConnectionType;

        /// <summary>
        /// Shown only while ColibriConnectionType equals Serial, through the filter pair in the
        /// attribute.
        /// </summary>
        [NodeSetting(DisplayName = "COM Port", Description = "Zwave controller COM port", FilterPropertyName = "ColibriConnectionType", FilterPropertyValue = ZwaveConnectionTypes.Serial, Validator = "Common.COMPortValidator", Editor = "General.TypeEditors.COMPortSelector")]
        public string COMPort
        {
            get { return this.mCOMPort; }
            set
            {
                this.mCOMPort = value;
                OnPropertyChanged("COMPort");
            }
        }
        private string mCOMPort;

        /// <summary>
        /// Returns the driver chosen in OnInit; it is null before OnInit and can stay null when the
        /// Colibri path finds no enabled driver.
        /// </summary>
        public override IDriver Driver
        {
            get
            {
                return this.ZwaveDriver;
            }
        }

        /// <summary>
        /// Queried from the host tree on every access, so results reflect children added or removed
        /// since the last call.
        /// </summary>
        public IEnumerable<Node> Nodes
        {
            get
            {
                return Host.GetDescendantsNodeObjectsOfType<Node>();
            }
        }

        [NodeSetting(DisplayName = "Read Delay", Category = "Settings", Description = "Delay between cyclical read commands [ms].")]
        public int ReadDelay
        {
            get { return this.mReadDelay; }
            set
            {
                this.mReadDelay = value;
                OnPropertyChanged("ReadDelay");
            }
        }
        private int mReadDelay;

        [NodeSetting(DisplayName = "Ping Enabled", Category = "Settings", Description = "On traffic heavy networks pings may prevent bOS to connect to the Z-Wave controller.")]
        public bool PingEnabled
        {
            get { return this.mPingEnabled; }
            set
            {
                this.mPingEnabled = value;
                OnPropertyChanged("PingEnabled");
            }
        }
        private bool mPingEnabled;

        [NodeSetting(Hidden = true)]
        public string ControllerCapabilities
        {
            get { return this.mControllerCapabilities; }
            set
            {
                this.mControllerCapabilities = value;
                OnPropertyChanged("ControllerCapabilities");
            }
        }
        private string mControllerCapabilities;

        [NodeSetting(DisplayName = "Devices", Description = "List of devices included in the network.", ConfigControl = "Devices.Zwave.DevicesPanel")]
        public string Devices
        {
            // Constant value; the property exists to attach the devices panel through
            // ConfigControl.
            get { return "Devices"; }
        }

        [NodeSetting(Hidden = true)]
        public string StatusString
        {
            get { return this.mStatusString; }
            protected set
            {
                this.mStatusString = value;
                OnPropertyChanged("StatusString");
            }
        }
        private string mStatusString;

        protected override void OnInit()
        {
            base.OnInit();

            // Colibri mode registers this node with the first ZwaveNode child of the general host
            // and takes that node's driver. A null driver is logged as an error, and with no such
            // child the error is logged and ZwaveDriver is not assigned.
            if (ColibriConnectionType == ZwaveConnectionTypes.Colibri)
            {
                List<ZwaveNode> mips = Host.GeneralHost.GetChildrensNodeObjectsOfType<ZwaveNode>().ToList();
                if (mips.Count > 0)
                {
                    mips[0].RegisterZwaveNode(this);
                    ZwaveDriver = mips[0].ZwaveDriver;
                    if (ZwaveDriver == null)
                        WriteDebug(DebugLogSourceType.Error, "ZwaveColibri is not enabled.");
                }
                else
                {
                    WriteDebug(DebugLogSourceType.Error, "No ZwaveColibri node found.");
                }
            }
            else
            {
                // Any other connection type gets a serial driver built around this node.
                ZwaveDriver = new Driver.ZwaveDriverSerial(this);
            }
            
            // Init always starts with no procedure and an empty procedure name and status.
            CurrentProcedure = null;
            UpdateProcedureStatus("", "");
        }
        protected override async Task OnStopAsync()
        {
            await base.OnStopAsync();

            // The driver can be null after the Colibri path, hence the check.
            if (ZwaveDriver != null)
                await ZwaveDriver.DisconnectAsync();
        }

        public void OnStatusReceived(ZwaveStatus zw)
        {
            // Every child whose NodeId matches the status id receives it; with no match the status
            // is dropped.
            foreach (var node in Nodes.Where(x => x.NodeId == zw.NodeId))
            {
                node.OnStatusReceived(zw);
            }
        }


        [NodeValue(Hidden = true)]
        public string Procedure
        {
            get { return this.mProcedure; }
            set
            {
                this.mProcedure = value;
                OnPropertyChanged("Procedure");
            }
        }
        private string mProcedure;
        [NodeValue(Hidden = true)]
        public string ProcedureStatus
        {
            get { return this.mProcedurStatus; }
            set
            {
                this.mProcedurStatus = value;
                OnPropertyChanged("ProcedureStatus");
            }
        }
        private string mProcedurStatus;

        /// <summary>
        /// The running procedure, or null when none; a non-null value makes StartProcedure refuse
        /// new ones.
        /// </summary>
        public ProcedureBase CurrentProcedure;
        [NodeFunction(Hidden = true)]
        public bool StartProcedure(string name)
        {
            if (CurrentProcedure != null)
                return false;

            // The names match the ProcedureName strings of the procedure classes.
            switch (name)
            {
                case "Discovery":
                    CurrentProcedure = new Discovery(this);
                    break;
                case "Inclusion":
                    CurrentProcedure = new Inclusion(this);
                    break;
                case "Exclusion":
                    CurrentProcedure = new Exclusion(this);
                    break;
                case "Controller Change":
                    CurrentProcedure = new ControllerChange(this);
                    break;
                case "Network Heal":
                    CurrentProcedure = new NetworkHeal(this);
                    break;
            }
            // An unknown name leaves CurrentProcedure null, so nothing starts, yet true is still
            // returned; for example "Foo" returns true.
            CurrentProcedure?.Start();
            return true;
        }
        [NodeFunction(Hidden = true)]
        public void StopProcedure()
        {
            if (CurrentProcedure != null)
            {
                // Stop reaches the procedure before the reference is dropped, and
                // ProcedureFinished then blanks the published status.
                CurrentProcedure?.Stop();
                CurrentProcedure = null;
                ProcedureFinished();
            }
        }

        [NodeFunction(Hidden = true)]
        public void HardReset()
        {
            ZwaveDriver.HardReset();
        }
        [NodeFunction(Hidden = true)]
        public void SoftReset()
        {
            ZwaveDriver.SoftReset();
        }
        [NodeFunction(Hidden = true)]
        public void NetworkUpdate()
        {
            ZwaveDriver.RequestNetWorkUpdate();
        }
        [NodeFunction(Hidden = true)]
        public void LearnMode()
        {
            ZwaveDriver.SetLearnMode(true);
        }
        [NodeFunction(DisplayName = "Get controller capabilities")]
        public void GetControllerCapabilities()
        {
            ZwaveDriver.GetControllerCapabilities();
        }
        public void OnControllerCapabilitiesReceive(string info)
        {
            WriteDebug(DebugLogSourceType.Trace, info);
            // The capabilities text is logged and stored in the hidden ControllerCapabilities
            // setting.
            ControllerCapabilities = info;
        }

        [NodeValue(Hidden = true)]
        public List<BasicNodeInfo> DiscoveredNodes
        {
            get
            {
                return mDiscoveredNodes;
            }
            set
            {
                mDiscoveredNodes = value;
                OnPropertyChanged("DiscoveredNodes");
            }
        }
        private List<BasicNodeInfo> mDiscoveredNodes;

        [NodeFunction(Hidden = true)]
        public List<BasicNodeInfo> GetNodeInfos()
        {
            // Builds a fresh list holding the path, id, name, class name, listening flag and
            // status of each child node.
            List<BasicNodeInfo> result = new List<BasicNodeInfo>();

            foreach (Node dev in Nodes)
                result.Add(new BasicNodeInfo(dev.Host.Path, dev.NodeId, dev.Name, dev.ClassName, dev.Listening, dev.Status));

            return result;
        }

        [NodeFunction(Hidden = true)]
        public List<Node> GetNodes()
        {
            return Nodes.ToList();
        }
        [NodeFunction(Hidden = true)]
        public Node GetNode(string name)
        {
            var host = Host.GetNode(name);
            // Returns null when no host exists for the name.
            return (Node)host?.NodeObject;
        }

        public Node FindNode(int nodeId)
        {
            // The first child with the id, or null when none matches.
            return Nodes.FirstOrDefault(gc => gc.NodeId == nodeId);
        }

        public Node FindOrCreateNode(byte nodeID)
        {
            var result = FindNode(nodeID);
            if (result == null)
            {
                // Unknown ids get a new child named "Node <id>", so discovery and inclusion add
                // devices the list did not know yet; it is being discovered (a status the devices
                // panel can show).
                var node = new Node { NodeId = nodeID, Status = NodeStatus.Discovery };
                result = (Node)AddNode(node).NodeObject;
            }
            return result;
        }

        public NodeHost AddNode(Node node)
        {
            // The child is named "Node <id>"; the tree refresh and the DiscoveredNodes update run
            // only when AddSubnode returns a host.
            var nodeHost = Host.AddSubnode("Node " + node.NodeId, node);
            if (nodeHost != null)
            {
                Host.Config?.RefreshTreeNode(Host);
                UpdateNodeList();
            }
            return nodeHost;
        }

        internal void RemoveNode(int nodeId)
        {
           // Only the first child with the id is removed; a missing node, or one without a host,
           // changes nothing.
           var node = Nodes.FirstOrDefault(gc => gc.NodeId == nodeId);
            if (node?.Host != null)
            {
                node.Host.Remove();
                UpdateNodeList();
            }
        }

        [NodeFunction(Hidden = true)]
        public void IsFailed(byte id)
        {
            // Both failed-node calls go to the first child with the id; an unknown id does
            // nothing.
            Nodes.FirstOrDefault(gc => gc.NodeId == id)?.IsFailedNode();
        }
        [NodeFunction(Hidden = true)]
        public void RemoveFailed(byte id)
        {
            Nodes.FirstOrDefault(gc => gc.NodeId == id)?.RemoveFailedNode();
        }

        public void UpdateNodeList()
        {
            // Replacing the list raises a DiscoveredNodes change, so watchers of that value see
            // the new list.
            DiscoveredNodes = GetNodeInfos();
        }

        public void UpdateStatus(Node node, string statusString)
        {
            // For a node named Lamp with id 5 and status "ok", the text becomes "Lamp (5): ok".
            StatusString = node.Name + " (" + node.NodeId + "): " + statusString;
        }
        public void ProcedureFinished()
        {
            // Clearing CurrentProcedure lets StartProcedure accept the next procedure.
            CurrentProcedure = null;
            UpdateProcedureStatus("", "");
        }
        public void UpdateProcedureStatus(string name, string status)
        {
            Procedure = name;
            ProcedureStatus = status;
            // Only updates with both a name and a status are logged, so the blank reset writes no
            // trace.
            if(!string.IsNullOrEmpty(name) && !string.IsNullOrEmpty(status))
                WriteDebug(DebugLogSourceType.Trace, name + " " + status);
        }
        public override void OnConvert()
        {
            base.OnConvert();
            if(Host.Server.HardwareInfo.HardwareType == HardwareInfo.HardwareTypeEnum.Colibri)
            {
                // On Colibri hardware the connection type becomes Colibri unless it is 0 and the
                // port is something other than /dev/ttyAMA0. So 0 with /dev/ttyAMA0 switches,
                // while 0 with any other port stays.
                if ((ColibriConnectionType == 0 && COMPort != "/dev/ttyAMA0"))
                {
                    return;
                }
                ColibriConnectionType = ZwaveConnectionTypes.Colibri;
            }
        }
    }
}
