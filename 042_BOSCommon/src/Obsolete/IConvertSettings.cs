using System.Collections.Generic;
using BOSCommon.Node.Common;

namespace BOSCommon.Obsolete
{
    /// <summary>
    /// A node whose stored settings come from an older version: on load the server hands it the
    /// stored settings to rename or convert before they are applied.
    /// </summary>
    public interface IConvertSettings
    {
        List<NodeSettingData> ConvertSettings(List<NodeSettingData> input);
    }
}
