// Stands in for SecureRemotePassword's SrpInteger: a non-negative big integer written as hex.
// Only the members 024 calls, plus what the client and server below need.
using System;
using System.Globalization;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Security;

namespace SecureRemotePassword
{
    /// <summary>
    /// A non-negative integer with its big-endian byte form (fixed length where one was given).
    /// </summary>
    public class SrpInteger
    {
        private static readonly SecureRandom sRandom = new SecureRandom();

        internal SrpInteger(BigInteger value, int byteLength = 0)
        {
            Value = value;
            ByteLength = Math.Max(byteLength, (value.BitLength + 7) / 8);
        }

        internal BigInteger Value { get; }

        /// <summary>Length of the byte form.</summary>
        internal int ByteLength { get; }

        /// <summary>A random integer of the given number of bytes (e.g. a 16-byte salt).</summary>
        public static SrpInteger RandomInteger(int bytes)
        {
            var buffer = new byte[bytes];
            sRandom.NextBytes(buffer);
            return new SrpInteger(new BigInteger(1, buffer), bytes);
        }

        /// <summary>Reads big-endian hex; its length (in bytes) is kept.</summary>
        public static SrpInteger FromHex(string hex)
        {
            if (hex == null)
            {
                throw new ArgumentNullException(nameof(hex));
            }
            if (hex.Length % 2 == 1)
            {
                hex = "0" + hex;
            }
            var bytes = new byte[hex.Length / 2];
            for (var i = 0; i < bytes.Length; i++)
            {
                bytes[i] = byte.Parse(hex.Substring(i * 2, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            }
            return FromBytes(bytes);
        }

        internal static SrpInteger FromBytes(byte[] bytes)
        {
            return new SrpInteger(new BigInteger(1, bytes), bytes.Length);
        }

        /// <summary>The same value written with the given byte length.</summary>
        internal SrpInteger Pad(int byteLength)
        {
            return new SrpInteger(Value, byteLength);
        }

        /// <summary>Big-endian bytes, left-padded with zeros to <see cref="ByteLength"/>.</summary>
        internal byte[] ToByteArray()
        {
            var raw = Value.ToByteArrayUnsigned();
            if (raw.Length == ByteLength)
            {
                return raw;
            }
            var result = new byte[ByteLength];
            Buffer.BlockCopy(raw, 0, result, ByteLength - raw.Length, raw.Length);
            return result;
        }

        /// <summary>Lower-case hex of the byte form.</summary>
        public string ToHex()
        {
            return BitConverter.ToString(ToByteArray()).Replace("-", string.Empty).ToLowerInvariant();
        }

        public override string ToString()
        {
            return ToHex();
        }
    }
}
