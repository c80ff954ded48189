/*
 * Group-address styles with display labels; TwoLevelAddresses is another name for TwoLevel (1).
 */
using System.ComponentModel;

namespace RenriLia.EIB.Driver.Common
{
	public enum GroupAddressesType
	{
		[Description("Three Level")]
		ThreeLevel = 0,
		[Description("Two Level")]
		TwoLevel = 1,
		TwoLevelAddresses = TwoLevel,
		[Description("Free")]
		Free = 2,
	}
}
