/*
 * Three comparison conditions, Equals, EqualsOrSmaller and EqualsOrGreater, numbered 0 to 2.
 */
namespace TelvaZo.Helpers
{
    public enum ValueTextClassCondition
    {
        Equals,
        EqualsOrSmaller,
        EqualsOrGreater,
    }
}
