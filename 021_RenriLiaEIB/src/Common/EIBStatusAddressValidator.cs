/*
 * Property attribute for a comma-separated list of KNX group addresses. Validate splits the text
 * on commas and requires each item to be a three-level 'main/middle/sub' address or a number from
 * 0 to 65535. GetCorrectedValue normalizes separators before that check.
 */
#region INCLUDES
using System;
using System.Linq;
using System.Text.RegularExpressions;
using BOSCommon.Node.Common;
using BOSCommon.Validators;
#endregion

namespace RenriLia.EIB.Common
{
	[AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
	public class EIBStatusAddressValidator : Attribute, IValidationAttribute, IAutoCorrectAttribute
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
				Regex patternMatch = new Regex("^(3[0-1]|[0-2][0-9]|[0-9])/[0-7]/([0-9]|[1-9][0-9]|1[0-9][0-9]|2[0-4][0-9]|25[0-5])$");
				string address = (string)value;

				// The empty check tests the whole string, not the item. So '' passes, but '1/2/3,'
				// fails, because its trailing empty item matches neither form.
				return address.Split(new char[] { ',' }).All((s) => patternMatch.IsMatch(s) || address == string.Empty || ushort.TryParse(s, out ushort _));
			}
			catch (Exception)
			{
				return false;
			}
		}

		public object GetCorrectedValue(object value)
		{
			string address = (string)value;
			// This has to run before the space replacement; otherwise '1/2/3, 4/5/6' would become
			// '1/2/3,/4/5/6'.
			if (address.Contains(", "))
			{
				address = address.Replace(", ", ",");
			}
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
