// Stands for the BACnet library's tag encoding (ASHRAE 135 clause 20.2): application and context tags with
// their length/value/type field, opening and closing tags, and the primitive values.
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace System.IO.BACnet.Serialize
{
    public static class Asn1
    {
        /// <summary>
        /// A tag: its number in the high nibble (15 and a byte after it for numbers above 14), the class bit (8 for
        /// context), and the length in the low three bits up to 4, else 5 and the length after it (254 and two
        /// bytes, 255 and four bytes for long ones). A boolean application tag carries its value there instead.
        /// </summary>
        public static void EncodeTag(List<byte> b, byte tagNumber, bool contextSpecific, uint lengthValueType)
        {
            b.Add((byte)((tagNumber <= 14 ? tagNumber << 4 : 0xF0) | (contextSpecific ? 8 : 0) | (int)Math.Min(lengthValueType, 5)));
            if (tagNumber > 14)
            {
                b.Add(tagNumber);
            }

            if (lengthValueType > 4)
            {
                if (lengthValueType <= 253)
                {
                    b.Add((byte)lengthValueType);
                }
                else if (lengthValueType <= 0xFFFF)
                {
                    b.Add(254);
                    b.AddRange(BigEndian(lengthValueType, 2));
                }
                else
                {
                    b.Add(255);
                    b.AddRange(BigEndian(lengthValueType, 4));
                }
            }
        }

        public static void EncodeOpeningTag(List<byte> b, byte tagNumber)
        {
            // A tag number above 14 does not get the extended form here, because the shift pushes
            // its high bits out of the byte. The library, like the standard, writes 0xFE and then
            // the number in a second byte.
            b.Add((byte)((tagNumber << 4) | 0x0E));
        }

        public static void EncodeClosingTag(List<byte> b, byte tagNumber)
        {
            // The same holds for closing tags above 14. The library writes 0xFF and then the
            // number, but this stub keeps only the shifted low bits.
            b.Add((byte)((tagNumber << 4) | 0x0F));
        }

        public static void EncodeApplicationValue(List<byte> b, BacnetValue value)
        {
            if (value.Tag == BacnetApplicationTags.BACNET_APPLICATION_TAG_BOOLEAN)
            {
                EncodeTag(b, 1, false, Convert.ToBoolean(value.Value) ? 1u : 0u);
                return;
            }

            if (value.Tag == BacnetApplicationTags.BACNET_APPLICATION_TAG_CONTEXT_SPECIFIC_ENCODED)
            {
                b.AddRange((byte[])value.Value);
                return;
            }

            byte[] content = Content(value.Tag, value.Value);
            EncodeTag(b, (byte)value.Tag, false, (uint)content.Length);
            b.AddRange(content);
        }

        public static void EncodeContextUnsigned(List<byte> b, byte tagNumber, uint value)
        {
            EncodeContext(b, tagNumber, Unsigned(value));
        }

        public static void EncodeContextBoolean(List<byte> b, byte tagNumber, bool value)
        {
            EncodeContext(b, tagNumber, new[] { (byte)(value ? 1 : 0) });
        }

        public static void EncodeContextObjectId(List<byte> b, byte tagNumber, BacnetObjectId id)
        {
            EncodeContext(b, tagNumber, Content(BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID, id));
        }

        private static void EncodeContext(List<byte> b, byte tagNumber, byte[] content)
        {
            EncodeTag(b, tagNumber, true, (uint)content.Length);
            b.AddRange(content);
        }

        /// <summary>The content octets of a primitive value (all but booleans, whose value is in the tag).</summary>
        public static byte[] Content(BacnetApplicationTags tag, object value)
        {
            switch (tag)
            {
                case BacnetApplicationTags.BACNET_APPLICATION_TAG_NULL:
                    return new byte[0];
                case BacnetApplicationTags.BACNET_APPLICATION_TAG_UNSIGNED_INT:
                case BacnetApplicationTags.BACNET_APPLICATION_TAG_ENUMERATED:
                    return Unsigned(Convert.ToUInt32(value));
                case BacnetApplicationTags.BACNET_APPLICATION_TAG_SIGNED_INT:
                    int signed = Convert.ToInt32(value);
                    int length = signed >= -0x80 && signed < 0x80 ? 1 : signed >= -0x8000 && signed < 0x8000 ? 2 : signed >= -0x800000 && signed < 0x800000 ? 3 : 4;
                    return BigEndian((uint)signed, length);
                case BacnetApplicationTags.BACNET_APPLICATION_TAG_REAL:
                    return BitConverter.GetBytes(Convert.ToSingle(value)).Reverse().ToArray();
                case BacnetApplicationTags.BACNET_APPLICATION_TAG_DOUBLE:
                    return BitConverter.GetBytes(Convert.ToDouble(value)).Reverse().ToArray();
                case BacnetApplicationTags.BACNET_APPLICATION_TAG_OCTET_STRING:
                    return (byte[])value;
                case BacnetApplicationTags.BACNET_APPLICATION_TAG_CHARACTER_STRING:
                    // Character set 0: ANSI X3.4 / UTF-8.
                    return new byte[] { 0 }.Concat(Encoding.UTF8.GetBytes(Convert.ToString(value))).ToArray();
                case BacnetApplicationTags.BACNET_APPLICATION_TAG_BIT_STRING:
                    var bits = (BacnetBitString)value;
                    int bytes = (bits.bits_used + 7) / 8;
                    return new[] { (byte)(bytes * 8 - bits.bits_used) }.Concat(bits.value.Take(bytes).Select(Reverse)).ToArray();
                case BacnetApplicationTags.BACNET_APPLICATION_TAG_DATE:
                    var date = (DateTime)value;
                    return new[] { (byte)(date.Year - 1900), (byte)date.Month, (byte)date.Day, (byte)(date.DayOfWeek == DayOfWeek.Sunday ? 7 : (int)date.DayOfWeek) };
                case BacnetApplicationTags.BACNET_APPLICATION_TAG_TIME:
                    var time = (DateTime)value;
                    return new[] { (byte)time.Hour, (byte)time.Minute, (byte)time.Second, (byte)(time.Millisecond / 10) };
                case BacnetApplicationTags.BACNET_APPLICATION_TAG_OBJECT_ID:
                    var id = (BacnetObjectId)value;
                    return BigEndian(((uint)id.type << 22) | (id.instance & 0x3FFFFF), 4);
                default:
                    throw new ArgumentException("Not a primitive application tag: " + tag);
            }
        }

        /// <summary>An unsigned (or enumerated) value in as few octets as hold it.</summary>
        public static byte[] Unsigned(uint value)
        {
            return BigEndian(value, value < 0x100 ? 1 : value < 0x10000 ? 2 : value < 0x1000000 ? 3 : 4);
        }

        internal static byte[] BigEndian(uint value, int length)
        {
            return Enumerable.Range(0, length).Select(i => (byte)(value >> (8 * (length - 1 - i)))).ToArray();
        }

        internal static byte Reverse(byte b)
        {
            int r = 0;
            for (int i = 0; i < 8; i++)
            {
                r |= ((b >> i) & 1) << (7 - i);
            }

            return (byte)r;
        }
    }
}
