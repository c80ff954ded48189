/*
 * Models a tunnelling feature frame: frame header, connection header, feature identifier, a status
 * byte and a variable-length feature value. One constructor builds it with status 0 for sending,
 * the other slices received bytes, and GetBytes sets the total length before writing the fields in
 * order.
 */
using System.Collections.Generic;
using System.Linq;

using RenriLia.EIB.Driver.Tunneling.Enums;
using RenriLia.EIB.Driver.Tunneling.Placeholders;
using RenriLia.EIB.Driver.Tunneling.Structures.Common;

namespace RenriLia.EIB.Driver.Tunneling.Structures
{
  public class TunnelFeature
  {
    public FrameHeader Header { get; set; }
    public ConnectionHeader ConnectionHeader { get; set; }
    public TunnelingFeatureIdentifiers TunnelingFeatureIdentifier { get; set; }
    public byte Status { get; set; }
    public byte[] FeatureValue { get; set; }

    public TunnelFeature(Services service, byte channelId, byte sequence, TunnelingFeatureIdentifiers tunnelingFeatureId, byte[] featureValue)
    {
      Header = new FrameHeader
      {
        ServiceTypeIdentifier = service
      };

      ConnectionHeader = new ConnectionHeader(channelId, sequence, ErrorCodes.E_NO_ERROR);
      TunnelingFeatureIdentifier = tunnelingFeatureId;
      Status = 0;
      FeatureValue = featureValue;
    }

    public TunnelFeature(byte[] bytes)
    {
      Header = new FrameHeader(bytes);
      ConnectionHeader = new ConnectionHeader(bytes.Skip(Header.HeaderLength).ToArray());
      // Offsets use the received connection header length byte rather than a fixed 4, so the
      // identifier sits right after however long that header says it is.
      TunnelingFeatureIdentifier = (TunnelingFeatureIdentifiers)bytes[Header.HeaderLength + ConnectionHeader.StructureLength];
      Status = bytes[Header.HeaderLength + ConnectionHeader.StructureLength + 1];
      FeatureValue = bytes.Skip(Header.HeaderLength + ConnectionHeader.StructureLength + 2).ToArray();
    }

    public byte[] GetBytes()
    {
      // FeatureValue must not be null here; for example, a 6-byte header and a 1-byte value give 6
      // + 4 + 2 + 1 = 13.
      var totalLength = Header.GetBytes().Length + ConnectionHeader.GetBytes().Length + 2 + FeatureValue.Length;

      Header.TotalLength = (ushort)totalLength;

      var data = new List<byte>();

      data.AddRange(Header.GetBytes());
      data.AddRange(ConnectionHeader.GetBytes());
      data.Add((byte)TunnelingFeatureIdentifier);
      data.Add(Status);
      data.AddRange(FeatureValue);

      return data.ToArray();
    }
  }
}
