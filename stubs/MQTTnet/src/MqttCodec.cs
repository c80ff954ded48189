// Replacement for MQTTnet (v4 API): MQTT 3.1.1 packet framing (fixed header, remaining length,
// UTF-8 strings with a 16-bit length) shared by the broker and the client.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace MQTTnet.Internal
{
    public static class PacketType
    {
        public const byte Connect = 1, ConnAck = 2, Publish = 3, PubAck = 4, PubRec = 5, PubRel = 6, PubComp = 7,
            Subscribe = 8, SubAck = 9, Unsubscribe = 10, UnsubAck = 11, PingReq = 12, PingResp = 13, Disconnect = 14;
    }

    /// <summary>One packet: the first header byte (type and flags) and its body.</summary>
    public sealed class MqttPacket
    {
        public byte Header;
        public byte[] Body;
        public int Type => Header >> 4;
        public int Flags => Header & 0x0F;
    }

    public static class MqttCodec
    {
        /// <summary>Encodes a packet: header byte, remaining length (7 bits a byte, high bit = more), body.</summary>
        public static byte[] Encode(byte header, byte[] body)
        {
            var ms = new MemoryStream();
            ms.WriteByte(header);
            int len = body.Length;
            do
            {
                byte b = (byte)(len % 128);
                len /= 128;
                if (len > 0) b |= 0x80;
                ms.WriteByte(b);
            } while (len > 0);
            ms.Write(body, 0, body.Length);
            return ms.ToArray();
        }

        /// <summary>Reads one packet; null when the stream ended.</summary>
        public static async Task<MqttPacket> ReadAsync(Stream stream, CancellationToken token)
        {
            var one = new byte[1];
            if (!await ReadExactAsync(stream, one, 1, token)) return null;
            byte header = one[0];
            int len = 0, mult = 1;
            for (int i = 0; ; i++)
            {
                if (i == 4) throw new InvalidDataException("Malformed remaining length.");
                if (!await ReadExactAsync(stream, one, 1, token)) return null;
                len += (one[0] & 0x7F) * mult;
                mult *= 128;
                if ((one[0] & 0x80) == 0) break;
            }
            var body = new byte[len];
            if (len > 0 && !await ReadExactAsync(stream, body, len, token)) return null;
            return new MqttPacket { Header = header, Body = body };
        }

        private static async Task<bool> ReadExactAsync(Stream stream, byte[] buffer, int count, CancellationToken token)
        {
            int read = 0;
            while (read < count)
            {
                int n = await stream.ReadAsync(buffer, read, count - read, token).ConfigureAwait(false);
                if (n == 0) return false;
                read += n;
            }
            return true;
        }

        public static void WriteString(List<byte> buf, string s) => WriteBinary(buf, Encoding.UTF8.GetBytes(s ?? ""));

        public static void WriteBinary(List<byte> buf, byte[] data)
        {
            WriteUInt16(buf, data.Length);
            buf.AddRange(data);
        }

        public static void WriteUInt16(List<byte> buf, int v)
        {
            buf.Add((byte)(v >> 8));
            buf.Add((byte)v);
        }

        public static int ReadUInt16(byte[] body, ref int pos)
        {
            int v = (body[pos] << 8) | body[pos + 1];
            pos += 2;
            return v;
        }

        public static byte[] ReadBinary(byte[] body, ref int pos)
        {
            int len = ReadUInt16(body, ref pos);
            var data = new byte[len];
            Array.Copy(body, pos, data, 0, len);
            pos += len;
            return data;
        }

        public static string ReadString(byte[] body, ref int pos) => Encoding.UTF8.GetString(ReadBinary(body, ref pos));

        /// <summary>PUBLISH: flags DUP(3) QoS(2-1) RETAIN(0); topic, packet id when QoS > 0, payload.</summary>
        public static byte[] EncodePublish(MqttApplicationMessage m, int qos, int packetId)
        {
            var buf = new List<byte>();
            WriteString(buf, m.Topic);
            if (qos > 0) WriteUInt16(buf, packetId);
            if (m.Payload != null) buf.AddRange(m.Payload);
            byte header = (byte)((PacketType.Publish << 4) | (qos << 1) | (m.Retain ? 1 : 0));
            return Encode(header, buf.ToArray());
        }

        public static MqttApplicationMessage DecodePublish(MqttPacket p, out int packetId)
        {
            int pos = 0;
            var topic = ReadString(p.Body, ref pos);
            int qos = (p.Flags >> 1) & 3;
            packetId = qos > 0 ? ReadUInt16(p.Body, ref pos) : 0;
            var payload = new byte[p.Body.Length - pos];
            Array.Copy(p.Body, pos, payload, 0, payload.Length);
            return new MqttApplicationMessage
            {
                Topic = topic,
                Payload = payload,
                QualityOfServiceLevel = (Protocol.MqttQualityOfServiceLevel)qos,
                Retain = (p.Flags & 1) != 0
            };
        }

        /// <summary>A packet that is only a 16-bit packet id (PUBACK, PUBREC, PUBREL, PUBCOMP, UNSUBACK).</summary>
        public static byte[] EncodeId(byte header, int packetId)
        {
            var buf = new List<byte>();
            WriteUInt16(buf, packetId);
            return Encode(header, buf.ToArray());
        }

        /// <summary>Topic filter match: '+' one level, '#' (last) this level and all below.</summary>
        public static bool TopicMatches(string filter, string topic)
        {
            // Filters that begin with '+' or '#' match topics starting with '$' here like any
            // other topic. MQTT 3.1.1 keeps such topics out of matches for filters that begin with
            // a wildcard.
            var f = filter.Split('/');
            var t = topic.Split('/');
            for (int i = 0; i < f.Length; i++)
            {
                if (f[i] == "#") return true;
                if (i >= t.Length) return false;
                if (f[i] != "+" && f[i] != t[i]) return false;
            }
            return f.Length == t.Length;
        }
    }
}
