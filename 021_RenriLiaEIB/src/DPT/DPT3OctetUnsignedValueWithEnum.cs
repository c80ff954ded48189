/*
 * Maps a 3-byte KNX telegram to a 16-bit delay, held in ValueObject, and an 8-bit mode, held as a
 * BOSEnum whose member set depends on ValueType. GetReceivedValue passes the raw bytes through,
 * and DataChanged splits them into delay and mode. GetSendData packs both back big-endian from the
 * fields rather than from its argument. CreateEnum picks the enum for the current ValueType.
 * OnInit restores the saved mode number into that enum, and a later ValueType change replaces the
 * mode with a fresh enum set to 0. Both paths refresh the Mode value's description list.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using BOSCommon.Node.Attributes;
using BOSCommon.ValueTypes;

namespace RenriLia.EIB.DPT;

/// <summary>
/// DPT206 000 16Bit Unsigned And 8Bit Enum data point.
/// </summary>
[Serializable]
[NodeInfo(DisplayName = "206.000 16Bit Unsigned And 8Bit Enum", Icon = "DeviceMode.svg", Info = "Object for exchanging data with values of type DPT3OctetUnsignedValueWithEnum.", Parents = "RenriLia.EIB.KNX, RenriLia.EIB; RenriLia.EIB.KNXFolder, RenriLia.EIB;")]
public sealed class DPT3OctetUnsignedValueWithEnum : Common.EIBDataPoint
{
    /// <summary>
    /// Building mode next.
    /// </summary>
    public enum BuildingModeNext
    {
        /// <summary>
        /// Members get implicit values starting at 0, so BuildingInUse is 0 and BuildingProtection
        /// is 2.
        /// </summary>
        BuildingInUse,
        BuildingNotUsed,
        BuildingProtection,
    }

    /// <summary>
    /// DHW mode next.
    /// </summary>
    public enum DHWModeNext
    {
        Undefined,
        LegionellaProtection,
        Normal,
        Reduced,
        OffFrostProtection,
    }

    /// <summary>
    /// HVAC mode next.
    /// </summary>
    public enum HVACModeNext
    {
        Undefined,
        Comfort,
        Standby,
        Economy,
        BuildingProtection,
    }

    /// <summary>
    /// Occ mode next.
    /// </summary>
    public enum OccModeNext
    {
        Occupied,
        Standby,
        NotOccupied,
    }

    #region Fields

    /// <summary>
    /// Stays null until OnInit; the ValueType setter relies on that to skip rebuilding the mode
    /// during creation.
    /// </summary>
    private BOSEnum _mode;

    #endregion Fields

    #region Constructors

    /// <summary>
    /// Creates a new instance of <see cref="DPT3OctetUnsignedValueWithEnum"/>.
    /// </summary>
    public DPT3OctetUnsignedValueWithEnum()
    {
        // Delay is stored as a boxed int, which the Delay getter and GetSendData unbox.
        ValueObject = 0;
    }

    /// <summary>
    /// Constructor required by the serialization mechanism.
    /// </summary>
    /// <param name="info"></param>
    /// <param name="ctxt"></param>
    public DPT3OctetUnsignedValueWithEnum(SerializationInfo info, StreamingContext ctxt)
        : base(info, ctxt)
    {
    }

    #endregion Constructors

    #region Methods

    protected override void OnCreate()
    {
        base.OnCreate();

        ValueObject = 0;
        ValueType = DPT3OctetUnsignedValueWithEnumType.HVACModeNext;
    }

    protected override void OnInit()
    {
        base.OnInit();

        // Only the saved mode number is kept, copied into a new enum built for the current
        // ValueType. A null saved value falls back to mode 0.
        BOSEnum temp = (BOSEnum)Host.GetSavedValue(nameof(Mode), CreateEnum(ValueType));
        BOSEnum newMode = CreateEnum(ValueType);
        newMode.Mode = temp?.Mode ?? 0;

        _mode = newMode;

        // Publishes the enum's members as "Value=Text" pairs joined by semicolons, so the Mode
        // display lists the choices for this sub type.
        NodeValueData nodeValueData = NodeValues.FirstOrDefault(x => x.Name == nameof(Mode));
        if (nodeValueData != null)
        {
            nodeValueData.Descriptions = string.Join(";", newMode.StatusValues.Select(x => $"{x.Value}={x.Text}"));
            nodeValueData.ObjectValueChanged(newMode);
        }
    }

    #endregion Methods

    #region Properties

    /// <summary>
    /// Value type of the data point.
    /// </summary>
    [NodeSetting(DisplayName = "Value Type", Category = "	Value", Description = "Sub type of the data point.")]
    public DPT3OctetUnsignedValueWithEnumType ValueType
    {
        get => _valueType;
        set
        {
            // An equal value returns early, so no change event fires and the current mode is not
            // reset.
            if (_valueType == value) { return; }

            _valueType = value;
            OnPropertyChanged(nameof(ValueType));

            // Before OnInit, _mode is null, so only the type is stored; OnInit builds the enum
            // afterwards.
            if (_mode != null)
            {
                BOSEnum newMode = CreateEnum(value);
                // The mode is reset to 0 because the previous number may not exist in the newly
                // selected enum.
                newMode.Mode = 0;

                _mode = newMode;

                NodeValueData nodeValueData = NodeValues.FirstOrDefault(x => x.Name == nameof(Mode));
                if (nodeValueData != null)
                {
                    nodeValueData.Descriptions = string.Join(";", newMode.StatusValues.Select(x => $"{x.Value}={x.Text}"));
                    nodeValueData.ObjectValueChanged(newMode);
                }
            }
        }
    }

    /// <summary>
    /// Delay time in minutes.
    /// </summary>
    [NodeValue(DisplayName = "Delay", Description = "Delay time in minutes.", Template = "Minute")]
    public int Delay
    {
        get
        {
            return (int)ValueObject;
        }
        set
        {
            // Unlike Mode's effect on the wire, the delay is always stored first, then sent only
            // when setter actions are enabled.
            ValueObject = value;

            if (PropertiesSetterActionEnabled)
            {
                OnDataSend(ValueObject, false);
            }
        }
    }

    /// <summary>
    /// Current object's mode.
    /// </summary>
    [NodeValue(DisplayName = "Mode", Description = "Current object's mode.")]
    public BOSEnum Mode
    {
        get => _mode;
        set
        {
            // OnDataSend receives the delay object, but GetSendData reads _mode and ValueObject
            // itself, so the new mode still reaches the bus.
            _mode = value;

            if (PropertiesSetterActionEnabled)
            {
                OnDataSend(ValueObject, false);
            }
        }
    }

    private DPT3OctetUnsignedValueWithEnumType _valueType;

    /// <summary>
    /// Called whenever the data being stored by the object is changed from the outside.
    /// </summary>
    /// <param name="newValue">New value coming from the bus.</param>
    public override void DataChanged(object newValue)
    {
        if (newValue is not byte[] bytes || bytes.Length < 3)
            return;

        // Bytes 0 and 1 form a big-endian delay and byte 2 is the mode. For example, {0x01, 0x2C,
        // 0x02} gives delay 300 and mode 2.
        int delay = (bytes[0] << 8) | bytes[1];
        int mode = bytes[2];

        ValueObject = delay;
        // The existing enum instance is updated in place, so its member set stays tied to the
        // current ValueType.
        _mode.Mode = mode;

        Host.ForcePropertyChange(nameof(Delay));
        Host.ForcePropertyChange(nameof(Mode));
    }

    /// <summary>
    /// Retrieves the data being stored by the object from the byte format used to send/receive data from the EIB bus.
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public override object GetReceivedValue(byte[] data)
    {
        // Raw bytes are passed on unchanged so that DataChanged can do the decoding.
        return data;
    }

    public override byte[] GetSendData(object value)
    {
        var result = new byte[3];

        // The value argument is ignored; the telegram is built from the stored delay and mode.
        int delay = (int)ValueObject;
        int mode = _mode?.Mode ?? 0;

        // Only the low 16 bits of the delay are sent. For example, 300 becomes 0x01, 0x2C, and
        // 65536 would send 0x00, 0x00.
        result[0] = (byte)((delay >> 8) & 0xFF);
        result[1] = (byte)(delay & 0xFF);
        result[2] = (byte)mode;

        return result;
    }

    public override void SetValueType(int typeNumber)
    {
        // Undefined type numbers are ignored and the current ValueType is kept.
        if (Enum.IsDefined(typeof(DPT3OctetUnsignedValueWithEnumType), typeNumber))
            ValueType = (DPT3OctetUnsignedValueWithEnumType)typeNumber;
    }

    private static BOSEnum CreateEnum(DPT3OctetUnsignedValueWithEnumType valueType)
    {
        // Any sub type without a mapped enum gets an empty BOSEnum.
        return valueType switch
        {
            DPT3OctetUnsignedValueWithEnumType.HVACModeNext => new BOSEnum(typeof(HVACModeNext)),
            DPT3OctetUnsignedValueWithEnumType.DHWModeNext => new BOSEnum(typeof(DHWModeNext)),
            DPT3OctetUnsignedValueWithEnumType.OccModeNext => new BOSEnum(typeof(OccModeNext)),
            DPT3OctetUnsignedValueWithEnumType.BuildingModeNext => new BOSEnum(typeof(BuildingModeNext)),
            _ => new BOSEnum(),
        };
    }

    #endregion Properties
}
