/*
 * Whether something accepts commands, queries, or both; Both is 0.
 */
namespace SollaRex.Common.Traits
{
    public enum CommandOrQueryOnly
    {
        Both,
        CommandOnly,
        QueryOnly
    }
}
