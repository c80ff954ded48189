/*
 * Message kinds, numbered 0 to 9 by position; Undefined is last.
 */
namespace RenriLia.EIB.Driver.Common
{
	public enum KNXMessageType
	{
		Read,
		Write,
		Answer,
		Response,
		Raw,
		Pei,
		WriteValue,
		ReadValue,
		GROUP_DATA,
		Undefined
	}
}
