/*
 * Byte-backed result codes for skipping an area, with Success at 0.
 */
namespace RenriLia.Matter.Models.Enums.ServiceArea
{
    public enum SkipAreaStatus : byte
    {
        Success = 0,
        InvalidAreaList = 1,
        InvalidInMode = 2,
        InvalidSkippedArea = 3,
    }
}
