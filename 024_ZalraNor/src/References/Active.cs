/*
 * Describes a readable, writable and notifiable uint8 characteristic of type "B0", fed from an
 * Int32 source and limited to 0 to 1 in steps of 1.
 */
using System;
using System.Runtime.Serialization;
using BOSCommon.References;
using ZalraNor.References.Base;
using BOSCommon.Object.Attributes;

namespace ZalraNor.References;

[Serializable]
public class Active : IntReference
{
    public Active()
    {
    }

    public Active(SerializationInfo info, StreamingContext contex) : base(info, contex)
    {
    }

    public override string Format => "uint8";

    public override string Type => "B0"; // Active

    protected override bool IsDouble => false;

    protected override bool SupportsRead => true;

    public override bool SupportsWrite => true;

    protected override bool SupportsNotify => true;

    protected override bool SupportsMinValue => true;

    protected override bool SupportsMaxValue => true;

    protected override bool SupportsStepValue => true;

    /// <summary>
    /// Backs the ValueReference setting; the setter raises a property change so listeners learn
    /// which source was chosen.
    /// </summary>
    private ValueReference activeValue;

    [SettingInfo(DisplayName = "Active", ObjectReferenceTypeFilter = "System.Int32, System.Private.CoreLib;")]
    public override ValueReference ValueReference
    {
        set
        {
            activeValue = value;
            OnPropertyChanged(nameof(ValueReference));
        }


        get => activeValue;
    }

    protected override void OnCreate()
    {
        base.OnCreate();

        // With these limits, only 0 and 1 are valid values.
        MinValue = 0;
        MaxValue = 1;
        StepValue = 1;
    }
}
