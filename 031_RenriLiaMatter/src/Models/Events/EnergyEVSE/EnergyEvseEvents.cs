/*
 * Event payloads for an EV charging session; the session events share a SessionID so handlers can
 * tie start, stop, connect, disconnect and fault events to one session. Each property maps to a
 * camelCase key through JsonProperty. The numeric and enum fields are non-nullable, so a missing
 * key leaves zero or the enum's zero value rather than signalling absence.
 */
using RenriLia.Matter.Models.Enums.EnergyEVSE;
using Newtonsoft.Json;

namespace RenriLia.Matter.Models.Events.EnergyEVSE
{
    public class EnergyTransferStartedEvent
    {
        [JsonProperty("sessionID")]
        public uint SessionID { get; set; }

        [JsonProperty("state")]
        public StateEnum State { get; set; }

        /// <summary>
        /// Signed 64-bit, unlike the unsigned session fields; a value missing from the payload
        /// reads as 0.
        /// </summary>
        [JsonProperty("maximumCurrent")]
        public long MaximumCurrent { get; set; }

        [JsonProperty("maximumDischargeCurrent")]
        public long MaximumDischargeCurrent { get; set; }
    }

    public class EnergyTransferStoppedEvent
    {
        [JsonProperty("sessionID")]
        public uint SessionID { get; set; }

        [JsonProperty("state")]
        public StateEnum State { get; set; }

        [JsonProperty("reason")]
        public EnergyTransferStoppedReasonEnum Reason { get; set; }

        [JsonProperty("energyTransferred")]
        public long EnergyTransferred { get; set; }

        [JsonProperty("energyDischarged")]
        public long EnergyDischarged { get; set; }
    }

    public class EVConnectedEvent
    {
        [JsonProperty("sessionID")]
        public uint SessionID { get; set; }
    }

    public class EVNotDetectedEvent
    {
        [JsonProperty("sessionID")]
        public uint SessionID { get; set; }

        [JsonProperty("state")]
        public StateEnum State { get; set; }

        [JsonProperty("sessionDuration")]
        public uint SessionDuration { get; set; }

        [JsonProperty("sessionEnergyCharged")]
        public long SessionEnergyCharged { get; set; }

        [JsonProperty("sessionEnergyDischarged")]
        public long SessionEnergyDischarged { get; set; }
    }

    public class FaultEvent
    {
        [JsonProperty("sessionID")]
        public uint SessionID { get; set; }

        [JsonProperty("state")]
        public StateEnum State { get; set; }

        /// <summary>
        /// Both the previous and the current fault state are carried, so a handler sees the
        /// transition and not only the new state.
        /// </summary>
        [JsonProperty("faultStatePreviousState")]
        public FaultStateEnum FaultStatePreviousState { get; set; }

        [JsonProperty("faultStateCurrentState")]
        public FaultStateEnum FaultStateCurrentState { get; set; }
    }

    public class RFIDEvent
    {
        /// <summary>
        /// Defaults to an empty string, so an absent "uid" key never leaves this null.
        /// </summary>
        [JsonProperty("uid")]
        public string UID { get; set; } = string.Empty;
    }
}
