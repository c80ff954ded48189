/*
 * Byte codes from 0x00 to 0x0B for physical lock types, each carrying a Description attribute with
 * readable, spaced text. The values are contiguous, so every byte in that range names a member.
 */
using System.ComponentModel;

namespace RenriLia.Matter.Models.Enums.DoorLock
{
    public enum LockTypeEnum : byte
    {
        [Description("Dead Bolt")]
        DeadBolt = 0x00,

        [Description("Magnetic")]
        Magnetic = 0x01,

        [Description("Other")]
        Other = 0x02,

        [Description("Mortise")]
        Mortise = 0x03,

        [Description("Rim")]
        Rim = 0x04,

        [Description("Latch Bolt")]
        LatchBolt = 0x05,

        [Description("Cylindrical Lock")]
        CylindricalLock = 0x06,

        [Description("Tabular Lock")]
        TabularLock = 0x07,

        [Description("Interconnected Lock")]
        InterconnectedLock = 0x08,

        [Description("Dead Latch")]
        DeadLatch = 0x09,

        [Description("Door Furniture")]
        DoorFurniture = 0x0A,

        /// <summary>
        /// This is the highest defined value; casting a larger byte to this enum still compiles but
        /// yields a value with no named member.
        /// </summary>
        [Description("Eurocylinder")]
        Eurocylinder = 0x0B,
    }
}
