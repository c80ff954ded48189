/*
 * Byte-backed service area progress states, running from Pending at 0 to Completed at 3.
 */
namespace RenriLia.Matter.Models.Enums.ServiceArea
{
    public enum OperationalStatusEnum : byte
    {
        Pending = 0,
        Operating = 1,
        Skipped = 2,
        Completed = 3,
    }
}
