/*
 * Holds a regulatory configuration request: the new location type, a country code string and a
 * 64-bit breadcrumb, all copied from the constructor. The country code is stored without any
 * length or format check.
 */
using RenriLia.Matter.Models.Enums.GeneralCommissioning;

namespace RenriLia.Matter.Models.Commands.GeneralCommissioning.Request
{
	public class SetRegulatoryConfigCommand
	{
		public SetRegulatoryConfigCommand(RegulatoryLocationTypeEnum newRegulatoryConfig, string countryCode, ulong breadcrumb)
		{
			NewRegulatoryConfig = newRegulatoryConfig;
			CountryCode = countryCode;
			Breadcrumb = breadcrumb;
		}

		public RegulatoryLocationTypeEnum NewRegulatoryConfig { get; set; }
		public string CountryCode { get; set; }
		public ulong Breadcrumb { get; set; }
	}
}
