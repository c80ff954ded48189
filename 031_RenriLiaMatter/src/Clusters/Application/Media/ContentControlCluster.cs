/*
 * Mirrors a device's content control cluster. SetAttributeCore takes raw attribute values by ID
 * and stores them in properties whose setters raise change notifications. List attributes are
 * rebuilt from JSON arrays into struct lists. Each command method builds a request payload where
 * it has arguments and hands it to SendDeviceCommand under a fixed name string.
 * HandleSuccessResponse later reads that name back from the request's "command_name" argument, and
 * only ResetPIN has a success handler there. HandleEvent accepts the two known event IDs without
 * acting on them, and unknown attribute, event or response names throw cluster-specific exceptions
 * rather than being skipped.
 */
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Models.Commands.ContentControl.Request;
using RenriLia.Matter.Models.Commands.ContentControl.Response;
using RenriLia.Matter.Models.MatterMessageModels;
using RenriLia.Matter.Clusters.Common;
using BOSCommon.Drivers.Matter;
using RenriLia.Matter.Models.Structs.ContentControl;
using RenriLia.Matter.Exceptions;
using System.ComponentModel;
using RenriLia.Matter.Helpers;

namespace RenriLia.Matter.Clusters.Application.Media
{
    [Serializable]
    public class ContentControlCluster : ClusterBase
    {
        /// <summary>
        /// Passes the cluster ID and display name to ClusterBase together with the attribute values
        /// received for this cluster.
        /// </summary>
        public ContentControlCluster(List<AttributeValueObject> attributeValueObjects) : base((ClusterId)0x050F, "Content Control", attributeValueObjects) { }

        /// <summary>
        /// Parameterless constructor: it runs ClusterBase's parameterless constructor and sets
        /// nothing here.
        /// </summary>
        public ContentControlCluster() { }

        #region Properties

        [NodeSetting(DisplayName = "BOS Supported Cluster Revision", Category = "Info", ReadOnly = true)]
        public override ushort BOSSupportedClusterRevision => 1;

        /// <summary>
        /// Reinterprets the numeric FeatureMap as Features flags. For example, FeatureMap 0x05
        /// gives ST | BU, and bits above 0x80 have no named member.
        /// </summary>
        private Features SupportedFeatures => (Features)FeatureMap;

        /// <summary>
        /// Text form of SupportedFeatures, built by GetFlagsDescriptionsString and recomputed on
        /// every read.
        /// </summary>
        [NodeSetting(DisplayName = "Supported Features", Category = "Info", Description = "Cluster features supported by the device", ReadOnly = true)]
        public string FeaturesString => SupportedFeatures.GetFlagsDescriptionsString();

        [NodeSetting(DisplayName = "Cluster Type", Category = "Info", ReadOnly = true, Hidden = true)]
        public override RenriLia.Matter.Common.ClusterType ClusterType => RenriLia.Matter.Common.ClusterType.Application;


        #endregion


        #region Attributes

        /// <summary>
        /// Each property in this region assigns its backing field and then raises OnPropertyChanged
        /// with its own name on every assignment, even when the value is unchanged.
        /// SetAttributeCore is the writer shown in this class.
        /// </summary>
        [NodeSetting(DisplayName = "Enabled", ReadOnly = true)]
        public bool Enabled
        {
            get => enabled;
            set
            {
                enabled = value;
                OnPropertyChanged(nameof(Enabled));
            }
        }
        /// <summary>
        /// default! is false for bool; the ! only silences nullability analysis.
        /// </summary>
        private bool enabled = default!;

        [NodeSetting(DisplayName = "On Demand Ratings", ReadOnly = true)]
        public List<RatingNameStruct>? OnDemandRatings
        {
            get => onDemandRatings;
            set
            {
                onDemandRatings = value;
                OnPropertyChanged(nameof(OnDemandRatings));
            }
        }
        /// <summary>
        /// List attributes start as empty lists rather than null, so readers see no entries until a
        /// report arrives; SetAttributeCore always assigns a list, never null.
        /// </summary>
        private List<RatingNameStruct>? onDemandRatings = [];

        [NodeSetting(DisplayName = "On Demand Rating Threshold", ReadOnly = true)]
        public string? OnDemandRatingThreshold
        {
            get => onDemandRatingThreshold;
            set
            {
                onDemandRatingThreshold = value;
                OnPropertyChanged(nameof(OnDemandRatingThreshold));
            }
        }
        /// <summary>
        /// Threshold strings start empty, but SetAttributeCore sets them to null when the reported
        /// value is null.
        /// </summary>
        private string? onDemandRatingThreshold = string.Empty;

        [NodeSetting(DisplayName = "Scheduled Content Ratings", ReadOnly = true)]
        public List<RatingNameStruct>? ScheduledContentRatings
        {
            get => scheduledContentRatings;
            set
            {
                scheduledContentRatings = value;
                OnPropertyChanged(nameof(ScheduledContentRatings));
            }
        }
        private List<RatingNameStruct>? scheduledContentRatings = [];

        [NodeSetting(DisplayName = "Scheduled Content Rating Threshold", ReadOnly = true)]
        public string? ScheduledContentRatingThreshold
        {
            get => scheduledContentRatingThreshold;
            set
            {
                scheduledContentRatingThreshold = value;
                OnPropertyChanged(nameof(ScheduledContentRatingThreshold));
            }
        }
        private string? scheduledContentRatingThreshold = string.Empty;

        [NodeSetting(DisplayName = "Screen Daily Time", ReadOnly = true)]
        public uint ScreenDailyTime
        {
            get => screenDailyTime;
            set
            {
                screenDailyTime = value;
                OnPropertyChanged(nameof(ScreenDailyTime));
            }
        }
        /// <summary>
        /// Plain uint, holding 0 to 4294967295; SetScreenDailyTime does not write it, only
        /// SetAttributeCore does in this class.
        /// </summary>
        private uint screenDailyTime = default!;

        /// <summary>
        /// The only attribute exposed as a NodeValue rather than a NodeSetting, using the "Second"
        /// template.
        /// </summary>
        [NodeValue(DisplayName = "Remaining Screen Time", ReadOnly = true, Template = "Second")]
        public uint RemainingScreenTime
        {
            get => remainingScreenTime;
            set
            {
                remainingScreenTime = value;
                OnPropertyChanged(nameof(RemainingScreenTime));
            }
        }
        private uint remainingScreenTime = default!;

        [NodeSetting(DisplayName = "Block Unrated", ReadOnly = true)]
        public bool BlockUnrated
        {
            get => blockUnrated;
            set
            {
                blockUnrated = value;
                OnPropertyChanged(nameof(BlockUnrated));
            }
        }
        private bool blockUnrated = default!;

        [NodeSetting(DisplayName = "Block Channel List", ReadOnly = true)]
        public List<BlockChannelStruct>? BlockChannelList
        {
            get => blockChannelList;
            set
            {
                blockChannelList = value;
                OnPropertyChanged(nameof(BlockChannelList));
            }
        }
        private List<BlockChannelStruct>? blockChannelList = [];

        [NodeSetting(DisplayName = "Block Application List", ReadOnly = true)]
        public List<AppInfoStruct>? BlockApplicationList
        {
            get => blockApplicationList;
            set
            {
                blockApplicationList = value;
                OnPropertyChanged(nameof(BlockApplicationList));
            }
        }
        private List<AppInfoStruct>? blockApplicationList = [];

        [NodeSetting(DisplayName = "Block Content Time Window", ReadOnly = true)]
        public List<TimeWindowStruct>? BlockContentTimeWindow
        {
            get => blockContentTimeWindow;
            set
            {
                blockContentTimeWindow = value;
                OnPropertyChanged(nameof(BlockContentTimeWindow));
            }
        }
        private List<TimeWindowStruct>? blockContentTimeWindow = [];

        #endregion

        #region Commands

        /// <summary>
        /// None of the command methods writes a property directly; each builds a payload where
        /// needed and calls SendDeviceCommand with a fixed name.
        /// </summary>
        [NodeFunction(DisplayName = "Update PIN")]
        public void UpdatePIN(string newPin, string oldPin)
        {
            UpdatePINCommand requestPayload = new UpdatePINCommand(newPin, oldPin);
            SendDeviceCommand("UpdatePIN", requestPayload);
        }

        /// <summary>
        /// Commands without arguments call SendDeviceCommand with the name alone and carry no
        /// payload.
        /// </summary>
        [NodeFunction(DisplayName = "Reset PIN")]
        public void ResetPIN()
        {
            // ResetPIN is the one command whose success reply HandleSuccessResponse converts; a
            // success reply to any other command reaches the default branch there.
            SendDeviceCommand("ResetPIN");
        }

        [NodeFunction(DisplayName = "Enable")]
        public void Enable()
        {
            SendDeviceCommand("Enable");
        }

        [NodeFunction(DisplayName = "Disable")]
        public void Disable()
        {
            SendDeviceCommand("Disable");
        }

        /// <summary>
        /// The PIN and the seconds count go into the payload as given, with no range or format
        /// check here.
        /// </summary>
        [NodeFunction(DisplayName = "Add Bonus Time")]
        public void AddBonusTime(string pinCode, uint bonusTimeSeconds)
        {
            AddBonusTimeCommand requestPayload = new AddBonusTimeCommand(pinCode, bonusTimeSeconds);
            SendDeviceCommand("AddBonusTime", requestPayload);
        }

        [NodeFunction(DisplayName = "Set Screen Daily Time")]
        public void SetScreenDailyTime(uint screenTimeSeconds)
        {
            SetScreenDailyTimeCommand requestPayload = new SetScreenDailyTimeCommand(screenTimeSeconds);
            SendDeviceCommand("SetScreenDailyTime", requestPayload);
        }

        [NodeFunction(DisplayName = "Block Unrelated Content")]
        public void BlockUnratedContent()
        {
            SendDeviceCommand("BlockUnratedContent");
        }

        [NodeFunction(DisplayName = "Unblock Unrelated Content")]
        public void UnblockUnratedContent()
        {
            SendDeviceCommand("UnblockUnratedContent");
        }

        [NodeFunction(DisplayName = "Set On Demand Rating Threshold")]
        public void SetOnDemandRatingThreshold(string rating)
        {
            SetOnDemandRatingThresholdCommand requestPayload = new SetOnDemandRatingThresholdCommand(rating);
            SendDeviceCommand("SetOnDemandRatingThreshold", requestPayload);
        }

        [NodeFunction(DisplayName = "Set Scheduled Content Rating Threshold")]
        public void SetScheduledContentRatingThreshold(string rating)
        {
            SetScheduledContentRatingThresholdCommand requestPayload = new SetScheduledContentRatingThresholdCommand(rating);
            SendDeviceCommand("SetScheduledContentRatingThreshold", requestPayload);
        }

        /// <summary>
        /// The list-taking commands are hidden in the node layer; the list object is passed
        /// straight to the payload constructor.
        /// </summary>
        [NodeFunction(DisplayName = "Add block Channels", Hidden = true)]
        public void AddBlockChannels(List<BlockChannelStruct> blockChannelStructs)
        {
            AddBlockChannelsCommand requestPayload = new AddBlockChannelsCommand(blockChannelStructs);
            SendDeviceCommand("AddBlockChannels", requestPayload);
        }

        /// <summary>
        /// Channels are removed by ushort index, unlike RemoveBlockApplications, which passes whole
        /// AppInfoStruct entries.
        /// </summary>
        [NodeFunction(DisplayName = "Remove Block Channels", Hidden = true)]
        public void RemoveBlockChannels(List<ushort> channelIndexes)
        {
            RemoveBlockChannelsCommand requestPayload = new(channelIndexes);
            SendDeviceCommand("RemoveBlockChannels", requestPayload);
        }

        [NodeFunction(DisplayName = "Add Block Applications", Hidden = true)]
        public void AddBlockApplications(List<AppInfoStruct> applications)
        {
            AddBlockApplicationsCommand requestPayload = new AddBlockApplicationsCommand(applications);
            SendDeviceCommand("AddBlockApplications", requestPayload);
        }

        [NodeFunction(DisplayName = "Remove Block Applications", Hidden = true)]
        public void RemoveBlockApplications(List<AppInfoStruct> applications)
        {
            RemoveBlockApplicationsCommand requestPayload = new RemoveBlockApplicationsCommand(applications);
            SendDeviceCommand("RemoveBlockApplications", requestPayload);
        }

        /// <summary>
        /// Sets one TimeWindowStruct per call, while RemoveBlockContentTimeWindow takes a list of
        /// ushort indexes.
        /// </summary>
        [NodeFunction(DisplayName = "Set Block Content Time Window", Hidden = true)]
        public void SetBlockContentTimeWindow(TimeWindowStruct timeWindow)
        {
            SetBlockContentTimeWindowCommand requestPayload = new SetBlockContentTimeWindowCommand(timeWindow);
            SendDeviceCommand("SetBlockContentTimeWindow", requestPayload);
        }

        [NodeFunction(DisplayName = "Remove Block Content Time Window", Hidden = true)]
        public void RemoveBlockContentTimeWindow(List<ushort> timeWindowIndexes)
        {
            RemoveBlockContentTimeWindowCommand requestPayload = new RemoveBlockContentTimeWindowCommand(timeWindowIndexes);
            SendDeviceCommand("RemoveBlockContentTimeWindow", requestPayload);
        }

        #endregion

        #region Events

        /// <summary>
        /// The event data is never read: the two known events are acknowledged by returning, and
        /// any other ID throws MatterUnknownClusterEventException.
        /// </summary>
        public override void HandleEvent(uint eventId, Newtonsoft.Json.Linq.JToken? data)
        {
            // The uint ID is cast to EventId; a value with no named member, such as 2, falls to
            // the default branch.
            switch ((EventId)eventId)
            {
                case EventId.RemainingScreenTimeExpired:
                case EventId.EnteringBlockContentTimeWindow:
                    break;

                default:
                    throw new MatterUnknownClusterEventException($"Received unimplemented Matter event (event ID: {eventId}).");
            }
        }

        #endregion


        #region Responses

        public override void HandleSuccessResponse(SuccessResultMessage successMessage, CommandMessage requestedCommand)
        {
            // The request's "command_name" argument must carry the same string that was passed to
            // SendDeviceCommand, since the case labels compare exact text.
            string commandName = requestedCommand.GetArgument<string>("command_name");

            switch (commandName)
            {
                // The converted ResetPINResponseCommand is neither stored nor returned; the case
                // only runs the conversion.
                case "ResetPIN": successMessage.Result.To<ResetPINResponseCommand>(); break;

                default:
                    throw new MatterUnknownClusterSuccessResultException($"No success handler for response to device command {commandName}.");
            }
        }

        /// <summary>
        /// Lists the command names that have a response type, matching the single ResetPIN case
        /// above.
        /// </summary>
        private enum RespondableCommand
        {
            ResetPIN
        }

        #endregion

        /// <summary>
        /// Dispatches on the raw attribute ID. Scalars are converted in place and list attributes
        /// are rebuilt from JSON, so each report fully replaces the previous value.
        /// </summary>
        protected override void SetAttributeCore(uint attributeId, object? value)
        {
            switch ((AttributeId)attributeId)
            {
                case AttributeId.Enabled:
                    // Convert.ToBoolean turns null into false and throws FormatException for a
                    // string other than true or false.
                    Enabled = Convert.ToBoolean(value); break;

                case AttributeId.OnDemandRatings:
                    // Assigning the new empty list raises the change notification at once, and the
                    // Add calls that follow raise none, so a listener reading the list on that
                    // notification sees it empty.
                    OnDemandRatings = [];
                    // A null value becomes an empty JArray, leaving the list empty. A non-array
                    // value throws InvalidCastException, and so does any array element that is not
                    // a JSON object. A two-object array yields two entries, kept in array order.
                    foreach (Newtonsoft.Json.Linq.JObject data in ((Newtonsoft.Json.Linq.JArray?)value) ?? new Newtonsoft.Json.Linq.JArray())
                    {
                        var entry = new RatingNameStruct(data);
                        OnDemandRatings.Add(entry);
                    }
                    break;


                case AttributeId.OnDemandRatingThreshold:
                    // The cast keeps null as null and throws InvalidCastException for any
                    // non-string value.
                    OnDemandRatingThreshold = (string?)value; break;

                case AttributeId.ScheduledContentRatings:
                    // Same rebuild pattern as OnDemandRatings: an empty list and its notification
                    // first, then one RatingNameStruct per JSON object.
                    ScheduledContentRatings = [];
                    foreach (Newtonsoft.Json.Linq.JObject data in ((Newtonsoft.Json.Linq.JArray?)value) ?? new Newtonsoft.Json.Linq.JArray())
                    {
                        var entry = new RatingNameStruct(data);
                        ScheduledContentRatings.Add(entry);
                    }
                    break;


                case AttributeId.ScheduledContentRatingThreshold:
                    ScheduledContentRatingThreshold = (string?)value; break;

                case AttributeId.ScreenDailyTime:
                    // Convert.ToUInt32 returns 0 for null and throws OverflowException for a
                    // negative number or one above 4294967295.
                    ScreenDailyTime = Convert.ToUInt32(value); break;

                case AttributeId.RemainingScreenTime:
                    // Same conversion rules as ScreenDailyTime.
                    RemainingScreenTime = Convert.ToUInt32(value); break;

                case AttributeId.BlockUnrated:
                    BlockUnrated = Convert.ToBoolean(value); break;

                case AttributeId.BlockChannelList:
                    // Each JSON object becomes a BlockChannelStruct, and a null report clears the
                    // list.
                    BlockChannelList = [];
                    foreach (Newtonsoft.Json.Linq.JObject data in ((Newtonsoft.Json.Linq.JArray?)value) ?? new Newtonsoft.Json.Linq.JArray())
                    {
                        var entry = new BlockChannelStruct(data);
                        BlockChannelList.Add(entry);
                    }
                    break;


                case AttributeId.BlockApplicationList:
                    // Entries become AppInfoStruct, the same type that AddBlockApplications and
                    // RemoveBlockApplications take.
                    BlockApplicationList = [];
                    foreach (Newtonsoft.Json.Linq.JObject data in ((Newtonsoft.Json.Linq.JArray?)value) ?? new Newtonsoft.Json.Linq.JArray())
                    {
                        var entry = new AppInfoStruct(data);
                        BlockApplicationList.Add(entry);
                    }
                    break;


                case AttributeId.BlockContentTimeWindow:
                    // Stored as a list of TimeWindowStruct, even though SetBlockContentTimeWindow
                    // sends one window per call.
                    BlockContentTimeWindow = [];
                    foreach (Newtonsoft.Json.Linq.JObject data in ((Newtonsoft.Json.Linq.JArray?)value) ?? new Newtonsoft.Json.Linq.JArray())
                    {
                        var entry = new TimeWindowStruct(data);
                        BlockContentTimeWindow.Add(entry);
                    }
                    break;


                default:
                    // Any ID without a case here, including those above 0x000A, throws instead of
                    // being dropped.
                    throw new MatterUnknownAttributeException($"Attempt to set unimplemented Matter attribute (attribute ID: {attributeId}).");
            }
        }

        /// <summary>
        /// Values are the attribute IDs SetAttributeCore receives. The raw uint is cast to this
        /// enum, so only these eleven values match a case.
        /// </summary>
        private enum AttributeId
        {
            Enabled = 0x0000,
            OnDemandRatings = 0x0001,
            OnDemandRatingThreshold = 0x0002,
            ScheduledContentRatings = 0x0003,
            ScheduledContentRatingThreshold = 0x0004,
            ScreenDailyTime = 0x0005,
            RemainingScreenTime = 0x0006,
            BlockUnrated = 0x0007,
            BlockChannelList = 0x0008,
            BlockApplicationList = 0x0009,
            BlockContentTimeWindow = 0x000A
        }

        private enum EventId
        {
            RemainingScreenTimeExpired = 0x00,
            EnteringBlockContentTimeWindow = 0x01
        }

        /// <summary>
        /// The bit values combine, so one FeatureMap can carry several features; each Description
        /// holds a readable label for its bit.
        /// </summary>
        [Flags]
        private enum Features
        {
            [Description("Screen Time")]
            ST = 0x01,
            [Description("PIN Management")]
            PM = 0x02,
            [Description("Block Unrated")]
            BU = 0x04,
            [Description("On Demand Content Rating")]
            OCR = 0x08,
            [Description("Scheduled Content Rating")]
            SCR = 0x10,
            [Description("Block Channels")]
            BC = 0x20,
            [Description("Block Applications")]
            BA = 0x40,
            [Description("Block Content Time Window")]
            BTW = 0x80
        }
    }
}
