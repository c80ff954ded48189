/*
 * Describes a read-only, notifiable uint8 characteristic of type "68", fed from an Int32 source
 * and limited to 0 to 100 in steps of 1.
 */
using System;
using System.Runtime.Serialization;
using BOSCommon.References;
using ZalraNor.References.Base;
using BOSCommon.Object.Attributes;

namespace ZalraNor.References;

[Serializable]
public class BatteryLevel : IntReference
{
    public BatteryLevel()
    {
    }

    public BatteryLevel(SerializationInfo info, StreamingContext contex) : base(info, contex)
    {
    }

    public override string Format => "uint8";

    public override string Type => "68";

    protected override bool IsDouble => false;

    protected override bool SupportsRead => true;

    /// <summary>
    /// The value is reported and notified but cannot be written.
    /// </summary>
    public override bool SupportsWrite => false;

    protected override bool SupportsNotify => true;

    protected override bool SupportsMinValue => true;

    protected override bool SupportsMaxValue => true;

    protected override bool SupportsStepValue => true;

    private ValueReference valueReference;

    [SettingInfo(DisplayName = "Battery Level", ObjectReferenceTypeFilter = "System.Int32, System.Private.CoreLib;")]
    public override ValueReference ValueReference
    {
        set
        {
            valueReference = value;
            OnPropertyChanged(nameof(ValueReference));
        }

        get => valueReference;
    }

    protected override void OnCreate()
    {
        base.OnCreate();

        // With these limits a source value of 57 is in range, while 101 is above the maximum.
        MinValue = 0;
        MaxValue = 100;
        StepValue = 1;
    }
}
