/*
 * Subscribes to one MQTT topic through the nearest Client node. Each message passed to
 * UpdateLastMessage is parsed as text, JSON or XML and handed to the ReceiverBase nodes below.
 * Renames, UseNodeName and base-topic changes of a parent SubscriptionGroup unsubscribe the old
 * FullTopic before the topic changes, then resubscribe when Subscribe is set; toggling Subscribe
 * itself subscribes or unsubscribes at once. OnInit migrates the legacy ParserType value into
 * ParserType2 and settles the topic, and OnStartAsync subscribes when Subscribe is set. The latest
 * raw message, and for XML its JSON form, are exposed as node values.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using System.Xml;
using BOSCommon.Drivers.Exceptions;
using BOSCommon.Helpers;
using BOSCommon.Interfaces;
using BOSCommon.Log.Data;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSCommon.Node.Object;
using RenriLia.MQTT.Common;
using RenriLia.Tasks.Common;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using DataReceivedDelegate = BOSCommon.Interfaces.DataReceivedDelegate;
using ParserTypeEnum = BOSCommon.Helpers.ParserTypeEnum;

namespace RenriLia.MQTT
{
    [Serializable]
    [NodeInfo(DisplayName = "Subscription", Icon = "IncomingMessage.svg",
        Parents = "RenriLia.MQTT.Subscriptions, RenriLia.MQTT;RenriLia.MQTT.SubscriptionGroup, RenriLia.MQTT;")]
    public class Subscription : NodeBase, IParserNode, IParserNodeTag
    {
        #region Events

        public event DataReceivedDelegate DataReceived;

        #endregion
        #region Variables

        private bool _subscribe;
        private string _topic;
        private bool _useNodeName;
        private QualityOfServiceEnum _qualityOfService;
        /// <summary>
        /// Legacy parser setting kept for migration; the value Converted marks that it has already
        /// been copied into _parserType2.
        /// </summary>
        private Common.ParserTypeEnum _parserType;
        private ParserTypeEnum _parserType2;
        private bool _subscribed;
        private string _lastMessage;
        private string _lastMessageXmlJson;

        #endregion

        #region Constructors

        public Subscription() { }

        public Subscription(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt) { }

        #endregion

        #region Public methods

        protected override void OnCreate()
        {
            Topic = string.Empty;
        }

        protected override void OnInit()
        {
            base.OnInit();

            // Backward compability (the enum fields have different values
            if (ParserType != Common.ParserTypeEnum.Converted)
            {
                // The old enum stored 0, 1 and 2 for Json, Xml and Text, so a stored 1 becomes
                // ParserType2 Xml. Other values are carried over by number.
                switch ((int)ParserType)
                {
                    case 0:
                        ParserType2 = ParserTypeEnum.Json;
                        break;

                    case 1:
                        ParserType2 = ParserTypeEnum.Xml;
                        break;

                    case 2:
                        ParserType2 = ParserTypeEnum.Text;
                        break;

                    default:
                        ParserType2 = (ParserTypeEnum)(int)ParserType;
                        break;
                }

                // Marking the value Converted stops the migration from running again and
                // overwriting a later ParserType2 choice.
                ParserType = Common.ParserTypeEnum.Converted;
            }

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
        }

        protected override async Task OnStartAsync()
        {
            await base.OnStartAsync();

            // Cleared first so the node value does not carry over; SubscribeOnChange subscribes
            // only if Subscribe is set.
            Subscribed = false;
            SubscribeOnChange();
        }

        public override void Rename()
        {
            base.Rename();

            if (UseNodeName)
            {
                if (Subscribe)
                {
                    // Unsubscribing uses FullTopic, so it must run before Topic takes the new
                    // name.
                    UnsubscribeFromTopic();
                }
                Topic = Host.Name;
                SubscribeOnChange();
            }
        }

        #region Mqtt methods

        public void SubscribeToTopic()
        {
            // Passes the node itself to the client, and does nothing when the client object is
            // null.
            MqttClient?.SubscribeAsync(this);
        }

        public void UnsubscribeFromTopic()
        {
            if (FullTopic != "")
            {
                MqttClient?.UnsubscribeAsync(FullTopic);
                // Cleared right after the unsubscribe call is issued, without awaiting it; an
                // empty FullTopic skips both steps.
                Subscribed = false;
            }
        }

        public void UpdateLastMessage(string message)
        {
            // The raw message is stored even when no receivers exist or parsing fails.
            LastMessage = message;
            try
            {
                // Get all children receivers
                var receivers = Host.GetDescendantsNodeObjectsOfType<ReceiverBase>()?.ToList();

                // No receivers to send data to
                if (receivers == null || receivers.Count == 0)
                {
                    return;
                }

                // Send data
                switch (ParserType2)
                {
                    case ParserTypeEnum.Text:
                        // Send parsed data
                        foreach (var receiver in receivers)
                        {
                            receiver.OnTextDataReceived(LastMessage);
                        }

                        break;
                    case ParserTypeEnum.Json:
                        // Add array safeguard
                        if (LastMessage.StartsWith("["))
                        {
                            // JObject.Parse accepts only an object, so a top-level array is
                            // wrapped under an "Array" key: "[1,2]" becomes "{ \"Array\":[1,2]}".
                            // The wrapped text also replaces LastMessage.
                            LastMessage = "{ \"Array\":" + LastMessage + "}";
                        }

                        // Convert to json
                        var jobj = JObject.Parse(ReceiverBase.PreprocessJson(LastMessage));

                        // Send data
                        foreach (var receiver in receivers)
                        {
                            receiver.OnJsonDataReceived(jobj);
                        }

                        break;
                    case ParserTypeEnum.Xml:
                        // Load xml
                        var xmlDoc = new XmlDocument();
                        // The XML is converted to a JSON string with Json.NET, and that string is
                        // kept in LastMessageXmlJson before receivers get the parsed object.
                        xmlDoc.LoadXml(LastMessage);

                        // Convert to json
                        var serialized = JsonConvert.SerializeXmlNode(xmlDoc);
                        LastMessageXmlJson = serialized;

                        // Parse json
                        var jsonObject = JObject.Parse(serialized);

                        // Send data
                        foreach (var receiver in receivers)
                        {
                            receiver.OnXmlDataReceived(jsonObject);
                        }

                        break;
                }
            }
            catch (Exception ex)
            {
                // Any parse or receiver failure ends delivery to the remaining receivers and is
                // logged with the message text. Parser types other than these three send nothing.
                WriteDebug(DebugLogSourceType.Code, ex.ToString(), LastMessage);
            }
        }

        public void SetSubscribed(bool value)
        {
            Subscribed = value;
        }

        public void SubscribeOnChange()
        {
            // Only subscribes; when Subscribe is false, nothing is unsubscribed here.
            if (Subscribe)
            {
                SubscribeToTopic();
            }
        }

        #endregion

        #endregion

        #region Properties

        public Client MqttClient => (Client)Host.GetParentNode(typeof(Client)).NodeObject;

        #region Node Settings

        [NodeSetting(DisplayName = "Topic", Description = "Subscription topic", FilterPropertyName = "UseNodeName", FilterPropertyValue = false)]
        public string Topic
        {
            get => _topic;
            set
            {
                _topic = value;
                // NodeTopic and FullTopic derive from Topic, so their notifications are raised
                // with it.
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
                string nodeTopic = Topic?.Trim('/');

                // Nested groups resolve recursively, so a group chain "site" then "floor1" with
                // Topic "temp" gives "site/floor1/temp". An empty trimmed Topic is returned as is,
                // without the prefix.
                if (Host?.Parent?.NodeObject is SubscriptionGroup group && !string.IsNullOrEmpty(nodeTopic))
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

                if (PropertiesSetterActionEnabled)
                {
                    // The old topic is dropped before the node name replaces it, then the new
                    // topic is subscribed if Subscribe is set.
                    UnsubscribeFromTopic();
                    Topic = Host.Name;
                    SubscribeOnChange();
                }
            }
        }

        // Quality of Service
        [NodeSetting(DisplayName = "QoS", Description = "Subscription Quality of Service")]
        public QualityOfServiceEnum QoS
        {
            get => _qualityOfService;
            set
            {
                _qualityOfService = value;
                OnPropertyChanged(nameof(QoS));
            }
        }

        /// <summary>
        /// Hidden legacy value; ParserType2 is the setting that UpdateLastMessage uses.
        /// </summary>
        [NodeSetting(Hidden = true)]
        public Common.ParserTypeEnum ParserType
        {
            get => _parserType;
            set
            {
                _parserType = value;
                OnPropertyChanged(nameof(ParserType));
            }
        }

        [NodeSetting(DisplayName = "Parser Type", Category = "\t\t\tParsing", Description = "Type of data.")]
        public ParserTypeEnum ParserType2
        {
            get => _parserType2;
            set
            {
                _parserType2 = value;
                OnPropertyChanged(nameof(ParserType2));
            }
        }

        // Subscribe flag
        [NodeSetting(DisplayName = "Subscribe", Description = "Subscribe to a topic")]
        public bool Subscribe
        {
            get => _subscribe;
            set
            {
                // While setter actions are disabled, as during loading, only the flag is stored.
                // Otherwise the change subscribes or unsubscribes at once.
                if (!PropertiesSetterActionEnabled)
                {
                    _subscribe = value;
                    OnPropertyChanged(nameof(Subscribe));
                }
                else
                {
                    _subscribe = value;
                    OnPropertyChanged(nameof(Subscribe));

                    if (value)
                    {
                        SubscribeToTopic();
                    }
                    else
                    {
                        UnsubscribeFromTopic();
                    }
                }
            }
        }

        #endregion

        #region Node Values

        [NodeValue(DisplayName = "Subscribed", ReadOnly = true, PersistToDatabase = false)]
        public bool Subscribed
        {
            get => _subscribed;
            set
            {
                _subscribed = value;
                OnPropertyChanged(nameof(Subscribed));
            }
        }

        [NodeValue(DisplayName = "Last Message", Description = "Last Message published to this topic")]
        public string LastMessage
        {
            get => _lastMessage;
            set
            {
                _lastMessage = value;
                OnPropertyChanged(nameof(LastMessage));
            }
        }

        /// <summary>
        /// Updated only for XML messages; for other parser types it keeps its earlier value.
        /// </summary>
        [NodeValue(DisplayName = "Last Message Xml to Json", Description = "Last Message published to this topic")]
        public string LastMessageXmlJson
        {
            get => _lastMessageXmlJson;
            set
            {
                _lastMessageXmlJson = value;
                OnPropertyChanged(nameof(LastMessageXmlJson));
            }
        }

        #endregion

        #endregion
    }
}
