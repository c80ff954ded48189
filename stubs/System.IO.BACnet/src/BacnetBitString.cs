// Stands for the BACnet library's bit string: bit n is bit (n % 8) of value[n / 8], counted from the low bit
// (the wire sends each byte's bits the other way round, bit 0 first).
using System.Linq;

namespace System.IO.BACnet
{
    [Serializable]
    public class BacnetBitString
    {
        public byte bits_used;
        public byte[] value = new byte[0];

        /// <summary>Sets bit n, first lengthening the string to n + 1 bits when it is shorter.</summary>
        public void SetBit(byte bitNumber, bool bitValue)
        {
            if (bitNumber >= bits_used)
            {
                bits_used = (byte)(bitNumber + 1);
                Array.Resize(ref value, (bits_used + 7) / 8);
            }

            byte mask = (byte)(1 << (bitNumber % 8));
            value[bitNumber / 8] = (byte)(bitValue ? value[bitNumber / 8] | mask : value[bitNumber / 8] & ~mask);
        }

        public bool GetBit(byte bitNumber)
        {
            return bitNumber < bits_used && (value[bitNumber / 8] & (1 << (bitNumber % 8))) != 0;
        }

        /// <summary>The bits as '0' and '1', bit 0 first.</summary>
        public override string ToString()
        {
            return new string(Enumerable.Range(0, bits_used).Select(i => GetBit((byte)i) ? '1' : '0').ToArray());
        }

        public static BacnetBitString Parse(string text)
        {
            var bits = new BacnetBitString();
            for (int i = 0; i < text.Length; i++)
            {
                bits.SetBit((byte)i, text[i] == '1');
            }

            return bits;
        }
    }
}
