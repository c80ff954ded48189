using System.Collections.Generic;
using BOSCommon.Node.Attributes;

namespace BOSCommon.Obsolete
{
    /// <summary>
    /// A node that migrates values stored by older versions. ConvertValues gets the stored
    /// values when the node is loaded and returns the list offered by NodeHost.GetSavedValue.
    /// </summary>
    public interface IConvertValues
    {
        List<NodeValueData> ConvertValues(List<NodeValueData> input);
    }
}
