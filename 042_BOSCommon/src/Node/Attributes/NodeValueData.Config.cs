using System.Collections.Generic;
using System.Linq;
using BOSCommon.Helpers.Serialization;
using BOSCommon.Node.Common;

namespace BOSCommon.Node.Attributes
{
    /// <summary>What the configurator's values grid shows and edits of a value besides its display settings.</summary>
    public partial class NodeValueData
    {
        /// <summary>Texts of the value's states ("0=Off;1=On"), as the values grid carries them (NodeHost.SetValueUnits stores them).</summary>
        public string Descriptions { get; set; }

        /// <summary>Text shown for true.</summary>
        public string TextTrue { get; set; }

        /// <summary>Text shown for false.</summary>
        public string TextFalse { get; set; }

        /// <summary>The value's template as the template list names it (its path below General\Templates).</summary>
        public string TemplatePath => Template;

        public string DisplayName => Attribute?.GetDisplayName(Name) ?? Name;

        /// <summary>The type name of the value ("Namespace.Type, Assembly").</summary>
        public string Type => Value == null ? null : BosSerializer.GetTypeName(Value.GetType());

        /// <summary>The templates the value can use: the template nodes below General\Templates, by path below it.</summary>
        public IEnumerable<string> GetTemplateList(NodeHost host)
        {
            NodeHost templates = host?.MainNode.GetNode(@"General\Templates");
            if (templates == null)
            {
                return Enumerable.Empty<string>();
            }

            return templates.GetNodeWithDescendants().Where(h => h != templates && h.GetChildrenCount() == 0).Select(h => h.Path.Substring(templates.Path.Length + 1)).ToList();
        }
    }
}
