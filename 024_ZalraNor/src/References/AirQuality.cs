/*
 * Describes a read-only, notifiable uint8 characteristic of type "95" that takes either an Int32
 * or a Boolean source and is limited to 0 to 5 in steps of 1.
 */
using System;
using System.Runtime.Serialization;
using BOSCommon.References;
using ZalraNor.References.Base;
using BOSCommon.Object.Attributes;

namespace ZalraNor.References;

[Serializable]
public class AirQuality : IntReference
{
    public AirQuality()
    {
    }

    public AirQuality(SerializationInfo info, StreamingContext contex) : base(info, contex)
    {
    }

    public override string Format => "uint8";

    public override string Type => "95";

    protected override bool IsDouble => false;

    protected override bool SupportsRead => true;

    public override bool SupportsWrite => false;

    protected override bool SupportsNotify => true;

    protected override bool SupportsMinValue => true;

    protected override bool SupportsMaxValue => true;

    protected override bool SupportsStepValue => true;

    /// <summary>
    /// These boolean values go to the base class: 5 for the positive case and 1 for the negative,
    /// at the top and near the bottom of the 0 to 5 range.
    /// </summary>
    protected override int BooleanPositiveValueThreshold => 5;

    protected override int BooleanNegativeValue => 1;

    /// <summary>
    /// Backs the ValueReference setting, whose filter admits both Int32 and Boolean sources.
    /// </summary>
    private ValueReference airQualityValue;

    [SettingInfo(DisplayName = "Air Quality", Description = "Can select boolean or integer. True = poor, False = excellent", ObjectReferenceTypeFilter = "System.Int32, System.Private.CoreLib; System.Boolean, System.Private.CoreLib;")]
    public override ValueReference ValueReference
    {
        set
        {
            airQualityValue = value;
            OnPropertyChanged(nameof(ValueReference));
        }

        get => airQualityValue;
    }

    protected override void OnCreate()
    {
        base.OnCreate();

        // Whole steps from 0 to 5 give six valid values.
        MinValue = 0;
        MaxValue = 5;
        StepValue = 1;
    }
}
