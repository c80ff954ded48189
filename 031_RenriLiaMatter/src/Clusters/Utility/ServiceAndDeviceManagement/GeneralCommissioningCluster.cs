/*
 * Represents a Matter General Commissioning cluster on a node: it holds the device's commissioning
 * attributes, sends the cluster's four commands and checks the replies to them. Incoming attribute
 * values arrive through SetAttributeCore, which maps each numeric attribute ID to a typed property
 * whose setter raises a change notification. Outgoing commands are built by the node functions and
 * handed to SendDeviceCommand under the method's own name. When the device answers,
 * HandleSuccessResponse switches on the request's command_name argument against those same method
 * names to pick the response type. The feature flags shown in the settings are read from the
 * inherited FeatureMap.
 */
using BOSCommon.Drivers.Matter;
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Clusters.Common;
using RenriLia.Matter.Common;
using RenriLia.Matter.Exceptions;
using RenriLia.Matter.Helpers;
using RenriLia.Matter.Models;
using RenriLia.Matter.Models.Commands.GeneralCommissioning.Response;
using RenriLia.Matter.Models.Enums.GeneralCommissioning;
using RenriLia.Matter.Models.MatterMessageModels;
using RenriLia.Matter.Models.Structs.GeneralCommissioning;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace RenriLia.Matter.Clusters.Utility.ServiceAndDeviceManagement
{
    /// <summary>
    /// Implements the Matter General Commissioning Cluster.
    /// </summary>
    [Serializable]
    public class GeneralCommissioningCluster : ClusterBase
    {
        /// <summary>
        /// Commands that a cluster can receive.
        /// </summary>
        private enum RespondableCommand
        {
            ArmFailSafe,
            SetRegulatoryConfig,
            CommissioningComplete,
            SetTCAcknowledgements
        }

        /// <summary>
        /// Bitmap that indicates the features supported by the device.
        /// </summary>
        [Flags]
        private enum Features
        {
            /// <summary>
            /// TC (TC): Support for TC implies support for the TC, TcAccepted,
            /// TcMinRequiredVersion and TcAckRequired attributes and the
            /// SetTCAcknowledgements command.
            /// </summary>
            [Description("Terms and Conditions")]
            TC = 0x01,
        }

        /// <summary>
        /// Numeric IDs of the cluster's attributes. SetAttributeCore casts the incoming uint ID to
        /// this enum, so each value must equal the ID the device reports, or that attribute falls
        /// to the unknown-attribute exception.
        /// </summary>
        private enum AttributeId
        {
            Breadcrumb = 0x0000,
            BasicCommissioningInfo = 0x0001,
            RegulatoryConfig = 0x0002,
            LocationCapability = 0x0003,
            SupportsConcurrentConnection = 0x0004,
            TCAcceptedVersion = 0x0005,
            TCMinRequiredVersion = 0x0006,
            TCAcknowledgments = 0x0007,
            TCAcknowledgementsRequired = 0x0008,
            TCUpdateDeadline = 0x0009
        }

        #region Attributes
        /// <summary>
        /// Each attribute property below follows one pattern: the setter stores the value in its
        /// backing field and then calls OnPropertyChanged with the property's own name. There is no
        /// equality check, so every assignment from SetAttributeCore notifies, even when the value
        /// is unchanged. The string literal must match the property name, so renaming a property
        /// means changing the literal too.
        /// </summary>
        [NodeSetting(DisplayName = "Breadcrumb", ReadOnly = true)]
        public UInt64 Breadcrumb
        {
            get
            {
                return this.breadcrumb;
            }
            set
            {
                this.breadcrumb = value;
                this.OnPropertyChanged("Breadcrumb");
            }
        }
        private UInt64 breadcrumb;

        /// <summary>
        /// Built from a JObject in SetAttributeCore rather than converted from a scalar, because
        /// this attribute is a structure.
        /// </summary>
        [NodeSetting(DisplayName = "Basic Commissioning Info", ReadOnly = true)]
        public BasicCommissioningInfoStruct BasicCommissioningInfo
        {
            get
            {
                return this.basicCommissioningInfo;
            }
            set
            {
                this.basicCommissioningInfo = value;
                this.OnPropertyChanged("BasicCommissioningInfo");
            }
        }
        private BasicCommissioningInfoStruct basicCommissioningInfo;

        /// <summary>
        /// Both regulatory properties are filled by casting a byte to RegulatoryLocationTypeEnum. A
        /// byte with no named enum member is still stored as it is, because an enum cast does not
        /// validate.
        /// </summary>
        [NodeSetting(DisplayName = "Regulatory Config", ReadOnly = true)]
        public RegulatoryLocationTypeEnum RegulatoryConfig
        {
            get
            {
                return this.regulatoryConfig;
            }
            set
            {
                this.regulatoryConfig = value;
                this.OnPropertyChanged("RegulatoryConfig");
            }
        }
        private RegulatoryLocationTypeEnum regulatoryConfig;

        [NodeSetting(DisplayName = "Location Capability", ReadOnly = true)]
        public RegulatoryLocationTypeEnum LocationCapability
        {
            get
            {
                return this.locationCapability;
            }
            set
            {
                this.locationCapability = value;
                this.OnPropertyChanged("LocationCapability");
            }
        }
        private RegulatoryLocationTypeEnum locationCapability;

        [NodeSetting(DisplayName = "Supports Concurrent Connection", ReadOnly = true)]
        public bool SupportsConcurrentConnection
        {
            get
            {
                return this.supportsConcurrentConnection;
            }
            set
            {
                this.supportsConcurrentConnection = value;
                this.OnPropertyChanged("SupportsConcurrentConnection");
            }
        }
        private bool supportsConcurrentConnection;

        /// <summary>
        /// The three TC ushort attributes are converted with Convert.ToUInt16, which throws
        /// OverflowException for values outside 0 to 65535, for example 70000.
        /// </summary>
        [NodeSetting(DisplayName = "TC Accepted Version", ReadOnly = true)]
        public ushort TCAcceptedVersion
        {
            get
            {
                return this.tCAcceptedVersion;
            }
            set
            {
                this.tCAcceptedVersion = value;
                this.OnPropertyChanged("TCAcceptedVersion");
            }
        }
        private ushort tCAcceptedVersion;

        [NodeSetting(DisplayName = "TC Min Required Version", ReadOnly = true)]
        public ushort TCMinRequiredVersion
        {
            get
            {
                return this.tCMinRequiredVersion;
            }
            set
            {
                this.tCMinRequiredVersion = value;
                this.OnPropertyChanged("TCMinRequiredVersion");
            }
        }
        private ushort tCMinRequiredVersion;

        [NodeSetting(DisplayName = "TC Acknowledgments", ReadOnly = true)]
        public ushort TCAcknowledgments
        {
            get
            {
                return this.tCAcknowledgments;
            }
            set
            {
                this.tCAcknowledgments = value;
                this.OnPropertyChanged("TCAcknowledgments");
            }
        }
        private ushort tCAcknowledgments;

        [NodeSetting(DisplayName = "TC Acknowledgements Required", ReadOnly = true)]
        public bool TCAcknowledgementsRequired
        {
            get
            {
                return this.tCAcknowledgementsRequired;
            }
            set
            {
                this.tCAcknowledgementsRequired = value;
                this.OnPropertyChanged("TCAcknowledgementsRequired");
            }
        }
        private bool tCAcknowledgementsRequired;

        /// <summary>
        /// Nullable so that an absent deadline, null from the device, stays distinct from a
        /// deadline of 0; SetAttributeCore has a matching null check.
        /// </summary>
        [NodeSetting(DisplayName = "TC Update Deadline", ReadOnly = true)]
        public uint? TCUpdateDeadline
        {
            get
            {
                return this.tCUpdateDeadline;
            }
            set
            {
                this.tCUpdateDeadline = value;
                this.OnPropertyChanged("TCUpdateDeadline");
            }
        }
        private uint? tCUpdateDeadline;
        #endregion
        #region Private Methods
        /// <summary>
        /// Constructs a GeneralCommissioningCluster object.
        /// </summary>
        public GeneralCommissioningCluster() { }

        /// <summary>
        /// Constructs a GeneralCommissioningCluster object.
        /// </summary>
        /// <param name="attributeValueObjects">Attributes that should be
        /// initialised via their setter function.</param>
        public GeneralCommissioningCluster(List<AttributeValueObject> attributeValueObjects) : 
            base(
                ClusterId.GeneralCommissioning, 
                $"General Commissioning",
                attributeValueObjects) { }

        /// <summary>
        /// Reinterprets the inherited FeatureMap as flags. A FeatureMap of 1 gives Features.TC and
        /// 0 gives no flags, while set bits above 0x01 have no named member.
        /// </summary>
        private Features SupportedFeatures => (Features)FeatureMap;
        #endregion
        #region Node Settings
        [NodeSetting(DisplayName = "BOS Supported Cluster Revision", Category = "Info", ReadOnly = true)]
        public override ushort BOSSupportedClusterRevision
        {
            // Fixed revision returned by this class; it is a constant and is not read from the
            // device.
            get { return 2; }
        }

        [NodeSetting(DisplayName = "Supported Features", Category = "Info", Description = "Cluster features supported by the device", ReadOnly = true)]
        public string FeaturesString
        {
            // Built on each read from SupportedFeatures, so it follows whatever FeatureMap
            // currently holds.
            get { return SupportedFeatures.GetFlagsDescriptionsString(); }
        }

        [NodeSetting(DisplayName = "Cluster Type", Category = "Info", ReadOnly = true, Hidden = true)]
        public override ClusterType ClusterType { get { return ClusterType.Utility; } }
        #endregion
        #region Node Functions
        /// <summary>
        /// Arms the fail-safe timer with an expiry time of ExpiryLengthSeconds.
        /// Set Breadcrumb to Breadcrumb field value.
        /// </summary>
        [NodeFunction(Hidden = true)]
        public void ArmFailSafe(ushort expiryLengthSeconds, ulong breadcrumb)
        {
            // ArmFailSafe, SetRegulatoryConfig and SetTCAcknowledgements each wrap their arguments
            // in the request command of the same name and pass it on. No range checks are made
            // here, so the values go out exactly as the caller gives them.
            var command =
                new Models.Commands.GeneralCommissioning.Request.ArmFailSafeCommand(
                    expiryLengthSeconds,
                    breadcrumb
                );
            // The nameof string is the name that HandleSuccessResponse switches on, so it must
            // stay equal to that case label.
            SendDeviceCommand(nameof(ArmFailSafe), command);
        }

        /// <summary>
        /// Sends a SetRegulatoryConfig command.
        /// </summary>
        /// <param name="newRegulatoryConfig">Value for the Regulatory Config.</param>
        /// <param name="countryCode">The country code, in format ISO 3166-1 alpha-2,
        /// of the resident country where the device is installed.</param>
        /// <param name="breadcrumb">Value for the Breadcrumb attribute.</param>
        [NodeFunction(Hidden = true)]
        public void SetRegulatoryConfig(
            RegulatoryLocationTypeEnum newRegulatoryConfig, string countryCode, ulong breadcrumb)
        {
            var command =
                new Models.Commands.GeneralCommissioning.Request.SetRegulatoryConfigCommand(
                    newRegulatoryConfig,
                    countryCode,
                    breadcrumb
                );
            SendDeviceCommand(nameof(SetRegulatoryConfig), command);
        }

        /// <summary>
        /// Sends a CommissioningComplete command.
        /// </summary>
        [NodeFunction(DisplayName = "Commissioning Complete")]
        public void CommissioningComplete()
        {
            // CommissioningComplete carries no fields, so null is passed in place of a request
            // object.
            SendDeviceCommand(nameof(CommissioningComplete), null);
        }

        /// <summary>
        /// Sends a SetTCAcknowledgements command.
        /// </summary>
        [NodeFunction(DisplayName = "Set TC Acknowledgements")]
        public void SetTCAcknowledgements(ushort tcVersion, ushort tcUserResponse)
        {
            var command =
                new Models.Commands.GeneralCommissioning.Request.SetTCAcknowledgementsCommand(
                    tcVersion,
                    tcUserResponse
                );
            SendDeviceCommand(nameof(SetTCAcknowledgements), command);
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Handles the option of a command being successfully executed on the
        /// Matter device.
        /// </summary>
        /// <param name="successMessage">JSON object representing the message
        /// received from the device.</param>
        /// <param name="requestedCommand">The command message that made the
        /// device request.</param>
        /// <exception cref="MatterUnknownClusterSuccessResultException">
        /// If the device successfully execute the command and responds with an
        /// unrecognised JSON object representing the command's results.
        /// </exception>
        public override void HandleSuccessResponse(SuccessResultMessage successMessage,
            CommandMessage requestedCommand)
        {
            // The request's command_name argument picks the response type. The case labels below
            // are the same nameof strings the node functions send with, so adding a command means
            // adding both a node function and a case here.
            var requestedCommandName = requestedCommand.GetArgument<string>("command_name");

            switch (requestedCommandName)
            {
                case nameof(ArmFailSafe):
                    // Each case converts the device's result into the response command type for
                    // that request; this method updates no attribute from the response.
                    var armFailSafeResponse =
                        successMessage.Result.To<ArmFailSafeResponseCommand>();
                    break;
                case nameof(SetRegulatoryConfig):
                    var setRegulatoryConfigResponse =
                        successMessage.Result.To<SetRegulatoryConfigResponseCommand>();
                    break;
                case nameof(CommissioningComplete):
                    var commissioningCompleteResponse =
                        successMessage.Result.To
                        <CommissioningCompleteResponseCommand>();
                    break;
                case nameof(SetTCAcknowledgements):
                    var tCAcknowledgementsResponse =
                        successMessage.Result.To
                        <SetTCAcknowledgementsResponseCommand>();
                    break;

                // unrecognized response
                default:
                    // Any command name with no matching case ends here and raises
                    // MatterUnknownClusterSuccessResultException, naming the command.
                    throw new MatterUnknownClusterSuccessResultException(
                        $"No success handler for response to device command " +
                        $"{requestedCommandName}.");
            }
        }
        #endregion
        #region Protected Methods
        protected override void SetAttributeCore(uint attributeId, object value)
        {
            // The uint ID is cast straight to AttributeId, and that cast never fails. An ID with
            // no enum member, such as 0x000A, therefore reaches the default case and throws
            // MatterUnknownAttributeException.
            switch ((AttributeId)attributeId)
            {
                case AttributeId.Breadcrumb:
                    // Convert.ToUInt64 accepts numeric values and numeric strings; a negative
                    // number throws OverflowException, and null converts to 0.
                    Breadcrumb = Convert.ToUInt64(value);
                    break;

                case AttributeId.BasicCommissioningInfo:
                    // The value must be a JObject. Any other type makes the cast throw
                    // InvalidCastException before the struct is built.
                    BasicCommissioningInfo = new BasicCommissioningInfoStruct((JObject)value);
                    break;

                case AttributeId.RegulatoryConfig:
                    // Read as a byte first: a value of 1 becomes byte 1 and then the enum member
                    // with value 1, while 256 throws OverflowException.
                    RegulatoryConfig = (RegulatoryLocationTypeEnum)Convert.ToByte(value);
                    break;

                case AttributeId.LocationCapability:
                    LocationCapability = (RegulatoryLocationTypeEnum)Convert.ToByte(value);
                    break;

                case AttributeId.SupportsConcurrentConnection:
                    // Convert.ToBoolean turns null into false and any nonzero number into true, so
                    // a missing value reads as false.
                    SupportsConcurrentConnection = Convert.ToBoolean(value);
                    break;

                case AttributeId.TCAcceptedVersion:
                    TCAcceptedVersion = Convert.ToUInt16(value);
                    break;

                case AttributeId.TCMinRequiredVersion:
                    TCMinRequiredVersion = Convert.ToUInt16(value);
                    break;

                case AttributeId.TCAcknowledgments:
                    TCAcknowledgments = Convert.ToUInt16(value);
                    break;

                case AttributeId.TCAcknowledgementsRequired:
                    TCAcknowledgementsRequired = Convert.ToBoolean(value);
                    break;

                case AttributeId.TCUpdateDeadline:
                    // The explicit null check is needed because Convert.ToUInt32(null) would
                    // return 0, turning a null deadline into a deadline of 0.
                    TCUpdateDeadline = value == null ? null : Convert.ToUInt32(value);
                    break;

                default:
                    throw new MatterUnknownAttributeException(
                        $"Attempt to set unimplemented Matter attribute " +
                        $"(attribute ID: {attributeId}).");
            }
        }
        #endregion
    }
}
