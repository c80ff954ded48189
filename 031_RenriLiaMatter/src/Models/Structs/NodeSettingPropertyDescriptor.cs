/*
 * Constructor of a nested property descriptor that wraps an existing one: it hands the descriptor
 * to its base and keeps it, with its NodeSetting attribute, in instance fields.
 */
using System.ComponentModel;
using BOSCommon.Node.Attributes;

namespace RenriLia.Matter.Models.Structs;

public partial class NodeSettingExpandableConverter
{
    private sealed partial class NodeSettingPropertyDescriptor
    {
        public NodeSettingPropertyDescriptor(PropertyDescriptor property, NodeSettingAttribute nodeSetting) : base(property)
        {
            _property = property;
            _nodeSetting = nodeSetting;
        }
    }
}
