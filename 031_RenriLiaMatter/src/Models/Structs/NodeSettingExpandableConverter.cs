/*
 * Builds the property list a property grid shows for a struct. Each property marked with
 * NodeSettingAttribute is wrapped so that the attribute's name, description, category, read-only
 * and hidden settings replace the property's own. Reads, writes and resets still go to the
 * original descriptor. Properties without the attribute pass through unchanged, and every property
 * keeps its original order.
 */
using System.ComponentModel;
using BOSCommon.Node.Attributes;

namespace RenriLia.Matter.Models.Structs;

public partial class NodeSettingExpandableConverter : ExpandableObjectConverter
{
    public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext? context, object? value, System.Attribute[]? attributes)
    {
        var properties = base.GetProperties(context, value, attributes);
        var result = new PropertyDescriptor[properties.Count];

        for (var i = 0; i < properties.Count; i++)
        {
            var property = properties[i];
            // If a property carries several NodeSettingAttributes, only the first one is used.
            var attribute = property.Attributes.OfType<NodeSettingAttribute>().FirstOrDefault();
            result[i] = attribute == null
                ? property
                : new NodeSettingPropertyDescriptor(property, attribute);
        }

        return new PropertyDescriptorCollection(result);
    }

    private sealed partial class NodeSettingPropertyDescriptor : PropertyDescriptor
    {
        private readonly PropertyDescriptor _property;
        private readonly NodeSettingAttribute _nodeSetting;

        /// <summary>
        /// When the attribute leaves DisplayName null, the property's own name is shown;
        /// Description and Category below fall back the same way.
        /// </summary>
        public override string DisplayName => _nodeSetting?.DisplayName ?? _property.DisplayName;

        public override string Description => _nodeSetting?.Description ?? _property.Description;

        public override string Category => _nodeSetting?.Category ?? _property.Category;

        /// <summary>
        /// The attribute's ReadOnly setting decides; the wrapped property's own flag is used only
        /// when that expression yields null.
        /// </summary>
        public override bool IsReadOnly => _nodeSetting?.ReadOnly ?? _property.IsReadOnly;

        /// <summary>
        /// Either source can hide the property: it is hidden when the attribute's Hidden is true or
        /// when the wrapped property is already not browsable.
        /// </summary>
        public override bool IsBrowsable => _nodeSetting?.Hidden != true && _property.IsBrowsable;

        public override Type ComponentType => _property.ComponentType;

        public override Type PropertyType => _property.PropertyType;

        public override bool CanResetValue(object component)
        {
            return _property.CanResetValue(component);
        }

        public override object? GetValue(object? component)
        {
            return _property.GetValue(component);
        }

        public override void ResetValue(object component)
        {
            _property.ResetValue(component);
        }

        public override void SetValue(object? component, object? value)
        {
            // Writes to a read-only property are dropped without error. This stops edits made
            // through this descriptor, but not values set from code through the struct's own
            // setters, as SetAttribute does.
            if (!IsReadOnly)
                _property.SetValue(component, value);
        }

        public override bool ShouldSerializeValue(object component)
        {
            return _property.ShouldSerializeValue(component);
        }
    }
}
