/*
 * Sends one DNS-format PTR question for "_hap._tcp.local" from an ephemeral loopback port to port
 * 5353 and waits for a single reply. Parse checks that the reply carries the query's ID and the
 * response flag, then skips the echoed questions. It walks every answer, authority and additional
 * record, keeping the PTR target as the instance name, the SRV port and the TXT key/value pairs.
 * ReadName decodes names, following compression pointers, and moves the shared offset past each
 * name in the message.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace HomeKit.Tests
{
    /// <summary>
    /// Asks the mDNS responder on 127.0.0.1:5353 for the HAP services with a one-shot (legacy
    /// unicast) query, as a controller browsing for "_hap._tcp.local" does, and reads the SRV port
    /// and TXT properties of the answer.
    /// </summary>
    public static class MdnsProbe
    {
        public class Service
        {
            public string Instance;
            public int Port;
            public Dictionary<string, string> Txt = new Dictionary<string, string>();
        }

        public static Service Browse(TimeSpan timeout)
        {
            using (var udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            {
                // Receive throws a SocketException when nothing arrives within this many
                // milliseconds.
                udp.Client.ReceiveTimeout = (int)timeout.TotalMilliseconds;
                var query = new MemoryStream();
                // The header holds the ID 0x1234, which Parse checks for, no flags, one question
                // and no records.
                query.Write(new byte[] { 0x12, 0x34, 0, 0, 0, 1, 0, 0, 0, 0, 0, 0 }, 0, 12);
                foreach (var label in "_hap._tcp.local".Split('.'))
                {
                    // Each label is written as a length byte followed by its ASCII text, giving 4
                    // "_hap", 4 "_tcp", 5 "local".
                    query.WriteByte((byte)label.Length);
                    query.Write(Encoding.ASCII.GetBytes(label), 0, label.Length);
                }
                // The zero ends the name, followed by type 12 (PTR) and class 1.
                query.Write(new byte[] { 0, 0, 12, 0, 1 }, 0, 5);
                udp.Send(query.ToArray(), (int)query.Length, new IPEndPoint(IPAddress.Loopback, 5353));

                IPEndPoint from = null;
                var response = udp.Receive(ref from);
                return Parse(response);
            }
        }

        private static Service Parse(byte[] m)
        {
            if (m[0] != 0x12 || m[1] != 0x34 || (m[2] & 0x80) == 0)
            {
                throw new InvalidDataException("Not the answer to our query.");
            }
            var service = new Service();
            var offset = 12;
            // The counts are big-endian 16-bit values in bytes 4 to 11 of the header; the three
            // record counts are summed, so every section is walked alike.
            var questions = m[4] << 8 | m[5];
            var records = (m[6] << 8 | m[7]) + (m[8] << 8 | m[9]) + (m[10] << 8 | m[11]);
            for (var i = 0; i < questions; i++)
            {
                ReadName(m, ref offset);
                // Skips the question's type and class, 2 bytes each.
                offset += 4;
            }
            for (var i = 0; i < records; i++)
            {
                var name = ReadName(m, ref offset);
                var type = m[offset] << 8 | m[offset + 1];
                // RDLENGTH follows the type, the class and the 4-byte TTL, so it sits 8 bytes past
                // the end of the name.
                var length = m[offset + 8] << 8 | m[offset + 9];
                var data = offset + 10;
                // The offset moves past the record data first, so a record of an unhandled type is
                // skipped whole; a later record of a handled type overwrites an earlier one.
                offset = data + length;
                if (type == 12)
                {
                    var target = data;
                    service.Instance = ReadName(m, ref target);
                }
                else if (type == 33)
                {
                    // SRV data starts with priority and weight, 2 bytes each, so the port sits at
                    // bytes 4 and 5.
                    service.Port = m[data + 4] << 8 | m[data + 5];
                }
                else if (type == 16)
                {
                    // TXT data is a run of length-prefixed strings, and each string is split at
                    // its first '='.
                    for (var p = data; p < data + length; p += m[p] + 1)
                    {
                        var text = Encoding.UTF8.GetString(m, p + 1, m[p]);
                        var equals = text.IndexOf('=');
                        service.Txt[text.Substring(0, equals)] = text.Substring(equals + 1);
                    }
                }
            }
            return service;
        }

        private static string ReadName(byte[] m, ref int offset)
        {
            var labels = new List<string>();
            var position = offset;
            var jumped = false;
            while (m[position] != 0)
            {
                // Two high bits set mark a pointer whose low 14 bits are an offset into the
                // message.
                if ((m[position] & 0xC0) == 0xC0)
                {
                    if (!jumped)
                    {
                        // The caller's offset moves just past the first pointer; later jumps leave
                        // it alone.
                        offset = position + 2;
                    }
                    jumped = true;
                    position = (m[position] & 0x3F) << 8 | m[position + 1];
                    continue;
                }
                labels.Add(Encoding.UTF8.GetString(m, position + 1, m[position]));
                position += m[position] + 1;
            }
            if (!jumped)
            {
                // Without any pointer, the offset moves past the terminating zero.
                offset = position + 1;
            }
            return string.Join(".", labels);
        }
    }
}
