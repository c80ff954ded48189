// Stands in for Knx.Falcon's GroupEventArgs (only the members 021 reads).
using System;

namespace Knx.Falcon
{
    /// <summary>A group telegram seen on the bus.</summary>
    public class GroupEventArgs : EventArgs
    {
        public GroupEventArgs(GroupEventType eventType, IndividualAddress sourceAddress, GroupAddress destinationAddress, GroupValue value)
        {
            EventType = eventType;
            SourceAddress = sourceAddress;
            DestinationAddress = destinationAddress;
            Value = value;
        }

        public GroupEventType EventType { get; }

        public IndividualAddress SourceAddress { get; }

        public GroupAddress DestinationAddress { get; }

        /// <summary>Null for a read.</summary>
        public GroupValue Value { get; }
    }
}
