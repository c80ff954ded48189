using System.Collections.Generic;
using System.Linq;

namespace BOSCommon.Node.Attributes
{
    public partial class NodeSettingData
    {
        /// <summary>The types ("Namespace.Type, Assembly") an object reference of this setting may point at ([NodeSetting] ObjectReferenceTypeFilter, ';' separated); null: any.</summary>
        public List<string> ObjectReferenceTypes => Attribute?.ObjectReferenceTypeFilter?.Split(new[] { ';' }, System.StringSplitOptions.RemoveEmptyEntries).Select(x => x.Trim()).ToList();

        /// <summary>The value types a reference list of this setting may hold ([NodeSetting] ObjectListTypeFilter, ';' separated); null: any.</summary>
        public List<string> ObjectListTypes => Attribute?.ObjectListTypeFilter?.Split(new[] { ';' }, System.StringSplitOptions.RemoveEmptyEntries).Select(x => x.Trim()).ToList();
    }
}
