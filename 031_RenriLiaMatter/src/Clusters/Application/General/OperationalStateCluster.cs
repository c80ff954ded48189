/*
 * Mirrors a device's operational state as node properties and sends its four control commands. Raw
 * attribute values arrive through SetAttributeCore, which converts each JSON value and assigns it
 * through a setter that raises a change notification. The BOSEnum values are changed in place
 * instead, and ForcePropertyChange follows each such change. Pause, Stop, Start and Resume go out
 * through SendDeviceCommand under their method names, and HandleSuccessResponse matches the
 * returned command_name against those same names to check the error state the device reports. The
 * two type parameters supply the enums used to resolve operational and error states, so each
 * derived cluster picks its own set of states.
 */
using System;
using System.Collections.Generic;
using BOSCommon.Drivers.Matter;
using BOSCommon.Node.Attributes;
using BOSCommon.ValueTypes;
using RenriLia.Matter.Common;
using RenriLia.Matter.Exceptions;
using RenriLia.Matter.Models.Commands.OperationalState.Response;
using RenriLia.Matter.Models.Events.OperationalState;
using RenriLia.Matter.Models.MatterMessageModels;
using RenriLia.Matter.Models.Structs.OperationalState;
using Newtonsoft.Json.Linq;

namespace RenriLia.Matter.Clusters.Application.General
{
    /// <summary>
    /// Abstract and generic: a derived class fixes TOperationalStateEnum and TErrorStateEnum, which
    /// type the OperationalState and ErrorState values and the structs parsed from device data.
    /// </summary>
    [Serializable]
    public abstract class OperationalStateCluster<TOperationalStateEnum, TErrorStateEnum> : Common.ClusterBase
        where TOperationalStateEnum : Enum
        where TErrorStateEnum : Enum
    {
        #region Private attributes

        /// <summary>
        /// Stays null when the parameterless constructor is used, and becomes null again whenever
        /// the device reports a null phase list.
        /// </summary>
        private List<string> _phaseList;
        /// <summary>
        /// Created without an enum type; its options come from the reported phase names through
        /// CreateFromList in SetAttributeCore.
        /// </summary>
        private BOSEnum _currentPhase = new();
        private uint? _countdownTime;
        private List<OperationalStateStruct> _operationalStateList = new();
        /// <summary>
        /// Typed by TOperationalStateEnum, so its Mode values are read against the derived
        /// cluster's states.
        /// </summary>
        private BOSEnum _operationalState = new(typeof(TOperationalStateEnum));
        private BOSEnum _errorState = new(typeof(TErrorStateEnum));
        private ErrorStateStruct _operationalError;

        #endregion


        #region Constructors

        /// <summary>
        /// Fixes the cluster ID to OperationalState; the next constructor lets a derived cluster
        /// report under its own ID and name while reusing all the parsing here.
        /// </summary>
        protected OperationalStateCluster(List<AttributeValueObject> attributeValueObjects) : base(ClusterId.OperationalState, "Operational State", attributeValueObjects)
        {
            this.PhaseList = new List<string>();
        }

        protected OperationalStateCluster(ClusterId clusterId, string clusterName, List<AttributeValueObject> attributeValueObjects) : base(clusterId, clusterName, attributeValueObjects)
        {
            this.PhaseList = new List<string>();
        }

        /// <summary>
        /// Leaves PhaseList null, unlike the other two constructors, which start it as an empty
        /// list.
        /// </summary>
        public OperationalStateCluster()
        {
        }

        #endregion


        #region Tweakable device properties

        [NodeSetting(DisplayName = "BOS Supported Cluster Revision", Category = "Info", ReadOnly = true)]
        public override ushort BOSSupportedClusterRevision => 3;

        [NodeSetting(DisplayName = "Cluster Type", Category = "Info", ReadOnly = true, Hidden = true)]
        public override ClusterType ClusterType => ClusterType.Application;

        #region Capabilities

        /// <summary>
        /// Each capability flag checks the cluster's attribute or command set using an enum ordinal
        /// cast to uint, and the FilterPropertyName settings below key off these flags; for
        /// example, the Pause function is tied to AcceptsPause.
        /// </summary>
        [NodeSetting(Hidden = true)] public bool ReportsCountdownTime => this.HasAttribute((uint)AttributeId.CountdownTime);
        [NodeSetting(Hidden = true)] public bool AcceptsPause => this.HasCommand((uint)CommandId.Pause);
        [NodeSetting(Hidden = true)] public bool AcceptsStop => this.HasCommand((uint)CommandId.Stop);
        [NodeSetting(Hidden = true)] public bool AcceptsStart => this.HasCommand((uint)CommandId.Start);
        [NodeSetting(Hidden = true)] public bool AcceptsResume => this.HasCommand((uint)CommandId.Resume);

        #endregion

        [NodeSetting(DisplayName = "Phase List", ReadOnly = true)]
        public List<string> PhaseList
        {
            get => this._phaseList;
            set
            {
                this._phaseList = value;
                this.OnPropertyChanged(nameof(PhaseList));
            }
        }

        /// <summary>
        /// SetAttributeCore changes this object's Mode rather than assigning a new BOSEnum, so this
        /// setter runs only when the whole object is replaced.
        /// </summary>
        [NodeValue(DisplayName = "Current Phase", ReadOnly = true)]
        public BOSEnum CurrentPhase
        {
            get => this._currentPhase;
            set
            {
                this._currentPhase = value;
                this.OnPropertyChanged(nameof(CurrentPhase));
            }
        }

        [NodeValue(DisplayName = "Countdown Time", ReadOnly = true, FilterPropertyName = nameof(ReportsCountdownTime), FilterPropertyValue = true, Template = "Second")]
        public uint? CountdownTime
        {
            get => this._countdownTime;
            set
            {
                this._countdownTime = value;
                this.OnPropertyChanged(nameof(CountdownTime));
            }
        }

        [NodeSetting(DisplayName = "Operational State List", ReadOnly = true)]
        public List<OperationalStateStruct> OperationalStateList
        {
            get => this._operationalStateList;
            set
            {
                this._operationalStateList = value;
                this.OnPropertyChanged(nameof(OperationalStateList));
            }
        }

        [NodeValue(DisplayName = "Operational State", ReadOnly = true)]
        public BOSEnum OperationalState
        {
            get => this._operationalState;
            set
            {
                this._operationalState = value;
                this.OnPropertyChanged(nameof(OperationalState));
            }
        }

        [NodeValue(DisplayName = "Error State", ReadOnly = true)]
        public BOSEnum ErrorState
        {
            get => this._errorState;
            set
            {
                this._errorState = value;
                this.OnPropertyChanged(nameof(ErrorState));
            }
        }

        [NodeSetting(DisplayName = "Operational Error", ReadOnly = true, Hidden = true)]
        public ErrorStateStruct OperationalError
        {
            get => this._operationalError;
            set
            {
                this._operationalError = value;
                this.OnPropertyChanged(nameof(OperationalError));
            }
        }

        #endregion


        #region Methods

        [NodeFunction(DisplayName = "Pause", FilterPropertyName = nameof(AcceptsPause), FilterPropertyValue = true)]
        public void Pause()
        {
            // nameof(Pause) yields the string Pause, and HandleSuccessResponse compares
            // command_name against the same nameof values, so renaming a method changes both the
            // sent name and the matched case together.
            this.SendDeviceCommand(nameof(Pause));
        }

        [NodeFunction(DisplayName = "Stop", FilterPropertyName = nameof(AcceptsStop), FilterPropertyValue = true)]
        public void Stop()
        {
            this.SendDeviceCommand(nameof(Stop));
        }

        [NodeFunction(DisplayName = "Start", FilterPropertyName = nameof(AcceptsStart), FilterPropertyValue = true)]
        public void Start()
        {
            this.SendDeviceCommand(nameof(Start));
        }

        [NodeFunction(DisplayName = "Resume", FilterPropertyName = nameof(AcceptsResume), FilterPropertyValue = true)]
        public void Resume()
        {
            this.SendDeviceCommand(nameof(Resume));
        }

        #endregion


        #region Event handling

        public override void HandleEvent(uint eventId, JToken data)
        {
            // The raw uint is cast to EventId, so 0 is OperationalError and 1 is
            // OperationCompletion; any other ID falls to the default branch and throws.
            switch ((EventId)eventId)
            {
                case EventId.OperationalError:
                    OperationalErrorEvent operationalErrorEvent = data.To<OperationalErrorEvent>();

                    // A payload that deserializes to null is ignored, and OperationalError keeps
                    // its previous value.
                    if (operationalErrorEvent != null)
                    {
                        // ResolveErrorState is called with TErrorStateEnum before assignment, so
                        // the struct is already resolved when OperationalError's change
                        // notification fires.
                        operationalErrorEvent.ErrorState.ResolveErrorState(typeof(TErrorStateEnum));
                        this.OperationalError = operationalErrorEvent.ErrorState;
                    }
                    break;

                case EventId.OperationCompletion:
                    OperationCompletionEvent<TErrorStateEnum> operationCompletionEvent = data.To<OperationCompletionEvent<TErrorStateEnum>>();
                    break;

                default:
                    throw new MatterUnknownClusterEventException($"Received unimplemented Matter event (event ID: {eventId}).");
            }
        }

        #endregion


        #region Command response handling
        public override void HandleSuccessResponse(SuccessResultMessage successMessage, CommandMessage requestedCommand)
        {
            // If GetArgument returns null, the switch matches no case and the default branch
            // throws.
            string commandName = requestedCommand.GetArgument<string>("command_name")!;

            switch (commandName)
            {
                case nameof(Pause):
                case nameof(Stop):
                case nameof(Start):
                case nameof(Resume):
                    // All four commands share one response shape, so a single parse and check
                    // covers them.
                    OperationalCommandResponseCommand commandResponse = successMessage.Result.To<OperationalCommandResponseCommand>();
                    // A null parse result skips the check without logging anything.
                    if (commandResponse != null)
                    {
                        ErrorStateStruct errorState = commandResponse.CommandResponseState;

                        errorState.ResolveErrorState(typeof(TErrorStateEnum));

                        // 0x00 Success
                        if (errorState.ErrorStateID != 0)
                        {
                            // Only logs: no property changes and no exception, so a rejected
                            // command leaves the cluster's values as they were until the device
                            // reports new attributes.
                            this.MatterServer.LogDeviceMessage(BOSCommon.Log.Common.MessageType.Error, "Matter Driver", $"Device rejected {commandName} (Node: {this.MatterNode.Id}, Endpoint: {this.MatterEndpoint.Id}, Error: {errorState.ErrorState}).");
                        }
                    }

                    break;
                default:
                    // Any command name other than the four above throws, including names sent by
                    // derived classes that are not handled there first.
                    throw new MatterUnknownClusterSuccessResultException($"No success handler for response to device command {commandName}.");
            }
        }
        #endregion

        #region Attribute handling

        protected override void SetAttributeCore(uint attributeId, object value)
        {
            switch ((AttributeId)attributeId)
            {
                case AttributeId.PhaseList:
                    // A null value sets PhaseList to null, and the loop then runs over an empty
                    // array, so Add is never called on the null list; otherwise a fresh list
                    // replaces the old one. Example: ["Wash", null] gives ["Wash", ""], because a
                    // null entry becomes an empty string; an entry that is not a plain value
                    // throws on the JValue cast.
                    this.PhaseList = value != null ? new List<string>() : null;
                    foreach (JToken listEntry in (JArray)value ?? new JArray())
                    {
                        string phaseName = ((JValue)listEntry).Value<string>() ?? string.Empty;
                        this.PhaseList.Add(phaseName);
                    }

                    // CreateFromList receives the new names, or an empty list when PhaseList is
                    // null; ForcePropertyChange is needed because changing the existing BOSEnum
                    // bypasses the CurrentPhase setter.
                    this.CurrentPhase.CreateFromList(this.PhaseList ?? new List<string>());
                    this.ForcePropertyChange(nameof(CurrentPhase));
                    break;

                case AttributeId.CurrentPhase:
                    // A null current phase sets Mode to -1; a reported 2 sets Mode to 2.
                    this.CurrentPhase.Mode = value != null ? Convert.ToInt32(value) : -1;
                    this.ForcePropertyChange(nameof(CurrentPhase));
                    break;

                case AttributeId.CountdownTime:
                    // Unlike CurrentPhase, a null value is kept as null here rather than mapped to
                    // a sentinel.
                    this.CountdownTime = value != null ? Convert.ToUInt32(value) : null;
                    break;

                case AttributeId.OperationalStateList:
                    // Unlike PhaseList, a null value yields an empty list rather than null; each
                    // entry must be a JSON object, or the cast in the foreach throws.
                    this.OperationalStateList = new List<OperationalStateStruct>();
                    foreach (JObject listEntry in (JArray)value ?? new JArray())
                    {
                        OperationalStateStruct state = new(typeof(TOperationalStateEnum), listEntry);
                        this.OperationalStateList.Add(state);
                    }

                    break;

                case AttributeId.OperationalState:
                    // Convert.ToInt32 turns a null value into 0 instead of throwing.
                    this.OperationalState.Mode = Convert.ToInt32(value);
                    this.ForcePropertyChange(nameof(OperationalState));
                    break;

                case AttributeId.OperationalError:
                    // The struct is stored as OperationalError, and its ErrorStateID, cast to int,
                    // becomes ErrorState's Mode, so both properties notify for one report; a value
                    // that is not a JSON object throws on the cast.
                    ErrorStateStruct errorState = new(typeof(TErrorStateEnum), (JObject)value);
                    this.OperationalError = errorState;
                    this.ErrorState.Mode = (int)errorState.ErrorStateID;
                    this.ForcePropertyChange(nameof(ErrorState));
                    break;

                default:
                    throw new MatterUnknownAttributeException($"Attempt to set unimplemented Matter attribute (attribute ID: {attributeId}).");
            }
        }
        #endregion


        #region Protected types

        /// <summary>
        /// Members take the implicit values 0 to 5 in declaration order, and SetAttributeCore and
        /// HasAttribute compare against these ordinals, so inserting or reordering members changes
        /// which incoming ID maps where.
        /// </summary>
        protected enum AttributeId : uint
        {
            PhaseList,
            CurrentPhase,
            CountdownTime,
            OperationalStateList,
            OperationalState,
            OperationalError
        }

        /// <summary>
        /// Used only by the capability checks, with the same ordinal rule: Pause is 0 through
        /// Resume 3.
        /// </summary>
        private enum CommandId : uint
        {
            Pause,
            Stop,
            Start,
            Resume
        }

        /// <summary>
        /// Ordinals 0 and 1 are the IDs HandleEvent dispatches on; adding a member without a case
        /// makes that ID throw.
        /// </summary>
        protected enum EventId : uint
        {
            OperationalError,
            OperationCompletion
        }

        protected enum RespondableCommand : uint
        {
            Pause,
            Stop,
            Start,
            Resume
        }

        #endregion
    }
}
