/*
 * Six control text options, numbered 0 to 5 in declared order.
 */
namespace TelvaZo.Helpers
{
    public enum ControlTextEnum
    {
        ObjectName,
        MemberName,
        Empty,
        Button,
        Specified,
        ValueInfo,
    }
}
