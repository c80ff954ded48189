/*
 * Values 0 to 3 repeat ModeBaseStatusCode, and CleaningInProgress adds one more code at 0x40.
 */
namespace RenriLia.Matter.Models.Enums.RVCCleanMode
{
    public enum RVCCleanModeStatusCode : byte
    {
        Success = 0,
        UnsupportedMode = 1,
        GenericFailure = 2,
        InvalidInMode = 3,
        CleaningInProgress = 0x40,
    }
}
