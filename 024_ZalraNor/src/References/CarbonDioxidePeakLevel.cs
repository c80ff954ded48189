/*
 * Describes a read-only, notifiable characteristic of type "94" reported in float format from an
 * Int32 source, with a range of 0 to 100000 and no step value.
 */
using System;
using System.Runtime.Serialization;
using BOSCommon.References;
using ZalraNor.References.Base;
using BOSCommon.Object.Attributes;

namespace ZalraNor.References;

[Serializable]
public class CarbonDioxidePeakLevel : IntReference
{
    public CarbonDioxidePeakLevel()
    {
    }

    public CarbonDioxidePeakLevel(SerializationInfo info, StreamingContext contex) : base(info, contex)
    {
    }

    public override string Format => "float";

    public override string Type => "94"; // CarbonDioxidePeakLevel

    /// <summary>
    /// False despite the float format, since the source filter admits only Int32.
    /// </summary>
    protected override bool IsDouble => false;

    protected override bool SupportsRead => true;

    public override bool SupportsWrite => false;

    protected override bool SupportsNotify => true;

    protected override bool SupportsMinValue => true;

    protected override bool SupportsMaxValue => true;

    protected override bool SupportsStepValue => false;

    private ValueReference carbonDioxidePeakLevelValue;

    [SettingInfo(DisplayName = "Carbon Dioxide Peak Level", ObjectReferenceTypeFilter = "System.Int32, System.Private.CoreLib;")]
    public override ValueReference ValueReference
    {
        set
        {
            carbonDioxidePeakLevelValue = value;
            OnPropertyChanged(nameof(ValueReference));
        }

        get => carbonDioxidePeakLevelValue;
    }

    protected override void OnCreate()
    {
        base.OnCreate();

        // Same bounds as CarbonDioxideLevel, so peak and current readings share one range;
        // StepValue is not assigned.
        MinValue = 0;
        MaxValue = 100000;
    }
}
