/*
 * Lists three connection types, each tagged with a Description text for the attached type
 * converter.
 */
using System.ComponentModel;
using BOSCommon.Data.Converters;

namespace RenriLia.EIB.Common
{
	[TypeConverter(typeof(DescriptionEnumConverter))]
	public enum ConnectionTypesMono
	{
		[Description("KNX IP")]
		IP,
		[Description("Local IP")]
		IPLocal,
		[Description("TPUART")]
		TPUART
	}
}
