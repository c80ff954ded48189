// Part of the Makaretu.Dns stand-in: reads and writes the DNS messages (RFC 1035) that mDNS
// (RFC 6762) carries; only the record types DNS-SD announcements use.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

namespace Makaretu.Dns
{
    /// <summary>
    /// A DNS message: header, questions and resource records (answers and additional records).
    /// </summary>
    internal class DnsMessage
    {
        public const ushort TypeA = 1;
        public const ushort TypePtr = 12;
        public const ushort TypeTxt = 16;
        public const ushort TypeSrv = 33;
        public const ushort TypeAny = 255;
        public const ushort ClassIn = 1;
        /// <summary>The top bit of a record's class: cache flush (answers) or unicast wanted (questions).</summary>
        public const ushort ClassTopBit = 0x8000;

        public ushort Id;
        public bool IsResponse;
        public List<Question> Questions = new List<Question>();
        public List<Record> Answers = new List<Record>();
        public List<Record> Additional = new List<Record>();

        public class Question
        {
            public string Name;
            public ushort Type;
            public ushort Class;
        }

        /// <summary>
        /// Record data stays as raw bytes here, unlike Makaretu.Dns, which reads each known record
        /// type into its own class, such as PTRRecord or SRVRecord.
        /// </summary>
        public class Record
        {
            public string Name;
            public ushort Type;
            public ushort Class = ClassIn;
            public uint Ttl;
            /// <summary>The record's data already encoded (names written without compression).</summary>
            public byte[] Data;
            /// <summary>Where the data starts in the message read (its names may point back into it).</summary>
            public int DataOffset;
        }

        /// <summary>Reads a message; throws InvalidDataException when it is malformed.</summary>
        public static DnsMessage Read(byte[] buffer, int length)
        {
            var message = new DnsMessage();
            var offset = 0;
            message.Id = ReadUInt16(buffer, length, ref offset);
            var flags = ReadUInt16(buffer, length, ref offset);
            // Only the response bit of the header flags is kept, and Write sets the authoritative
            // answer bit on every response. Makaretu.Dns instead keeps the opcode, the other flags
            // and the response code as properties of its Message.
            message.IsResponse = (flags & 0x8000) != 0;
            var questions = ReadUInt16(buffer, length, ref offset);
            var answers = ReadUInt16(buffer, length, ref offset);
            var authority = ReadUInt16(buffer, length, ref offset);
            var additional = ReadUInt16(buffer, length, ref offset);
            for (var i = 0; i < questions; i++)
            {
                message.Questions.Add(new Question
                {
                    Name = ReadName(buffer, length, ref offset),
                    Type = ReadUInt16(buffer, length, ref offset),
                    Class = ReadUInt16(buffer, length, ref offset)
                });
            }
            // Authority records are read into Additional, and Write always gives the authority
            // count as zero. Makaretu.Dns instead keeps them apart in AuthorityRecords.
            for (var i = 0; i < answers + authority + additional; i++)
            {
                var record = new Record
                {
                    Name = ReadName(buffer, length, ref offset),
                    Type = ReadUInt16(buffer, length, ref offset),
                    Class = ReadUInt16(buffer, length, ref offset),
                    Ttl = (uint)(ReadUInt16(buffer, length, ref offset) << 16 | ReadUInt16(buffer, length, ref offset))
                };
                var dataLength = ReadUInt16(buffer, length, ref offset);
                if (offset + dataLength > length)
                {
                    throw new InvalidDataException("Record data runs past the end of the message.");
                }
                record.Data = new byte[dataLength];
                record.DataOffset = offset;
                Buffer.BlockCopy(buffer, offset, record.Data, 0, dataLength);
                offset += dataLength;
                (i < answers ? message.Answers : message.Additional).Add(record);
            }
            return message;
        }

        /// <summary>Writes the message (authoritative answer flag set on responses).</summary>
        public byte[] Write()
        {
            var stream = new MemoryStream();
            WriteUInt16(stream, Id);
            WriteUInt16(stream, (ushort)(IsResponse ? 0x8400 : 0));
            WriteUInt16(stream, (ushort)Questions.Count);
            WriteUInt16(stream, (ushort)Answers.Count);
            WriteUInt16(stream, 0);
            WriteUInt16(stream, (ushort)Additional.Count);
            foreach (var question in Questions)
            {
                WriteName(stream, question.Name);
                WriteUInt16(stream, question.Type);
                WriteUInt16(stream, question.Class);
            }
            foreach (var record in Answers)
            {
                WriteRecord(stream, record);
            }
            foreach (var record in Additional)
            {
                WriteRecord(stream, record);
            }
            return stream.ToArray();
        }

        /// <summary>PTR data: the name pointed at.</summary>
        public static byte[] PtrData(string name)
        {
            var stream = new MemoryStream();
            WriteName(stream, name);
            return stream.ToArray();
        }

        /// <summary>SRV data: priority 0, weight 0, port, target.</summary>
        public static byte[] SrvData(ushort port, string target)
        {
            var stream = new MemoryStream();
            WriteUInt16(stream, 0);
            WriteUInt16(stream, 0);
            WriteUInt16(stream, port);
            WriteName(stream, target);
            return stream.ToArray();
        }

        /// <summary>TXT data: each string prefixed by its length (at most 255 bytes).</summary>
        public static byte[] TxtData(IEnumerable<string> strings)
        {
            var stream = new MemoryStream();
            foreach (var text in strings)
            {
                var bytes = Encoding.UTF8.GetBytes(text);
                if (bytes.Length > 255)
                {
                    throw new ArgumentException("A TXT string is longer than 255 bytes.");
                }
                stream.WriteByte((byte)bytes.Length);
                stream.Write(bytes, 0, bytes.Length);
            }
            if (stream.Length == 0)
            {
                stream.WriteByte(0);
            }
            return stream.ToArray();
        }

        /// <summary>A data: the IPv4 address.</summary>
        public static byte[] AData(IPAddress address)
        {
            return address.GetAddressBytes();
        }

        /// <summary>Reads a (possibly compressed) name at offset inside data of a message.</summary>
        public static string ReadName(byte[] buffer, int length, ref int offset)
        {
            var labels = new List<string>();
            var position = offset;
            var jumped = false;
            for (var jumps = 0; ; jumps++)
            {
                if (position >= length || jumps > 64)
                {
                    throw new InvalidDataException("Bad name.");
                }
                var labelLength = buffer[position];
                if ((labelLength & 0xC0) == 0xC0)
                {
                    if (position + 1 >= length)
                    {
                        throw new InvalidDataException("Bad name pointer.");
                    }
                    if (!jumped)
                    {
                        offset = position + 2;
                    }
                    jumped = true;
                    position = (labelLength & 0x3F) << 8 | buffer[position + 1];
                    continue;
                }
                position++;
                if (labelLength == 0)
                {
                    break;
                }
                if (position + labelLength > length)
                {
                    throw new InvalidDataException("Label runs past the end of the message.");
                }
                labels.Add(Encoding.UTF8.GetString(buffer, position, labelLength));
                position += labelLength;
            }
            if (!jumped)
            {
                offset = position;
            }
            return string.Join(".", labels);
        }

        private static void WriteRecord(Stream stream, Record record)
        {
            WriteName(stream, record.Name);
            WriteUInt16(stream, record.Type);
            WriteUInt16(stream, record.Class);
            WriteUInt16(stream, (ushort)(record.Ttl >> 16));
            WriteUInt16(stream, (ushort)record.Ttl);
            WriteUInt16(stream, (ushort)record.Data.Length);
            stream.Write(record.Data, 0, record.Data.Length);
        }

        /// <summary>
        /// Writes a name label by label; the first label of an instance name may hold dots only if
        /// escaped, which DNS-SD names here never need.
        /// </summary>
        private static void WriteName(Stream stream, string name)
        {
            foreach (var label in name.TrimEnd('.').Split('.'))
            {
                var bytes = Encoding.UTF8.GetBytes(label);
                if (bytes.Length == 0 || bytes.Length > 63)
                {
                    throw new ArgumentException("Bad DNS label in " + name);
                }
                stream.WriteByte((byte)bytes.Length);
                stream.Write(bytes, 0, bytes.Length);
            }
            stream.WriteByte(0);
        }

        private static ushort ReadUInt16(byte[] buffer, int length, ref int offset)
        {
            if (offset + 2 > length)
            {
                throw new InvalidDataException("Message too short.");
            }
            var value = (ushort)(buffer[offset] << 8 | buffer[offset + 1]);
            offset += 2;
            return value;
        }

        private static void WriteUInt16(Stream stream, ushort value)
        {
            stream.WriteByte((byte)(value >> 8));
            stream.WriteByte((byte)value);
        }
    }
}
