/*
 * Holds one thread's diagnostic figures: an identifier, a name and three stack byte counts. They
 * are filled from a JSON object or from serialization data. The JObject constructor hands the
 * object to the base ParseAttributes, and SetAttribute is the override that maps a numeric
 * attribute id to the matching property, converting the raw value to that property's integer
 * width. Every property setter raises OnPropertyChanged, and Name also raises it for Summary
 * because Summary returns Name.
 */
using System;
using System.Runtime.Serialization;
using BOSCommon.Node.Attributes;
using Newtonsoft.Json.Linq;

namespace RenriLia.Matter.Models.Structs.SoftwareDiagnostics;

[Serializable]
public class ThreadMetricsStruct : StructBase
{
    #region Private Fields
    
    private ulong _id;
    private uint _stackFreeCurrent;
    private uint _stackFreeMinimum;
    private uint _stackSize;
    private string _name = string.Empty;

    #endregion
    
    #region Constructors
    
    /// <summary>
    /// All population happens in the base ParseAttributes call; anything not set there keeps its
    /// default of zero or an empty name.
    /// </summary>
    public ThreadMetricsStruct(JObject jObject)
    {
        ParseAttributes(jObject);
    }
    
    public ThreadMetricsStruct()
    {
    }

    /// <summary>
    /// Deserialization constructor with the standard SerializationInfo signature; it adds no logic
    /// of its own, so restoring state rests entirely on the base constructor.
    /// </summary>
    public ThreadMetricsStruct(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
    {
    }

    #endregion
    
    #region Public Properties
    
    protected override string Summary => Name;
    
    [NodeSetting(DisplayName = "ID", ReadOnly = true)]
    public ulong ID
    {
        get => _id;
        set
        {
            _id = value;
            OnPropertyChanged(nameof(ID));
        }
    }
    
    [NodeSetting(DisplayName = "Name", ReadOnly = true)]
    public string Name
    {
        get => _name;
        set
        {
            _name = value;
            OnPropertyChanged(nameof(Summary));
            OnPropertyChanged(nameof(Name));
        }
    }
    
    /// <summary>
    /// An estimate of the current amount of unused stack space for the thread,
    /// measured in bytes.
    /// </summary>
    [NodeSetting(DisplayName = "Stack Free Current", ReadOnly = true)]
    public uint StackFreeCurrent
    {
        get => _stackFreeCurrent;
        set
        {
            _stackFreeCurrent = value;
            OnPropertyChanged(nameof(StackFreeCurrent));
        } 
    }
    
    /// <summary>
    /// An estimate of the minimum amount of unused stack space for the thread, measured
    /// in bytes.
    /// </summary>
    [NodeSetting(DisplayName = "Stack Free Minimum", ReadOnly = true)]
    public uint StackFreeMinimum
    {
        get => _stackFreeMinimum;
        set
        {
            _stackFreeMinimum = value;
            OnPropertyChanged(nameof(StackFreeMinimum));
        } 
    }
    
    /// <summary>
    /// An estimate of the total available stack size for the thread, expressed in bytes.   
    /// </summary>
    [NodeSetting(DisplayName = "Stack Size", ReadOnly = true)]
    public uint StackSize
    {
        get => _stackSize;
        set
        {
            _stackSize = value;
            OnPropertyChanged(nameof(StackSize));
        } 
    }

    #endregion

    #region Overrides of StructBase

    /// <summary>
    /// Ids with no matching case fall through the switch, so extra attributes are ignored rather
    /// than rejected. Convert.ToUInt32 and Convert.ToUInt64 turn null into 0 and throw
    /// OverflowException outside their range, for example a negative ID or a stack figure above
    /// 4294967295.
    /// </summary>
    protected override void SetAttribute(uint attributeId, object? value)
    {
        switch ((AttributeId) attributeId)
        {
            case AttributeId.ID:
                ID = Convert.ToUInt64(value);
                break;
            case AttributeId.Name:
                // A null value becomes an empty string, so Name and Summary never return null.
                Name = (string?)value ?? string.Empty;
                break;
            case AttributeId.StackFreeCurrent:
                StackFreeCurrent = Convert.ToUInt32(value);
                break;
            case AttributeId.StackFreeMinimum:
                StackFreeMinimum = Convert.ToUInt32(value);
                break;
            case AttributeId.StackSize:
                StackSize = Convert.ToUInt32(value);
                break;
        }
    }

    #endregion

    #region Enums

    /// <summary>
    /// These numbers are the attribute ids SetAttribute switches on; changing one changes which
    /// incoming field lands in which property.
    /// </summary>
    private enum AttributeId
    {
        ID = 0x00,
        Name = 0x01,
        StackFreeCurrent = 0x02,
        StackFreeMinimum = 0x03,
        StackSize = 0x04
    }

    #endregion
}
