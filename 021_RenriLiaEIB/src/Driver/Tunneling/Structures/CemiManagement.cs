using System.Collections.Generic;
using System.Linq;

namespace RenriLia.EIB.Driver.Tunneling.Structures;

/// <summary>
/// A cEMI management message (device management connection): message code, interface object type,
/// object instance, property id, number of elements (4 bits) with start index (12 bits), then data.
/// </summary>
public class CemiManagement
{
    public byte MessageCode { get; set; }

    public ushort InterfaceObjectType { get; set; }

    public byte ObjectInstance { get; set; }

    public byte PropertyId { get; set; }

    public byte NumberOfElements { get; set; }

    public ushort StartIndex { get; set; }

    public byte[] Data { get; set; } = new byte[0];

    public CemiManagement()
    {
    }

    public CemiManagement(byte[] bytes)
    {
        MessageCode = bytes[0];
        if (bytes.Length >= 7)
        {
            InterfaceObjectType = (ushort)((bytes[1] << 8) | bytes[2]);
            ObjectInstance = bytes[3];
            PropertyId = bytes[4];
            NumberOfElements = (byte)(bytes[5] >> 4);
            StartIndex = (ushort)(((bytes[5] & 0x0F) << 8) | bytes[6]);
            Data = bytes.Skip(7).ToArray();
        }
    }

    public byte[] GetBytes()
    {
        var data = new List<byte>
        {
            MessageCode, (byte)(InterfaceObjectType >> 8), (byte)InterfaceObjectType, ObjectInstance, PropertyId,
            (byte)((NumberOfElements << 4) | ((StartIndex >> 8) & 0x0F)), (byte)StartIndex,
        };
        data.AddRange(Data);
        return data.ToArray();
    }
}
