/*
 * Applies Matter Energy EVSE attribute reports, command successes and events to the cluster.
 * SetAttributeCore converts each reported value into its property, keeping timestamps, currents
 * and energies in raw fields. It forces change notification for the three state objects that are
 * edited in place. HandleSuccessResponse dispatches on the command name stored in the original
 * request, and HandleEvent turns each known event into a device log line. All three throw a Matter
 * exception for an ID or name they do not know, so a new attribute, command or event needs a case
 * here.
 */
using BOSCommon.Drivers.Matter;
using BOSCommon.Log.Common;
using RenriLia.Matter.Clusters.Common;
using RenriLia.Matter.Common;
using RenriLia.Matter.Exceptions;
using RenriLia.Matter.Helpers;
using RenriLia.Matter.Models.Commands.EnergyEVSE.Request;
using RenriLia.Matter.Models.Commands.EnergyEVSE.Response;
using RenriLia.Matter.Models.Events.EnergyEVSE;
using RenriLia.Matter.Models.MatterMessageModels;
using Newtonsoft.Json.Linq;

namespace RenriLia.Matter.Clusters.Application.EnergyManagement
{
    public partial class EnergyEVSECluster : ClusterBase
    {
        /// <summary>
        /// Maps each incoming attribute report onto its property; an unlisted ID throws rather than
        /// being ignored.
        /// </summary>
        protected override void SetAttributeCore(uint attributeId, object value)
        {
            // The numeric ID is cast to the cluster's AttributeId enum; an ID with no case reaches
            // default.
            switch ((AttributeId)attributeId)
            {
                // State, SupplyState and FaultState are objects whose Mode is set; every other
                // attribute replaces a whole value.
                case AttributeId.State:
                    // A null State becomes mode -1 instead of failing the conversion; SupplyState
                    // and FaultState get no such guard.
                    State.Mode = value == null ? -1 : Convert.ToInt32(value);
                    // State is changed in place through Mode, so the property setter never runs
                    // and the change must be forced.
                    ForcePropertyChange(nameof(State));
                    break;

                case AttributeId.SupplyState:
                    // Convert.ToInt32 turns a null value into 0, so a null supply state becomes
                    // mode 0 rather than -1.
                    SupplyState.Mode = Convert.ToInt32(value);
                    ForcePropertyChange(nameof(SupplyState));
                    break;

                case AttributeId.FaultState:
                    // FaultState follows the same in-place update and forced notification as
                    // State, and null likewise becomes mode 0.
                    FaultState.Mode = Convert.ToInt32(value);
                    ForcePropertyChange(nameof(FaultState));
                    break;

                case AttributeId.ChargingEnabledUntil:
                    // Timestamps stay raw here; the display properties do the epoch conversion.
                    ChargingEnabledUntilRaw = Convert.ToUInt32(value);
                    break;

                case AttributeId.DischargingEnabledUntil:
                    DischargingEnabledUntilRaw = Convert.ToUInt32(value);
                    break;

                case AttributeId.CircuitCapacity:
                    // Convert throws OverflowException when a reported number does not fit the
                    // target type, such as a negative value for the UInt32 timestamps.
                    CircuitCapacityRaw = Convert.ToInt64(value);
                    break;

                case AttributeId.MinimumChargeCurrent:
                    // Minimum and maximum currents arrive as separate reports, and nothing here
                    // checks them against each other.
                    MinimumChargeCurrentRaw = Convert.ToInt64(value);
                    break;

                case AttributeId.MaximumChargeCurrent:
                    MaximumChargeCurrentRaw = Convert.ToInt64(value);
                    break;

                case AttributeId.MaximumDischargeCurrent:
                    MaximumDischargeCurrentRaw = Convert.ToInt64(value);
                    break;

                case AttributeId.UserMaximumChargeCurrent:
                    UserMaximumChargeCurrentRaw = Convert.ToInt64(value);
                    break;

                case AttributeId.RandomizationDelayWindow:
                    // Unlike its neighbours, this value has no raw field and is stored as the
                    // final value.
                    RandomizationDelayWindow = Convert.ToUInt32(value);
                    break;

                case AttributeId.NextChargeStartTime:
                    NextChargeStartTimeRaw = Convert.ToUInt32(value);
                    break;

                case AttributeId.NextChargeTargetTime:
                    NextChargeTargetTimeRaw = Convert.ToUInt32(value);
                    break;

                case AttributeId.NextChargeRequiredEnergy:
                    // Nullable attributes keep null, so an unreported value stays distinct from
                    // zero.
                    NextChargeRequiredEnergyRaw = value == null ? null : Convert.ToInt64(value);
                    break;

                case AttributeId.NextChargeTargetSoC:
                    // Convert.ToByte throws OverflowException for anything above 255, and the same
                    // holds for StateOfCharge.
                    NextChargeTargetSoC = value == null ? null : Convert.ToByte(value);
                    break;

                case AttributeId.ApproximateEVEfficiency:
                    ApproximateEVEfficiencyRaw = value == null ? null : Convert.ToUInt16(value);
                    break;

                case AttributeId.StateOfCharge:
                    StateOfCharge = value == null ? null : Convert.ToByte(value);
                    break;

                case AttributeId.BatteryCapacity:
                    // Battery capacity and the session energies follow the same nullable Int64 raw
                    // pattern as NextChargeRequiredEnergy.
                    BatteryCapacityRaw = value == null ? null : Convert.ToInt64(value);
                    break;

                case AttributeId.VehicleID:
                    // A null VehicleID becomes an empty string, matching the field's initial
                    // value.
                    VehicleID = Convert.ToString(value);
                    break;

                case AttributeId.SessionID:
                    // SessionID and SessionDuration are stored as final values, with no raw field.
                    SessionID = value == null ? null : Convert.ToUInt32(value);
                    break;

                case AttributeId.SessionDuration:
                    SessionDuration = value == null ? null : Convert.ToUInt32(value);
                    break;

                case AttributeId.SessionEnergyCharged:
                    SessionEnergyChargedRaw = value == null ? null : Convert.ToInt64(value);
                    break;

                case AttributeId.SessionEnergyDischarged:
                    SessionEnergyDischargedRaw = value == null ? null : Convert.ToInt64(value);
                    break;

                default:
                    throw new MatterUnknownAttributeException($"Attempt to set unimplemented Matter attribute (attribute ID: {attributeId}).");
            }
        }

        /// <summary>
        /// Only GetTargets has a success handler; a success for any other command name throws.
        /// </summary>
        public override void HandleSuccessResponse(SuccessResultMessage successMessage, CommandMessage requestedCommand)
        {
            // The request's command_name argument picks the handler and is compared against
            // RespondableCommand member names.
            var commandName = requestedCommand.GetArgument<string>("command_name");
            switch (commandName)
            {
                case nameof(RespondableCommand.GetTargets):
                {
                    var response = successMessage.Result.To<GetTargetsResponseCommand>();
                    break;
                }

                default:
                    // Reached for any command name other than GetTargets, including a null name.
                    throw new MatterUnknownClusterSuccessResultException($"No success handler for response to device command {commandName}.");
            }
        }

        /// <summary>
        /// Each case deserialises the payload into that event's own model and writes one log line
        /// carrying the node and endpoint IDs.
        /// </summary>
        public override void HandleEvent(uint eventId, JToken data)
        {
            // Events are only logged and change no cluster state; a payload that deserialises to
            // null is skipped without logging.
            switch ((EventId)eventId)
            {
                case EventId.EVConnected:
                {
                    var eventData = data.To<EVConnectedEvent>();
                    if (eventData != null) MatterServer.LogDeviceMessage(MessageType.Info, "Matter Driver", $"EV connected (Session: {eventData.SessionID}, Node: {MatterNode.Id}, Endpoint: {MatterEndpoint.Id}).");
                    break;
                }

                case EventId.EVNotDetected:
                {
                    var eventData = data.To<EVNotDetectedEvent>();
                    if (eventData != null) MatterServer.LogDeviceMessage(MessageType.Info, "Matter Driver", $"EV disconnected (Session: {eventData.SessionID}, Node: {MatterNode.Id}, Endpoint: {MatterEndpoint.Id}).");
                    break;
                }

                case EventId.EnergyTransferStarted:
                {
                    var eventData = data.To<EnergyTransferStartedEvent>();
                    if (eventData != null) MatterServer.LogDeviceMessage(MessageType.Info, "Matter Driver", $"Energy transfer started (Session: {eventData.SessionID}, Node: {MatterNode.Id}, Endpoint: {MatterEndpoint.Id}).");
                    break;
                }

                case EventId.EnergyTransferStopped:
                {
                    var eventData = data.To<EnergyTransferStoppedEvent>();
                    // Only this message includes the stop reason as well as the session.
                    if (eventData != null) MatterServer.LogDeviceMessage(MessageType.Info, "Matter Driver", $"Energy transfer stopped (Reason: {eventData.Reason}, Session: {eventData.SessionID}, Node: {MatterNode.Id}, Endpoint: {MatterEndpoint.Id}).");
                    break;
                }

                case EventId.Fault:
                {
                    var eventData = data.To<FaultEvent>();
                    // Logged as an error, unlike the other events, which log as info.
                    if (eventData != null) MatterServer.LogDeviceMessage(MessageType.Error, "Matter Driver", $"EVSE fault {eventData.FaultStateCurrentState} (Session: {eventData.SessionID}, Node: {MatterNode.Id}, Endpoint: {MatterEndpoint.Id}).");
                    break;
                }

                case EventId.RFID:
                {
                    var eventData = data.To<RFIDEvent>();
                    // The RFID line reports the card UID and, unlike the others, no session.
                    if (eventData != null) MatterServer.LogDeviceMessage(MessageType.Info, "Matter Driver", $"RFID card presented (UID: {eventData.UID}, Node: {MatterNode.Id}, Endpoint: {MatterEndpoint.Id}).");
                    break;
                }

                default:
                    // Unknown event IDs throw rather than being dropped.
                    throw new MatterUnknownClusterEventException($"Received unimplemented Matter event (event ID: {eventId}).");
            }
        }
    }
}
