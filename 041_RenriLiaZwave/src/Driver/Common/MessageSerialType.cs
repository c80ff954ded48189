/*
 * Serial API function IDs. The later members are aliases that reuse an earlier member's value, so
 * those names compare equal, and ToString on such a value may give any of the names that share it.
 */
namespace RenriLia.Zwave.Driver.Common;

public enum MessageSerialType
{
    NodeList = 2,
    StatusAeon = 4,
    StatusSigma = 0xa8,
    SendData = 19,
    GetNodeProtocolInfo = 0x41,
    ApplicationControllerUpdate = 0x49,
    AddNodeToNetwork = 0x4a,
    RemoveNodeFromNetwork = 0x4b,
    GetRoutingInfo = 0x80,
    RequestNodeInfo = 0x60,
    GetControllerCapabilities = 5,
    /// <summary>
    /// Written in decimal, so this is 0x50, unlike most of its hexadecimal neighbours.
    /// </summary>
    SetLearnMode = 80,
    Version = 21,
    RequestNodeNeighborUpdate = 0x48,
    ControllerChange = 0x4d,
    RemoveFailedNode = 0x61,
    ReplaceFailedNode = 0x63,
    IsFailedNode = 0x62,
    SetDefault = 0x42,
    RequestNetWorkUpdate = 0x53,
    SoftReset = 8,
    GetSUCNodeID = 0x56,

    // The names older files use.
    GetVersion = Version,
    SerialApiGetInitData = NodeList,
    GetSucNodeId = GetSUCNodeID,
    ApplicationCommandSend = SendData,
    /// <summary>
    /// Both aliases equal StatusAeon, value 4.
    /// </summary>
    ApplicationCommandHandler = StatusAeon,
    SERIAL_APPLICATION_COMMAND_HANDLER = StatusAeon,
    SERIAL_APPLICATION_CONTROLLER_UPDATE = ApplicationControllerUpdate,
    // The bridge controller's command handler (its frames carry the destination node too).
    TransmitStatus = StatusSigma,
    RemoveFailedNodeId = RemoveFailedNode,
    RequestNetworkUpdate = RequestNetWorkUpdate,
    CreateNewPrimaryControllerMessage = ControllerChange,
}
