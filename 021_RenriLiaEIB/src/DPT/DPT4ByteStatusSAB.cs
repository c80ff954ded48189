using System;
using System.Runtime.Serialization;
using BOSCommon.Node.Attributes;

namespace RenriLia.EIB.DPT;

/// <summary>
/// DPT241 800 Status SAB data point.
/// </summary>
[Serializable]
[NodeInfo(DisplayName = "241.800 Status SAB", Icon = "DeviceBinaryValue.svg", Info = "Object for exchanging data with values of type DPT 241.800 (Status SAB, U8U8B16).", Parents = "RenriLia.EIB.KNX, RenriLia.EIB; RenriLia.EIB.KNXFolder, RenriLia.EIB;")]
public sealed class DPT4ByteStatusSAB : Common.EIBDataPoint
{
    #region Fields

    /// <summary>
    /// Positions are kept as percent from 0 to 100; the bus frame scales them to 0 to 255 in bytes
    /// 0 and 1, and bytes 2 and 3 carry the status flags.
    /// </summary>
    private byte heightPosition;
    private byte slatsPosition;
    private bool upperEndPos;
    private bool lowerEndPos;
    private bool lowerPredefPos;
    private bool driveState;
    private bool targetHPosRestrict;
    private bool targetSPosRestrict;
    private bool weatherAlarm;
    private bool forced;
    private bool locked;
    private bool localOverride;
    private bool failure;
    private bool validHeightPos;
    private bool validSlatsPos;

    #endregion Fields

    #region Constructors

    /// <summary>
    /// Creates a new instance of <see cref="DPT4ByteStatusSAB"/>.
    /// </summary>
    public DPT4ByteStatusSAB()
    {
    }

    /// <summary>
    /// Constructor required by the serialization mechanism.
    /// </summary>
    /// <param name="info"></param>
    /// <param name="ctxt"></param>
    public DPT4ByteStatusSAB(SerializationInfo info, StreamingContext ctxt)
        : base(info, ctxt)
    {
    }

    #endregion Constructors

    #region Methods

    protected override void OnCreate()
    {
        base.OnCreate();

        // Starts with a four-byte frame that matches the length of this type.
        ValueObject = new byte[4];
    }

    #endregion Methods

    #region Properties

    /// <summary>
    /// Height position of the blinds in percent.
    /// </summary>
    [NodeValue(DisplayName = "Height Position", Description = "Height position of the blinds in percent.", Template = "Percent Setpoint [%]")]
    public byte HeightPosition
    {
        get => heightPosition;
        set => SetFieldAndSend(ref heightPosition, value);
    }

    /// <summary>
    /// Angle position of the slats in percent.
    /// </summary>
    [NodeValue(DisplayName = "Slats Position", Description = "Angle position of the slats in percent.", Template = "Percent Setpoint [%]")]
    public byte SlatsPosition
    {
        get => slatsPosition;
        set => SetFieldAndSend(ref slatsPosition, value);
    }

    /// <summary>
    /// Upper end position reached.
    /// </summary>
    [NodeValue(DisplayName = "Upper End Position", Description = "Upper end position reached.")]
    public bool UpperEndPos
    {
        get => upperEndPos;
        set => SetFieldAndSend(ref upperEndPos, value);
    }

    /// <summary>
    /// Lower end position reached.
    /// </summary>
    [NodeValue(DisplayName = "Lower End Position", Description = "Lower end position reached.")]
    public bool LowerEndPos
    {
        get => lowerEndPos;
        set => SetFieldAndSend(ref lowerEndPos, value);
    }

    /// <summary>
    /// Lower predefined position reached.
    /// </summary>
    [NodeValue(DisplayName = "Lower Predefined Position", Description = "Lower predefined position reached.")]
    public bool LowerPredefPos
    {
        get => lowerPredefPos;
        set => SetFieldAndSend(ref lowerPredefPos, value);
    }

    /// <summary>
    /// Indicates whether the target position is reached or the drive is moving.
    /// </summary>
    [NodeValue(DisplayName = "Drive State", Description = "Indicates whether the target position is reached or the drive is moving.")]
    public bool DriveState
    {
        get => driveState;
        set => SetFieldAndSend(ref driveState, value);
    }

    /// <summary>
    /// Restriction of target height position. Position can not be reached.
    /// </summary>
    [NodeValue(DisplayName = "Target Height Position Restrict", Description = "Restriction of target height position. Position can not be reached.")]
    public bool TargetHPosRestrict
    {
        get => targetHPosRestrict;
        set => SetFieldAndSend(ref targetHPosRestrict, value);
    }

    /// <summary>
    /// Restriction of target slats position. Position can not be reached.
    /// </summary>
    [NodeValue(DisplayName = "Target Slats Position Restrict", Description = "Restriction of target slats position. Position can not be reached.")]
    public bool TargetSPosRestrict
    {
        get => targetSPosRestrict;
        set => SetFieldAndSend(ref targetSPosRestrict, value);
    }

    /// <summary>
    /// At least one of the inputs Wind-/Rain-/Frost-Alarm is ‘in alarm’.
    /// </summary>
    [NodeValue(DisplayName = "Weather Alarm", Description = "At least one of the inputs Wind-/Rain-/Frost-Alarm is ‘in alarm’.")]
    public bool WeatherAlarm
    {
        get => weatherAlarm;
        set => SetFieldAndSend(ref weatherAlarm, value);
    }

    /// <summary>
    /// Up/down position is forced by MoveUpDownForced input.
    /// </summary>
    [NodeValue(DisplayName = "Forced", Description = "Up/down position is forced by MoveUpDownForced input.")]
    public bool Forced
    {
        get => forced;
        set => SetFieldAndSend(ref forced, value);
    }

    /// <summary>
    /// Movement is locked, e.g. by DeviceLocked input.
    /// </summary>
    [NodeValue(DisplayName = "Locked", Description = "Movement is locked, e.g. by DeviceLocked input.")]
    public bool Locked
    {
        get => locked;
        set => SetFieldAndSend(ref locked, value);
    }

    /// <summary>
    /// Actuator setvalue is locally overridden.
    /// </summary>
    [NodeValue(DisplayName = "Local Override", Description = "Actuator setvalue is locally overridden.")]
    public bool LocalOverride
    {
        get => localOverride;
        set => SetFieldAndSend(ref localOverride, value);
    }

    /// <summary>
    /// General failure of the actuator or the drive.
    /// </summary>
    [NodeValue(DisplayName = "Failure", Description = "General failure of the actuator or the drive.")]
    public bool Failure
    {
        get => failure;
        set => SetFieldAndSend(ref failure, value);
    }

    /// <summary>
    /// Validity of field HeightPosition.
    /// </summary>
    [NodeValue(DisplayName = "Validity Height Position", Description = "Validity of field HeightPosition.")]
    public bool ValidHeightPos
    {
        get => validHeightPos;
        set => SetFieldAndSend(ref validHeightPos, value);
    }

    /// <summary>
    /// Validity of field SlatsPosition.
    /// </summary>
    [NodeValue(DisplayName = "Validity Slats Position", Description = "Validity of field SlatsPosition.")]
    public bool ValidSlatsPos
    {
        get => validSlatsPos;
        set => SetFieldAndSend(ref validSlatsPos, value);
    }

    /// <summary>
    /// Retrieves the data being stored by the object from the byte format used to send/receive data from the EIB bus.
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public override object GetReceivedValue(byte[] data)
    {
        // Passes the raw frame through; DataChanged decodes it into the fields.
        return data;
    }

    /// <summary>
    /// Called whenever the data being stored by the object is changed from the outside.
    /// </summary>
    /// <param name="newValue"></param>
    public override void DataChanged(object newValue)
    {
        // Frames that are not byte arrays, or are shorter than four bytes, are ignored, so the
        // status only changes on a complete frame.
        if (newValue is not byte[] bytes || bytes.Length < 4) return;

        // Scales a bus byte to percent, for example 204 becomes round(80), which is 80.
        this.heightPosition = (byte)Math.Clamp((int)Math.Round((bytes[0] * 100.0) / 255.0), 0, 100);
        this.slatsPosition = (byte)Math.Clamp((int)Math.Round((bytes[1] * 100.0) / 255.0), 0, 100);

        // Byte 3 holds eight flags: bit 0 is the upper end position and bit 7 is Forced.
        this.upperEndPos = (bytes[3] & 0x01) > 0;
        this.lowerEndPos = (bytes[3] & 0x02) > 0;
        this.lowerPredefPos = (bytes[3] & 0x04) > 0;
        this.driveState = (bytes[3] & 0x08) > 0;
        this.targetHPosRestrict = (bytes[3] & 0x10) > 0;
        this.targetSPosRestrict = (bytes[3] & 0x20) > 0;
        this.weatherAlarm = (bytes[3] & 0x40) > 0;
        this.forced = (bytes[3] & 0x80) > 0;

        // In byte 2, bits 0 to 2 are Locked, LocalOverride and Failure, and bits 6 and 7 are the
        // validity flags. Bits 3 to 5 are never read or written.
        this.locked = (bytes[2] & 0x01) > 0;
        this.localOverride = (bytes[2] & 0x02) > 0;
        this.failure = (bytes[2] & 0x04) > 0;

        this.validHeightPos = (bytes[2] & 0x40) > 0;
        this.validSlatsPos = (bytes[2] & 0x80) > 0;

        // The fields were set directly, so no frame is sent back; these calls only refresh every
        // property in the view.
        Host.ForcePropertyChange(nameof(this.HeightPosition));
        Host.ForcePropertyChange(nameof(this.SlatsPosition));
        Host.ForcePropertyChange(nameof(this.UpperEndPos));
        Host.ForcePropertyChange(nameof(this.LowerEndPos));
        Host.ForcePropertyChange(nameof(this.LowerPredefPos));
        Host.ForcePropertyChange(nameof(this.DriveState));
        Host.ForcePropertyChange(nameof(this.TargetHPosRestrict));
        Host.ForcePropertyChange(nameof(this.TargetSPosRestrict));
        Host.ForcePropertyChange(nameof(this.WeatherAlarm));
        Host.ForcePropertyChange(nameof(this.Forced));
        Host.ForcePropertyChange(nameof(this.Locked));
        Host.ForcePropertyChange(nameof(this.LocalOverride));
        Host.ForcePropertyChange(nameof(this.Failure));
        Host.ForcePropertyChange(nameof(ValidHeightPos));
        Host.ForcePropertyChange(nameof(ValidSlatsPos));
    }

    public override byte[] GetSendData(object value)
    {
        var result = new byte[4];

        // Clamps before scaling, so a stored 150 is sent as 255 rather than wrapping around; 100
        // percent maps to 255.
        result[0] = (byte)Math.Round((Math.Clamp(heightPosition, (byte)0, (byte)100)) * 255.0 / 100.0);
        result[1] = (byte)Math.Round((Math.Clamp(slatsPosition, (byte)0, (byte)100)) * 255.0 / 100.0);

        // Must stay the exact mirror of the bit layout that DataChanged reads, so that a decoded
        // frame is encoded back to the same bytes.
        if (upperEndPos) result[3] |= 0x01;
        if (lowerEndPos) result[3] |= 0x02;
        if (lowerPredefPos) result[3] |= 0x04;
        if (driveState) result[3] |= 0x08;
        if (targetHPosRestrict) result[3] |= 0x10;
        if (targetSPosRestrict) result[3] |= 0x20;
        if (weatherAlarm) result[3] |= 0x40;
        if (forced) result[3] |= 0x80;

        if (locked) result[2] |= 0x01;
        if (localOverride) result[2] |= 0x02;
        if (failure) result[2] |= 0x04;

        if (validHeightPos) result[2] |= 0x40;
        if (validSlatsPos) result[2] |= 0x80;

        return result;
    }

    /// <summary>
    /// Any single field change resends the whole four-byte status built from all the current
    /// fields.
    /// </summary>
    private void SetFieldAndSend<T>(ref T field, T value)
    {
        if (!PropertiesSetterActionEnabled)
        {
            field = value;
            return;
        }

        field = value;
        OnDataSend(GetSendData(ValueObject), false);
    }

    public override void SetValueType(int typeNumber)
    {
    }

    #endregion Properties
}
