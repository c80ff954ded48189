
/*
 * A single status code, FailureDueToFault at 2, so the default value 0 matches no member.
 */
namespace RenriLia.Matter.Models.Enums.ValveConfigurationAndControlCluster
{
    public enum StatusCodeEnum : byte
    {
        FailureDueToFault = 2,
    }
}
