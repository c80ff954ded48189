// Stands for the BACnet library's data link under the client: it frames an NPDU for its medium and hands on the
// NPDUs it receives with the sender's address.
namespace System.IO.BACnet
{
    public delegate void MessageReceivedHandler(IBacnetTransport sender, byte[] buffer, int offset, int length, BacnetAddress source);

    public interface IBacnetTransport : IDisposable
    {
        event MessageReceivedHandler MessageReceived;

        /// <summary>Octets the transport writes before the NPDU (left free at the start of a frame to send).</summary>
        int HeaderLength { get; }

        BacnetMaxAdpu MaxAdpuLength { get; }

        BacnetAddress GetBroadcastAddress();

        void Start();

        /// <summary>Sends buffer[0..length), the NPDU after HeaderLength free octets, to the address.</summary>
        void Send(byte[] buffer, int length, BacnetAddress address);
    }
}
