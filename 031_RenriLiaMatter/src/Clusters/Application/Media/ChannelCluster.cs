using BOSCommon.Drivers.Matter;
using BOSCommon.Node.Attributes;
using BOSCommon.ValueTypes;
using RenriLia.Matter.Clusters.Common;
using RenriLia.Matter.Common;
using RenriLia.Matter.Exceptions;
using RenriLia.Matter.Helpers;
using RenriLia.Matter.Models.Bitmaps.Channel;
using RenriLia.Matter.Models.Commands.Channel.Response;
using RenriLia.Matter.Models.MatterMessageModels;
using RenriLia.Matter.Models.Structs.Channel;
using RenriLia.Matter.Models.Structs.ContentLauncher;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace RenriLia.Matter.Clusters.Application.Media
{
    /// <summary>
    /// Represents a Channel cluster.
    /// </summary>
    [Serializable]
    public class ChannelCluster : ClusterBase
    {
        /// <summary>
        /// Constructs a new Channel Cluster with the provided attribute values.
        /// </summary>
        /// <param name="attributeValueObjects"></param>
        public ChannelCluster(List<AttributeValueObject> attributeValueObjects)
            : base(ClusterId.Channel, "Channel", attributeValueObjects) { }

        /// <summary>
        /// Constructs a new Channel Cluster.
        /// </summary>
        public ChannelCluster() { }

        /// <summary>
        /// Unknown feature bits pass through the cast; the four known flags occupy bits 0 to 3.
        /// </summary>
        private Features SupportedFeatures => (Features)(int)FeatureMap;

        /// <summary>
        /// Determines the maximum revision of the cluster supported by this driver.
        /// </summary>
        [NodeSettingAttribute(DisplayName = "BOS Supported Cluster Revision", Category = "Info", ReadOnly = true)]
        public override ushort BOSSupportedClusterRevision => 2;

        /// <summary>
        /// Determines the supported features of this cluster.
        /// </summary>
        [NodeSettingAttribute(DisplayName = "Supported Features", Category = "Info", Description = "Cluster features supported by the device", ReadOnly = true)]
        public string FeaturesString => EnumHelper.GetFlagsDescriptionsString(SupportedFeatures);

        /// <summary>
        /// Determines the type of this cluster.
        /// </summary>
        [NodeSettingAttribute(
            DisplayName = "Cluster Type",
            Category = "Info",
            ReadOnly = true,
            Hidden = true)]
        public override ClusterType ClusterType => ClusterType.Application;

        private List<ChannelInfoStruct> _channelList = new List<ChannelInfoStruct>();
        /// <summary>
        /// Informs the client of the list of Channels supported by the server.
        /// </summary>
        [NodeSettingAttribute(DisplayName = "Channel List", ReadOnly = true)]
        public List<ChannelInfoStruct> ChannelList
        {
            get => _channelList;
            set
            {
                _channelList = value;
                OnPropertyChanged(nameof(ChannelList));
            }
        }

        private LineupInfoStruct _lineup;
        /// <summary>
        /// Exposes (optionally) the source information for the Channel List as known by the endpoint.
        /// </summary>
        [NodeSettingAttribute(DisplayName = "Lineup", ReadOnly = true)]
        public LineupInfoStruct Lineup 
        {
            get => _lineup;
            set
            {
                _lineup = value;
                OnPropertyChanged(nameof(Lineup));
            }
        }

        private string _currentChannel = string.Empty;
        /// <summary>
        /// Informs the current Channel of the media.
        /// </summary>
        [NodeValueAttribute(DisplayName = "Current Channel", ReadOnly = true)]
        public string CurrentChannel
        {
            get => _currentChannel;
            set
            {
                _currentChannel = value;
                OnPropertyChanged(nameof(CurrentChannel));
            }
        }

        /// <summary>
        /// Sends a command to the target Matter device's Change Channel method.
        /// </summary>
        /// <param name="match">The string to match for in the device's list.</param>
        [NodeFunctionAttribute(DisplayName = "Change Channel")]
        public void ChangeChannel(string match)
        {
            // The device matches this string against its own channel list; nothing is checked
            // here.
            var requestParams = new Models.Commands.Channel.Request.ChangeChannelCommand(match);

            SendDeviceCommand("ChangeChannel", requestParams);
        }

        /// <summary>
        /// Sends a command to the target Matter device's Change Channel By Number method.
        /// </summary>
        /// <param name="majorNumber">Indicates the ATSC major number of the requested channel on the media.</param>
        /// <param name="minorNumber">Indicates the ATSC minor number of the requested channel on the media.</param>
        [NodeFunctionAttribute(DisplayName = "Change Channel By Number")]
        public void ChangeChannelByNumber(ushort majorNumber, ushort minorNumber)
        {
            var requestParams = new Models.Commands.Channel.Request.ChangeChannelByNumberCommand(majorNumber, minorNumber);

            SendDeviceCommand("ChangeChannelByNumber", requestParams);
        }

        /// <summary>
        /// Sends a command to the target Matter device's Skip Channel method.
        /// </summary>
        /// <param name="count">Indicates the number of channels to skip above/below the current channel.</param>
        [NodeFunctionAttribute(DisplayName = "Skip Channel")]
        public void SkipChannel(short count)
        {
            // A negative count skips downward and a positive count skips upward.
            var requestParams = new Models.Commands.Channel.Request.SkipChannelCommand(count);

            SendDeviceCommand("SkipChannel", requestParams);
        }

        /// <summary>
        /// Sends a command to the target Matter device's Get Program Guide method.
        /// </summary>
        /// <param name="startInMinutes">Indicates the start time as an offset in minutes from the current time.</param>
        /// <param name="endInMinutes">Indicates the end time as an offset in minutes from the current time.</param>
        /// <param name="channelList">List of channels to include in the search.</param>
        /// <param name="pageToken">Used to iterate through results.</param>
        /// <param name="recordingFlag">Used to specify what video streams to match, for cases where a device will return video streams associated with recordings (including planned recordings).</param>
        /// <param name="externalIDList">Reserved for future use. Contains the filter for specific metadata.</param>
        /// <param name="data">App-defined platform-specific data for this action.</param>
        [NodeFunctionAttribute(DisplayName = "Get Program Guide", Hidden = true)]
        public void GetProgramGuide(int startInMinutes, int endInMinutes, List<ChannelInfoStruct> channelList, PageTokenStruct pageToken, RecordingFlagBitmap recordingFlag, List<AdditionalInfoStruct> externalIDList, string data)
        {
            // Both offsets are taken from one captured time so the window is exactly as long as
            // requested; with start 0 and end 120 at 10:00 UTC, the window runs from 10:00 to
            // 12:00.
            var now = DateTime.UtcNow;

            // Offsets are not ordered or checked, so an end before the start is sent as given.
            var requestParams = new Models.Commands.Channel.Request.GetProgramGuideCommand(
                MatterTimestampHelper.ToEpochSeconds(now.AddMinutes(startInMinutes)),
                MatterTimestampHelper.ToEpochSeconds(now.AddMinutes(endInMinutes)),
                channelList,
                pageToken,
                recordingFlag,
                externalIDList,
                data);

            SendDeviceCommand("GetProgramGuide", requestParams);
        }

        /// <summary>
        /// Sends a command to the target Matter device's Record Program method.
        /// </summary>
        /// <param name="programIdentifier">The program identifier for the program in the program guide that the handle is indicating to be recorded.</param>
        /// <param name="shouldRecordSeries">If present and true, the recording should be scheduled to record all current and future episodes of the series associated with the specific program.</param>
        /// <param name="externalIDList">Reserved for future use. Contains the filter for specific metadata.</param>
        /// <param name="data">App-defined platform-specific data for this action.</param>
        [NodeFunctionAttribute(DisplayName = "Record Program", Hidden = true)]
        public void RecordProgram(string programIdentifier, bool shouldRecordSeries, List<AdditionalInfoStruct> externalIDList, string data)
        {
            var requestParams = new Models.Commands.Channel.Request.RecordProgramCommand(programIdentifier, shouldRecordSeries, externalIDList, data);

            SendDeviceCommand("RecordProgram", requestParams);
        }

        /// <summary>
        /// Sends a command to the target Matter device's Cancel ProgramRecord method.
        /// </summary>
        /// <param name="programIdentifier">The program identifier for the program to be canceled in the program guide.</param>
        /// <param name="shouldRecord">Indicates whether recording the program should or should not take place.</param>
        /// <param name="externalIDList">Reserved for future use. Contains the filter for specific metadata.</param>
        /// <param name="data">App-defined platform-specific data for this action.</param>
        [NodeFunctionAttribute(DisplayName = "Cancel Record Program", Hidden = true)]
        public void CancelRecordProgram(string programIdentifier, bool shouldRecord, List<AdditionalInfoStruct> externalIDList, string data)
        {
            var requestParams = new Models.Commands.Channel.Request.CancelRecordProgramCommand(programIdentifier, shouldRecord, externalIDList, data);

            SendDeviceCommand("CancelRecordProgram", requestParams);
        }

        /// <summary>
        /// Informs the Node of a cluster's client-generated command response.
        /// </summary>
        /// <param name="successMessage">Represents the Matter node's success response to the request.</param>
        /// <param name="requestedCommand">Represents the command request that warranted the Matter node's response.</param>
        /// <exception cref="MatterUnknownClusterSuccessResultException"></exception>
        public override void HandleSuccessResponse(SuccessResultMessage successMessage, CommandMessage requestedCommand)
        {
            // Responses are routed by the request's recorded command name, which must equal the
            // string sent in SendDeviceCommand.
            string commandName = requestedCommand.GetArgument<string>("command_name");

            switch (commandName)
            {
                case nameof(RespondableCommand.ChangeChannel):
                    // The parsed response is not stored or surfaced; parsing only fails if the
                    // result does not match the expected shape.
                    var changeResponse = successMessage.Result.To<ChangeChannelResponseCommand>();
                    break;
                case nameof(RespondableCommand.GetProgramGuide):
                    var programGuideResponse = successMessage.Result.To<ProgramGuideResponseCommand>();
                    break;
                default:
                    throw new MatterUnknownClusterSuccessResultException($"No success handler for response to device command {commandName}.");
            }
        }

        /// <summary>
        /// Sets a specific cluster attribute, as reported by the matter device.
        /// </summary>
        /// <param name="attributeId">Indicates the attribute to set.</param>
        /// <param name="value">Indicates the value to set.</param>
        /// <exception cref="MatterUnknownAttributeException"></exception>
        protected override void SetAttributeCore(uint attributeId, object value)
        {
            switch ((AttributeId)attributeId)
            {
                case AttributeId.ChannelList:
                    // The channel list is replaced on every report, and the additions below raise
                    // no further change notification.
                    ChannelList = new List<ChannelInfoStruct>();
                    // A null report leaves an empty channel list.
                    var channelArray = (JArray)value ?? new JArray();
                    foreach (var token in channelArray)
                    {
                        // Each element must be a JSON object; any other token makes the cast throw
                        // partway through the update.
                        var channelInfo = new ChannelInfoStruct((JObject)token);
                        ChannelList.Add(channelInfo);
                    }
                    break;
                case AttributeId.Lineup:
                    // A null report clears the lineup instead of keeping the previous one.
                    Lineup = value != null ? new LineupInfoStruct((JObject)value) : null;
                    break;
                case AttributeId.CurrentChannel:
                    var currentChannel = value != null ? new ChannelInfoStruct((JObject)value) : null;
                    // The current channel is shown as the struct's string form, or an empty string
                    // when it is absent.
                    CurrentChannel = currentChannel?.ToString() ?? string.Empty;
                    break;
                default:
                    throw new MatterUnknownAttributeException($"Attempt to set unimplemented Matter attribute (attribute ID: {attributeId}).");
            }
        }

        /// <summary>
        /// Member order defines the numeric attribute IDs: ChannelList is 0, Lineup is 1 and
        /// CurrentChannel is 2.
        /// </summary>
        private enum AttributeId
        {
            ChannelList,
            Lineup,
            CurrentChannel
        }

        [Flags]
        private enum Features
        {
            [Description("Channel List")]
            CL = 0x1,
            [Description("Lineup Info")]
            LI = 0x2,
            [Description("Electronic Guide")]
            EG = 0x4,
            [Description("Record Program")]
            RP = 0x8,
        }

        /// <summary>
        /// Member names are compared as strings with the request's command name.
        /// </summary>
        private enum RespondableCommand
        {
            ChangeChannel,
            GetProgramGuide
        }
    }
}
