/*
 * Whether a frame's address is individual (0) or group (1).
 */
namespace RenriLia.EIB.Driver.Common
{
	public enum KNXStandardFrameAddressTypeEnum
	{
		Individual,
		Group
	}
}
