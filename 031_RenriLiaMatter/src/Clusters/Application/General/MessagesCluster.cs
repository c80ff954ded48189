/*
 * Mirrors a Matter Messages cluster on one endpoint: the device's queued messages and active
 * message IDs, plus commands to present and cancel messages and logging of message events. Device
 * reports arrive through SetAttributeCore, which rebuilds the whole list from the JSON array each
 * time instead of merging. HandleEvent turns each event payload into its model and writes a
 * verbose log line naming the node and endpoint. Supported features are decoded from the base
 * class FeatureMap.
 */
using BOSCommon.Drivers.Matter;
using BOSCommon.Node.Attributes;
using BOSCommon.ValueTypes;
using RenriLia.Matter.Clusters.Common;
using RenriLia.Matter.Common;
using RenriLia.Matter.Exceptions;
using RenriLia.Matter.Helpers;
using RenriLia.Matter.Models.Bitmaps.Messages;
using RenriLia.Matter.Models.Commands.Messages.Request;
using RenriLia.Matter.Models.Enums.Messages;
using RenriLia.Matter.Models.Events.Messages;
using RenriLia.Matter.Models.MatterMessageModels;
using RenriLia.Matter.Models.Structs.Messages;
using Newtonsoft.Json.Linq;
using System.ComponentModel;
using LogCommon = BOSCommon.Log.Common;

namespace RenriLia.Matter.Clusters.Application.General
{
    /// <summary>
    /// Matter Messages Cluster
    /// </summary>
    [Serializable]
    public class MessagesCluster : ClusterBase
    {
        #region Cluster Identifiers
        /// <summary>
        /// SetAttributeCore casts the incoming uint to this enum, so any ID not listed here falls
        /// to its default branch and throws.
        /// </summary>
        private enum AttributeId
        {
            Messages = 0x0000,
            ActiveMessageIDs = 0x0001
        }

        /// <summary>
        /// Each flag is a single bit, so one FeatureMap value can hold several; for example 0b0101
        /// decodes to CONF and RPLY.
        /// </summary>
        [Flags]
        private enum Features
        {
            [Description("Received Confirmation")] CONF = 1 << 0,
            [Description("Confirmation Response")] RESP = 1 << 1,
            [Description("Confirmation Reply")] RPLY = 1 << 2,
            [Description("Protected Messages")] PROT = 1 << 3
        }

        private enum EventId
        {
            MessageQueued = 0x00,
            MessagePresented = 0x01,
            MessageComplete = 0x02
        }
        #endregion

        #region Dynamic Properties
        /// <summary>
        /// A plain cast with no range check, so bits outside the four defined flags are kept in the
        /// value.
        /// </summary>
        private Features SupportedFeatures => (Features)FeatureMap;
        #endregion

        #region Variables
        /// <summary>
        /// Replaced wholesale by SetAttributeCore on every Messages report, never merged.
        /// </summary>
        private List<MessageStruct> _messages = new List<MessageStruct>();
        private List<string> _activeMessageIds = new List<string>();
        #endregion

        #region Constructors
        /// <summary>
        /// Creates a new instance of the Messages cluster.
        /// </summary>
        /// <param name="attributeValueObjects">Optional attribute value objects.</param>
        public MessagesCluster(List<AttributeValueObject> attributeValueObjects) : base(ClusterId.Messages, "Messages", attributeValueObjects) { }

        /// <summary>
        /// Creates a new instance of the Messages cluster.
        /// </summary>
        public MessagesCluster() { }
        #endregion

        #region Node Settings
        [NodeSetting("BOS Supported Cluster Revision", "Info", ReadOnly = true)]
        public override ushort BOSSupportedClusterRevision => 3;

        [NodeSetting("Supported Features", "Info", ReadOnly = true, Description = "Cluster features supported by the device")]
        public string FeaturesString => EnumHelper.GetFlagsDescriptionsString<Features>(SupportedFeatures);

        [NodeSetting("Cluster Type", "Info", ReadOnly = true, Hidden = true)]
        public override ClusterType ClusterType => ClusterType.Application;

        [NodeSetting("Messages", ReadOnly = true)]
        public List<MessageStruct> Messages
        {
            get => _messages;
            set
            {
                // Only assignment raises the change notification; adding to the returned list does
                // not raise another one.
                _messages = value;
                OnPropertyChanged(nameof(Messages));
            }
        }

        [NodeSetting("Active Message IDs", ReadOnly = true)]
        public List<string> ActiveMessageIDs
        {
            get => _activeMessageIds;
            set
            {
                _activeMessageIds = value;
                OnPropertyChanged(nameof(ActiveMessageIDs));
            }
        }
        #endregion

        #region Node Functions
        /// <summary>
        /// Hidden from the node view; callers supply raw Matter types for priority, control bits
        /// and response options.
        /// </summary>
        [NodeFunction("Present Messages Request", "", "Shows the message after the given number of minutes (0 = now) for the given number of seconds (0 = until changed)", Hidden = true)]
        public void PresentMessagesRequest(string messageId, MessagePriority priority, MessageControlBitmap messageControl, uint startInMinutes, ulong durationSeconds, string messageText, List<MessageResponseOptionStruct> responses)
        {
            // A start of 0 minutes becomes null, meaning present now; otherwise the start is UTC
            // now plus the minutes, as epoch seconds. A duration of 0 becomes null, meaning until
            // changed; otherwise seconds become milliseconds, so 30 is sent as 30000.
            var command = new PresentMessagesRequestCommand(
                messageId,
                priority,
                messageControl,
                startInMinutes != 0 ? MatterTimestampHelper.ToEpochSeconds(DateTime.UtcNow.AddMinutes(startInMinutes)) : null,
                durationSeconds != 0 ? durationSeconds * 1000UL : null,
                messageText,
                responses
            );
            SendDeviceCommand("PresentMessagesRequest", command);
        }

        [NodeFunction("Cancel Messages Request")]
        public void CancelMessagesRequest(List<string> messageIds)
        {
            // The ID list is passed to the command as given, with no filtering of empty or
            // duplicate entries.
            var command = new CancelMessagesRequestCommand(messageIds);
            SendDeviceCommand("CancelMessagesRequest", command);
        }
        #endregion

        #region Event Handling
        /// <summary>
        /// Dispatches on the event ID. If the payload does not convert, the event is dropped
        /// without logging, and an unknown event ID throws.
        /// </summary>
        public override void HandleEvent(uint eventId, JToken? data)
        {
            switch ((EventId)eventId)
            {
                case EventId.MessageQueued:
                    var messageQueuedEvent = data.To<MessageQueuedEvent>();
                    if (messageQueuedEvent != null)
                        MatterServer.LogDeviceMessage(LogCommon.MessageType.Verbose, "Matter Driver", $"Message {messageQueuedEvent.MessageID} queued (Node: {MatterNode.Id}, Endpoint: {MatterEndpoint.Id}).");
                    break;
                case EventId.MessagePresented:
                    var messagePresentedEvent = data.To<MessagePresentedEvent>();
                    if (messagePresentedEvent != null)
                        MatterServer.LogDeviceMessage(LogCommon.MessageType.Verbose, "Matter Driver", $"Message {messagePresentedEvent.MessageID} presented (Node: {MatterNode.Id}, Endpoint: {MatterEndpoint.Id}).");
                    break;
                case EventId.MessageComplete:
                    var messageCompleteEvent = data.To<MessageCompleteEvent>();
                    if (messageCompleteEvent != null)
                        MatterServer.LogDeviceMessage(LogCommon.MessageType.Verbose, "Matter Driver", $"Message {messageCompleteEvent.MessageID} completed (Node: {MatterNode.Id}, Endpoint: {MatterEndpoint.Id}).");
                    break;
                default:
                    // Unknown event IDs are reported to the caller as an exception instead of
                    // being ignored.
                    throw new MatterUnknownClusterEventException($"Received unimplemented Matter event (event ID: {eventId}).");
            }
        }
        #endregion

        #region Device Interaction
        /// <summary>
        /// Applies a device attribute report. A null value is treated as an empty array, so that
        /// attribute's list is cleared.
        /// </summary>
        protected override void SetAttributeCore(uint attributeId, object? value)
        {
            switch ((AttributeId)attributeId)
            {
                case AttributeId.Messages:
                    Messages = [];
                    foreach (var item in (JArray?)value ?? new JArray())
                    {
                        // Each array element must be a JObject; any other token type makes this
                        // cast throw.
                        var newValue = new MessageStruct((JObject)item);
                        Messages.Add(newValue);
                    }
                    break;
                case AttributeId.ActiveMessageIDs:
                    ActiveMessageIDs = [];
                    foreach (var item in (JArray?)value ?? new JArray())
                    {
                        // Null string entries are stored as an empty string, so the list never
                        // holds nulls.
                        var newValue = ((JValue)item).Value<string>() ?? string.Empty;
                        ActiveMessageIDs.Add(newValue);
                    }
                    break;
                default:
                    throw new MatterUnknownAttributeException($"Attempt to set unimplemented Matter attribute (attribute ID: {attributeId}).");
            }
        }
        #endregion
    }
}
