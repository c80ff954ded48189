/*
 * Mirrors a device's content-launching cluster inside a node: two read-only settings hold the
 * accept-header list and the supported streaming protocols, and two hidden functions build
 * LaunchContent and LaunchURL requests and hand them to the base class's SendDeviceCommand.
 * Attribute reports arrive through SetAttributeCore, which converts the raw JSON or numeric value
 * and assigns it through the property setters so their change notifications fire. Replies to the
 * two launch commands come back through HandleSuccessResponse, which tells them apart by the
 * command_name argument on the original request message.
 */
using BOSCommon;
using BOSCommon.Drivers.Matter;
using BOSCommon.Node.Attributes;
using BOSCommon.ValueTypes;
using RenriLia.Matter.Clusters.Common;
using RenriLia.Matter.Common;
using RenriLia.Matter.Exceptions;
using RenriLia.Matter.Helpers;
using RenriLia.Matter.Models.Bitmaps.ContentLauncher;
using RenriLia.Matter.Models.Commands.ContentLauncher.Request;
using RenriLia.Matter.Models.Commands.ContentLauncher.Response;
using RenriLia.Matter.Models.MatterMessageModels;
using RenriLia.Matter.Models.Structs.ContentLauncher;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace RenriLia.Matter.Clusters.Application.Media
{
    [Serializable]
    public class ContentLauncherCluster : ClusterBase
    {
        private enum AttributeId
        {
            AcceptHeader = 0x0000,
            SupportedStreamingProtocols = 0x0001
        }

        private enum RespondableCommand
        {
            LaunchContent,
            LaunchURL
        }

        /// <summary>
        /// Each flag is one bit of the device's feature map, so a FeatureMap of 5 (binary 101)
        /// reads as Content Search and Advanced Seek.
        /// </summary>
        [Flags]
        private enum Features
        {
            [Description("Content Search")] CS=1 << 0,
            [Description("URL Playback")] UP=1 << 1,
            [Description("Advanced Seek")] AS=1 << 2,
            [Description("Text Tracks")] TT=1 << 3,
            [Description("Audio Tracks")] AT=1 << 4
        }

        /// <summary>
        /// Reinterprets the base class's FeatureMap number as these flags without checking for bits
        /// outside the five defined here.
        /// </summary>
        private Features SupportedFeatures => (Features)FeatureMap;

        private List<string> acceptHeader = new List<string>();

        private SupportedProtocolsBitmap supportedStreamingProtocols;
               
        public ContentLauncherCluster(List<AttributeValueObject> attributeValueObjects) : base(ClusterId.Media_ContentLauncher, "Content Launcher", attributeValueObjects)
        {
        }

        public ContentLauncherCluster() : base()
        {
        }

        //Info
        [NodeSetting(DisplayName = "BOS Supported Cluster Revision", Category = "Info", ReadOnly = true)]
        public override ushort BOSSupportedClusterRevision => 2;

        [NodeSetting(DisplayName = "Supported Features", Category = "Info", Description = "Cluster features supported by the device", ReadOnly = true)]
        public string FeaturesString => EnumHelper.GetFlagsDescriptionsString<Features>(SupportedFeatures);

        [NodeSetting(DisplayName = "Cluster Type", Category = "Info", ReadOnly = true, Hidden = true)]
        public override ClusterType ClusterType => ClusterType.Application;

        //SETTINGS
        [NodeSetting(DisplayName = "Accept Header", ReadOnly = true)]
        public List<string> AcceptHeader
        {
            get
            {
                return acceptHeader;
            }
            set
            {
                acceptHeader = value;
                OnPropertyChanged(nameof(AcceptHeader));
            }
        }

        [NodeSetting(DisplayName = "Supported Streaming Protocols", ReadOnly = true, Hidden = true)]
        public SupportedProtocolsBitmap SupportedStreamingProtocols
        {
            get
            {
                return supportedStreamingProtocols;
            }
            set
            {
                supportedStreamingProtocols = value;
                // SupportedStreamingProtocolsText is computed from this field and has no setter of
                // its own, so its change is announced here as well.
                OnPropertyChanged("SupportedStreamingProtocolsText");
                OnPropertyChanged(nameof(SupportedStreamingProtocols));
            }
        }

        [NodeSetting(DisplayName = "Supported Streaming Protocols", ReadOnly = true)]
        public string SupportedStreamingProtocolsText => EnumHelper.GetFlagsDescriptionsString(SupportedStreamingProtocols);

        //FUNCTIONS
        [NodeFunction(DisplayName = "Launch Content", Hidden = true)]
        public void LaunchContent(ContentSearchStruct search, bool autoPlay, string data, PlaybackPreferencesStruct playbackPreferences, bool useCurrentContext)
        {
            var command = new LaunchContentCommand(search, autoPlay, data, playbackPreferences, useCurrentContext);

            // The name passed here is the same nameof string that HandleSuccessResponse switches
            // on, so renaming the method keeps both sides in step.
            SendDeviceCommand(nameof(LaunchContent), command);
        }

        [NodeFunction(DisplayName = "Launch URL", Hidden = true)]
        public void LaunchURL(string contentURL, string displayString, BrandingInformationStruct brandingInformation, PlaybackPreferencesStruct playbackPreferences)
        {
            var command = new LaunchURLCommand(contentURL, displayString, brandingInformation, playbackPreferences);

            SendDeviceCommand(nameof(LaunchURL), command);
        }

        //HANDLES CMDS
        public override void HandleSuccessResponse(SuccessResultMessage successMessage, CommandMessage requestedCommand)
        {
            // Reads the name the request was sent under; it must match one of the nameof labels
            // below or the default branch throws.
            var identifier = requestedCommand.GetArgument<string>("command_name");

            switch(identifier)
            {
                case nameof(LaunchContent):
                    var launchContent = successMessage.Result.To<LauncherResponseCommand>();
                    break;
                case nameof(LaunchURL):
                    var launchUrl = successMessage.Result.To<LauncherResponseCommand>();
                    break;
                default:
                    throw new MatterUnknownClusterSuccessResultException($"No success handler for response to device command {identifier}.");
            }
        }

        //ATTRIBUTE CHANGES
        protected override void SetAttributeCore(uint attributeId, object value)
        {
            // Casting a uint to the enum never fails, so IDs this cluster does not model reach the
            // default branch and throw.
            AttributeId id = (AttributeId)attributeId;

            switch (id)
            {
                case AttributeId.AcceptHeader:

                    // A fresh list replaces the old one before filling, so a report never mixes
                    // old and new headers; a null value leaves the list empty.
                    AcceptHeader = new List<string>();

                    // A non-null value that is not a JArray makes this cast throw
                    // InvalidCastException.
                    foreach (JToken itemJToken in (JArray)value ?? new JArray())
                    {
                        // A JSON null entry is kept as an empty string rather than skipped, so the
                        // list keeps one entry per reported item.
                        string headerValue = ((JValue)itemJToken).Value<string>() ?? string.Empty;
                       
                        AcceptHeader.Add(headerValue);
                    }
                    break;
                case AttributeId.SupportedStreamingProtocols:
                    // The value must arrive boxed as a long, since unboxing straight to uint, or
                    // unboxing a boxed int as long, would throw. The cast to uint keeps the low 32
                    // bits, so a report of 3 sets bits 0 and 1 of the bitmap.
                    var streamingProtocolValue = (uint)(long)value;
                    SupportedStreamingProtocols = (SupportedProtocolsBitmap)streamingProtocolValue;
                    break;
                default:
                    throw new MatterUnknownAttributeException(
                        $"Attempt to set unimplemented Matter attribute (attribute ID: {attributeId}).");
            }
        }
    }
}
