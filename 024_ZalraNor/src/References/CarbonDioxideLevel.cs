/*
 * Declares a read-only characteristic whose limits are set once in OnCreate and whose data source
 * is chosen through the ValueReference setting.
 */
using System;
using System.Runtime.Serialization;
using BOSCommon.References;
using ZalraNor.References.Base;
using BOSCommon.Object.Attributes;

namespace ZalraNor.References;

/// <summary>
/// Carbon-dioxide level characteristic with type "93". It is reported in "float" format but fed
/// from an Int32 source. It can be read and notified and takes 0 to 100000.
/// </summary>
[Serializable]
public class CarbonDioxideLevel : IntReference
{
    public CarbonDioxideLevel()
    {
    }

    public CarbonDioxideLevel(SerializationInfo info, StreamingContext contex) : base(info, contex)
    {
    }

    public override string Format => "float";

    public override string Type => "93"; // CarbonDioxideLevel

    /// <summary>
    /// False even though the reported format is float, in line with the source filter, which admits
    /// only Int32.
    /// </summary>
    protected override bool IsDouble => false;

    protected override bool SupportsRead => true;

    public override bool SupportsWrite => false;

    protected override bool SupportsNotify => true;

    protected override bool SupportsMinValue => true;

    protected override bool SupportsMaxValue => true;

    /// <summary>
    /// False, so OnCreate assigns no StepValue and sets only the minimum and maximum.
    /// </summary>
    protected override bool SupportsStepValue => false;

    private ValueReference carbonDioxideLevelValue;

    [SettingInfo(DisplayName = "Carbon Dioxide Level", ObjectReferenceTypeFilter = "System.Int32, System.Private.CoreLib;")]
    public override ValueReference ValueReference
    {
        set
        {
            carbonDioxideLevelValue = value;
            OnPropertyChanged(nameof(ValueReference));
        }

        get => carbonDioxideLevelValue;
    }

    protected override void OnCreate()
    {
        base.OnCreate();

        MinValue = 0;
        MaxValue = 100000;
    }
}
