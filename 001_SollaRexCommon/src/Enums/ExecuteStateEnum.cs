/*
 * Result states for a command's execution, starting with SUCCESS as 0.
 */
namespace SollaRex.Common.Enums
{
    public enum ExecuteStateEnum
    {
        SUCCESS,
        PENDING,
        OFFLINE,
        ERROR,
        WrongTrait
    }
}
