/*
 * Converts between typed values and 16-bit Modbus register words, steered by three device
 * settings: LowWordFirst (word order), LowByteFirst (byte order inside a word) and DataFormat
 * (endianness of the whole buffer). Decoding orders the words, splits each into two bytes,
 * reverses the buffer if DataFormat differs from the machine order, and reads it with
 * BitConverter. GetWordFromValue mirrors these steps, so a value encoded and then decoded with the
 * same device settings comes back unchanged.
 */
using RenriLia.Modbus.Driver.Common;

namespace RenriLia.Modbus.Common
{
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.Linq;
  using System.Text;

  public static class ModbusWord
  {
    /// <summary>
    /// Gets variable from  registers
    /// </summary>
    /// <param name="device"></param>
    /// <param name="data"></param>
    /// <param name="format"></param>
    /// <returns></returns>
    public static object GetValueFromWords(Modbus device, int[] data, ModbusDataFormatEnum format)
    {
        if (data == null)
        {
            return null;
        }
        var bytesList = new List<byte>();
        // Without LowWordFirst the words are taken last-first. Example on a little-endian machine,
        // with LittleEndian data and neither flag set: [0x1234, 0x5678] becomes bytes 78 56 34 12,
        // which Unsigned32Bit reads as 0x12345678.
        var d = device.LowWordFirst ? [.. data] : data.Reverse().ToList();

        foreach (var word in d)
        {
            // Only the two low bytes of each int word are kept.
            var bytes = GetBytesFromWord(device, word);
       
        bytesList.AddRange(bytes);
      }
      var reBytes = SetDataEndian(device, bytesList.ToArray());

      switch (format)
      {
        case ModbusDataFormatEnum.IEEE32Bit:
          return BitConverter.ToSingle(reBytes, 0);

        case ModbusDataFormatEnum.Boolean1Bit:
          // ToBoolean looks at the first byte only: any nonzero byte gives true.
          return BitConverter.ToBoolean(reBytes, 0);

        case ModbusDataFormatEnum.Unsigned16Bit:
          return BitConverter.ToUInt16(reBytes, 0);

        case ModbusDataFormatEnum.Signed16Bit:
          return BitConverter.ToInt16(reBytes, 0);

        case ModbusDataFormatEnum.Signed32Bit:
          return BitConverter.ToInt32(reBytes, 0);

        case ModbusDataFormatEnum.Unsigned32Bit:
          return BitConverter.ToUInt32(reBytes, 0);

        case ModbusDataFormatEnum.Unsigned64Bit:
          return BitConverter.ToUInt64(reBytes, 0);

        case ModbusDataFormatEnum.Signed64Bit:
          return BitConverter.ToInt64(reBytes, 0);

        case ModbusDataFormatEnum.IEEE64Bit:
          return BitConverter.ToDouble(reBytes, 0);

        case ModbusDataFormatEnum.ASCII:
          return Encoding.ASCII.GetString(reBytes);

        default:
          return null;
      }
    }

    /// <summary>
    /// Gets bytes from Modbus register. ! In Modbus in contrast with C#, MSB is on left !
    /// </summary>
    /// <param name="device"></param>
    /// <param name="value"></param>
    /// <returns></returns>
    public static byte[] GetBytesFromWord(Modbus device, int value)
    {
      // GetBytes returns four bytes in machine order. Example on a little-endian machine: 0x1234
      // gives 34 12 00 00. LowByteFirst then yields [12, 34]; otherwise the result is [34, 12].
      var bytes = BitConverter.GetBytes(value);
      var nBytes = new byte[2];

      if (device.LowByteFirst)
      {
        nBytes[0] = bytes[1];
        nBytes[1] = bytes[0];
      }
      else
      {
        nBytes[0] = bytes[0];
        nBytes[1] = bytes[1];
      }

      return nBytes;
    }

    /// <summary>
    /// Reverses the buffer only when the device's DataFormat differs from the machine's byte order;
    /// otherwise the same array is returned.
    /// </summary>
    public static byte[] SetDataEndian(Modbus device, byte[] bytes)
    {
      if ((device.DataFormat == Modbus.DataFormatType.BigEndian && BitConverter.IsLittleEndian) ||
          (device.DataFormat == Modbus.DataFormatType.LittleEndian && !BitConverter.IsLittleEndian))
      {
        // Reverses the whole buffer byte by byte; the bits within each byte are kept.
        bytes = bytes.Reverse().ToArray();
      }

      return bytes;
    }

    /// <summary>
    /// Gets words from variable
    /// </summary>
    /// <param name="device"></param>
    /// <param name="value"></param>
    /// <param name="type"></param>
    /// <param name="format"></param>
    /// <returns></returns>
    public static List<ushort> GetWordFromValue(Modbus device, object value, ModbusTableEnum type, ModbusDataFormatEnum format)
    {
      // Each format converts the value with Convert, takes its machine-order bytes, applies
      // SetDataEndian, then emits words from the highest byte offset down. Example, little-endian
      // machine with LittleEndian data and no flags: 0x12345678 gives bytes 78 56 34 12 and words
      // [0x1234, 0x5678]. A format with no case, such as Undefined, returns an empty list.
      var addrs = new List<ushort>();

      switch (format)
      {
        case ModbusDataFormatEnum.Unsigned16Bit:
          {
            var bytes = BitConverter.GetBytes(Convert.ToUInt16(value));
           

            bytes = SetDataEndian(device, bytes);
            addrs.Add(GetWordFromBytes(device, bytes, 0));

            break;
          }

        case ModbusDataFormatEnum.Boolean1Bit:
          {
            // A boolean is sent as a 16-bit 0 or 1.
            var bytes = BitConverter.GetBytes(Convert.ToUInt16(value));
            bytes = SetDataEndian(device, bytes);
            addrs.Add(GetWordFromBytes(device, bytes, 0));


            break;
          }

        case ModbusDataFormatEnum.Signed16Bit:
          {
            var bytes = BitConverter.GetBytes(Convert.ToInt16(value));
           
            bytes = SetDataEndian(device, bytes);
            addrs.Add(GetWordFromBytes(device, bytes, 0));


            break;
          }

        case ModbusDataFormatEnum.Signed32Bit:
          {
            var bytes = BitConverter.GetBytes(Convert.ToInt32(value));

            bytes = SetDataEndian(device, bytes);
            addrs.Add(GetWordFromBytes(device, bytes, 2));
            addrs.Add(GetWordFromBytes(device, bytes, 0));


            break;
          }

        case ModbusDataFormatEnum.Unsigned32Bit:
          {
            var bytes = BitConverter.GetBytes(Convert.ToUInt32(value));
            bytes = SetDataEndian(device, bytes);

            addrs.Add(GetWordFromBytes(device, bytes, 2));
            addrs.Add(GetWordFromBytes(device, bytes, 0));


            break;
          }

        case ModbusDataFormatEnum.IEEE32Bit:
          {
            var bytes = BitConverter.GetBytes(Convert.ToSingle(value));
            bytes = SetDataEndian(device, bytes);
            addrs.Add(GetWordFromBytes(device, bytes, 2));
            addrs.Add(GetWordFromBytes(device, bytes, 0));


            break;
          }

          case ModbusDataFormatEnum.Unsigned64Bit:
          {
              var bytes = BitConverter.GetBytes(Convert.ToUInt64(value));


              bytes = SetDataEndian(device, bytes);
              addrs.Add(GetWordFromBytes(device, bytes, 6));
              addrs.Add(GetWordFromBytes(device, bytes, 4));
              addrs.Add(GetWordFromBytes(device, bytes, 2));
              addrs.Add(GetWordFromBytes(device, bytes, 0));


              break;
          }

          case ModbusDataFormatEnum.Signed64Bit:
          {
              var bytes = BitConverter.GetBytes(Convert.ToInt64(value));


              bytes = SetDataEndian(device, bytes);
              addrs.Add(GetWordFromBytes(device, bytes, 6));
              addrs.Add(GetWordFromBytes(device, bytes, 4));
              addrs.Add(GetWordFromBytes(device, bytes, 2));
              addrs.Add(GetWordFromBytes(device, bytes, 0));


              break;
          }

          case ModbusDataFormatEnum.IEEE64Bit:
          {
              var bytes = BitConverter.GetBytes(Convert.ToDouble(value));


              bytes = SetDataEndian(device, bytes);
              addrs.Add(GetWordFromBytes(device, bytes, 6));
              addrs.Add(GetWordFromBytes(device, bytes, 4));
              addrs.Add(GetWordFromBytes(device, bytes, 2));
              addrs.Add(GetWordFromBytes(device, bytes, 0));


              break;
          }

        case ModbusDataFormatEnum.ASCII:
          {
            // The value must be a char array; any other type throws InvalidCastException here.
            var chars = (char[])value;

            var bytes = Encoding.ASCII.GetBytes(chars);

            // An odd byte count is padded with a zero byte so that every chunk fills a whole word.
            if (bytes.Length % 2 != 0)
            {
              Array.Resize(ref bytes, bytes.Length + 1);
            }

            // As for the numbers: the whole text takes the data order, then words go from the last
            // position to the first, so reading the words back gives the same text.
            bytes = SetDataEndian(device, bytes);
            for (var i = bytes.Length - 2; i >= 0; i -= 2)
            {
              addrs.Add(GetWordFromBytes(device, bytes, i));
            }


            break;
          }
      }

      // Word order is applied last, after every format, matching the reversal in
      // GetValueFromWords.
      if (device.LowWordFirst)
      {
        addrs.Reverse();
      }


      return addrs;
    }

    /// <summary>
    /// Gets word from bytes defined by position
    /// </summary>
    /// <param name="device"></param>
    /// <param name="bytes"></param>
    /// <param name="position"></param>
    /// <returns></returns>
    public static ushort GetWordFromBytes(Modbus device, byte[] bytes, int position)
    {
      var b = new byte[2];

      if (device.LowByteFirst)
      {
        b[0] = bytes[1 + position];
        b[1] = bytes[0 + position];
      }
      else
      {
        b[0] = bytes[0 + position];
        b[1] = bytes[1 + position];
      }

      return BitConverter.ToUInt16(b, 0);
    }

    /// <summary>
    /// Reverses the bit order of the whole BitArray in place, so the caller's array is changed,
    /// then packs the bits into Count / 8 bytes. For example, 16 bits give 2 bytes.
    /// </summary>
    public static byte[] ReverseBits(BitArray array)
    {
      var length = array.Length;
      var mid = length / 2;

      for (var i = 0; i < mid; i++)
      {
        var bit = array[i];
        array[i] = array[length - i - 1];
        array[length - i - 1] = bit;
      }

      var data = new byte[array.Count / 8];

      array.CopyTo(data, 0);

      return data;
    }
  }
}
