/*
 * Holds a double variable node and keeps its number in step with a list of linked values on other
 * objects. Writing Value stores and announces the number, and with setter actions enabled it
 * copies the number to every link. A change reported by a link goes through
 * Reference_PropertyChanged, which converts it to double, stores it and copies it to the other
 * links. The mLock flag is shared by both paths, so changes raised while the node is writing to
 * its links are dropped and not fed back. OnInit moves the hidden single Reference into the list,
 * and the start and stop handlers attach and detach the link handler.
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
[NodeInfo(DisplayName = "Double", Icon = "Double.svg", Info = "Object used for storing double type values.", Parents = "DorroFen.Tasks, DorroFen; DorroFen.DeviceTasks, DorroFen", Catergory = "Variables")]
public class Double : NodeBase
{
    private ValueReference? mReference;
    private double mValue;
    /// <summary>
    /// Set while this node writes to its links; Reference_PropertyChanged ignores anything that
    /// arrives while it is true.
    /// </summary>
    private bool mLock;
    private System.Collections.Generic.List<BOSCommon.References.ValueReference>? mReferences;

    public Double()
    {
    }

    public Double(SerializationInfo info, StreamingContext ctxt)
        : base(info, ctxt)
    {
    }

    /// <see cref="BOSCommon.Object.DatabaseObject.OnCreate" />
    protected override void OnCreate()
    {
        // Reference and References are dereferenced with ! in OnInit, the start and stop handlers
        // and the Value setter, so a newly created node starts with an empty list and an empty
        // single link.
        base.OnCreate();
        this.References = new ();
        this.Reference = new ();
    }

    /// <summary>
    /// Gets or sets reference for another value.
    /// </summary>
    /// OBSOLATED BY LIST OF REFERENCES
    [NodeSetting(DisplayName = "Reference", Category = "Operation", Description = "Optional reference to another object value.", ObjectReferenceTypeFilter = "System.Double, System.Private.CoreLib", Hidden = true)]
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
    [NodeSetting(DisplayName = "References", Description = "Optional reference values.", ConfigControl = "Tasks.Config.TaskCommandEditors.ValueReferenceListEditor", ObjectListShowFilter = BOSCommon.Helpers.ShowFilter.Exclude, ObjectListTypeFilter = "System.Double, System.Private.CoreLib;System.Int32, System.Private.CoreLib;System.UInt32, System.Private.CoreLib;System.Int64, System.Private.CoreLib;System.UInt64, System.Private.CoreLib;System.Single, System.Private.CoreLib;System.Byte, System.Private.CoreLib;System.SByte, System.Private.CoreLib;System.Int16, System.Private.CoreLib;System.UInt16, System.Private.CoreLib")]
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
    /// Gets or sets Double value.
    /// </summary>
    [NodeValue(DisplayName = "Value", Description = "Current internal variable's value.", Template = "Setpoint")]
    [Browsable(false)]
    public double Value
    {
        get => mValue;
        set
        {
            // With setter actions off, the value is only stored and announced; no host change is
            // forced and no link is written.
            if (!this.PropertiesSetterActionEnabled)
            {
                mValue = value;
                this.OnPropertyChanged(nameof(Value));
                return;
            }

            mValue = value;
            this.OnPropertyChanged(nameof(Value));
            this.Host.ForcePropertyChange(nameof(Value));

            // The flag brackets the loop, so change notices raised by these writes are not taken
            // back in as new input.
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
            // The old single link is cloned, bound to the host and added to the list, then
            // cleared, so the list handlers serve its target from then on.
            var reference = (ValueReference)Reference.Clone();
            reference.Init(this.Host, null);
            References!.Add(reference);
            Reference.Clear();
        }

        // Fetch saved value.
        mValue = (double)this.Host.GetSavedValue("Value", mValue);
    }

    protected override Task OnStartAsync()
    {
        foreach (var reference in this.References!)
        {
            reference.PropertyChanged += Reference_PropertyChanged;
        }

        return Task.CompletedTask;
    }

    protected override Task OnStopAsync()
    {
        foreach (var reference in this.References!)
        {
            reference.PropertyChanged -= Reference_PropertyChanged;
        }

        return Task.CompletedTask;
    }

    private void Reference_PropertyChanged(string deviceName, string propertyName, object? value)
    {
        if (value == null)
        {
            return;
        }

        // Drops changes that come back while the node is already writing to its links.
        if (!mLock)
        {
            mLock = true;

            // Any convertible number is accepted; for example, an Int32 link reporting 7 becomes
            // 7.0.
            var internalValue = System.Convert.ToDouble(value);

            // An equal value stops here, so the same number coming round again does not start
            // another pass over the links.
            if (mValue != internalValue)
            {
                mValue = internalValue;
                this.Host.ForcePropertyChange(nameof(Value));
                foreach (var reference in this.References!)
                {
                    // The link that reported the change is skipped, matched by its object name.
                    if (deviceName == reference.ObjectName)
                    {
                        continue;
                    }

                    if (reference.Value is null || System.Convert.ToDouble(reference.Value) != internalValue)
                    {
                        // The reported object is written as it came, not the converted double;
                        // links that already hold an equal number are left alone.
                        reference.Value = value;
                    }
                }
            }

            mLock = false;
        }
    }
}
