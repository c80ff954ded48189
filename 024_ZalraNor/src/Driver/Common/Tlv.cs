/*
 * Converts byte values to and from type-length-value records. A value longer than 255 bytes is
 * split across records that Decode joins back together.
 */
#region

using ZalraNor.Driver.Enums;

#endregion

namespace ZalraNor.Driver.Common;

public static class Tlv
{
    public static List<byte> Encode(TlvType type, List<byte> value)
    {
        var result = new List<byte>();
        var data = value;

        while (data.Count > 0)
        {
            result.Add((byte)type);

            // Example: 300 bytes give one record of 255 bytes and one of 45, 304 bytes in all. An
            // empty value gives no record.
            var length = (byte)(data.Count > 255 ? 255 : data.Count);
            result.Add(length);
            result.AddRange(data.Take(length));
            data = data.Skip(length).ToList();
        }

        return result;
    }


    public static Dictionary<TlvType, List<byte>> Decode(List<byte> data)
    {
        var result = new Dictionary<TlvType, List<byte>>();

        for (var x = 0; x + 1 < data.Count;)
        {
            var type = (TlvType)data[x];
            var length = data[x + 1];
            // A record whose length runs past the end is dropped and ends decoding, as does a
            // single trailing byte.
            if (x + 2 + length > data.Count)
                break;

            var entry = data.GetRange(x + 2, length);
            x += length + 2;

            // Adjacent records of the same type are merged into one entry. A repeated type that is
            // not adjacent makes Add throw on the duplicate key.
            if (result.Count > 0)
                if (result.Last().Key == type)
                {
                    result.Last().Value.AddRange(entry);
                    continue;
                }

            result.Add(type, entry);
        }

        return result;
    }
}
