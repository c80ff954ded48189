using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;

namespace Devices.Scenarios
{
    /// <summary>
    /// An outside MQTT 3.1.1 client on a plain socket, its packets written byte by byte as the
    /// specification lays them out (not the node's own client): CONNECT, PUBLISH at QoS 0.
    /// </summary>
    public sealed class PlainMqttClient : IDisposable
    {
        private readonly TcpClient mTcp;
        private readonly NetworkStream mStream;

        public PlainMqttClient(int port)
        {
            mTcp = new TcpClient("127.0.0.1", port);
            mStream = mTcp.GetStream();
            mStream.ReadTimeout = 10000;
        }

        /// <summary>CONNECT (clean session, user name and password, keep alive 60 s); the CONNACK's return code.</summary>
        public int Connect(string clientId, string userName, string password)
        {
            var body = new List<byte> { 0, 4, (byte)'M', (byte)'Q', (byte)'T', (byte)'T', 4, 0xC2, 0, 60 };
            AddString(body, clientId);
            AddString(body, userName);
            AddString(body, password);
            Send(0x10, body);
            byte[] ack = Read(out byte header);
            if (header != 0x20 || ack.Length != 2)
            {
                throw new InvalidDataException("No CONNACK.");
            }

            return ack[1];
        }

        public void Publish(string topic, string payload)
        {
            var body = new List<byte>();
            AddString(body, topic);
            body.AddRange(Encoding.UTF8.GetBytes(payload));
            Send(0x30, body);
        }

        /// <summary>True when the broker has closed the connection.</summary>
        public bool Closed()
        {
            try
            {
                return mStream.Read(new byte[1], 0, 1) == 0;
            }
            catch (IOException)
            {
                return true;
            }
        }

        private static void AddString(List<byte> body, string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            body.Add((byte)(bytes.Length >> 8));
            body.Add((byte)bytes.Length);
            body.AddRange(bytes);
        }

        private void Send(byte header, List<byte> body)
        {
            // One length byte: these packets stay under 128 bytes.
            body.InsertRange(0, new[] { header, (byte)body.Count });
            mStream.Write(body.ToArray(), 0, body.Count);
        }

        private byte[] Read(out byte header)
        {
            header = (byte)mStream.ReadByte();
            int length = mStream.ReadByte();
            var body = new byte[Math.Max(length, 0)];
            for (int read = 0, n = 1; read < body.Length; read += n)
            {
                n = mStream.Read(body, read, body.Length - read);
                if (n == 0)
                {
                    throw new EndOfStreamException();
                }
            }

            return body;
        }

        public void Dispose()
        {
            mTcp.Close();
        }
    }
}
