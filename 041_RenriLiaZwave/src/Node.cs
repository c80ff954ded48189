/*
 * Represents one Z-Wave network node inside the host node tree: it holds the device's class IDs,
 * its listening and FLIRS flags, and its reachability and awake state. It also merges the internal
 * command classes and the descendant value nodes into one list, which is used for configuration
 * and for routing status. Discovery goes GetNodeProtocolInfo to the driver, then back to
 * OnGetNodeProtocolInfo, which updates the identity, rebuilds command classes when they differ
 * from the reported class bytes, and starts a background task that configures each class in turn.
 * Outgoing commands pass through Send, which queues them while the node is sleeping;
 * WakeUpNotification drains that queue. Driver callbacks such as PacketSent, PacketNoResponse and
 * OnStatusReceived update Reachable, Awake and StatusString. OnInit must run before any of this,
 * because it resolves the parent Zwave, creates the cancellation source and the pending queue, and
 * wires up the command classes.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using Newtonsoft.Json;
using System.Threading;
using BOSCommon;
using BOSCommon.Drivers.Exceptions;
using BOSCommon.Log.Common;
using BOSCommon.Log.Data;
using BOSCommon.Node;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSCommon.Obsolete;

using RenriLia.Zwave.Common;
using RenriLia.Zwave.Commands.Encapsulation;
using RenriLia.Zwave.Commands.Encapsulation.Settings;
using RenriLia.Zwave.Commands.Management;
using RenriLia.Zwave.Commands.Management.Settings;
using RenriLia.Zwave.Commands.Network;
using RenriLia.Zwave.Driver.Commands;
using RenriLia.Zwave.Driver.Helpers;
using RenriLia.Zwave.Helpers;
using RenriLia.Zwave.Procedures;
using RenriLia.Zwave.Driver.Common;
using Version = RenriLia.Zwave.Commands.Management.Version;

namespace RenriLia.Zwave
{
    /// <summary>
    /// NodeBase supplies Host, OnPropertyChanged and the lifecycle hooks overridden below.
    /// IConvertSettings lets stored setting values be rewritten by ConvertSettings at the end of
    /// the class.
    /// </summary>
    [Serializable]
    [NodeInfo(DisplayName="Node", Icon = "Zwave.svg", Info="Dimmer zwave device.")]
    public class Node : NodeBase, IConvertSettings
    {
        /// <summary>
        /// Parent controller node, found in OnInit by searching up the host tree. It is null before
        /// that, which DemoMode, the StatusString setter and ApplicationControllerUpdate allow for,
        /// but Send and Poll dereference it directly.
        /// </summary>
        public Zwave Zwave;
        /// <summary>
        /// Used only while Host is null; once the node is hosted, Name reads Host.Name instead.
        /// </summary>
        private string mName;

        /// <summary>
        /// Union of the internal command classes and the value nodes, filled without duplicates by
        /// InitCommandClasses and AddCommandClass. IsConfigured, BasicStatusReceived and the
        /// configuration runner all iterate this list.
        /// </summary>
        private List<CommandClass> mAllCommandClasses;

        /// <summary>
        /// These cached references are picked out of InternalCommandClasses by type in
        /// InitCommandClasses. Each stays null when the node reports no class of that type, which
        /// is why the hidden functions below call them with ?.
        /// </summary>
        private Configuration mConfigurationCmd;
        private WakeUp mWakeUpCmd;
        private Association mAssocCmd;
        private MultiChannelAssociation mMultiChannelAssocCmd;
        public Version VersionCmd;
        private ManufacturerSpecific mManufacturerCmd;
        private ZwavePlusInfo mZwavePlus;

        private string mStatusString;
        /// <summary>
        /// The running ConfigurationRunnerAsync task, kept so OnStopAsync can wait for it to finish
        /// before clearing the queue.
        /// </summary>
        private Task mConfigurationTask;
        /// <summary>
        /// Created in OnInit and cancelled on stop. Its token is passed both to Task.Run and to
        /// every ConfigureAsync call.
        /// </summary>
        private CancellationTokenSource mCancellation;
        /// <summary>
        /// Set by RunConfiguration and cleared by the runner. While it is true, a second
        /// configuration cannot start, OnGetNodeProtocolInfo ignores replies and
        /// EnqueuePendingMessage drops commands.
        /// </summary>
        public bool Configuring = false;

        public Node() : base() { }
        public Node(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt) { }

        /// <summary>
        /// Defaults for a freshly created node: it is assumed listening, has no neighbors, and,
        /// with an interval of 1, the reachability check runs every minute once CheckReachable is
        /// turned on.
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();
            InternalCommandClasses = new List<CommandClassInternal>();
            mAllCommandClasses = new List<CommandClass>();
            WakeUpInterval = -1;
            VersionValue = "";
            Neighbors = new List<byte>();
            Listening = true;
            Name = "Node";
            CheckReachableInterval = 1;
        }

        public IZwaveDriver Driver { get { return this.Zwave.ZwaveDriver; } }

        public bool DemoMode => Zwave != null && Zwave.DemoMode;

        /// <summary>
        /// All() is true on an empty list, so the Count check makes a node with no command classes
        /// yet, such as one before discovery, count as unconfigured.
        /// </summary>
        public bool IsConfigured
        {
            get
            {
                return mAllCommandClasses.All(x => x.IsConfigured) && mAllCommandClasses.Count > 0;
            }
        }

        /// <summary>
        /// Read from the host tree on every access, so value nodes added under the host appear here
        /// at once. They take part in configuration and BasicStatusReceived only after being added
        /// to mAllCommandClasses.
        /// </summary>
        public IEnumerable<CommandClassValue> ValueNodes
        {
            get
            {
                return Host.GetDescendantsNodeObjectsOfType<CommandClassValue>();
            }
        }

        /// <summary>
        /// Sleeping is exactly the negation of Receiving. Online comes from Listening or FLIRS,
        /// while Awake is set on wake-up or controller update and cleared when a packet gets no
        /// response.
        /// </summary>
        public bool Receiving
        {
            get { return Online || Awake; }
        }

        public bool Sleeping
        {
            get { return !Online && !Awake; }
        }

        #region Node settings

        private byte mGenericClassId = 0x00;
        [NodeSetting(DisplayName = "Generic Class ID", Category = "Info", ReadOnly = true, Description = "")]
        public byte GenericClassId
        {
            get { return mGenericClassId; }
            // ClassName is derived from GenericClassId, so its change is raised together with this
            // one.
            set { mGenericClassId = value; OnPropertyChanged("ClassName");
                OnPropertyChanged("GenericClassId"); }
        }

        private byte mSpecificClassId;
        [NodeSetting(DisplayName = "Specific Class ID", Category = "Info", ReadOnly = true, Description = "")]
        public byte SpecificClassId
        {
            get { return mSpecificClassId; }
            set { mSpecificClassId = value; OnPropertyChanged("SpecificClassId"); }
        }

        private byte mBasicClassId;
        [NodeSetting(DisplayName = "Basic Class ID", Category = "Info", ReadOnly = true, Description = "")]
        public byte BasicClassId
        {
            get { return mBasicClassId; }
            set { mBasicClassId = value; OnPropertyChanged("BasicClassId"); }
        }

        private byte mNodeId;
        [NodeSetting(DisplayName = "Node ID", Category = "Info", ReadOnly = true, Description = "Network ID of the node.")]
        public byte NodeId
        {
            get { return mNodeId; }
            set { mNodeId = value; OnPropertyChanged("NodeId"); }
        }

        [NodeSetting(DisplayName = "Node Name", Category = "Info", ReadOnly = true)]
        public string Name
        {
            get
            {
                // Before the node is attached to a host, the locally stored name is returned.
                if (Host == null) return mName;

                return Host.Name;
            }
            set
            {
                mName = value; OnPropertyChanged("Name");
            }
        }

        [NodeSetting(DisplayName = "Device Type", Category = "Info", ReadOnly = true, Description="Type of device.")]
        public string ClassName
        {
            // Compared with "Controller" in OnGetNodeProtocolInfo and RequestNodeNeighborUpdate to
            // give controllers different handling.
            get { return CommandClassHelper.GetGenericClassName(GenericClassId); }
        }

        private bool mListening;
        [NodeSetting(DisplayName = "Listening", Category = "Info", ReadOnly = true, Description = "")]
        public bool Listening
        {
            get { return mListening; }
            // Online, Receiving and Sleeping are computed from this flag, so their change
            // notifications are raised here as well.
            set { mListening = value;
                OnPropertyChanged("Online");
                OnPropertyChanged("Receiving");
                OnPropertyChanged("Sleeping");
                OnPropertyChanged("Listening");
            }
        }

        [NodeSetting(Hidden = true)]
        public bool Online
        {
            get
            {
                // When both flags are false, the node only receives while Awake; until then, Send
                // queues commands for it.
                return Listening || Flirs;
            }
        }

        private bool mFlirs;
        [NodeSetting(DisplayName = "FLIRS", Category = "Info", ReadOnly = true, Description = "")]
        public bool Flirs
        {
            get { return mFlirs; }
            set
            {
                // Same dependent notifications as Listening, because Online also reads this flag.
                mFlirs = value;
                OnPropertyChanged("Online");
                OnPropertyChanged("Receiving");
                OnPropertyChanged("Sleeping");
                OnPropertyChanged("Flirs");
            }
        }

        private NodeStatus mStatus;
        [NodeSetting(DisplayName = "Status", Category = "Info", ReadOnly = true)]
        public NodeStatus Status
        {
            get { return mStatus; }
            set { mStatus = value; OnPropertyChanged("Status"); }
        }

        private ManufacturerSpecificData mManufacturerValue;
        [NodeSetting(DisplayName = "Manufacturer", Category = "Info", ReadOnly = true)]
        public ManufacturerSpecificData ManufacturerValue
        {
            get { return mManufacturerValue; }
            set { mManufacturerValue = value; OnPropertyChanged("ManufacturerValue"); }
        }

        private string mVersionValue;
        [NodeSetting(DisplayName = "Version", Category = "Info", ReadOnly = true)]
        public string VersionValue
        {
            get { return mVersionValue; }
            set { mVersionValue = value; OnPropertyChanged("VersionValue"); }
        }


        private List<Parameter> mParameters;
        [NodeSetting(DisplayName = "Parameters", Category = "Node Settings", Editor = "Devices.Zwave.ParametersTypeEditor")]
        public List<Parameter> Parameters
        {
            get { return mParameters; }
            set { mParameters = value; OnPropertyChanged("Parameters"); }
        }

        private AssociationInfo mAssocValue;
        [NodeSetting(DisplayName = "Associations", Category = "Node Settings", Editor = "Devices.Zwave.AssociationTypeEditor")]
        public AssociationInfo AssocValue
        {
            get { return mAssocValue; }
            set { mAssocValue = value; OnPropertyChanged("AssocValue"); }
        }

        private AssociationInfo mMultiAssocValue;
        [NodeSetting(DisplayName = "Multichannel Associations", Category = "Node Settings", Editor = "Devices.Zwave.MultiAssociationTypeEditor")]
        public AssociationInfo MultiAssocValue
        {
            get { return mMultiAssocValue; }
            set { mMultiAssocValue = value; OnPropertyChanged("MultiAssocValue"); }
        }

        private int mWakeUpInterval;
        /// <summary>
        /// The editor shows this setting only for nodes that are not Online. The two reachability
        /// settings below are shown only for Online nodes.
        /// </summary>
        [NodeSetting(DisplayName = "Wake Up Interval", Category = "Node Settings", Editor = "Devices.Zwave.WakeupIntervalTypeEditor", FilterPropertyName = "Online", FilterPropertyValue = false)]
        public int WakeUpInterval
        {
            get { return mWakeUpInterval; }
            set { mWakeUpInterval = value; OnPropertyChanged("WakeUpInterval"); }
        }

        private bool mCheckReachable;
        [NodeSetting(DisplayName = "Check Reachable", Category = "Settings", Description = "Periodically check if device is reachable.", FilterPropertyName = "Online", FilterPropertyValue = true)]
        public bool CheckReachable
        {
            get { return mCheckReachable; }
            set { mCheckReachable = value; OnPropertyChanged("CheckReachable"); }
        }

        /// <summary>
        /// Compared with the minute of the hour in MinuteTick. For example, 15 pings at :00, :15,
        /// :30 and :45, while 7 pings at :00, :07 … :56 and then at :00 again, leaving only a
        /// four-minute gap across the hour.
        /// </summary>
        private int mCheckReachableInterval;
        [NodeSetting(DisplayName = "Check Reachable Interval", Category = "Settings", Description = "Check reachable interval in minutes.", FilterPropertyName = "Online", FilterPropertyValue = true)]
        public int CheckReachableInterval
        {
            get { return mCheckReachableInterval; }
            set { mCheckReachableInterval = value; OnPropertyChanged("CheckReachableInterval"); }
        }

        private bool mReachable;
        /// <summary>
        /// Restored from the saved value in OnInit. After that it changes only through
        /// UpdateReachable, which ignores nodes that are not Online.
        /// </summary>
        [NodeValue(DisplayName = "Reachable", ReadOnly = true, Description = "Reachable value for online nodes.")]
        public bool Reachable
        {
            get { return mReachable; }
            set { mReachable = value; OnPropertyChanged("Reachable"); }
        }

        private bool mAwake;
        [NodeValue(DisplayName = "Awake", ReadOnly = true, Description = "Awake value for offline nodes.")]
        public bool Awake
        {
            get { return mAwake; }
            set { mAwake = value;
                OnPropertyChanged("Receiving");
                OnPropertyChanged("Sleeping");
                OnPropertyChanged("Awake"); }
        }

        #endregion

        #region Node information properties

        private List<CommandClassInternal> mInternalCommandClasses;
        [NodeSetting(Hidden = true)]
        public List<CommandClassInternal> InternalCommandClasses
        {
            get { return mInternalCommandClasses; }
            set { mInternalCommandClasses = value; OnPropertyChanged("InternalCommandClasses"); }
        }

        private DeviceInfo mInfo;
        [NodeSetting(Hidden = true)]
        public DeviceInfo Info
        {
            get { return mInfo; }
            set { mInfo = value; OnPropertyChanged("Info"); }
        }

        [NodeSetting(Hidden = true)]
        public string StatusString
        {
            get { return mStatusString; }
            // Besides raising the notification, each status text is forwarded to the parent Zwave
            // when one is set.
            private set { mStatusString = value; OnPropertyChanged("StatusString"); Zwave?.UpdateStatus(this, StatusString); }
        }

        // Hidden
        private MultiInstanceValue mMultinstanceValue;
        [NodeSetting(Hidden=true)]
        public MultiInstanceValue MultinstanceValue
        {
            get { return mMultinstanceValue; }
            set { mMultinstanceValue = value; OnPropertyChanged("MultinstanceValue"); }
        }

        private ParamValues mParameterValue;
        [NodeSetting(Hidden = true)]
        public ParamValues ParameterValue
        {
            get { return mParameterValue; }
            set { mParameterValue = value; OnPropertyChanged("ParameterValue"); }
        }

        #endregion

        #region Commands

        [NodeFunction(DisplayName = "Node Info")]
        public void NodeInfo()
        {
            RequestNodeInfo();
        }

        public void RequestNodeInfo(Discovery discovery = null)
        {
            // The discovery object, which may be null, is passed along with the node so the
            // procedure can continue from the reply.
            Driver.RequestNodeInfo(this, discovery);
        }

        public void OnRequestNodeInfoTimeout()
        {
            // Marks the node NotResponding; the reachability and awake flags are left as they are.
            SetNodeStatus(NodeStatus.NotResponding);
        }

        [NodeFunction(DisplayName = "Refresh Configuration")]
        public void RefreshConfiguration()
        {
            // Clearing every configured flag first makes IsConfigured false, so all classes are
            // configured again. If a configuration is already running, RunConfiguration does
            // nothing, but the flags stay reset.
            foreach (CommandClass cc in mAllCommandClasses)
                cc.ResetConfigured();

            RunConfiguration();
        }

        [NodeFunction(DisplayName = "No Operation")]
        public void NoOperation()
        {
            // NoOperation is a command class object. Send lets commands of this class through even
            // to a sleeping node, which is why MinuteTick uses this as its reachability ping.
            var packet = new NoOperation();
            packet.Check(this);
        }

        [NodeFunction(DisplayName="Is Failed Node")]
        public void IsFailedNode()
        {
            // A no-op is sent before the driver's failed-node query, and OnIsFailedNode receives
            // the driver's verdict.
            var packet = new NoOperation();
            packet.Check(this);
            Driver.IsFailedNode(this, OnIsFailedNode);
        }

        private void OnIsFailedNode(bool failed)
        {
            // A failed verdict also clears Reachable, for Online nodes only, and sets status
            // Failed; otherwise the status is Ready.
            UpdateReachable(!failed);
            SetNodeStatus(failed ? NodeStatus.Failed : NodeStatus.Ready);
        }

        [NodeFunction(DisplayName = "Remove Failed Node")]
        public void RemoveFailedNode()
        {
            Driver.RemoveFailedNode(this);
        }

        [NodeFunction(DisplayName = "Replace Failed Node")]
        public void ReplaceFailedNode()
        {
            Driver.ReplaceFailedNode(this);
        }

        #endregion

        #region Init, start, stop, minute tick

        protected override void OnInit()
        {
            base.OnInit();
            // The parent must be resolved first, because the Driver property and Send both go
            // through Zwave.
            Zwave = (Zwave)Host.GetParentObject(typeof(Zwave));
            Reachable = (bool)Host.GetSavedValue("Reachable", Reachable);
            // Created before InitCommandClasses and before any configuration can start, since
            // RunConfiguration reads its token.
            mCancellation = new CancellationTokenSource();
            InitWakeUpQueue();
            InitCommandClasses();
        }

        /// <summary>
        /// Stopping cancels the token, waits for a running configuration to end, and only then
        /// empties the pending queue.
        /// </summary>
        protected override async Task OnStopAsync()
        {
            await base.OnStopAsync();

            if (mCancellation != null)
                await mCancellation.CancelAsync();

            if (mConfigurationTask != null)
                await mConfigurationTask;

            ClearQueue();
        }

        public override void MinuteTick(DateTime time)
        {
            base.MinuteTick(time);
            int min = time.Minute;
            // The ping fires only for a connected, Online, configured node with checking enabled
            // and an interval of at least 1. The interval check also keeps min % 0 from being
            // evaluated.
            if ((Zwave?.Connected ?? false ) && Online && IsConfigured && CheckReachable && CheckReachableInterval > 0 && min % CheckReachableInterval == 0)
                NoOperation();
        }

        #endregion

        public void InitCommandClasses()
        {
            // The list is rebuilt from scratch, so classes added earlier through AddCommandClass
            // that are no longer value nodes drop out.
            mAllCommandClasses = new List<CommandClass>();
            // SingleOrDefault throws if InternalCommandClasses holds two instances of the same
            // type, so at most one of each of these types is allowed.
            mConfigurationCmd = (Configuration)InternalCommandClasses.SingleOrDefault(x => x is Configuration);
            mWakeUpCmd = (WakeUp)InternalCommandClasses.SingleOrDefault(x => x is WakeUp);
            VersionCmd = (Version)InternalCommandClasses.SingleOrDefault(x => x is Version);
            mManufacturerCmd = (ManufacturerSpecific)InternalCommandClasses.SingleOrDefault(x => x is ManufacturerSpecific);
            mMultiChannelAssocCmd = (MultiChannelAssociation)InternalCommandClasses.SingleOrDefault(x => x is MultiChannelAssociation);
            mAssocCmd = (Association)InternalCommandClasses.SingleOrDefault(x => x is Association);
            mZwavePlus = (ZwavePlusInfo)InternalCommandClasses.SingleOrDefault(x => x is ZwavePlusInfo);

            foreach (var x in InternalCommandClasses)
            {
                // Internal classes are attached to this node's Host before Init. Value nodes are
                // already hosted in the tree, so they only get Init.
                x.InitHost(Host, null);
                x.Init(this);
                if (mAllCommandClasses.Contains(x) == false)
                    mAllCommandClasses.Add(x);
            }

            foreach (var x in ValueNodes)
            {
                x.Init(this);
                if (mAllCommandClasses.Contains(x) == false)
                    mAllCommandClasses.Add(x);
            }
        }

        public void Send(ZwaveCommand packet)
        {
            // Unlike Poll, a disconnected controller makes Send throw rather than return quietly.
            if (Zwave.Connected == false)
                throw new NotConnectedException(Host.Path, "[DeviceNotConnected]");

            // Commands for a sleeping node are queued for WakeUpNotification, except no-ops, which
            // pass through. EnqueuePendingMessage drops them entirely while Configuring.
            if (Sleeping && !(packet.CommandClass is NoOperation))
            {
                EnqueuePendingMessage(packet);
                return;
            }

            StatusString = "Sending " + packet.Name + ".";
            Zwave.ZwaveDriver.Send(packet);
        }

        public void Poll(ZwaveCommand packet)
        {
            // When disconnected, the poll is silently skipped.
            if (Zwave.Connected == false)
                return;

            Zwave.ZwaveDriver.Poll(packet);
        }

        public void PacketSending(ZwaveQueueItem zw)
        {
            StatusString = "Sending " + zw.Name + ".";
        }

        public void PacketSendingError(ZwaveQueueItem zw)
        {
            // A send error counts as unreachable, but only for Online nodes, as UpdateReachable
            // decides.
            UpdateReachable(false);
            StatusString = "Error " + zw.Name + ".";
        }

        public void PacketSent(ZwaveCommand zw)
        {
            UpdateReachable(true);
            StatusString = "Sent " + zw.Name + ".";
        }

        public void PacketNoResponse(ZwaveCommand zw)
        {
            // Awake is cleared as well, so a non-Online node becomes Sleeping, and further Sends
            // are queued until the next wake-up.
            UpdateReachable(false);
            UpdateAwake(false);

            if (Online)
            {
                StatusString = "Error sending " + zw.Name + ".";
                WriteDebug(DebugLogSourceType.Application, "Error sending " + Name + ". Node not responsive.");

                if (zw.CommandClass.CommandClassId != 0) // 0x00 => NoOperation
                {
                    Host.Message(MessageType.Error, "Node not responding.");
                }
            }
            else
            {
                // For a non-Online node, the unanswered command is queued again so it can be
                // retried when the node wakes up.
                EnqueuePendingMessage(zw);
            }
        }

        public void OnStatusReceived(ZwaveStatus status)
        {
            // Any status report proves the node is reachable.
            UpdateReachable(true);

            // A report goes to every internal class and every value node with a matching ClassId.
            // When several match, StatusString ends up naming the last one.
            foreach (CommandClassInternal cc in InternalCommandClasses.Where(x => x.CommandClassId == status.ClassId))
            {
                cc.StatusUpdate(status);
                StatusString = "Receive " + cc.Name;
            }

            foreach (CommandClassValue cc in ValueNodes.Where(x => x.CommandClassId == status.ClassId))
            {
                cc.StatusUpdate(status);
                StatusString = "Receive " + cc.Name;
            }
        }

        public void BasicStatusReceived(byte instance, byte[] data)
        {
            // Broadcast to every command class; each class decides from the instance and data
            // whether the report concerns it.
            foreach (CommandClass cc in mAllCommandClasses)
                cc.BasicStatusReceived(instance, data);
        }

        /// <summary>
        /// The node announced itself, so it is marked awake and reachable. An unconfigured node
        /// goes through protocol-info discovery with the reported classes. A configured node either
        /// resumes the discovery procedure or is handled like a wake-up, which flushes the queue.
        /// </summary>
        public void ApplicationControllerUpdate(byte[] cmdClasses, Discovery discovery = null)
        {
            if (Zwave == null) return;

            StatusString = "ApplicationControllerUpdate";
            UpdateAwake(true);
            UpdateReachable(true);

            if (IsConfigured == false)
            {
                GetNodeProtocolInfo(cmdClasses, discovery);
            }
            else
            {
                SetNodeStatus(NodeStatus.Ready);
                if (discovery != null)
                {
                    discovery.Process();
                    return;
                }

                WakeUpNotification();
            }
        }

        /// <summary>
        /// Passing null classes sends OnGetNodeProtocolInfo into the branch that requests node info
        /// or settles the status without class data.
        /// </summary>
        public void StartDiscovery(Discovery procedure)
        {
            SetNodeStatus(NodeStatus.Discovery);
            GetNodeProtocolInfo(null, procedure);
        }

        #region Handling node discovery

        public void GetNodeProtocolInfo(byte[] classes = null, Discovery procedure = null)
        {
            Driver.GetNodeProtocolInfo(this, classes, procedure);
        }

        /// <summary>
        /// Each ID is filled only while it is still 0, so the first report is kept. The node is
        /// rejected only when all three IDs differ: stored 0x10/0x01/0x04 against a report of
        /// 0x11/0x01/0x04 is still accepted, because the specific and basic IDs match.
        /// </summary>
        private bool UpdateNodeInfo(byte genericClass, byte specificClass, byte basicClass, bool listening, bool isFlirs)
        {
            if (GenericClassId == 0)
                GenericClassId = genericClass;

            if (SpecificClassId == 0)
                SpecificClassId = specificClass;

            if (BasicClassId == 0)
                BasicClassId = basicClass;

            if (GenericClassId != genericClass && SpecificClassId != specificClass && BasicClassId != basicClass)
            {
                SetNodeStatus(NodeStatus.Incompatible);
                return false;
            }
            
            if (Listening != listening)
            {
                Listening = listening;
            }

            if (Flirs != isFlirs)
            {
                Flirs = isFlirs;
            }

            Host.ForcePropertyChange("Online");
            Host.ForcePropertyChange("ClassName");

            // Renaming happens only while the host still has the default name. For example, "Node
            // 5" becomes ClassName followed by " 5", while a name the user chose is left alone.
            if (Host.Name == $"Node {NodeId}")
                Host.Rename($"{ClassName} {NodeId}");

            return true;
        }

        /// <summary>
        /// Replies that arrive during configuration are ignored, as are replies from a node found
        /// incompatible. Without class data, a controller becomes Ready, an Online node is asked
        /// for its node info and set to Waiting, and any other node is set to Sleeping. With class
        /// data, the command classes are synchronized and configured.
        /// </summary>
        public void OnGetNodeProtocolInfo(byte genericClass, byte specificClass, byte basicClass, bool listening, bool isFlirs, byte[] classes, Discovery discovery)
        {
            if (Configuring)
                return;

            if (UpdateNodeInfo(genericClass, specificClass, basicClass, listening, isFlirs) == false)
                return;

            if (classes == null)
            {
                if (ClassName == "Controller")
                {
                    SetNodeStatus(NodeStatus.Ready);
                    if (discovery != null)
                    {
                        discovery.Process();
                        return;
                    }
                }
                else
                {
                    if (Online)
                    {
                        // The node info answer is expected to bring the class list back through
                        // ApplicationControllerUpdate, so the discovery is not advanced here.
                        RequestNodeInfo(discovery);
                        SetNodeStatus(NodeStatus.Waiting);
                        return;
                    }
                    else
                    {
                        SetNodeStatus(NodeStatus.Sleeping);
                        if (discovery != null)
                        {
                            discovery.Process();
                            return;
                        }
                    }
                }
            }
            else
            {
                // Classes are recreated only when the current set differs from the reported class
                // bytes. Either way, the list and the cached references are rebuilt afterwards.
                if (CommandClassHelper.CommandClassesSynchronized(mAllCommandClasses, classes, this) == false)
                {
                    InternalCommandClasses = CommandClassHelper.CreateInternalCommandClasses(classes, this);
                    CommandClassHelper.CreateValueCommandClasses(this, classes, this);
                }

                mAllCommandClasses.Clear();
                InitCommandClasses();

                if (IsConfigured == false)
                {
                    SetNodeStatus(NodeStatus.Waiting);
                    RunConfiguration(discovery);
                }
                else
                {
                    SetNodeStatus(IsConfigured ? NodeStatus.Ready : NodeStatus.NeedsConfigure);
                    discovery?.Process();
                }
            }
        }


        /// <summary>
        /// Starts at most one configuration at a time. If the token is already cancelled, Task.Run
        /// never runs the runner, and Configuring stays true.
        /// </summary>
        private void RunConfiguration(Discovery discovery = null)
        {
            if (Configuring == false)
            {
                Configuring = true;
                mConfigurationTask = Task.Run(() => ConfigurationRunnerAsync(discovery), mCancellation.Token);
            }
        }

        private async Task ConfigurationRunnerAsync(Discovery discovery = null)
        {
            try
            {
                SetNodeStatus(NodeStatus.Configuration);

                try
                {
                    // Classes are configured one after another in list order, and the count is
                    // read again on every pass.
                    for (int i = 0; i < mAllCommandClasses.Count; i++)
                    {
                        await mAllCommandClasses[i].ConfigureAsync(mCancellation.Token);

                        // Check if inturupted
                        if (Receiving == false)
                            break;
                    }
                }
                catch (Exception ex)
                {
                    // A failing class stops the loop, but the error is reported to the host, and
                    // the steps below still clear Configuring and set the status.
                    Host.Exception("Error configuring node.", ex);
                }

                // Configuring is cleared before the discovery continues, so replies handled from
                // there are no longer ignored.
                Configuring = false;
                SetNodeStatus(IsConfigured ? NodeStatus.Ready : NodeStatus.NeedsConfigure);
                if (discovery != null)
                    discovery.Process();
            }
            catch (Exception ex)
            {
                // Catches errors raised while setting the status or advancing the discovery, so
                // the background task does not end with an unobserved exception.
                Console.WriteLine(ex);
            }
        }

        public void AddCommandClass(CommandClassValue vc)
        {
            // Used for a value node created after InitCommandClasses; the Contains check keeps it
            // from being added twice.
            vc.Init(this);
            if (mAllCommandClasses.Contains(vc) == false)
                mAllCommandClasses.Add(vc);
        }

        public void SaveCommandClasses()
        {
            // Forces a change notification even though the list reference is unchanged, because
            // editing items inside the list raises none by itself.
            Host.ForcePropertyChange("InternalCommandClasses");
        }

        #endregion

        #region Node status updates

        private void SetNodeStatus(NodeStatus status)
        {
            // Kept as the single point where the status is set, and its property setter raises the
            // notification.
            Status = status;
        }

        private void UpdateAwake(bool value)
        {
            if (Awake != value)
                Awake = value;
        }
        
        private void UpdateReachable(bool value)
        {
            // Only Online nodes track reachability; a node that is not Online keeps its last
            // value. The forced change is raised in addition to the setter's notification.
            if (Online && Reachable != value)
            {
                Reachable = value;
                Host.ForcePropertyChange("Reachable");
            }
        }

        public void LogAlert(string message)
        {
            Host.Message(MessageType.Warning, message);
        }

        public void LogEvent(string message)
        {
            Host.Message(MessageType.Info, message);
        }

        #endregion

        [NodeFunction(DisplayName = "Request Values")]
        public void RequestValues()
        {
            // Only configured value nodes are asked for a value; the others are skipped until
            // configuration completes.
            foreach (CommandClassValue cc in ValueNodes)
            {
                if (cc.IsConfigured)
                    cc.RequestValue();
            }
        }

        [NodeFunction(Hidden=true)]
        public void SetAssociation(byte nodeId, byte groupId, byte channel, bool isMultiChannel)
        {
            if (isMultiChannel)
            {
                // After changing an association, the group is read back so the stored association
                // info reflects the device. If the node lacks the class, both calls are skipped.
                mMultiChannelAssocCmd?.AddAssociation(nodeId, groupId, channel);
                mMultiChannelAssocCmd?.GetGroup(groupId);
            }
            else
            {
                mAssocCmd?.AddAssociation(nodeId, groupId);
                mAssocCmd?.GetGroup(groupId);
            }
        }

        [NodeFunction(Hidden=true)]
        public void RemoveAssociation(byte nodeId, byte groupId, byte channel, bool isMultiChannel)
        {
            if (isMultiChannel)
            {
                mMultiChannelAssocCmd?.RemoveAssociation(nodeId, groupId, channel);
                mMultiChannelAssocCmd?.GetGroup(groupId);
            }
            else
            {
                mAssocCmd?.RemoveAssociation(nodeId, groupId);
                mAssocCmd?.GetGroup(groupId);
            }
        }

        [NodeFunction(Hidden=true)]
        public void GetAssocGroupInfo(byte groupId, bool isMultiChannel)
        {
            if (isMultiChannel)
                mMultiChannelAssocCmd?.GetGroup(groupId);
            else
                mAssocCmd?.GetGroup(groupId);
        }

        [NodeFunction(Hidden = true)]
        public void GetNodeVersion()
        {
            // Version and manufacturer data are requested together; either request is skipped when
            // the node lacks that class.
            VersionCmd?.RequestValue();
            mManufacturerCmd?.RequestValue();
        }

        [NodeFunction(Hidden = true)]
        public void GetConfigurationValue(int param)
        {
            mConfigurationCmd?.RequestParameter(param);
        }

        [NodeFunction(Hidden=true)]
        public void SetConfigurationValue(ParamValues value)
        {
            mConfigurationCmd?.SetParameter(value);
        }

        [NodeFunction(Hidden = true)]
        public void GetWakeUpInterval()
        {
            mWakeUpCmd?.RequestValue();
        }

        [NodeFunction(Hidden = true)]
        public void SetWakeUpInterval(int value)
        {
            mWakeUpCmd?.SetValue(value);
        }

        /// <summary>
        /// Not serialized, so InitWakeUpQueue, called from OnInit, creates it again. The
        /// synchronized wrapper locks each single Enqueue, Dequeue or Count call.
        /// </summary>
        [NonSerialized]
        private Queue mPendingMsgs;
        private volatile bool mIsAwake;

        private void InitWakeUpQueue()
        {
            mPendingMsgs = Queue.Synchronized(new Queue());
            // A node starts not awake, so a node that is not Online is Sleeping until it wakes.
            UpdateAwake(false);
        }

        private void ClearQueue()
        {
            mPendingMsgs.Clear();
        }

        public void WakeUpNotification()
        {
            UpdateAwake(true);

            // Only configured nodes that are not Online use the queue. Because Awake was set just
            // above, Send no longer counts the node as Sleeping and does not requeue these
            // commands.
            if (Online == false && IsConfigured)
            {
                if (mPendingMsgs.Count > 0)
                {
                    while (mPendingMsgs.Count > 0)
                        Send((ZwaveCommand)mPendingMsgs.Dequeue());
                }
                else
                {
                    // With nothing queued, each configured value node gets its own wake-up
                    // handling instead.
                    foreach (CommandClassValue cc in ValueNodes)
                    {
                        if (cc.IsConfigured)
                            cc.WakeUpNotification();
                    }
                }
            }
        }

        private void EnqueuePendingMessage(ZwaveCommand zwPacket)
        {
            if (Configuring) return;

            StatusString = "Enqueuing " + zwPacket.Name + ".";

            if (MessageExists(zwPacket) == false)
            {
                // Trimming stops once the count is 100 or less, so after the Enqueue the queue
                // holds at most 101 commands, and the oldest are dropped first.
                while (mPendingMsgs.Count > 100)
                {
                    mPendingMsgs.Dequeue();
                }

                mPendingMsgs.Enqueue(zwPacket);
            }
        }

        private bool MessageExists(ZwaveCommand zwPacket)
        {
            // Duplicates are found with IsTheSameAs, so repeating the same command while the node
            // sleeps queues it only once.
            return mPendingMsgs.Cast<ZwaveCommand>().Any(x => x.IsTheSameAs(zwPacket));
        }

        private List<byte> mNeighbors;
        [NodeSetting(Hidden = true)]
        public List<byte> Neighbors
        {
            get { return mNeighbors; }
            set { mNeighbors = value; OnPropertyChanged("Neighbors"); }
        }

        private string mNeighborsString;
        [NodeSetting(DisplayName = "Neighbors", Category = "Info", ReadOnly = true)]
        public string NeighborsString
        {
            get { return mNeighborsString; }
            set { mNeighborsString = value; OnPropertyChanged("NeighborsString"); }
        }

        [NodeFunction(DisplayName = "Request Neighbor Update", Description = "Gets neighbors from a node in string format.")]
        public void NeighborUpdate()
        {
            RequestNodeNeighborUpdate();
        }

        public void RequestNodeNeighborUpdate(NetworkHeal heal = null)
        {
            // Listening nodes other than controllers are asked to refresh their neighbors.
            // Sleeping nodes and controllers go straight to reading routing info.
            if (Listening && ClassName != "Controller")
                Driver.RequestNodeNeighborUpdate(this, heal);
            else
                GetRoutingInfo(heal);
        }

        [NodeFunction(DisplayName = "Routing Info")]
        public void RoutingInfo()
        {
            GetRoutingInfo();
        }

        public void GetRoutingInfo(NetworkHeal heal = null)
        {
            Driver.GetRoutingInfo(this, heal);
             
        }

        public void OnRoutingInfoReceived(byte[] data, NetworkHeal heal)
        {
            // The reply is decoded from offset 0 into node IDs; for example, IDs 2, 5 and 7 give
            // the display string "2,5,7".
            Neighbors = IdDecoder.GetNodeIds(data, 0);
            NeighborsString = string.Join(",", Neighbors.ToArray());
            // A network heal in progress, if any, moves on to its next step once this node's
            // neighbors are stored.
            heal?.Process();
        }

        public bool IsMultiInstance()
        {
            // Checks the merged list, so a multi-instance class counts whether it is internal or a
            // value node.
            return mAllCommandClasses.FirstOrDefault(x => x.CommandClassId == (byte)CommandClasses.MULTI_INSTANCE) != null;
        }

        #region IConvertSettings
        /// <summary>
        /// Stored values that arrive as int are cast to byte so they fit the byte properties. The
        /// unchecked cast keeps only the low byte, so 300 becomes 44. BasicClassBind is converted
        /// the same way, although this class declares no property by that name.
        /// </summary>
        public List<NodeSettingData> ConvertSettings(List<NodeSettingData> input)
        {
            var nodeId = input.FirstOrDefault(x => x.Name == "NodeId" && x.Value is int);
            if (nodeId != null)
                nodeId.Value = (byte)(int)nodeId.Value;

            var GenericClassId = input.FirstOrDefault(x => x.Name == "GenericClassId" && x.Value is int);
            if (GenericClassId != null)
                GenericClassId.Value = (byte)(int)GenericClassId.Value;

            var SpecificClassId = input.FirstOrDefault(x => x.Name == "SpecificClassId" && x.Value is int);
            if (SpecificClassId != null)
                SpecificClassId.Value = (byte)(int)SpecificClassId.Value;

            var BasicClassId = input.FirstOrDefault(x => x.Name == "BasicClassId" && x.Value is int);
            if (BasicClassId != null)
                BasicClassId.Value = (byte)(int)BasicClassId.Value;

            var BasicClassBind = input.FirstOrDefault(x => x.Name == "BasicClassBind" && x.Value is int);
            if (BasicClassBind != null)
                BasicClassBind.Value = (byte)(int)BasicClassBind.Value;

            return input;
        }
        #endregion
    }
}
