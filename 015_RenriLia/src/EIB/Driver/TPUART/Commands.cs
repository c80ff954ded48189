namespace RenriLia.EIB.Driver.TPUART
{
    /// <summary>
    /// Each property returns a fresh one-byte array on every read, so a caller may change the array
    /// it gets without affecting later sends.
    /// </summary>
    public class Commands
    {
        // TPUART control bytes  
        private const byte TPUART_U_RESET_REQUEST = 0x01;  // + Reset to value of parameter U_RESET time  
        private const byte TPUART_U_STATE_REQUEST = 0x02;          // returns state indication for Transmission, Reception and Protocol Errors and Slave Collision  
        private const byte TPUART_U_ACTIVATEBUSMON = 0x05;     // set TPUART in Busmonitor mode  
        private const byte TPUART_U_ACKINFORMATION = 0x10;  // acknowledge: information received or sent  
        private const byte TPUART_U_PRODUCTID_REQUEST = 0x20;  // deprecated  
        private const byte TPUART_U_ACTIVATEBUSYMODE = 0x21;  // deprecated  
        private const byte TPUART_U_RESETBUSYMODE = 0x22;  // deprecated  
        private const byte TPUART_U_MXRSTCNT = 0x24;  // deprecated  
        private const byte TPUART_U_ACTIVATECRC = 0x25;  // deprecated  
        private const byte TPUART_U_SETADDRESS = 0x28;  // set Address related to parameter U_SETADDRESS_MODE  
        /// <summary>
        /// Start and continue share the same header value here, so DataStart and DataContinue
        /// produce identical bytes.
        /// </summary>
        private const byte TPUART_U_L_DATASTART = 0x80;  // telegram first byte header send by application to TPUART  
        private const byte TPUART_U_L_DATACONTINUE = 0x80;  // telegram continuation header send by application to TPUART  
        private const byte TPUART_U_L_DATAEND = 0x40;  // telegram termination byte  
        private const byte TPUART_U_POLLINGSTATE = 0xE0;  // polling state byte,  
        /// <summary>
        /// Only these commands are exposed; the other control bytes above are never sent from this
        /// class.
        /// </summary>
        public static byte[] ResetRequest => new byte[] { TPUART_U_RESET_REQUEST };
        public static byte[] StateRequest => new byte[] { TPUART_U_STATE_REQUEST };
        public static byte[] SetAddress => new byte[] { TPUART_U_SETADDRESS };
        public static byte[] ActivateCRC => new byte[] { TPUART_U_ACTIVATECRC };
        public static byte[] ActivateBusMon => new byte[] { TPUART_U_ACTIVATEBUSMON };
        public static byte[] DataStart => new byte[] { TPUART_U_L_DATASTART };
        public static byte[] DataContinue => new byte[] { TPUART_U_L_DATACONTINUE };
        public static byte[] DataEnd => new byte[] { TPUART_U_L_DATAEND };

    }
}
