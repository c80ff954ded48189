namespace RenriLia.Zwave.Common
{
    /// <summary>
    /// Represents the status and data information for a Z-Wave node command class and instance.
    /// </summary>
    /// <remarks>ZwaveStatus encapsulates the identifiers and payload associated with a Z-Wave command class
    /// operation, including the node ID, command class ID, instance number, and data bytes. Instances of this type are
    /// typically used to send or receive Z-Wave commands and responses.</remarks>
    public class ZwaveStatus
    {
        /// <summary>
        /// Initializes a new instance of the ZwaveStatus class with the specified node ID, class ID, value, and optional
        /// instance number.
        /// </summary>
        /// <param name="nodeId">The identifier of the Z-Wave node to which the status or command applies.</param>
        /// <param name="classId">The command class identifier associated with the Z-Wave command being issued or reported.</param>
        /// <param name="value">The data payload for the command or status update, represented as a byte array.</param>
        /// <param name="instance">The instance number for multi-instance command classes. Defaults to 0 if not specified.</param>
        public ZwaveStatus(byte nodeId, byte classId, byte[] value, byte instance = 0)
        {
            // The array is stored as given, not copied, so later changes by the caller show
            // through Data.
            Data = value;
            NodeId = nodeId;
            ClassId = classId;
            // 0 means unaddressed; CommandClass.CheckInstance accepts it for objects at instance 0
            // or 1.
            Instance = instance;
        }


        public byte ClassId { get; set; }
        public byte NodeId { get; set; }
        public byte Instance { get; set; }
        public byte[] Data { get; set; }
    }
}
