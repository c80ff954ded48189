// Stands for the BACnet library's tag decoding (ASHRAE 135 clause 20.2): reads tags and values from a received
// APDU's service data, from Offset up to its end. A malformed or missing tag throws FormatException.
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace System.IO.BACnet.Serialize
{
    public class Decoder
    {
        private readonly byte[] mBuffer;
        private readonly int mEnd;

        public Decoder(byte[] buffer, int offset, int end)
        {
            mBuffer = buffer;
            Offset = offset;
            mEnd = end;
        }

        public int Offset { get; private set; }

        public bool AtEnd => Offset >= mEnd;

        public bool IsOpening(byte tagNumber) => Peek(out byte tag, out bool context, out int nesting, out _) > 0 && context && nesting == 1 && tag == tagNumber;

        public bool IsClosing(byte tagNumber) => Peek(out byte tag, out bool context, out int nesting, out _) > 0 && context && nesting == -1 && tag == tagNumber;

        public bool IsContext(byte tagNumber) => Peek(out byte tag, out bool context, out int nesting, out _) > 0 && context && nesting == 0 && tag == tagNumber;

        public void Opening(byte tagNumber)
        {
            Expect(IsOpening(tagNumber), "opening tag " + tagNumber);
            Offset++;
        }

        public void Closing(byte tagNumber)
        {
            Expect(IsClosing(tagNumber), "closing tag " + tagNumber);
            Offset++;
        }

        public uint ContextUnsigned(byte tagNumber)
        {
            return (uint)Big(ContextContent(tagNumber));
        }

        public uint? OptionalUnsigned(byte tagNumber)
        {
            return IsContext(tagNumber) ? ContextUnsigned(tagNumber) : null;
        }

        public bool ContextBoolean(byte tagNumber)
        {
            return ContextContent(tagNumber).Any(x => x != 0);
        }

        public BacnetObjectId ContextObjectId(byte tagNumber)
        {
            return (BacnetObjectId)Primitive(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, ContextContent(tagNumber), 4);
        }

        public string ContextString(byte tagNumber)
        {
            return (string)Primitive(BacnetApplicationTags.BACNET_APPLICATION_TAG_CHARACTER_STRING, ContextContent(tagNumber), 0);
        }

        /// <summary>
        /// One application-tagged value; a context-tagged one (a primitive or an opening tag up to its closing tag)
        /// is kept whole as its encoded octets.
        /// </summary>
        public BacnetValue ApplicationValue()
        {
            int start = Offset;
            int at = Peek(out byte tag, out bool context, out int nesting, out uint length);
            Expect(at > 0 && nesting >= 0, "a value");
            if (context)
            {
                for (int depth = 0; ; )
                {
                    at = Peek(out tag, out context, out nesting, out length);
                    Expect(at > 0, "closing tag " + tag);
                    Offset = at + (int)length;
                    depth += nesting;
                    if (depth == 0)
                    {
                        return new BacnetValue(BacnetApplicationTags.BACNET_APPLICATION_TAG_CONTEXT_SPECIFIC_ENCODED, mBuffer.Skip(start).Take(Offset - start).ToArray());
                    }
                }
            }

            var appTag = (BacnetApplicationTags)tag;
            Expect(at + length <= mEnd, "the value's octets");
            byte[] content = mBuffer.Skip(at).Take((int)length).ToArray();
            Offset = at + (int)length;
            return new BacnetValue(appTag, Primitive(appTag, content, mBuffer[start] & 7u));
        }

        /// <summary>The application values up to the closing tag, which is read too.</summary>
        public List<BacnetValue> ValuesUntilClosing(byte tagNumber)
        {
            var values = new List<BacnetValue>();
            while (!IsClosing(tagNumber))
            {
                values.Add(ApplicationValue());
            }

            Closing(tagNumber);
            return values;
        }

        /// <summary>An application-tagged unsigned or enumerated value.</summary>
        public uint ApplicationUnsigned()
        {
            return Convert.ToUInt32(ApplicationValue().Value);
        }

        private byte[] ContextContent(byte tagNumber)
        {
            Expect(IsContext(tagNumber), "context tag " + tagNumber);
            int at = Peek(out _, out _, out _, out uint length);
            Expect(at + length <= mEnd, "the value's octets");
            Offset = at + (int)length;
            return mBuffer.Skip(at).Take((int)length).ToArray();
        }

        /// <summary>
        /// Reads the tag at Offset; returns where its content begins, or 0 at the end. Nesting is 1 for an opening
        /// tag, -1 for a closing one; length is the content's (0 for those and for an application boolean).
        /// </summary>
        private int Peek(out byte tag, out bool context, out int nesting, out uint length)
        {
            tag = 0;
            context = false;
            nesting = 0;
            length = 0;
            int at = Offset;
            if (at >= mEnd)
            {
                return 0;
            }

            byte first = mBuffer[at++];
            tag = (byte)(first >> 4);
            context = (first & 8) != 0;
            length = (uint)(first & 7);
            if (tag == 15)
            {
                tag = mBuffer[at++];
            }

            if (context && length >= 6)
            {
                nesting = length == 6 ? 1 : -1;
                length = 0;
            }
            else if (length == 5)
            {
                length = mBuffer[at++];
                int size = length == 254 ? 2 : length == 255 ? 4 : 0;
                if (size > 0)
                {
                    length = (uint)Big(mBuffer.Skip(at).Take(size).ToArray());
                    at += size;
                }
            }
            else if (!context && tag == 1)
            {
                length = 0;
            }

            return at;
        }

        private static object Primitive(BacnetApplicationTags tag, byte[] b, uint lvt)
        {
            switch (tag)
            {
                case BacnetApplicationTags.BACNET_APPLICATION_TAG_NULL:
                    return null;
                case BacnetApplicationTags.BACNET_APPLICATION_TAG_BOOLEAN:
                    return lvt != 0;
                case BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT:
                case BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED:
                    return (uint)Big(b);
                case BacnetApplicationTags.BACNET_APPLICATION_TAG_SIGNED_INT:
                    // Sign-extended from the first octet's high bit.
                    return (int)(Big(b) - (b.Length > 0 && b[0] >= 0x80 ? 1L << (8 * b.Length) : 0));
                case BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL:
                    return BitConverter.ToSingle(b.Reverse().ToArray(), 0);
                case BacnetApplicationTags.BACNET_APPLICATION_TAG_DOUBLE:
                    return BitConverter.ToDouble(b.Reverse().ToArray(), 0);
                case BacnetApplicationTags.BACNET_APPLICATION_TAG_CHARACTER_STRING:
                    // Character sets: 0 UTF-8, 4 UCS-2, 5 ISO 8859-1.
                    Encoding encoding = b[0] == 4 ? Encoding.BigEndianUnicode : b[0] == 5 ? Encoding.GetEncoding(28591) : Encoding.UTF8;
                    return encoding.GetString(b, 1, b.Length - 1);
                case BacnetApplicationTags.BACNET_APPLICATION_TAG_BIT_STRING:
                    return new BacnetBitString { bits_used = (byte)((b.Length - 1) * 8 - b[0]), value = b.Skip(1).Select(Asn1.Reverse).ToArray() };
                case BacnetApplicationTags.BACNET_APPLICATION_TAG_DATE:
                    // 255 is "any": the earliest such date is taken.
                    return new DateTime(b[0] == 255 ? 1 : 1900 + b[0], b[1] is >= 1 and <= 12 ? b[1] : 1, 1).AddDays((b[2] is >= 1 and <= 31 ? b[2] : 1) - 1);
                case BacnetApplicationTags.BACNET_APPLICATION_TAG_TIME:
                    return new DateTime(1, 1, 1, b[0] % 24, b[1] % 60, b[2] % 60, b[3] % 100 * 10);
                case BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID:
                    uint id = (uint)Big(b);
                    return new BacnetObjectId((BacnetObjectTypes)(id >> 22), id & 0x3FFFFF);
                default:
                    return b;
            }
        }

        private static long Big(byte[] b)
        {
            return b.Aggregate(0L, (value, x) => (value << 8) | x);
        }

        /// <summary>
        /// Where this stub throws, the library's decode methods return a negative length, and their
        /// callers check that instead.
        /// </summary>
        private static void Expect(bool ok, string what)
        {
            if (!ok)
            {
                throw new FormatException("BACnet: expected " + what);
            }
        }
    }
}
