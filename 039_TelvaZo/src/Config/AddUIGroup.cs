/*
 * Declares the AddUIGroup enumeration with three values: Frame, Object and Other.
 */
namespace TelvaZo.Config
{
    public enum AddUIGroup
    {
        Frame,
        Object,
        Other,
    }
}
