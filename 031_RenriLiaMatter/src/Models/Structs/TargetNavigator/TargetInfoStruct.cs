/*
 * Holds a target's byte identifier and name, filled either from a JSON object through the base
 * ParseAttributes, where SetAttribute maps ids 0 and 1 to the two properties, or from
 * serialization data. The JsonProperty names make Newtonsoft.Json read and write the properties as
 * lowercase identifier and name.
 */
using System;
using System.Runtime.Serialization;
using BOSCommon.Node.Attributes;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace RenriLia.Matter.Models.Structs.TargetNavigator;

[Serializable]
public class TargetInfoStruct : StructBase
{
    #region Private Fields

    private byte _identifier;
    private string _name = string.Empty;

    #endregion
    
    #region Constructors
    
    public TargetInfoStruct(JObject jObject)
    {
        ParseAttributes(jObject);
    }
    
    public TargetInfoStruct()
    {
        
    }

    public TargetInfoStruct(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
    {
    }

    #endregion
    
    #region Public Properties
    [JsonProperty("identifier")]
    [NodeSetting(DisplayName = "Identifier", ReadOnly = true)]
    public byte Identifier
    {
        get => _identifier;
        set
        {
            _identifier = value;
            OnPropertyChanged(nameof(Identifier));
        } 
    }
    
    [JsonProperty("name")]
    [NodeSetting(DisplayName = "Name", ReadOnly = true)]
    public string Name
    {
        get => _name;
        set
        {
            _name = value;
            // Summary returns Name, so its change is signalled as well.
            OnPropertyChanged(nameof(Summary));
            OnPropertyChanged(nameof(Name));
        } 
    }
    
    protected override string Summary => Name;

    #endregion

    #region Overrides of StructBase

    /// <summary>
    /// Convert.ToByte accepts 0 to 255 and throws OverflowException outside that range, for example
    /// at 256; null gives 0. Ids other than the two listed are ignored.
    /// </summary>
    protected override void SetAttribute(uint attributeId, object? value)
    {
        switch ((AttributeId) attributeId)
        {
            case AttributeId.Identifier:
                Identifier = Convert.ToByte(value);
                break;
            case AttributeId.Name:
                Name = (string?)value ?? string.Empty;
                break;
        }
    }

    #endregion

    #region Enums

    private enum AttributeId
    {
        Identifier = 0x00,
        Name = 0x01
    }

    #endregion
}
