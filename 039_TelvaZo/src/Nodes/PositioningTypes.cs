/*
 * Two positioning modes: Automatic is 0 and Free is 1.
 */
namespace TelvaZo.Nodes
{
    public enum PositioningTypes
    {
        Automatic,
        Free
    }
}
