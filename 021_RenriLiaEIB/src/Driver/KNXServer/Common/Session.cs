/*
 * Holds the state of one client connection: its channel id, KNX individual address, control and
 * data endpoints, connection type, tunneling layer, TCP client and a sequence counter. The
 * constructor fills each property from its arguments except the counter, and every property stays
 * publicly settable afterwards.
 */
using RenriLia.EIB.Driver.Tunneling.Enums;
using RenriLia.EIB.Driver.KNXServer.TCP;

using System.Net;

namespace RenriLia.EIB.Driver.KNXServer.Common
{
    public class Session
    {
        public byte CommunicationChannelId { get; set; }

        public ushort KNXIndividualAddress { get; set; }

        public IPEndPoint ControlIPEndPoint { get; set; }

        public IPEndPoint DataEndpoint { get; set; }

        public byte SequenceCounter { get; set; }

        public ConnectionTypes ConnectionType { get; set; }

        public TunnelingKNXLayers KNXLayer { get; set; }

        public KNXTCPClient TCPClient { get; set; }

        public Session(byte communicationChannelId, ushort knxIndividualAddress, IPEndPoint controlIPEndPoint, ConnectionTypes connectionType, 
                        TunnelingKNXLayers tunnelingKNXLayer, IPEndPoint dataEndpoint, KNXTCPClient tcpClient)
        {
            this.CommunicationChannelId = communicationChannelId;

            this.KNXIndividualAddress = knxIndividualAddress;

            this.ControlIPEndPoint = controlIPEndPoint;

            // The counter is not a constructor argument, so each new session starts it at 0; as a
            // byte it holds 0 to 255.
            this.SequenceCounter = 0;

            this.ConnectionType = connectionType;

            this.KNXLayer = tunnelingKNXLayer;

            this.DataEndpoint = dataEndpoint;

            this.TCPClient = tcpClient;
        }
    }
}
