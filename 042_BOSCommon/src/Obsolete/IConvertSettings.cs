using System.Collections.Generic;
using BOSCommon.Node.Attributes;

namespace BOSCommon.Obsolete
{
    /// <summary>
    /// A node that migrates settings stored by older versions. ConvertSettings gets the stored
    /// settings before they are applied and returns the list to apply.
    /// </summary>
    public interface IConvertSettings
    {
        List<NodeSettingData> ConvertSettings(List<NodeSettingData> input);
    }
}
