using System.ComponentModel;

namespace RenriLia.Zwave.Common
{
    /// <summary>
    /// A node's state, and the status byte the controller reports while it adds or removes a node
    /// (1-7, as sent; the procedures name this type NodeStatuses).
    /// </summary>
    public enum NodeStatus
    {
        [Description("Waiting for a device")]
        LearnReady = 1,
        [Description("Device found")]
        NodeFound = 2,
        [Description("Adding or removing a device")]
        AddingRemovingSlave = 3,
        [Description("Adding or removing a controller")]
        AddingRemovingController = 4,
        [Description("Protocol done")]
        ProtocolDone = 5,
        Done = 6,
        Failed = 7,
        NotResponding,
        Ready,
        Waiting,
        Sleeping,
        Discovery,
        Incompatible,
        Configuration,
        NeedsConfigure,
    }
}
