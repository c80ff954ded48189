/*
 * Describes one output by index, output type and name. The JObject constructor passes its input to
 * the inherited ParseAttributes, and SetAttribute converts each raw value for a numeric id into
 * the matching property; index and type are byte-sized. Name is also the Summary, so only its
 * setter refreshes Summary.
 */
using BOSCommon.Node.Attributes;
using RenriLia.Matter.Models.Enums.AudioOutput;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace RenriLia.Matter.Models.Structs.AudioOutput;

// Structs
//
// Data type: <<Struct,struct>> OutputInfoStruct::
// |=== 
// | ID | Description

// a| [[Ref_Index,Index]]`<<Ref_Index, Index>>`
// | *Type*: int8u +
// *Constraint*: min 0 +
// *Quality*: X

// a| [[Ref_OutputType,OutputType]]`<<Ref_OutputType, OutputType>>`
// | *Type*: <<#_OutputType,access='type'>> +
// *Quality*: X

// a| [[Ref_Name,Name]]`<<Ref_Name, Name>>`
// | *Type*: string +
// *Constraint*: max 64 +
// *Quality*: X

// |=== + 


/// <summary>
/// Information about an available output on a device.
/// </summary>
[Serializable]
public class OutputInfoStruct : StructBase
{
    #region Attribute IDs

    /// <summary>
    /// The ids are fixed explicitly at 0, 1 and 2, so reordering the members does not change which
    /// property an id maps to.
    /// </summary>
    private enum AttributeId : int
    {
        Index = 0,
        OutputType = 1,
        Name = 2,
    }

    #endregion Attribute IDs

    #region Constructors

    public OutputInfoStruct(JObject jObject)
    {
        ParseAttributes(jObject);
    }

    public OutputInfoStruct()
    {
    }

    public OutputInfoStruct(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }

    #endregion Constructors

    #region Properties

    protected override string Summary => Name;

    #region Attributes

    /// <summary>
    /// One byte holds 0–255. SetAttribute converts with Convert.ToByte, which throws
    /// OverflowException for 256 or -1 rather than wrapping.
    /// </summary>
    private byte index;
    [NodeSetting(DisplayName = "Index", ReadOnly = true)]
    public byte Index
    {
        get => index;
        set
        {
            index = value;
            OnPropertyChanged(nameof(Index));
        }
    }

    private OutputTypeEnum outputType;
    [NodeSetting(DisplayName = "Output Type", ReadOnly = true)]
    public OutputTypeEnum OutputType
    {
        get => outputType;
        set
        {
            outputType = value;
            OnPropertyChanged(nameof(OutputType));
        }
    }


    private string name = string.Empty;
    [NodeSetting(DisplayName = "Name", ReadOnly = true)]
    public string Name
    {
        get => name;
        set
        {
            name = value;
            OnPropertyChanged(nameof(Summary));
            OnPropertyChanged(nameof(Name));
        }
    }

    #endregion Attributes


    #endregion Properties

    #region Methods

    protected override void SetAttribute(uint attributeId, object? value)
    {
        switch ((AttributeId)attributeId)
        {
            case AttributeId.Index:
                Index = Convert.ToByte(value);
                break;

            case AttributeId.OutputType:
                // The byte range check comes first, so 300 fails before the cast. A byte with no
                // named enum member is stored unchanged.
                OutputType = (OutputTypeEnum)Convert.ToByte(value);
                break;

            case AttributeId.Name:
                // Only a string or null is accepted, and null is stored as the empty string.
                Name = (string?)value ?? string.Empty;
                break;

            default:
                break;
        }
    }

    #endregion Methods
}
