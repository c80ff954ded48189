/*
 * Describes a read-only, notifiable uint8 characteristic of type "69", fed from an Int32 source
 * and limited to 0 to 1 in steps of 1.
 */
using System;
using System.Runtime.Serialization;
using BOSCommon.References;
using ZalraNor.References.Base;
using BOSCommon.Object.Attributes;

namespace ZalraNor.References;

[Serializable]
public class CarbonMonoxideDetected : IntReference
{
    public CarbonMonoxideDetected()
    {
    }

    public CarbonMonoxideDetected(SerializationInfo info, StreamingContext contex) : base(info, contex)
    {
    }

    public override string Format => "uint8";

    public override string Type => "69"; // CarbonMonoxideDetected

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

    /// <summary>
    /// Backs the ValueReference setting; the setter raises a property change when a new source is
    /// chosen.
    /// </summary>
    private ValueReference carbonMonoxideDetectedValue;

    [SettingInfo(DisplayName = "Carbon Monoxide Detected", ObjectReferenceTypeFilter = "System.Int32, System.Private.CoreLib;")]
    public override ValueReference ValueReference
    {
        set
        {
            carbonMonoxideDetectedValue = value;
            OnPropertyChanged(nameof(ValueReference));
        }

        get => carbonMonoxideDetectedValue;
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
