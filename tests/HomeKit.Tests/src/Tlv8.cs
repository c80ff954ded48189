/*
 * Encodes and decodes HAP TLV8 for the test controller. Encode writes each (type, value) pair in
 * pieces of at most 255 bytes under the same type. Decode rebuilds a map from type to value,
 * joining runs of the same type back into one value. The constants are the type codes the pairing
 * messages use.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace HomeKit.Tests
{
    /// <summary>
    /// The controller's own TLV8 codec (HAP: type, length, value; values over 255 bytes go in
    /// consecutive items of the same type).
    /// </summary>
    public static class Tlv8
    {
        public const byte Method = 0;
        public const byte Identifier = 1;
        public const byte Salt = 2;
        public const byte PublicKey = 3;
        public const byte Proof = 4;
        public const byte EncryptedData = 5;
        public const byte State = 6;
        public const byte Error = 7;
        public const byte Signature = 10;

        public static byte[] Encode(params (byte Type, byte[] Value)[] items)
        {
            var stream = new MemoryStream();
            foreach (var (type, value) in items)
            {
                var offset = 0;
                do
                {
                    // A 300-byte value becomes items of 255 and 45 bytes, 304 bytes in all; an
                    // empty value still writes one item of length 0.
                    var length = Math.Min(255, value.Length - offset);
                    stream.WriteByte(type);
                    stream.WriteByte((byte)length);
                    stream.Write(value, offset, length);
                    offset += length;
                }
                while (offset < value.Length);
            }
            return stream.ToArray();
        }

        public static Dictionary<byte, byte[]> Decode(byte[] data)
        {
            var result = new Dictionary<byte, byte[]>();
            var offset = 0;
            // -1 matches no byte, so the first item is never joined to an earlier one.
            var last = -1;
            // A final lone byte can't hold a header, so it is ignored.
            while (offset + 2 <= data.Length)
            {
                var type = data[offset];
                var length = data[offset + 1];
                if (offset + 2 + length > data.Length)
                {
                    throw new InvalidDataException("TLV item runs past the end.");
                }
                var value = new byte[length];
                Buffer.BlockCopy(data, offset + 2, value, 0, length);
                offset += 2 + length;
                // Only an item that directly follows one of the same type is appended; a type that
                // comes back after another type replaces its earlier value.
                if (type == last)
                {
                    var joined = new byte[result[type].Length + length];
                    Buffer.BlockCopy(result[type], 0, joined, 0, result[type].Length);
                    Buffer.BlockCopy(value, 0, joined, result[type].Length, length);
                    result[type] = joined;
                }
                else
                {
                    result[type] = value;
                }
                last = type;
            }
            return result;
        }
    }
}
