/*
 * Byte-backed result codes for area selection, where Success is 0 and three other codes reject the
 * selection.
 */
namespace RenriLia.Matter.Models.Enums.ServiceArea
{
    public enum SelectedAreasStatus : byte
    {
        Success = 0,
        UnsupportedArea = 1,
        InvalidInMode = 2,
        InvalidSet = 3,
    }
}
