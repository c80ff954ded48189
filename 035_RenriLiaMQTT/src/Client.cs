/*
 * Models one MQTT client node in a node tree, sitting under a parent MQTT node. Connection details
 * (host, port, credentials, TLS flags) are read live from that parent on every access.
 * Client-level settings (ID, keep-alive, clean session, protocol version, birth and last-will
 * messages) are stored here and raise property-change notifications. On init it ensures
 * "Subscriptions" and "Publish Messages" child nodes exist, then builds a ClientDriver around
 * itself. Publish, subscribe and unsubscribe calls are forwarded to that driver, while
 * OnMessageReceived and OnClientDisconnect fan events out to every Subscription node found
 * anywhere below this node.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using BOSCommon.Drivers.Common;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSCommon.ValueTypes;
using RenriLia.MQTT.Common;
using RenriLia.MQTT.Driver;
using RenriLia.MQTT.Helpers;
using MQTTnet;
using MQTTnet.Client;

namespace RenriLia.MQTT
{
	/// <summary>
	/// Parents names the MQTT node type as this node's parent, which MQTTParent relies on when it
	/// casts Host.Parent.NodeObject to MQTT; any other parent type would make that cast throw.
	/// </summary>
	[Serializable]
    [NodeInfo(UnsortedNode = true, DisplayName = "Client", Icon = "MQTT.svg", Parents = "RenriLia.MQTT.MQTT, RenriLia.MQTT")]
    public class Client : NodeBaseDevice
    {
        #region Driver
        /// <summary>
        /// Assigned only through the ClientDriver setter, which InitDriver uses; it is null until
        /// OnInit has run.
        /// </summary>
        private ClientDriver clientDriver;

        /// <summary>
        /// Driver instance.
        /// </summary>
        public override IDriver Driver => ClientDriver;

        /// <summary>
        /// Client driver is the central part of the MQTT node.
        /// </summary>
        public ClientDriver ClientDriver
        {
            get => clientDriver;
            // Both names are raised because the Driver property is computed from this field, so
            // listeners of either see the replacement.
            private set { clientDriver = value; OnPropertyChanged(nameof(Driver)); OnPropertyChanged(nameof(ClientDriver)); }
        }

        #endregion

        #region Parenting

        /// <summary>
        /// Host node (path) to instance of parent MQTT node object.
        /// </summary>
        public MQTT MQTTParent => (MQTT)Host.Parent.NodeObject;

        /// <summary>
        /// Host address (broker address) to which the client is connected.
        /// </summary>
        public string HostAddress => MQTTParent.HostAddress;

        /// <summary>
        /// TCP port of the associated broker.
        /// </summary>
        public int Port => MQTTParent.Port;

        /// <summary>
        /// Username.
        /// </summary>
        public string Username => MQTTParent.Username;

        /// <summary>
        /// Password.
        /// </summary>
        public string Password => MQTTParent.Password;

        /// <summary>
        /// Use SSL/TLS.
        /// </summary>
        public bool SslTls => MQTTParent.SslTls;

        /// <summary>
        /// Validate certificate.
        /// </summary>
        public bool ValidateCertificate => MQTTParent.ValidateCertificate;

        #endregion

        #region Node extension

        /// <summary>
        /// Node extension containing all subscriptions.
        /// </summary>
        public IEnumerable<Subscription> Subscriptions => Host.GetDescendantsNodeObjectsOfType<Subscription>();

        #endregion

        #region Constructor, OnCreate & OnInit

        /// <summary>
        /// Default constructor.
        /// </summary>
        public Client() { }

        /// <summary>
        /// Deserialization constructor.
        /// </summary>
        public Client(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt) { }

        /// <summary>
        /// OnCreate event, happens when a new node is created and initialized in the archive's node tree.
        /// </summary>
        protected override void OnCreate()
        {
            // Runs only for newly created nodes, so deserialized nodes keep their stored values
            // instead of these defaults.
            base.OnCreate();
            // Other settings start at their type defaults, for example CleanSession false,
            // UseBirthMessage false and LastWillDelayInterval 0.
            KeepAlive = 15;
            MQTTVersion = MQTTVersionEnum.V500;
            ClientId = "bOS MQTT Client";
        }

        /// <summary>
        /// OnInit event, happens when nodes are initialized.
        /// </summary>
        protected override void OnInit()
        {
            base.OnInit();

            // nameof(Subscriptions) yields the literal "Subscriptions", so this looks up the child
            // by that exact name.
            var subscriptionsNodeHost = Host.GetNode(nameof(Subscriptions), true);
            if (subscriptionsNodeHost == null)
            {
                Host.AddSubnode(nameof(Subscriptions), new Subscriptions());
            }
            else if (subscriptionsNodeHost.NodeObject is not RenriLia.MQTT.Subscriptions)
            {
                // A node already using the name but of another type is renamed to "Subscriptions1"
                // rather than removed, freeing the name for a proper Subscriptions node while
                // keeping the old node in the tree.
                subscriptionsNodeHost.Rename($"{nameof(Subscriptions)}1");
                Host.AddSubnode(nameof(Subscriptions), new Subscriptions());
            }

            // Same check as above for the publish container, except the displaced node becomes
            // "Publish Messages 1", with a space before the digit.
            var publishMessagesNodeHost = Host.GetNode("Publish Messages", true);
            if (publishMessagesNodeHost == null)
            {
                Host.AddSubnode("Publish Messages", new PublishMessages());
            }
            else if (publishMessagesNodeHost.NodeObject is not PublishMessages)
            {
                publishMessagesNodeHost.Rename("Publish Messages 1");
                Host.AddSubnode("Publish Messages", new PublishMessages());
            }

            // Every OnInit builds a new ClientDriver, and it does so only after both child
            // containers are in place.
            InitDriver();
        }
        #endregion

        #region General settings

        private string clientId;
        [NodeSetting(DisplayName = "Client ID")]
        public string ClientId
        {
            get => clientId;
            set { clientId = value; OnPropertyChanged(nameof(ClientId)); }
        }

        /// <summary>
        /// Interpreted in seconds according to the setting's description; OnCreate sets it to 15.
        /// </summary>
        private int keepAlive;
        [NodeSetting(Category = "Advanced", DisplayName = "Keep Alive", Description = "Sets the keep-alive period in seconds. Default is 15 s.")]
        public int KeepAlive
        {
            get => keepAlive;
            set { keepAlive = value; OnPropertyChanged(nameof(KeepAlive)); }
        }

        private bool cleanSession;
        [NodeSetting(Category = "Advanced", DisplayName = "Clean Session")]
        public bool CleanSession
        {
            get => cleanSession;
            set { cleanSession = value; OnPropertyChanged(nameof(CleanSession)); }
        }

        /// <summary>
        /// OnCreate sets this to V500; nodes created before that default existed keep whatever
        /// value was deserialized.
        /// </summary>
        private MQTTVersionEnum mqttVersion;
        [NodeSetting(Category = "Advanced", DisplayName = "Mqtt Version")]
        public MQTTVersionEnum MQTTVersion
        {
            get => mqttVersion;
            set { mqttVersion = value; OnPropertyChanged(nameof(MQTTVersion)); }
        }
        #endregion

        #region Birth Message Settings

        private bool useBirthMessage;
        [NodeSetting(Category = "Birth Message", DisplayName = "Use Birth Message", Description = "Send message when client connects or reconnects to the broker.")]
        public bool UseBirthMessage
        {
            get => useBirthMessage;
            set { useBirthMessage = value; OnPropertyChanged(nameof(UseBirthMessage)); }
        }


        /// <summary>
        /// Initialized to an empty string, whereas birthMessagePayload below starts as null until
        /// it is set or deserialized.
        /// </summary>
        private string birthMessageTopic = string.Empty;
        [NodeSetting(Category = "Birth Message", DisplayName = "Birth Message Topic", Description = "Topic of Birth Message message")]
        public string BirthMessageTopic
        {
            get => birthMessageTopic;
            set { birthMessageTopic = value; OnPropertyChanged(nameof(BirthMessageTopic)); }
        }

        private QualityOfServiceEnum birthMessageQoS;
        [NodeSetting(Category = "Birth Message", DisplayName = "Birth Message QoS", Description = "QoS of Birth Message message.")]
        public QualityOfServiceEnum BirthMessageQoS
        {
            get => birthMessageQoS;
            set { birthMessageQoS = value; OnPropertyChanged(nameof(BirthMessageQoS)); }
        }

        private bool birthMessageRetain;
        [NodeSetting(Category = "Birth Message", DisplayName = "Birth Message Retain", Description = "If true, broker will retain this message.")]
        public bool BirthMessageRetain
        {
            get => birthMessageRetain;
            set { birthMessageRetain = value; OnPropertyChanged(nameof(BirthMessageRetain)); }
        }

        /// <summary>
        /// Stored as a CMString rather than a plain string, unlike the topic setting; it has no
        /// initializer, so it can be null.
        /// </summary>
        private CMString birthMessagePayload;
        [NodeSetting(Category = "Birth Message", DisplayName = "Birth Message Payload", Description = "Payload of Birth Message.")]
        public CMString BirthMessagePayload
        {
            get => birthMessagePayload;
            set { birthMessagePayload = value; OnPropertyChanged(nameof(BirthMessagePayload)); }
        }

        #endregion

        #region Last Will and Testament

        private bool useLastWillMessage;
        [NodeSetting(Category = "Last Will and Testament", DisplayName = "Use Last Will Message", Description = "Use last-will message.")]
        public bool UseLastWillMessage
        {
            get => useLastWillMessage;
            set { useLastWillMessage = value; OnPropertyChanged(nameof(UseLastWillMessage)); }
        }


        /// <summary>
        /// Defaults to an empty string so a node whose topic is never set still holds a non-null
        /// value.
        /// </summary>
        private string lastWillTopic = string.Empty;
        [NodeSetting(Category = "Last Will and Testament", DisplayName = "Last-Will Topic", Description = "Topic of last-will message")]
        public string LastWillTopic
        {
            get => lastWillTopic;
            set { lastWillTopic = value; OnPropertyChanged(nameof(LastWillTopic)); }
        }

        private QualityOfServiceEnum lastWillQoS;
        [NodeSetting(Category = "Last Will and Testament", DisplayName = "Last-Will QoS", Description = "QoS of last-will message.")]
        public QualityOfServiceEnum LastWillQoS
        {
            get => lastWillQoS;
            set { lastWillQoS = value; OnPropertyChanged(nameof(LastWillQoS)); }
        }

        private bool lastWillRetain;
        [NodeSetting(Category = "Last Will and Testament", DisplayName = "Last-Will Retain", Description = "If true, broker will retain this message.")]
        public bool LastWillRetain
        {
            get => lastWillRetain;
            set { lastWillRetain = value; OnPropertyChanged(nameof(LastWillRetain)); }
        }

        /// <summary>
        /// Values saved under the old plain-string name arrive through the write-only
        /// LastWillPayload setter, which wraps them into a CMString and stores them here.
        /// </summary>
        private CMString lastWillPayload;
        [NodeSetting(Category = "Last Will and Testament", DisplayName = "Last-Will Payload", Description = "Payload of last-will message.")]
        public CMString LastWillPayloadCmString
        {
            get => lastWillPayload;
            set { lastWillPayload = value; OnPropertyChanged(nameof(LastWillPayloadCmString)); }
        }

        // Old string was replaced by CMString. We need to rename the element to be able to load old settings.
        [NodeSetting(Hidden = true)]
        [Obsolete("For deserialization from versions older than 4.11.23 only.")]
        public string LastWillPayload { set => LastWillPayloadCmString = new CMString(value); }

        /// <summary>
        /// Interpreted in seconds per the setting's description; it stays 0 unless changed.
        /// </summary>
        private int lastWillDelayInterval;
        [NodeSetting(Category = "Last Will and Testament", DisplayName = "Last-Will Delay Interval", Description = "Delay interval of last will message in seconds.")]
        public int LastWillDelayInterval
        {
            get => lastWillDelayInterval;
            set { lastWillDelayInterval = value; OnPropertyChanged(nameof(LastWillDelayInterval)); }
        }

        #endregion


        #region Public methods

        /// <summary>
        /// Initialize driver.
        /// </summary>
        public void InitDriver()
        {
            // The target-typed new passes this node to the driver, and assigning through the
            // property raises change notifications for both Driver and ClientDriver.
            ClientDriver = new(this);
        }

        /// <summary>
        /// Process disconnection event.
        /// </summary>
        public void OnClientDisconnect()
        {
            // Subscriptions walks all descendants, so subscriptions nested under Device or Folder
            // nodes are reset as well, not just direct children.
            foreach (var subscription in Subscriptions)
                subscription.SetSubscribed(false);
        }

        /// <summary>
        /// A thin forwarder; it requires InitDriver to have run, because ClientDriver is null
        /// before OnInit.
        /// </summary>
        public async Task PublishAsync(string topic, string payload, QualityOfServiceEnum qoS, bool retainMessage)
        {
            await ClientDriver.PublishAsync(topic, payload, qoS, retainMessage);
        }

        public async Task SubscribeAsync(Subscription subscription)
        {
            // Unlike UnsubscribeAsync, this passes the whole Subscription object to the driver
            // rather than just a topic string.
            await ClientDriver.AddSubscriptionAsync(subscription);
        }

        public async Task UnsubscribeAsync(string topic)
        {
            await ClientDriver.UnsubscribeAsync(topic);
        }

        /// <summary>
        /// Process message received.
        /// </summary>
        /// <param name="messageData">Event data.</param>
        public void OnMessageReceived(MqttApplicationMessageReceivedEventArgs messageData)
        {
            // The incoming topic is compared against each subscription's FullTopic through
            // MessageHelper.CompareTopics, with the message topic as the first argument; the query
            // is lazy and re-walks the descendant tree when enumerated.
            var subs = Subscriptions.Where(sub => MessageHelper.CompareTopics(messageData.ApplicationMessage.Topic, sub.FullTopic));

            // ToList fixes the set of matching subscriptions before any UpdateLastMessage call
            // runs; with no matches, the loop body never executes.
            foreach (var sub in subs.ToList())
            {
                // The payload is converted once per matching subscription, so three matching
                // subscriptions each receive their own string built from the same message.
                var data = messageData.ApplicationMessage.ConvertPayloadToString();
                sub.UpdateLastMessage(data);
            }
        }
        #endregion
    }
}
