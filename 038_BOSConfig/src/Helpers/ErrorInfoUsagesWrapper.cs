/*
 * Holds a reference with a usage count, which starts at one, for display.
 */
using BOSCommon.Node.Object;
using BOSCommon.References.Common;

namespace BOSConfig.Helpers;

public class ErrorInfoUsagesWrapper
{
    public ReferenceBase Reference { get; set; }
    public int Count { get; set; }

    public override string ToString()
    {
        // Path "A/B" with Count 3 gives "A/B (3)".
        return Reference.Host.Path + " (" + Count + ")";
    }

    public ErrorInfoUsagesWrapper(ReferenceBase reference)
    {
        Reference = reference;
        Count = 1;
    }
}
