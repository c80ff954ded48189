/*
 * Property attribute that checks and tidies KNX group address text. Validate accepts a three-level
 * 'main/middle/sub' address, a plain 16-bit number or an empty string, while GetCorrectedValue
 * turns space and dot separators into slashes, so '1.2.3' becomes '1/2/3'.
 */
#region INCLUDES
using System;
using System.Text.RegularExpressions;
using BOSCommon.Node.Common;
using BOSCommon.Validators;
#endregion

namespace RenriLia.EIB.Common
{
	[AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
	public class EIBAddressValidator : Attribute, IValidationAttribute, IAutoCorrectAttribute
	{
		public string Message
		{
			get;
			set;
		} = "Please enter the correct KNX address in format '0/0/0'-'31/7/255', or as a number between 0 and 65535.";

		/// <summary>
		/// Validate address
		/// </summary>
		/// <param name="value">Address value</param>
		/// <returns>boolean</returns>
		public bool Validate(NodeHost host, object value)
		{
			try
			{
				String address = (String)value;
				// The main group is 0–31, and two-digit forms such as '07' also match; the middle
				// group is 0–7 and the sub group 0–255, so '32/0/0' and '1/8/0' fail.
				Regex patternMatch = new Regex("^(3[0-1]|[0-2][0-9]|[0-9])/[0-7]/([0-9]|[1-9][0-9]|1[0-9][0-9]|2[0-4][0-9]|25[0-5])$");

				// A number such as '4660' passes on its own, while '65536' or '-1' fail the ushort
				// parse.
				if (patternMatch.IsMatch(address) || address == string.Empty || ushort.TryParse(address,out UInt16 groupAddress))
				{
					return true;
				}
			}
			catch (Exception)
			{
				// A non-string value fails the cast and a null makes IsMatch throw, so both are
				// reported as invalid.
				return false;
			}
			return false;
		}

		public object GetCorrectedValue(object value)
		{
			string address = (string)value;
			if (address.Contains(" "))
			{
				address = address.Replace(" ", "/");
			}
			if (address.Contains("."))
			{
				address = address.Replace(".", "/");
			}
			return address;
		}
	}
}
