/*
 * Decides where a TP-UART reply ends in the serial buffer and extracts the KNX frame from it. A
 * control reply completes at one byte, or at two with a leading 0x00. A frame needs at least 10
 * bytes and ends in a big-endian CRC16.
 */
using System.Linq;
using BOSCommon.Drivers.Common;
using RenriLia.EIB.Driver.Common;

namespace RenriLia.EIB.Driver.TPUART
{
	public class TPUARTPacketParser : ParserBase
	{
		public override bool IsCommandComplete(byte[] buffer, int length)
		{
			if (length == 1 && TPUARTControlServices.GetControlService(buffer[0]) != TPUARTControlServicesEnum.None) return true;
			if (length == 2 && buffer[0] == 0x00 && TPUARTControlServices.GetControlService(buffer[1]) != TPUARTControlServicesEnum.None) return true;

			if (length < 10) return false;

			var crc = (ushort)(buffer[length - 1] + (buffer[length - 2] << 8));
			// Start positions are tried from the shortest tail backward. A tail counts when the
			// CRC16 over it matches the last two bytes and its final byte is the KNX checksum of
			// the rest. For example, at length 12 with i = 0, bytes 0 to 9 are checked.
			for (var i = length - 3; i >= 0; i--)
			{
				if (CalculateCRC16(buffer.Skip(i).Take(length - i - 2).ToArray()) == crc)
				{
					var subBuffer = buffer.Skip(i).Take(length - i - 2).ToArray();
					if (KNXStandardFrame.CalculateChecksum(subBuffer.Take(subBuffer.Length - 1).ToArray()) == subBuffer[subBuffer.Length - 1]) return true;
				}
			}

			// Past 270 bytes with no match, the buffer is discarded so it stops growing.
			if (length > 270) ResetBuffer();
			return false;
		}

		public static byte[] GetBytes(byte[] parserReturnBytes)
		{
			if (parserReturnBytes.Length < 10) return parserReturnBytes;

			var crc = (ushort)(parserReturnBytes[parserReturnBytes.Length - 1] + (parserReturnBytes[parserReturnBytes.Length - 2] << 8));
			// Runs the same scan without the checksum test. The first CRC match is returned minus
			// its CRC; otherwise the input comes back unchanged.
			for (var i = parserReturnBytes.Length - 3; i >= 0; i--)
			{
				if (CalculateCRC16(parserReturnBytes.Skip(i).Take(parserReturnBytes.Length - i - 2).ToArray()) == crc)
				{
					return parserReturnBytes.Skip(i).Take(parserReturnBytes.Length - i - 2).ToArray();
				}
			}

			return parserReturnBytes;
		}

		/// <summary>
		/// MSB-first CRC with polynomial 0x1021, start value 0x1D0F and no final XOR.
		/// </summary>
		private static ushort CalculateCRC16(byte[] data)
		{
			var initialValue = (ushort)0x1D0F;
			for (var i = 0; i < data.Length; i++)
			{
				initialValue ^= (ushort)(data[i] << 8);
				for (var bitcount = 0; bitcount < 8; bitcount++)
				{
					if ((initialValue & 32768) > 0)
					{
						initialValue = (ushort)((initialValue << 1) ^ 0x1021);
					}
					else
					{
						initialValue = (ushort)(initialValue << 1);
					}
				}
			}

			return initialValue;
		}
	}
}
