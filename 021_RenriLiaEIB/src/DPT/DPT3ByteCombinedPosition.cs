using System;
using System.Runtime.Serialization;
using BOSCommon.Node.Attributes;

namespace RenriLia.EIB.DPT;

/// <summary>
/// DPT240 800 Combined Position data point.
/// </summary>
[Serializable]
[NodeInfo(DisplayName = "240.800 Combined Position", Icon = "DeviceBinaryValue.svg", Info = "Object for exchanging data with values of type DPT 240.800 (CombinedPosition, U8U8B8).", Parents = "RenriLia.EIB.KNX, RenriLia.EIB; RenriLia.EIB.KNXFolder, RenriLia.EIB;")]
public sealed class DPT3ByteCombinedPosition : Common.EIBDataPoint
{
    #region Fields

    /// <summary>
    /// Positions are kept here as percent from 0 to 100 and scaled to 0 to 255 only in the bus
    /// frame.
    /// </summary>
    private byte heightPosition;
    private byte slatsPosition;
    private bool validHeightPos;
    private bool validSlatsPos;

    #endregion Fields

    #region Constructors

    /// <summary>
    /// Creates a new instance of <see cref="DPT3ByteCombinedPosition"/>.
    /// </summary>
    public DPT3ByteCombinedPosition()
    {
    }

    /// <summary>
    /// Constructor required by the serialization mechanism.
    /// </summary>
    /// <param name="info"></param>
    /// <param name="ctxt"></param>
    public DPT3ByteCombinedPosition(SerializationInfo info, StreamingContext ctxt)
        : base(info, ctxt)
    {
    }

    #endregion Constructors

    #region Methods

    protected override void OnCreate()
    {
        base.OnCreate();

        // Starts with a three-byte frame that matches the length of this type.
        ValueObject = new byte[3];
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
        // Passes the raw frame through; DataChanged decodes it into the separate fields.
        return data;
    }

    /// <summary>
    /// Called whenever the data being stored by the object is changed from the outside.
    /// </summary>
    /// <param name="newValue"></param>
    public override void DataChanged(object newValue)
    {
        // Frames that are not byte arrays, or are shorter than three bytes, are dropped and the
        // fields stay unchanged.
        if (newValue is not byte[] bytes || bytes.Length < 3) return;

        // Scales a bus byte to percent, for example 128 becomes round(50.2), which is 50, and 255
        // becomes 100.
        this.heightPosition = (byte)Math.Clamp((int)Math.Round((bytes[0] * 100.0) / 255.0), 0, 100);
        this.slatsPosition = (byte)Math.Clamp((int)Math.Round((bytes[1] * 100.0) / 255.0), 0, 100);

        // Only bits 0 and 1 of the third byte are read; any other bits are ignored.
        validHeightPos = (bytes[2] & 0x01) > 0;
        validSlatsPos = (bytes[2] & 0x02) > 0;

        // The fields are written directly, which avoids the setters and a resend; these calls
        // refresh the view afterwards.
        Host.ForcePropertyChange(nameof(this.HeightPosition));
        Host.ForcePropertyChange(nameof(this.SlatsPosition));
        Host.ForcePropertyChange(nameof(ValidHeightPos));
        Host.ForcePropertyChange(nameof(ValidSlatsPos));
    }

    public override byte[] GetSendData(object value)
    {
        var result = new byte[3];

        // Uses the stored fields, not the value argument. 50 percent gives round(127.5), which is
        // 128. A value above 100 is not clamped here.
        result[0] = (byte)Math.Round(heightPosition * 255.0 / 100.0);
        result[1] = (byte)Math.Round(slatsPosition * 255.0 / 100.0);

        // bit 0 => HeightPosition, bit 1 => SlatsPosition; other bits = 0.
        if (validHeightPos) result[2] |= 0x01;
        if (validSlatsPos) result[2] |= 0x02;

        return result;
    }

    /// <summary>
    /// Stores the field either way; only when setter actions are on is a frame built from all the
    /// current fields and sent.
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
