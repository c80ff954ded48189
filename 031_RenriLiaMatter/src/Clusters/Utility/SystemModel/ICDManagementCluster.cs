/*
 * Models the ICD Management cluster. Incoming attribute reports go through SetAttributeCore, which
 * casts the numeric id onto AttributeId and converts the boxed value into the typed property; each
 * setter raises a change notification. Three node functions build request command objects and pass
 * them to SendDeviceCommand under a command name. When a device replies, HandleSuccessResponse
 * reads that name back from the original CommandMessage and converts the result into the matching
 * response type. Feature and trigger-hint bitmaps are also shown as text through EnumHelper.
 */
using RenriLia.Matter.Clusters.Common;
using RenriLia.Matter.Common;
using RenriLia.Matter.Exceptions;
using RenriLia.Matter.Helpers;
using RenriLia.Matter.Models.Enums.ICDManagement;
using RenriLia.Matter.Models.Commands.ICDManagement.Request;
using RenriLia.Matter.Models.MatterMessageModels;
using RenriLia.Matter.Models.Bitmaps.ICDManagement;
using RenriLia.Matter.Models.Structs.ICDManagement;
using BOSCommon.Drivers.Matter;
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Models.Commands;
using RenriLia.Matter.Models.Commands.ICDManagement.Response;
using Newtonsoft.Json.Linq;
using System;
using System.ComponentModel;
using System.Collections.Generic;

namespace RenriLia.Matter.Clusters.Utility.SystemModel
{
    [Serializable]
    public class ICDManagementCluster : ClusterBase
    {


        public ICDManagementCluster(List<AttributeValueObject> attributeValueObjects) : base(ClusterId.ICDManagement, "ICD Management", attributeValueObjects)
        {
        }

        public ICDManagementCluster() : base() {}


        // Cluster revision as supported by RenriLia Matter Driver
        [NodeSetting(DisplayName = "BOS Supported Cluster Revision", Category = "Info", ReadOnly = true)]
        public override ushort BOSSupportedClusterRevision => 3;

        #region Features
        /// <summary>
        /// Recomputed from FeatureMap on every read, so it always matches the latest feature map
        /// reported for the cluster.
        /// </summary>
        [NodeSetting(DisplayName = "Supported Features", Category = "Info", Description = "Cluster features supported by the device", ReadOnly = true)]
        public string FeaturesString => EnumHelper.GetFlagsDescriptionsString(SupportedFeatures);

        /// <summary>
        /// Bit values: FeatureMap 5 (binary 0101) casts to CIP | LITS, and EnumHelper turns those
        /// flags into their Description texts.
        /// </summary>
        [Flags]
        private enum Features
        {
            [Description("Check In Protocol Support")]
            CIP = 1,

            [Description("User Active Mode Trigger")]
            UAT  = 2,

            [Description("Long Idle Time Support")]
            LITS  = 4,

            [Description("Dynamic Sit Lit Support")]
            DSLS  = 8
        }

        /// <summary>
        /// A plain cast keeps every bit, including bits with no named member.
        /// </summary>
        private Features SupportedFeatures => (Features)FeatureMap;
        #endregion
        #region BOS Cluster Base
        [NodeSetting(DisplayName = "Cluster Type", Category = "Info", ReadOnly = true, Hidden = true)]
        public override ClusterType ClusterType => ClusterType.Utility;
        #endregion
        #region Attributes
        /// <summary>
        /// Values are positional, from IdleModeDuration = 0 to MaximumCheckInBackOff = 9, and
        /// SetAttributeCore relies on that mapping; reordering the members changes which property
        /// each attribute id writes.
        /// </summary>
        private enum AttributeId
        {
            IdleModeDuration,
            ActiveModeDuration,
            ActiveModeThreshold,
            RegisteredClients,
            ICDCounter,
            ClientsSupportedPerFabric,
            UserActiveModeTriggerHint,
            UserActiveModeTriggerInstruction,
            OperatingMode,
            MaximumCheckInBackOff
        }

        #region IdleModeDuration
        [NodeSetting(DisplayName = "Idle Mode Duration", ReadOnly = true)]
        public uint IdleModeDuration
		{
			get => idleModeDuration;
            set
			{
				idleModeDuration = value;

				OnPropertyChanged(nameof(IdleModeDuration));
			}
		}
		private uint idleModeDuration;
		#endregion
		#region ActiveModeDuration
		[NodeSetting(DisplayName = "Active Mode Duration", ReadOnly = true)]
        public uint ActiveModeDuration
		{
			get => activeModeDuration;
            set
			{
				activeModeDuration = value;

				OnPropertyChanged(nameof(ActiveModeDuration));
			}
		}
		private uint activeModeDuration;
		#endregion
		#region ActiveModeThreshold
		[NodeSetting(DisplayName = "Active Mode Threshold", ReadOnly = true)]
        public ushort ActiveModeThreshold
		{
			get => activeModeThreshold;
            set
			{
				activeModeThreshold = value;

				OnPropertyChanged(nameof(ActiveModeThreshold));
			}
		}
		private ushort activeModeThreshold;
		#endregion
		#region RegisteredClients
		[NodeSetting(DisplayName = "Registered Clients", ReadOnly = true)]
        public List<MonitoringRegistrationStruct> RegisteredClients
		{
			get => registeredClients;
            set
			{
				registeredClients = value;

				OnPropertyChanged(nameof(RegisteredClients));
			}
		}
		private List<MonitoringRegistrationStruct> registeredClients = new List<MonitoringRegistrationStruct>();
		#endregion
		#region ICDCounter
		[NodeSetting(DisplayName = "ICD Counter", ReadOnly = true)]
        public uint ICDCounter
		{
			get => icdCounter;
            set
			{
				icdCounter = value;

				OnPropertyChanged(nameof(ICDCounter));
			}
		}
		private uint icdCounter;
		#endregion
		#region ClientsSupportedPerFabric
		[NodeSetting(DisplayName = "Clients Supported per Fabric", ReadOnly = true)]
        public ushort ClientsSupportedPerFabric
		{
			get => clientsSupportedPerFabric;
            set
			{
				clientsSupportedPerFabric = value;

				OnPropertyChanged(nameof(ClientsSupportedPerFabric));
			}
		}
		private ushort clientsSupportedPerFabric;
		#endregion
		#region UserActiveModeTriggerHint
		[NodeSetting(DisplayName = "User Active Mode Trigger Hint", ReadOnly = true, Hidden = true)]
        public UserActiveModeTriggerBitmap UserActiveModeTriggerHint
		{
			get => userActiveModeTriggerHint;
            set
			{
				userActiveModeTriggerHint = value;

				// UserActiveModeTriggerHintText is derived from this property and has no setter of
				// its own, so its change has to be raised here as well.
				OnPropertyChanged(nameof(UserActiveModeTriggerHintText));
				OnPropertyChanged(nameof(UserActiveModeTriggerHint));
			}
		}
		private UserActiveModeTriggerBitmap userActiveModeTriggerHint;

		/// <summary>
		/// Text shown for the bitmap above. It is computed on each read and only refreshes because
		/// the setter above raises its change notification.
		/// </summary>
		[NodeSetting(DisplayName = "User Active Mode Trigger Hint", ReadOnly = true)]
		public string UserActiveModeTriggerHintText => EnumHelper.GetFlagsDescriptionsString(UserActiveModeTriggerHint);
        #endregion
		#region UserActiveModeTriggerInstruction
		[NodeSetting(DisplayName = "User Active Mode Trigger Instruction", ReadOnly = true)]
        public string UserActiveModeTriggerInstruction
		{
			get => userActiveModeTriggerInstruction;
            set
			{
				userActiveModeTriggerInstruction = value;

				OnPropertyChanged(nameof(UserActiveModeTriggerInstruction));
			}
		}
		private string userActiveModeTriggerInstruction = string.Empty;
        #endregion
        #region OperatingMode
        [NodeSetting(DisplayName = "Operating Mode", ReadOnly = true)]
        public OperatingModeEnum OperatingMode
        {
            get => operatingMode;
            set
            {
                operatingMode = value;
                OnPropertyChanged(nameof(OperatingMode));
            }
        }
        private OperatingModeEnum operatingMode;
        #endregion
        #region MaximumCheckInBackoff
        [NodeSetting(DisplayName = "Maximum Check In Backoff", ReadOnly = true)]
        public uint MaximumCheckInBackoff
        {
            get => maximumCheckInBackoff;
            set
            {
                maximumCheckInBackoff = value;
                OnPropertyChanged(nameof(MaximumCheckInBackoff));
            }
        }
        private uint maximumCheckInBackoff;
		#endregion
		#region Functions
		#region RegisterClient
		/// <summary>
		/// Arguments are handed to RegisterClientCommand unchanged; the device's reply is decoded
		/// in HandleSuccessResponse under the name RegisterClient.
		/// </summary>
		[NodeFunction(DisplayName = "Register Client")]
        public void RegisterClient(UInt64 checkInNodeID, UInt64 monitoredSubject, string key, string verificationKey, ClientTypeEnum clientType)
        {
            RegisterClientCommand command = new RegisterClientCommand(checkInNodeID, monitoredSubject, key, verificationKey, clientType);

            SendDeviceCommand("RegisterClient", command);
        }
        #endregion
        #region UnregisterClient
        [NodeFunction(DisplayName = "Unregister Client")]
        public void UnregisterClient(UInt64 checkInNodeID, string verificationKey)
        {
            UnregisterClientCommand command = new UnregisterClientCommand(checkInNodeID, verificationKey);

            SendDeviceCommand("UnregisterClient", command);
        }
        #endregion
        #region StayActiveRequest
        [NodeFunction(DisplayName = "Stay Active Request")]
        public void StayActiveRequest(UInt32 stayActiveDurationSeconds)
        {
            // The user enters seconds and the command carries milliseconds: 30 becomes 30000.
            // Inputs above 4294967 no longer fit in a UInt32 once multiplied by 1000.
            StayActiveRequestCommand command = new StayActiveRequestCommand(stayActiveDurationSeconds * 1000);

            SendDeviceCommand("StayActiveRequest", command);
        }
        #endregion
        #endregion

        /// <summary>
        /// Each Convert call maps a null value to 0, and throws OverflowException when the number
        /// does not fit the target type, for example a threshold above 65535.
        /// </summary>
        protected override void SetAttributeCore(uint attributeId, object value)
        {
            AttributeId attributeMatch = (AttributeId)attributeId;

            switch (attributeMatch)
            {
                case AttributeId.IdleModeDuration:
                {
                    IdleModeDuration = Convert.ToUInt32(value);
                    break;
                }
                case AttributeId.ActiveModeDuration:
                {
                    ActiveModeDuration = Convert.ToUInt32(value);
                    break;
                }
                case AttributeId.ActiveModeThreshold:
                {
                    ActiveModeThreshold = Convert.ToUInt16(value);
                    break;
                }
                case AttributeId.RegisteredClients:
                {
					// The list is replaced on each report. A null value gives an empty list, and
					// every element must be a JObject or the loop throws InvalidCastException.
					RegisteredClients = new List<MonitoringRegistrationStruct>();
				
					foreach (JObject listItemRaw in (JArray?)value ?? new JArray())
					{
						MonitoringRegistrationStruct listItem = new MonitoringRegistrationStruct(listItemRaw);
						
						RegisteredClients.Add(listItem);
					}

					break;
                }
                case AttributeId.ICDCounter:
                {
                    ICDCounter = Convert.ToUInt32(value);
                    break;
                }
                case AttributeId.ClientsSupportedPerFabric:
                {
                    ClientsSupportedPerFabric = Convert.ToUInt16(value);
                    break;
                }
                case AttributeId.UserActiveModeTriggerHint:
                {
                    // The number is cast straight to the bitmap, so bits without a named member
                    // are kept as they are.
                    UserActiveModeTriggerHint = (UserActiveModeTriggerBitmap)Convert.ToUInt32(value);
                    break;
                }
                case AttributeId.UserActiveModeTriggerInstruction:
                {
					// The cast throws when the value is not a string; null becomes an empty string
					// so the property never holds null.
					UserActiveModeTriggerInstruction = (string?)value ?? string.Empty;
				
                    break;
                }
                case AttributeId.OperatingMode:
                {
					// Convert.ToByte throws OverflowException for values above 255 before the enum
					// cast runs.
					byte unboxedValue = Convert.ToByte(value);
				
                    OperatingMode = (OperatingModeEnum)unboxedValue;
                    break;
                }
                case AttributeId.MaximumCheckInBackOff:
                {
                    MaximumCheckInBackoff = Convert.ToUInt32(value);
                    break;
                }
                default:
                    // Any id from 10 upward lands here, because the enum cast does not check its
                    // input.
                    throw new MatterUnknownAttributeException($"Attempt to set unimplemented Matter attribute (attribute ID: {attributeId}).");
            }
        }

        #endregion
        #region Commands
        #region Command Responses
        /// <summary>
        /// Member names must match the command names passed to SendDeviceCommand, since
        /// HandleSuccessResponse compares against nameof of these members.
        /// </summary>
        private enum RespondableCommand
        {
            RegisterClient,
            StayActiveRequest
        }

        public override void HandleSuccessResponse(SuccessResultMessage successMessage, CommandMessage requestedCommand)
        {
            // This is the name given when the command was sent, for example "StayActiveRequest",
            // which selects the case below.
            string commandName = requestedCommand.GetArgument<string>("command_name");

            switch (commandName)
            {
				case nameof(RespondableCommand.RegisterClient):
				{
					// The conversion throws if the result does not fit the
					// RegisterClientResponseCommand model.
					RegisterClientResponseCommand responseValue = successMessage.Result.To<RegisterClientResponseCommand>();
		
					break;
				}
				case nameof(RespondableCommand.StayActiveRequest):
				{
					StayActiveResponseCommand responseValue = successMessage.Result.To<StayActiveResponseCommand>();
		
					break;
				}
				default:
					// A success result for any command name not listed in RespondableCommand ends
					// up here.
					throw new MatterUnknownClusterSuccessResultException($"No success handler for response to device command {commandName}.");
            }
        }
        #endregion
        #endregion
    }
}
