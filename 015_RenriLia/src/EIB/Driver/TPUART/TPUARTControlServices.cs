/*
 * Classifies a single byte received from the TP-UART as a control service, or returns None when no
 * rule matches.
 */
namespace RenriLia.EIB.Driver.TPUART
{
    public static class TPUARTControlServices
    {
        /// <summary>
        /// Optional control commands send by TP-UART device
        /// </summary>
        /// <returns></returns>
        public static TPUARTControlServicesEnum GetControlService(byte dataByte)
        {
            if (dataByte == 0x03)
            {
                return TPUARTControlServicesEnum.ResetIndication;
            }
            // Any byte whose low three bits are all set counts as a state indication, for example
            // 0x0F or 0x87. The exact values 0x03, 0x0B and 0x8B all end in binary 011, so this
            // mask never captures them, whatever the order of the checks.
            if ((dataByte & 0x07) == 0x07)
            {
                return TPUARTControlServicesEnum.StateIndication;
            }
            if (dataByte == 0x0B)
            {
                return TPUARTControlServicesEnum.DataConfirmFail;
            }
            if (dataByte == 0x8B)
            {
                return TPUARTControlServicesEnum.DataConfirmSuccess;
            }
            return TPUARTControlServicesEnum.None;
        }
    }
}
