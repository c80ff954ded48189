/*
 * Commissioning kinds and job statuses as int-backed enums numbered implicitly from 0, so
 * CodeCommission and Unknown are the defaults.
 */
namespace RenriLia.Matter.Models.MatterMessageModels
{
    public enum CommissionType
    {
        CodeCommission,
        NetworkCommission
    }

    public enum CommissionJobStatus
    {
        Unknown,
        InProgress,
        Success,
        Failed,
        Stale
    }
}
