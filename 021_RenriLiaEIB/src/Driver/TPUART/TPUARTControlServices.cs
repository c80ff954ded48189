/*
 * Classifies one received byte as a control reply. Any byte with its low three bits set is a state
 * indication, and unmatched bytes give None.
 */
namespace RenriLia.EIB.Driver.TPUART
{
	public static class TPUARTControlServices
	{
		public static TPUARTControlServicesEnum GetControlService(byte dataByte)
		{
			if (dataByte == 3) return TPUARTControlServicesEnum.ResetIndication;
			if ((dataByte & 7) == 7) return TPUARTControlServicesEnum.StateIndication;
			if (dataByte == 11) return TPUARTControlServicesEnum.DataConfirmFail;
			if (dataByte == 139) return TPUARTControlServicesEnum.DataConfirmSuccess;
			return TPUARTControlServicesEnum.None;
		}
	}
}
