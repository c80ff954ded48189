/*
 * Common base for structs read from JSON. A derived constructor calls ParseAttributes, which turns
 * each JSON property name into a numeric attribute ID and hands the value to the derived
 * SetAttribute. ToString shows the derived Summary, or the type name when that text is empty.
 */
using System.ComponentModel;
using BOSCommon.Log.Data;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSCommon.Object.Attributes;
using EditorAttribute = BOSCommon.Object.Attributes.EditorAttribute;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace RenriLia.Matter.Models.Structs;

[Serializable]
[JsonObject]
[NodeInfo(DisplayName = "Matter Struct", Icon = "MatterWhite.svg", Info = "Matter struct object.")]
[TypeConverter(typeof(NodeSettingExpandableConverter))]
[Editor("TypeEditors.NoButtonEditor")]
public abstract class StructBase : NodeBase
{
    protected StructBase()
    {
    }

    protected StructBase(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        : base(info, context)
    {
    }

    protected virtual string? Summary => null;

    /// <summary>
    /// Drops the generic arity suffix, so "Foo`1" becomes "Foo".
    /// </summary>
    private string TypeName => GetType().Name.Split('`')[0];

    public override string ToString()
    {
        var summary = Summary;
        if (!string.IsNullOrWhiteSpace(summary))
            return summary!;

        return TypeName;
    }

    protected void ParseAttributes(JObject jObject)
    {
        foreach (var property in jObject.Properties())
        {
            try
            {
                var attributeId = ResolveAttributeId(property.Name);
                var value = property.Value.ToObject<object?>();
                // A JSON null reaches SetAttribute as null, even though the parameter type is
                // non-nullable.
                SetAttribute(attributeId, value!);
            }
            catch (Exception exception)
            {
                // A bad name or an unconvertible value is only logged, and the remaining
                // properties are still parsed.
                WriteDebug(DebugLogSourceType.Exception, $"Failed to parse struct attribute {property.Name} in {TypeName}", exception.Message);
            }
        }
    }

    protected virtual uint ResolveAttributeId(string propertyName)
    {
        // The name "7" yields 7; a negative or non-numeric name throws, and ParseAttributes
        // catches it.
        return uint.Parse(propertyName);
    }

    protected abstract void SetAttribute(uint attributeId, object value);
}
