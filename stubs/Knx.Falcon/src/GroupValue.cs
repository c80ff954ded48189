// Stands in for Knx.Falcon's GroupValue (only the members 021 calls).
using System;

namespace Knx.Falcon
{
    /// <summary>
    /// The value of a group telegram: up to 6 bits travel in the APCI byte (short data), anything
    /// longer as whole bytes after it.
    /// </summary>
    public class GroupValue
    {
        /// <summary>Whole bytes: sent after the APCI byte.</summary>
        public GroupValue(byte[] value)
        {
            Value = value ?? throw new ArgumentNullException(nameof(value));
            SizeInBit = value.Length * 8;
        }

        /// <summary>One bit (DPT 1.x).</summary>
        public GroupValue(bool value) : this(value ? (byte)1 : (byte)0, 1)
        {
        }

        /// <summary>A value of up to 6 bits (e.g. 2 for DPT 2.x, 4 for DPT 3.x), sent as short data.</summary>
        public GroupValue(byte value, int sizeInBit)
        {
            if (sizeInBit < 1 || sizeInBit > 6)
            {
                throw new ArgumentOutOfRangeException(nameof(sizeInBit), "A short group value has 1 to 6 bits.");
            }
            Value = new[] { (byte)(value & ((1 << sizeInBit) - 1)) };
            SizeInBit = sizeInBit;
        }

        public byte[] Value { get; }

        public int SizeInBit { get; }

        public bool IsShort => SizeInBit <= 6;

        public override string ToString() => BitConverter.ToString(Value);
    }
}
