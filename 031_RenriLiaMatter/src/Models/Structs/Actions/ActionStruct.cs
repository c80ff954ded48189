/*
 * Describes one action as an id, a name, a type, the id of an endpoint list, a set of
 * supported-command flags and a state. The JObject constructor passes its input to the inherited
 * ParseAttributes, and SetAttribute maps each numeric id to a property through a range-checked
 * conversion. Setters raise change notices. Name also refreshes Summary, and SupportedCommands
 * also refreshes its derived text, which is shown in place of the hidden raw flags.
 */
using RenriLia.Matter.Clusters;
using RenriLia.Matter.Models.Enums.Actions;
using RenriLia.Matter.Models.Bitmaps.Actions;
using BOSCommon.Node.Attributes;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace RenriLia.Matter.Models.Structs.Actions;

// Structs
//
// Data type: <<Struct,struct>> ActionStruct::
// |=== 
// | ID | Description

// a| [[Ref_ActionID,ActionID]]`<<Ref_ActionID, ActionID>>`
// | *Type*: int16u +
// *Quality*: X

// a| [[Ref_Name,Name]]`<<Ref_Name, Name>>`
// | *Type*: string +
// *Constraint*: max 64 +
// *Quality*: X desc

// a| [[Ref_Type,Type]]`<<Ref_Type, Type>>`
// | *Type*: <<Ref_ActionTypeEnum,ActionTypeEnum>> +
// *Quality*: X

// a| [[Ref_EndpointListID,EndpointListID]]`<<Ref_EndpointListID, EndpointListID>>`
// | *Type*: int16u +
// *Quality*: X

// a| [[Ref_SupportedCommands,SupportedCommands]]`<<Ref_SupportedCommands, SupportedCommands>>`
// | *Type*: <<Ref_CommandBits,CommandBits>> +
// *Quality*: X

// a| [[Ref_State,State]]`<<Ref_State, State>>`
// | *Type*: <<Ref_ActionState,ActionState>> +
// *Quality*: X

// |=== + 


/// <summary>
/// This struct is used by the Actions cluster (item 4.4) to store information about an action.
/// </summary>
[Serializable]
public class ActionStruct : StructBase
{
    #region Attribute IDs

    /// <summary>
    /// Ids run from 0 in declaration order, so ActionID is 0 and State is 5. Reordering the members
    /// changes which property each incoming id lands on.
    /// </summary>
    private enum AttributeId : int
    {
        ActionID = 0,
        Name,
        Type,
        EndpointListID,
        SupportedCommands,
        State,
    }

    #endregion Attribute IDs

    #region Constructors

    public ActionStruct(JObject jObject)
    {
        ParseAttributes(jObject);
    }

    public ActionStruct()
    {
    }

    public ActionStruct(SerializationInfo info, StreamingContext ctxt) : base(info, ctxt)
    {
    }

    #endregion Constructors

    #region Properties

    /// <summary>
    /// Summary is the Name alone, which is why only the Name setter announces a Summary change.
    /// </summary>
    protected override string Summary => Name;

    #region Attributes

    private ushort actionID;
    [NodeSetting(DisplayName = "Action Id", ReadOnly = true)]
    public ushort ActionID
    {
        get => actionID;
        set
        {
            actionID = value;
            OnPropertyChanged(nameof(ActionID));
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

    private ActionTypeEnum type;
    [NodeSetting(DisplayName = "Type", ReadOnly = true)]
    public ActionTypeEnum Type
    {
        get => type;
        set
        {
            type = value;
            OnPropertyChanged(nameof(Type));
        }
    }

    private ushort endpointListID;
    [NodeSetting(DisplayName = "Endpoint List Id", ReadOnly = true)]
    public ushort EndpointListID
    {
        get => endpointListID;
        set
        {
            endpointListID = value;
            OnPropertyChanged(nameof(EndpointListID));
        }
    }

    private CommandBits supportedCommands;

    [NodeSetting(ReadOnly = true, Hidden = true)]
    [Browsable(false)]
    public CommandBits SupportedCommands
    {
        get => supportedCommands;
        set
        {
            supportedCommands = value;
            // SupportedCommandsText has no backing field and is computed from these flags, so this
            // notice is how bindings learn that it changed.
            OnPropertyChanged(nameof(SupportedCommandsText));
            OnPropertyChanged(nameof(SupportedCommands));
        }
    }

    /// <summary>
    /// Recomputed on every read from the current flags by the shared helper. It is the displayed
    /// form, while the raw bitmap stays hidden and unbrowsable.
    /// </summary>
    [NodeSetting(DisplayName = "Supported Commands", ReadOnly = true)]
    public string SupportedCommandsText => Helpers.EnumHelper.GetFlagsDescriptionsString(SupportedCommands);

    private ActionStateEnum state;
    [NodeSetting(DisplayName = "State", ReadOnly = true)]
    public ActionStateEnum State
    {
        get => state;
        set
        {
            state = value;
            OnPropertyChanged(nameof(State));
            
        }
    }
    #endregion Attributes


    #endregion Properties

    #region Methods

    protected override void SetAttribute(uint attributeId, object? value)
    {
        switch ((AttributeId)attributeId)
        {
            case AttributeId.ActionID:
                ActionID = Convert.ToUInt16(value);
                break;

            case AttributeId.Name:
                // This is a reference cast from object, so the value must be a string or null.
                // Null becomes the empty string, and any other type throws InvalidCastException.
                Name = (string?)value ?? string.Empty;
                break;

            case AttributeId.Type:
                // Convert.ToByte rejects values outside 0–255 with OverflowException before the
                // enum cast. A byte that names no enum member is still stored as is.
                Type = (ActionTypeEnum)Convert.ToByte(value);
                break;

            case AttributeId.EndpointListID:
                EndpointListID = Convert.ToUInt16(value);
                break;

            case AttributeId.SupportedCommands:
                // The bits are read as an unsigned 16-bit number, so a combined value such as 3
                // keeps both bits. Anything above 65535 throws OverflowException.
                SupportedCommands = (CommandBits)Convert.ToUInt16(value);
                break;

            case AttributeId.State:
                State = (ActionStateEnum)Convert.ToByte(value);
                break;

            default:
                break;
        }
    }

    #endregion Methods
}
