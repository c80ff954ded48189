/*
 * Application-layer service kinds. They are numbered 0 to 15 by their position, so reordering them
 * changes stored values.
 */
namespace RenriLia.EIB.Driver.Common
{
	public enum APCIEnum
	{
		GroupValueRead,
		GroupValueResponse,
		GroupValueWrite,
		IndividualAddrWrite,
		IndividualAddrRequest,
		IndividualAddrResponse,
		AdcRead,
		AdcResponse,
		MemoryRead,
		MemoryResponse,
		MemoryWrite,
		UserMessage,
		MaskVersionRead,
		MaskVersionResponse,
		Restart,
		Escape
	}
}
