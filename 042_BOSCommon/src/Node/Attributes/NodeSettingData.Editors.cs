using System.Collections.Generic;
using System.Linq;

namespace BOSCommon.Node.Attributes
{
    public partial class NodeSettingData
    {
        /// <summary>The types an object reference of this setting may point at ([NodeSetting] ObjectReferenceTypeFilter, comma separated); null: any.</summary>
        public List<string> ObjectReferenceTypes => Attribute?.ObjectReferenceTypeFilter?.Split(',').Select(x => x.Trim()).ToList();
    }
}
