/*
 * Publishes a configured payload to an MQTT topic through the Client node above it in the tree: on
 * demand, on each trigger from the Triggers list, or cyclically from a one-shot timer. OnInit
 * settles the topic and creates the timer. OnStartAsync starts the cycle and hooks the trigger and
 * client connect events, and OnStopAsync unhooks them and disposes the timer. The topic is
 * prefixed by the FullTopic of a parent PublishGroup when there is one. Failures in the timer and
 * trigger handlers are written to the debug log rather than thrown.
 */
using System;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using System.Timers;
using BOSCommon.Drivers.Exceptions;
using BOSCommon.Log.Data;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSCommon.Node.Object;
using BOSCommon.ValueTypes;
using RenriLia.MQTT.Common;
using RenriLia.Tasks.Common;
using Timer = System.Timers.Timer;

namespace RenriLia.MQTT
{
    [Serializable]
    [NodeInfo(DisplayName = "Publish Message", Icon = "OutgoingMessage.svg", Parents = "RenriLia.MQTT.PublishMessages, RenriLia.MQTT; RenriLia.MQTT.PublishGroup, RenriLia.MQTT;")]
    public class PublishMessage : NodeBase
    {
        #region Variables

        private Timer _publishTimer;
        private string _topic;
        private bool _useNodeName;
        private QualityOfServiceEnum _qualityOfService;
        private bool _retainMessage;
        private CMString _payload;
        private bool _sendCyclically;
        /// <summary>
        /// Seconds between cyclic publishes; the default of 300 gives a timer interval of 300000
        /// ms.
        /// </summary>
        private int _cyclicalSendDelay = 300;
        private Triggers _triggers = new();

        #endregion

        #region Constructors

        public PublishMessage() { }

        public PublishMessage(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt) { }

        #endregion

        #region Public Methods

        protected override void OnCreate()
        {
            base.OnCreate();

            Topic = string.Empty;
            Payload = new CMString();
        }

        protected override void OnInit()
        {
            if (string.IsNullOrEmpty(Topic))
            {
                // An empty topic switches to the node name, which the next block assigns whenever
                // UseNodeName is set.
                UseNodeName = true;
            }

            if (UseNodeName)
            {
                Topic = Host.Name;
            }

            CreatePublishTimer();
        }

        protected override async Task OnStartAsync()
        {
            await base.OnStartAsync();

            if (SendCyclically)
            {
                StartPublishTimer();
            }

            Triggers.Triggered += OnTriggerTriggered;
            // Starting the timer on each connect resumes cyclic publishing after OnTimerElapsed
            // halted it for a lost connection.
            MqttClient.ConnectEvent += StartPublishTimer;
        }

        protected override async Task OnStopAsync()
        {
            await base.OnStopAsync();

            Triggers.Triggered -= OnTriggerTriggered;
            // The timer is disposed and set to null here. Only CreatePublishTimer, called from
            // OnInit, makes a new one, so StartPublishTimer has no effect until then.
            StopPublishTimer();
            MqttClient.ConnectEvent -= StartPublishTimer;
        }

        public override void Rename()
        {
            base.Rename();

            if (UseNodeName)
            {
                Topic = Host.Name;
            }
        }

        private void CreatePublishTimer()
        {
            // AutoReset is off, so each elapse fires once, and OnTimerElapsed restarts the timer
            // only after a successful publish. The delay is in seconds, e.g. 10 becomes 10000 ms.
            _publishTimer = new Timer
            {
                AutoReset = false,
                Interval = CyclicalSendDelay * 1000
            };

            _publishTimer.Elapsed += OnTimerElapsed;
        }

        private void StartPublishTimer()
        {
            // The null-conditional check makes this a no-op when the timer has not been created
            // yet or was disposed by StopPublishTimer.
            if (SendCyclically && _publishTimer?.Interval > 0)
            {
                _publishTimer?.Start();
            }
        }

        private void StopPublishTimer()
        {
            if (_publishTimer != null)
            {
                _publishTimer.Elapsed -= OnTimerElapsed;
                _publishTimer.Stop();
                _publishTimer.Dispose();
                _publishTimer = null;
            }
        }

        #region Events

        public void OnTimerElapsed(object sender, ElapsedEventArgs elapsedEventArgs)
        {
            try
            {
                // If the client is missing or disconnected, or cyclic sending was turned off, the
                // exception below is logged and the timer is not restarted. The cycle then halts
                // until StartPublishTimer runs again, for example on the next connect event.
                if (MqttClient is { Connected: true } && SendCyclically)
                {
                    Publish();
                    // The restart is skipped if Publish throws, such as for an empty topic.
                    _publishTimer.Start();
                }
                else
                {
                    throw new Exception("Device not connected.");
                }
            }
            catch (Exception ex)
            {
                // Only the stack trace is logged, not the exception message.
                WriteDebug(DebugLogSourceType.Code, "Unable to publish via timer", ex.StackTrace);
            }
        }

        public void OnTriggerTriggered()
        {
            try
            {
                if (MqttClient is { Connected: true })
                {
                    Publish();
                }
                else
                {
                    throw new NotConnectedException(MqttClient.Host.Path, "MQTT client not connected.");
                }
            }
            catch (Exception ex)
            {
                WriteDebug(DebugLogSourceType.Code, "Unable to publish via trigger", ex.StackTrace);
            }
        }

        #endregion

        #region Node Methods

        [NodeFunction(DisplayName = "Publish")]
        public void Publish()
        {
            // Unlike the event handlers, this node function lets its exceptions reach the caller.
            if (!MqttClient.Connected)
            {
                throw new NotConnectedException(Host.Path, "[DeviceNotConnected]");
            }

            // FullTopic is empty when Topic trims to nothing, e.g. "/" or "", and that case is
            // reported as [EmptyTopic].
            if (FullTopic != "")
            {
                MqttClient?.PublishAsync(FullTopic, Payload.ToString(), QoS, RetainMessage);
            }
            else
            {
                throw new NotConnectedException(Host.Path, "[EmptyTopic]");
            }
        }

        #endregion

        #endregion

        #region Properties

        /// <summary>
        /// Looked up through the host tree on each access rather than cached.
        /// </summary>
        public Client MqttClient => (Client)Host.GetParentNode(typeof(Client)).NodeObject;

        #region Settings

        // Topic

        [NodeSetting(DisplayName = "Topic", FilterPropertyName = "UseNodeName", FilterPropertyValue = false)]
        public string Topic
        {
            get => _topic;
            set
            {
                _topic = value;
                // NodeTopic and FullTopic are derived from Topic, so their change notifications
                // are raised too.
                OnPropertyChanged(nameof(NodeTopic));
                OnPropertyChanged(nameof(FullTopic));
                OnPropertyChanged(nameof(Topic));
            }
        }

        [NodeSetting(DisplayName = "Node Topic", Description = "Topic of this node.", ReadOnly = true, FilterPropertyName = "UseNodeName", FilterPropertyValue = true)]
        public string NodeTopic => Topic;

        [NodeSetting(DisplayName = "Full Topic", ReadOnly = true)]
        public string FullTopic
        {
            get
            {
                // Slashes at both ends are trimmed before joining, so a group FullTopic
                // "plant/line1" with Topic "/temp/" gives "plant/line1/temp".
                string nodeTopic = Topic?.Trim('/');

                if (Host?.Parent?.NodeObject is PublishGroup group && !string.IsNullOrEmpty(nodeTopic))
                {
                    return string.Join('/', group.FullTopic, nodeTopic);
                }
                else
                {
                    return nodeTopic;
                }
            }
        }

        [NodeSetting(DisplayName = "Use Node Name")]
        public bool UseNodeName
        {
            get => _useNodeName;
            set
            {
                _useNodeName = value;
                OnPropertyChanged(nameof(UseNodeName));

                // While setter actions are enabled, the topic is reset to the node name whether
                // the flag is turned on or off.
                if (PropertiesSetterActionEnabled)
                {
                    Topic = Host.Name;
                }
            }
        }

        // QoS
        [NodeSetting(DisplayName = "Quality of Service")]
        public QualityOfServiceEnum QoS
        {
            get => _qualityOfService;
            set
            {
                _qualityOfService = value;
                OnPropertyChanged(nameof(QoS));
            }
        }

        // Retain flag
        [NodeSetting(DisplayName = "Retain Message")]
        public bool RetainMessage
        {
            get => _retainMessage;
            set
            {
                _retainMessage = value;
                OnPropertyChanged(nameof(RetainMessage));
            }
        }

        // Payload
        [NodeSetting()]
        public CMString Payload
        {
            get => _payload;
            set
            {
                _payload = value;
                OnPropertyChanged(nameof(Payload));
            }
        }

        [NodeSetting(DisplayName = "Publish Triggers", Description = "List of triggers for publishing the payload.", ConfigControl = "Tasks.Config.TaskTriggersEditors.TriggerListEditor")]
        public Triggers Triggers
        {
            get => _triggers;
            set
            {
                _triggers = value;
                OnPropertyChanged(nameof(Triggers));
            }
        }

        #endregion

        #region Send Options

        // Send Cyclically
        [NodeSetting(DisplayName = "Send Cyclically", Category = "\t\tSending", Description = "Send command cyclically.")]
        public bool SendCyclically
        {
            get => _sendCyclically;
            set
            {
                _sendCyclically = value;
                OnPropertyChanged(nameof(SendCyclically));

                // Runtime changes start or stop the timer at once. While setter actions are
                // disabled only the flag is stored, and OnStartAsync decides later.
                if (PropertiesSetterActionEnabled)
                {
                    if (SendCyclically)
                    {
                        StartPublishTimer();
                    }
                    else
                    {
                        // Stop keeps the timer, so it can be started again when the flag returns
                        // to true.
                        _publishTimer?.Stop();
                    }
                }
            }
        }

        // Cyclical Send Delay
        [NodeSetting(DisplayName = "Cyclical Send Delay", Category = "\t\tSending", Description = "Cyclical sending delay in seconds.", FilterPropertyName = "SendCyclically", FilterPropertyValue = true)]
        public int CyclicalSendDelay
        {
            get => _cyclicalSendDelay;
            set
            {
                // Zero or negative values are ignored and the previous delay stays.
                if (value > 0)
                {
                    _cyclicalSendDelay = value;
                    OnPropertyChanged(nameof(CyclicalSendDelay));

                    if (_publishTimer != null)
                    {
                        // Keeps an existing timer in step; otherwise CreatePublishTimer reads the
                        // new value when it runs.
                        _publishTimer.Interval = CyclicalSendDelay * 1000;
                    }
                }
            }
        }

        #endregion

        #endregion
    }
}
