/*
 * Where a node's time came from, as one byte from None at 0 to GNSS at 16. The NTP-style members
 * split by Matter or non-Matter source, SNTP or NTP, and with or without NTS.
 */
namespace RenriLia.Matter.Models.Enums.TimeSync
{
    /// <summary>
    /// Matter TimeSourceEnum (values as the Matter specification numbers them).
    /// </summary>
    public enum TimeSourceEnum : byte
    {
        None = 0,
        Unknown = 1,
        Admin = 2,
        NodeTimeCluster = 3,
        NonMatterSNTP = 4,
        NonMatterNTP = 5,
        MatterSNTP = 6,
        MatterNTP = 7,
        MixedNTP = 8,
        NonMatterSNTPNTS = 9,
        NonMatterNTPNTS = 10,
        MatterSNTPNTS = 11,
        MatterNTPNTS = 12,
        MixedNTPNTS = 13,
        CloudSource = 14,
        PTP = 15,
        GNSS = 16,
    }
}
