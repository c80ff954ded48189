/*
 * Declares the HistoryButtonsModeEnum enumeration with three values: Enabled, AutoBack and
 * Disabled.
 */
namespace TelvaZo.Nodes
{
    public enum HistoryButtonsModeEnum
    {
        Enabled,
        AutoBack,
        Disabled
    }
}
