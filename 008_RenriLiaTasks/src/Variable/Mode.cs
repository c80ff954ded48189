/*
 * Holds a mode variable node whose value is a BOSEnum and keeps its Mode number in step with two
 * lists of links. One list holds mode links carrying BOSEnum values; the other holds number links
 * carrying an int or a double. Writing Value with setter actions enabled copies the mode into the
 * held instance and pushes it to both lists. A change on either list arrives through its own
 * handler, which updates the held mode and pushes it to the other links in both lists. The shared
 * mLock flag drops changes raised while the node is writing. TryGetMode and ToNumber translate
 * between numbers and modes, and OnInit moves both hidden single links into their lists.
 */
namespace RenriLia.Tasks.Variable;

using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using BOSCommon;
using BOSCommon.Node.Attributes;
using BOSCommon.Node.Common;
using BOSCommon.References;
using BOSCommon.References.Common;
using BOSCommon.ValueTypes;

[Serializable]
[NodeInfo(DisplayName = "Mode", Icon = "Mode.svg", Info = "Object used for storing mode values.", Parents = "DorroFen.Tasks, DorroFen; DorroFen.DeviceTasks, DorroFen", Catergory = "Variables")]
public class Mode : NodeBase
{
    /// <summary>
    /// With setter actions enabled, the setter and both handlers change the Mode of this held
    /// instance instead of replacing it.
    /// </summary>
    private BOSEnum mValue = new ();
    /// <summary>
    /// Shared by the Value setter and both link handlers; while it is true, both handlers ignore
    /// incoming changes.
    /// </summary>
    private bool mLock;
    private ValueReference? mReference;
    private ValueReference? mReferenceInteger;
    private List<ValueReference>? mReferences;
    private List<ValueReference>? mIntegerReferences;

    public Mode()
    {
    }

    public Mode(SerializationInfo info, StreamingContext ctxt)
        : base(info, ctxt)
    {
    }

    /// <see cref="BOSCommon.Object.DatabaseObject.OnCreate" />
    protected override void OnCreate()
    {
        // Both lists and both hidden single links are dereferenced with ! in OnInit, start, stop
        // and the Value setter, so a new node begins with empty ones.
        base.OnCreate();
        this.References = new ();
        this.IntegerReferences = new ();
        this.Reference = new ();
        this.ReferenceInteger = new ();
    }

    /// <summary>
    /// Gets or sets reference for another value.
    /// </summary>
    /// OBSOLATED BY LIST OF REFERENCES
    [NodeSetting(DisplayName = "Reference", Category = "Operation", Description = "Optional reference to another object value.", ObjectReferenceTypeFilter = "BOSCommon.ValueTypes.BOSEnum, BOSCommon", Hidden = true)]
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
    /// Gets or sets reference for another integer.
    /// </summary>
    /// OBSOLATED BY LIST OF REFERENCES
    [NodeSetting(DisplayName = "Reference Integer", Category = "Operation", Description = "Optional reference to another object integer value. Integer value is converted to enum.", ObjectReferenceTypeFilter = "System.Int32, System.Private.CoreLib", Hidden = true)]
    public ValueReference ReferenceInteger
    {
        get => mReferenceInteger!;
        set
        {
            mReferenceInteger = value;
            this.OnPropertyChanged(nameof(ReferenceInteger));
        }
    }

    /// <summary>
    /// Gets or sets optional reference values.
    /// </summary>
    [NodeSetting(DisplayName = "References", Description = "Optional reference values.", ConfigControl = "Tasks.Config.TaskCommandEditors.ValueReferenceListEditor", ObjectListShowFilter = BOSCommon.Helpers.ShowFilter.Exclude, ObjectListTypeFilter = "BOSCommon.ValueTypes.BOSEnum, BOSCommon")]
    public List<ValueReference>? References
    {
        get => mReferences;
        set
        {
            mReferences = value;
            this.OnPropertyChanged(nameof(References));
        }
    }

    /// <summary>
    /// Gets or sets optional reference values.
    /// </summary>
    [NodeSetting(DisplayName = "Number References", Description = "Optional integer or double reference values. Doubles are rounded to the nearest mode.", ConfigControl = "Tasks.Config.TaskCommandEditors.ValueReferenceListEditor", ObjectListShowFilter = BOSCommon.Helpers.ShowFilter.Exclude, ObjectListTypeFilter = "System.Int32, System.Private.CoreLib;System.Double, System.Private.CoreLib")]
    public List<ValueReference>? IntegerReferences
    {
        get => mIntegerReferences;
        set
        {
            mIntegerReferences = value;
            this.OnPropertyChanged(nameof(IntegerReferences));
        }
    }

    /// <summary>
    /// Gets or sets mode value.
    /// </summary>
    [NodeValue(DisplayName = "Value", Description = "Current value.")]
    public BOSEnum Value
    {
        get => mValue;
        set
        {
            // With setter actions off, the given instance replaces the held one and only a
            // property change is raised; no link is written.
            if (!this.PropertiesSetterActionEnabled)
            {
                mValue = value;
                this.OnPropertyChanged(nameof(Value));
            }
            else
            {
                // Only the Mode number is copied, so the held instance stays the same object and
                // the caller's instance is not kept.
                mValue.Mode = value.Mode;
                mLock = true;

                foreach (var reference in References!)
                {
                    reference.Value = value;
                }

                foreach (var reference in IntegerReferences!)
                {
                    // Each number link receives the mode in its own type; for example, mode 3 goes
                    // to a double link as 3.0 and to an int link as 3.
                    reference.Value = ToNumber(reference, value.Mode);
                }

                mLock = false;
                // The host change is forced only after every link is written and the flag is
                // cleared.
                this.Host.ForcePropertyChange("Value");
            }
        }
    }

    /// <see cref="BOSCommon.Object.DatabaseObject.OnInit()" />
    protected override void OnInit()
    {
        base.OnInit();

        // Use old reference reference as new one
        if (!Reference.IsEmpty())
        {
            // The hidden mode link is cloned, bound to the host, added to References and cleared,
            // which moves it into the list.
            var reference = (ValueReference)Reference.Clone();
            reference.Init(this.Host, null);
            References!.Add(reference);

            Reference.Clear();
        }

        if (!ReferenceInteger.IsEmpty())
        {
            // The hidden integer link moves into IntegerReferences the same way.
            var reference = (ValueReference)ReferenceInteger.Clone();
            reference.Init(this.Host, null);
            IntegerReferences!.Add(reference);

            ReferenceInteger.Clear();
        }

        // Fetch saved value.
        mValue = (BOSEnum)this.Host.GetSavedValue("Value", this.mValue);
    }

    protected override async Task OnStartAsync()
    {
        await base.OnStartAsync();

        foreach (var reference in this.References!)
        {
            reference.PropertyChanged += Reference_PropertyChanged;
        }

        // Number links get their own handler, which reads values through TryGetMode instead of
        // expecting a BOSEnum.
        foreach (var reference in this.IntegerReferences!)
        {
            reference.PropertyChanged += ReferenceInteger_PropertyChanged;
        }
    }

    protected override async Task OnStopAsync()
    {
        await base.OnStopAsync();

        foreach (var reference in this.References!)
        {
            reference.PropertyChanged -= Reference_PropertyChanged;
        }

        foreach (var reference in this.IntegerReferences!)
        {
            reference.PropertyChanged -= ReferenceInteger_PropertyChanged;
        }
    }

    private void Reference_PropertyChanged(string deviceName, string propertyName, object value)
    {
        // Null or non-mode input is ignored before the lock is taken.
        if (value is not BOSEnum)
        {
            return;
        }

        // Changes that arrive while the node is writing its own links are ignored.
        if (!mLock)
        {
            mLock = true;

            // The value is known to be a BOSEnum at this point.
            if (mValue.Mode != ((BOSEnum)value).Mode)
            {
                // Only the number is copied into the held instance, as in the Value setter.
                mValue.Mode = ((BOSEnum)value).Mode;
                this.Host.ForcePropertyChange("Value");
                foreach (var reference in this.References!)
                {
                    if (deviceName == reference.ObjectName)
                    {
                        continue;
                    }

                    // A mode link that cannot be read as a mode is overwritten with the new mode.
                    if (reference.Value is not BOSEnum referenceEnum || referenceEnum.Mode != ((BOSEnum)value).Mode)
                    {
                        reference.Value = value;
                    }
                }

                // Number links are then brought to the same mode, again skipping the link that
                // reported the change.
                foreach (var reference in this.IntegerReferences!)
                {
                    if (deviceName == reference.ObjectName)
                    {
                        continue;
                    }

                    // A number link is rewritten when its value is not an int or a usable double,
                    // or when it rounds to a different mode.
                    if (!TryGetMode(reference.Value, out var referenceMode) || referenceMode != ((BOSEnum)value).Mode)
                    {
                        reference.Value = ToNumber(reference, ((BOSEnum)value).Mode);
                    }
                }
            }

            mLock = false;
        }
    }

    private void ReferenceInteger_PropertyChanged(string deviceName, string propertyName, object value)
    {
        // Values TryGetMode cannot read, such as null, a float or a NaN double, are dropped before
        // the lock is taken.
        if (!TryGetMode(value, out var valueMode))
        {
            return;
        }

        if (!mLock)
        {
            mLock = true;

            if (mValue.Mode != valueMode)
            {
                // For example, a double link reporting 1.6 sets the mode to 2, and an int link
                // reporting 4 sets it to 4.
                mValue.Mode = valueMode;
                this.Host.ForcePropertyChange("Value");
                // Here the other number links are updated first, then the mode links.
                foreach (var reference in this.IntegerReferences!)
                {
                    if (deviceName == reference.ObjectName)
                    {
                        continue;
                    }

                    if (!TryGetMode(reference.Value, out var referenceMode) || referenceMode != valueMode)
                    {
                        reference.Value = ToNumber(reference, valueMode);
                    }
                }

                foreach (var reference in this.References!)
                {
                    if (deviceName == reference.ObjectName)
                    {
                        continue;
                    }

                    // Mode links are compared by their Mode number and, when it differs, are given
                    // the node's held instance rather than a new one.
                    if (((BOSEnum)reference.Value!).Mode != valueMode)
                    {
                        reference.Value = mValue;
                    }
                }
            }

            mLock = false;
        }
    }

    private static object ToNumber(ValueReference reference, int mode)
    {
        // A link whose property type is double gets a boxed double; every other link gets a boxed
        // int.
        return reference.PropertyType == typeof(double) ? (double)mode : (object)mode;
    }

    private static bool TryGetMode(object? value, out int mode)
    {
        // Set up front, so every false return leaves the mode at 0.
        mode = 0;

        // An int is taken as it is, zero and negative numbers included.
        if (value is int numberValue)
        {
            mode = numberValue;
            return true;
        }

        // Only int and double are read; null, other numeric types such as long or float, NaN and
        // infinities return false.
        if (value is not double doubleValue || double.IsNaN(doubleValue) || double.IsInfinity(doubleValue))
        {
            return false;
        }

        // Halves round away from zero, so 2.5 gives 3, -2.5 gives -3 and 2.4 gives 2.
        var roundedValue = Math.Round(doubleValue, MidpointRounding.AwayFromZero);
        // A rounded value outside the Int32 range is refused rather than cast; for example, 3e9
        // returns false.
        if (roundedValue < int.MinValue || roundedValue > int.MaxValue)
        {
            return false;
        }

        // The range check above guarantees the cast is exact for the rounded whole number.
        mode = (int)roundedValue;
        return true;
    }
}
