#region IMPORTS
using System;
using System.Text.RegularExpressions;
using BOSCommon.Node.Common;
using BOSCommon.Validators;
#endregion

namespace RenriLia.EIB.Common
{
	[AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
	public class IndividualAddressValidator : Attribute, IValidationAttribute, IAutoCorrectAttribute
	{
		public string Message
		{
			get;
			set;
		} = "Please enter the correct individual address in format '0.0.0'-'15.15.255'.";

		public bool Validate(NodeHost host, object value)
		{
			try
			{
				String address = (String)value;
				Regex patternMatch = new Regex("^(1[0-5]|[0-9]).(1[0-5]|[0-9]).([0-9]|[1-9][0-9]|1[0-9][0-9]|2[0-4][0-9]|25[0-5])$");
				// Unlike the group-address validators, this one accepts no plain-number form. A
				// null or non-string value ends in the catch as invalid.
				if (patternMatch.IsMatch(address) || address == string.Empty)
				{
					return true;
				}
			}
			catch (Exception)
			{
				return false;
			}
			return false;
		}

		public object GetCorrectedValue(object value)
		{
			string address = (string)value;
			if (address.Contains(" "))
			{
				address = address.Replace(" ", ".");
			}
			if (address.Contains("/"))
			{
				address = address.Replace("/", ".");
			}
			return address;
		}
	}
}
