/*
 * Control reply kinds, where None marks a byte that is not a reply.
 */
namespace RenriLia.EIB.Driver.TPUART
{
	public enum TPUARTControlServicesEnum
	{
		None,
		ResetIndication,
		StateIndication,
		DataConfirmSuccess,
		DataConfirmFail,
	}
}
