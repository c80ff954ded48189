/*
 * Describes one device type entry as a DeviceType code plus a revision number, exposed as
 * read-only node settings. It is filled from JSON through the base class's ParseAttributes, or
 * from serialization data. SetAttribute converts raw values for ids 0 and 1 and ignores any other
 * id.
 */
using System;
using System.Runtime.Serialization;
using BOSCommon.Drivers.Matter;
using BOSCommon.Node.Attributes;
using Newtonsoft.Json.Linq;

namespace RenriLia.Matter.Models.Structs.Descriptor;

[Serializable]
public class DeviceTypeStruct : StructBase
{
    private enum AttributeId
    {
        DeviceType = 0,
        Revision = 1
    }

    private DeviceType _deviceType;
    private ushort _revision;

    public DeviceTypeStruct(JObject jObject)
    {
        ParseAttributes(jObject);
    }

    public DeviceTypeStruct() : base()
    {
    }

    public DeviceTypeStruct(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }

    /// <summary>
    /// An undefined DeviceType value prints as its number here, since enum ToString falls back to
    /// the numeric value.
    /// </summary>
    protected override string Summary => DeviceType.ToString();

    [NodeSetting(DisplayName = "Device Type", ReadOnly = true)]
    public DeviceType DeviceType
    {
        get => _deviceType;
        set
        {
            _deviceType = value;
            OnPropertyChanged(nameof(Summary));
            OnPropertyChanged(nameof(DeviceType));
        }
    }

    [NodeSetting(DisplayName = "Revision", ReadOnly = true)]
    public ushort Revision
    {
        get => _revision;
        set
        {
            _revision = value;
            OnPropertyChanged(nameof(Revision));
        }
    }

    protected override void SetAttribute(uint attributeId, object value)
    {
        var attribute = (AttributeId) attributeId;
        switch (attribute)
        {
            case AttributeId.DeviceType:
                // The raw value is converted to uint before the enum cast, so a null value becomes
                // device type 0.
                DeviceType = (DeviceType) Convert.ToUInt32(value);
                break;
            case AttributeId.Revision:
                // Values above 65535 throw OverflowException from Convert.ToUInt16.
                Revision = Convert.ToUInt16(value);
                break;
        }
    }
}
