/*
 * Holds an integer variable node and keeps its value in step with a list of linked numeric values
 * on other objects. Writing Value stores and announces the number. With setter actions enabled, it
 * then copies the number to every link while the mLock flag is set. A change reported by a link is
 * converted to int, stored, and copied to the other links, unless mLock is set or the value is
 * unchanged. OnInit moves the hidden single Reference into the list, and the start and stop
 * handlers attach and detach the link handler after the base calls.
 */
namespace RenriLia.Tasks.Variable;

using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using BOSCommon;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSCommon.References;
using BOSCommon.References.Common;

[Serializable]
[NodeInfo(DisplayName = "Integer", Icon = "Integer.svg", Info = "Object used for storing integer type values.", Parents = "DorroFen.Tasks, DorroFen; DorroFen.DeviceTasks, DorroFen", Catergory = "Variables")]
public class Integer : NodeBase
{
    private ValueReference? mReference;
    private int mValue;
    /// <summary>
    /// Reentrancy flag shared by the Value setter and Reference_PropertyChanged; while it is true,
    /// link changes are ignored.
    /// </summary>
    private bool mLock;
    private System.Collections.Generic.List<BOSCommon.References.ValueReference>? mReferences;

    public Integer()
    {
    }

    public Integer(SerializationInfo info, StreamingContext ctxt)
        : base(info, ctxt)
    {
    }

    /// <see cref="BOSCommon.Object.DatabaseObject.OnCreate" />
    protected override void OnCreate()
    {
        // The ! dereferences in OnInit, the start and stop handlers and the Value setter need
        // these objects, so a new node begins with an empty list and an empty single link.
        base.OnCreate();
        this.References = new ();
        this.Reference = new();
    }

    /// <summary>
    /// Gets or sets reference for another value.
    /// </summary>
    /// OBSOLATED BY LIST OF REFERENCES
    [NodeSetting(DisplayName = "Reference", Category = "Operation", Description = "Optional reference to another object value.", ObjectReferenceTypeFilter = "System.Int32, System.Private.CoreLib", Hidden = true)]
    public ValueReference Reference
    {
        get => mReference!;
        set
        {
            mReference = value;
            this.OnPropertyChanged(nameof(Reference));
        }
    }

    /// <summary>
    /// Gets or sets optional reference values.
    /// </summary>
    [NodeSetting(DisplayName = "References", Description = "Optional reference values.", ConfigControl = "Tasks.Config.TaskCommandEditors.ValueReferenceListEditor", ObjectListShowFilter = BOSCommon.Helpers.ShowFilter.Exclude, ObjectListTypeFilter = "System.Int32, System.Private.CoreLib;System.Byte, System.Private.CoreLib;System.SByte, System.Private.CoreLib;System.Int16, System.Private.CoreLib;System.UInt16, System.Private.CoreLib")]
    public System.Collections.Generic.List<ValueReference>? References
    {
        get => mReferences;
        set
        {
            mReferences = value;
            this.OnPropertyChanged(nameof(References));
        }
    }

    /// <summary>
    /// Gets or sets integer value.
    /// </summary>
    [NodeValue(DisplayName = "Value", Description = "Current internal variable's value.", Template = "Setpoint")]
    [Browsable(false)]
    public int Value
    {
        get => mValue;
        set
        {
            // The value is stored and announced before the setter action check, so with setter
            // actions off the node still updates but writes no links.
            mValue = value;
            this.OnPropertyChanged(nameof(Value));

            if (!this.PropertiesSetterActionEnabled)
            {
                return;
            }

            // Brackets the link writes, so change notices they raise are dropped by the handler
            // instead of coming back as input.
            mLock = true;

            foreach (var reference in References!)
            {
                reference.Value = value;
            }

            mLock = false;
        }
    }

    /// <see cref="BOSCommon.Object.DatabaseObject.OnInit()" />
    protected override void OnInit()
    {
        base.OnInit();

        // Use old reference reference as new one
        if (!Reference.IsEmpty())
        {
            // The old single link is cloned, bound to the host, added to the list and then
            // cleared, which moves it into the list.
            var reference = (ValueReference)Reference.Clone();
            reference.Init(this.Host, null);
            References!.Add(reference);
            Reference.Clear();
        }

        // Fetch saved value.
        mValue = (int)this.Host.GetSavedValue("Value", mValue);
    }

    protected override async Task OnStartAsync()
    {
        await base.OnStartAsync();

        foreach (var reference in this.References!)
        {
            reference.PropertyChanged += Reference_PropertyChanged;
        }
    }

    protected override async Task OnStopAsync()
    {
        await base.OnStopAsync();

        foreach (var reference in this.References!)
        {
            reference.PropertyChanged -= Reference_PropertyChanged;
        }
    }

    private void Reference_PropertyChanged(string deviceName, string propertyName, object? value)
    {
        if (value == null)
        {
            return;
        }

        // Changes that arrive while the node is writing its own links are ignored.
        if (!mLock)
        {
            mLock = true;

            // Convert.ToInt32 rounds a fractional double to the nearest even integer, so 2.5
            // becomes 2 and 3.5 becomes 4; a number outside the Int32 range throws.
            var internalValue = System.Convert.ToInt32(value);

            // An unchanged value stops here, which ends a round trip when the same number is
            // reported again.
            if (mValue != internalValue)
            {
                mValue = internalValue;
                this.Host.ForcePropertyChange(nameof(Value));
                foreach (var reference in this.References!)
                {
                    // The link that reported the change is skipped, matched by object name.
                    if (deviceName == reference.ObjectName)
                    {
                        continue;
                    }

                    // A link with no value, or with a number that converts to something else,
                    // receives the reported object as it came.
                    if (reference.Value is null || System.Convert.ToInt32(reference.Value) != internalValue)
                    {
                        reference.Value = value;
                    }
                }
            }

            mLock = false;
        }
    }
}
