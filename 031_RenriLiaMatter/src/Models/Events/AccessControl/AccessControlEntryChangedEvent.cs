/*
 * Holds an access-control entry change read through Newtonsoft.Json: the admin node ID, an
 * optional admin passcode ID, the change type and the entry's latest value.
 */
using Newtonsoft.Json;
using RenriLia.Matter.Models.Enums.AccessControl;
using RenriLia.Matter.Models.Structs.AccessControl;

namespace RenriLia.Matter.Models.Events.AccessControl;

public class AccessControlEntryChangedEvent
{
    [JsonProperty("adminNodeID")]
    public ulong AdminNodeID { get; set; }

    [JsonProperty("adminPasscodeID")]
    public ushort? AdminPasscodeID { get; set; }

    [JsonProperty("changeType")]
    public ChangeTypeEnum ChangeType { get; set; }

    [JsonProperty("latestValue")]
    public AccessControlEntryStruct LatestValue { get; set; }
}
