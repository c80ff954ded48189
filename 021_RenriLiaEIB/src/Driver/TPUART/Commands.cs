/*
 * Holds TP-UART service byte values and exposes some as single-byte arrays. Each property builds a
 * new array on every call, so changing one leaves later calls unaffected.
 */
namespace RenriLia.EIB.Driver.TPUART
{
	public class Commands
	{
		private const byte TPUART_U_RESET_REQUEST = 0x01;
		private const byte TPUART_U_STATE_REQUEST = 0x02;
		private const byte TPUART_U_ACTIVATEBUSMON = 0x05;
		private const byte TPUART_U_ACKINFORMATION = 0x10;
		private const byte TPUART_U_PRODUCTID_REQUEST = 0x20;
		private const byte TPUART_U_ACTIVATEBUSYMODE = 0x21;
		private const byte TPUART_U_RESETBUSYMODE = 0x22;
		private const byte TPUART_U_MXRSTCNT = 0x24;
		private const byte TPUART_U_ACTIVATECRC = 0x25;
		private const byte TPUART_U_SETADDRESS = 0x28;
		/// <summary>
		/// Start and continue share 0x80. GetTPUART2Bytes adds the byte index to it, and adds the
		/// last byte's index to the end value 0x40.
		/// </summary>
		private const byte TPUART_U_L_DATASTART = 0x80;
		private const byte TPUART_U_L_DATACONTINUE = 0x80;
		private const byte TPUART_U_L_DATAEND = 0x40;
		private const byte TPUART_U_POLLINGSTATE = 0xE0;

		public static byte[] ResetRequest { get { return new byte[] { TPUART_U_RESET_REQUEST }; } }
		public static byte[] StateRequest { get { return new byte[] { TPUART_U_STATE_REQUEST }; } }
		public static byte[] ActivateCRC { get { return new byte[] { TPUART_U_ACTIVATECRC }; } }
		public static byte[] DataStart { get { return new byte[] { TPUART_U_L_DATASTART }; } }
		public static byte[] DataContinue { get { return new byte[] { TPUART_U_L_DATACONTINUE }; } }
		public static byte[] DataEnd { get { return new byte[] { TPUART_U_L_DATAEND }; } }
	}
}
