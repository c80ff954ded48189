/*
 * Event shapes from an over-the-air software update requestor: a failed download, a move between
 * update states, and a version being applied. Nullable fields mark values the sender may omit, so
 * null means not reported rather than zero.
 */
using RenriLia.Matter.Models.Enums.OTASoftwareUpdateRequestor;
using Newtonsoft.Json;

namespace RenriLia.Matter.Models.Events.OTASoftwareUpdateRequestor
{
    public class DownloadErrorEvent
    {
        [JsonProperty("softwareVersion")]
        public uint SoftwareVersion { get; set; }

        [JsonProperty("bytesDownloaded")]
        public ulong BytesDownloaded { get; set; }

        /// <summary>
        /// A byte, so it holds at most 255; nothing here limits it to a percentage range.
        /// </summary>
        [JsonProperty("progressPercent")]
        public byte? ProgressPercent { get; set; }

        [JsonProperty("platformCode")]
        public long? PlatformCode { get; set; }
    }

    public class StateTransitionEvent
    {
        [JsonProperty("previousState")]
        public UpdateState PreviousState { get; set; }

        [JsonProperty("newState")]
        public UpdateState NewState { get; set; }

        [JsonProperty("reason")]
        public ChangeReason Reason { get; set; }

        [JsonProperty("targetSoftwareVersion")]
        public uint? TargetSoftwareVersion { get; set; }
    }

    public class VersionAppliedEvent
    {
        [JsonProperty("softwareVersion")]
        public uint SoftwareVersion { get; set; }

        [JsonProperty("productID")]
        public ushort ProductID { get; set; }
    }
}
