/*
 * Byte-backed error states 0 to 3; the RVC error enum repeats these values and adds more from
 * 0x40.
 */
namespace RenriLia.Matter.Models.Enums.OperationalState
{
    public enum ErrorStateEnum : byte
    {
        NoError = 0,
        UnableToStartOrResume = 1,
        UnableToCompleteOperation = 2,
        CommandInvalidInState = 3,
    }
}
