/*
 * Describes a readable, writable and notifiable characteristic of type "8" in "int" format, fed
 * from an Int32 source and limited to 0 to 100 in steps of 1.
 */
using System;
using System.Runtime.Serialization;
using BOSCommon.References;
using ZalraNor.References.Base;
using BOSCommon.Object.Attributes;

namespace ZalraNor.References;

[Serializable]
public class Brightness : IntReference
{
    public Brightness()
    {
    }

    public Brightness(SerializationInfo info, StreamingContext contex) : base(info, contex)
    {
    }

    public override string Format => "int";

    public override string Type => "8"; // Brightness

    protected override bool IsDouble => false;

    protected override bool SupportsRead => true;

    /// <summary>
    /// True here, so the value can be written as well as read and notified.
    /// </summary>
    public override bool SupportsWrite => true;

    protected override bool SupportsNotify => true;

    protected override bool SupportsMinValue => true;

    protected override bool SupportsMaxValue => true;

    protected override bool SupportsStepValue => true;

    private ValueReference brightnessValue;

    [SettingInfo(DisplayName = "Brightness", ObjectReferenceTypeFilter = "System.Int32, System.Private.CoreLib;")]
    public override ValueReference ValueReference
    {
        set
        {
            brightnessValue = value;
            OnPropertyChanged(nameof(ValueReference));
        }

        get => brightnessValue;
    }

    protected override void OnCreate()
    {
        base.OnCreate();

        // With a step of 1, every whole number from 0 to 100 is valid, 101 values in all.
        MinValue = 0;
        MaxValue = 100;
        StepValue = 1;
    }
}
