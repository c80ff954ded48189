// Stands for the BACnet library's PTP data link (ASHRAE 135 clause 10, point-to-point over a serial line). Its
// connection protocol is not part of this replacement: starting it fails, and the node's driver logs that and
// tries again.
namespace System.IO.BACnet
{
    public class BacnetPtpProtocolTransport : IBacnetTransport
    {
        private readonly string mPortName;

        public BacnetPtpProtocolTransport(string portName, int baudRate, bool isServer)
        {
            mPortName = portName;
        }

        public event MessageReceivedHandler MessageReceived;

        public int HeaderLength => 0;

        public BacnetMaxAdpu MaxAdpuLength => BacnetMaxAdpu.MAX_APDU480;

        public BacnetAddress GetBroadcastAddress()
        {
            return new BacnetAddress(BacnetAddressTypes.PTP, 0, new byte[0]);
        }

        public void Start()
        {
            throw new NotSupportedException("BACnet PTP on " + mPortName + " is not available in this build.");
        }

        public void Send(byte[] buffer, int length, BacnetAddress address)
        {
            throw new NotSupportedException("BACnet PTP is not available in this build.");
        }

        public void Dispose()
        {
        }
    }
}
