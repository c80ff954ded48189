/*
 * Validators for group, individual and status addresses. Each also implements
 * IAutoCorrectAttribute, and ValidatorHelper calls GetCorrectedValue before Validate, so
 * separators typed as spaces or dots (slashes, for individual addresses) are normalized before the
 * pattern is checked. Failed casts and null values are caught and count as invalid.
 */
using BOSCommon.Node.Common;
using System;
using System.Linq;
using System.Text.RegularExpressions;

#pragma warning disable IDE0028 // Simplify collection initialization

namespace BOSConfig.Validators.EIB;

[AttributeUsage(AttributeTargets.Property)]
public class AddressValidator : Attribute, IValidationAttribute, IAutoCorrectAttribute
{
    public string Message { get; set; } = "Please enter the correct KNX address in format '0/0/0'-'31/7/255', or as a number between 0 and 65535.";

    public bool Validate(NodeHost host, object value)
    {
        try
        {
            var address = (string)value;
            // The first part is 0–31 (a leading zero such as 05 is allowed), the second 0–7 and
            // the third 0–255: 31/7/255 passes, while 32/0/0 and 1/8/0 fail.
            var patternMatch = new Regex(@"^(3[0-1]|[0-2][0-9]|[0-9])/[0-7]/([0-9]|[1-9][0-9]|1[0-9][0-9]|2[0-4][0-9]|25[0-5])$");

            // An empty string passes, and so does a plain number from 0 to 65535 such as 4660.
            if (patternMatch.IsMatch(address) || address == string.Empty || UInt16.TryParse(address, out _))
                return true;
        }
        catch (Exception)
        {
            return false;
        }

        return false;
    }

    public object GetCorrectedValue(object value)
    {
        // Example: "1 2 3" and "1.2.3" both become "1/2/3"; any other text is returned as it is.
        var result = (string)value;
        if (result.Contains(" "))
            result = result.Replace(" ", "/");
        if (result.Contains("."))
            result = result.Replace(".", "/");

        return result;
    }
}

[AttributeUsage(AttributeTargets.Property)]
public class IndividualAddressValidator : Attribute, IValidationAttribute, IAutoCorrectAttribute
{
    public string Message { get; set; } = "Please enter the correct individual address in format '0.0.0'-'15.15.255'.";

    public bool Validate(NodeHost host, object value)
    {
        try
        {
            var address = (string)value;
            // Three parts, the first two 0–15 and the last 0–255, for example 15.15.255. An empty
            // string also passes.
            var patternMatch = new Regex(@"^(1[0-5]|[0-9]).(1[0-5]|[0-9]).([0-9]|[1-9][0-9]|1[0-9][0-9]|2[0-4][0-9]|25[0-5])$");

            if (patternMatch.IsMatch(address) || address == string.Empty)
                return true;
        }
        catch (Exception)
        {
            return false;
        }

        return false;
    }
    public object GetCorrectedValue(object value)
    {
        // Example: "1 1 5" and "1/1/5" both become "1.1.5".
        var result = (string)value;
        if (result.Contains(" "))
            result = result.Replace(" ", ".");
        if (result.Contains("/"))
            result = result.Replace("/", ".");

        return result;
    }
}

[AttributeUsage(AttributeTargets.Property)]
public class StatusAddressValidator : Attribute, IValidationAttribute, IAutoCorrectAttribute
{
    public string Message { get; set; } = "Please enter the correct KNX address in format '0/0/0'-'31/7/255', or as a number between 0 and 65535.";

    public bool Validate(NodeHost host, object value)
    {
        try
        {
            var patternMatch = new Regex(@"^(3[0-1]|[0-2][0-9]|[0-9])/[0-7]/([0-9]|[1-9][0-9]|1[0-9][0-9]|2[0-4][0-9]|25[0-5])$");
            var address = (string)value;
            // A comma-separated list in which every item must be a group address or a number from
            // 0 to 65535, for example "1/2/3,4660".
            var addressSplit = address.Split(',');
            return addressSplit.All(s => patternMatch.IsMatch(s) || address == string.Empty || UInt16.TryParse(s, out _));
        }
        catch (Exception)
        {
            return false;
        }
    }

    public object GetCorrectedValue(object value)
    {
        var result = (string)value;
        // Comma-space is collapsed first. Otherwise "1/2/3, 4.5.6" would become "1/2/3,/4/5/6"
        // instead of "1/2/3,4/5/6".
        if (result.Contains(", "))
            result = result.Replace(", ", ",");
        if (result.Contains(" "))
            result = result.Replace(" ", "/");
        if (result.Contains("."))
            result = result.Replace(".", "/");

        return result;
    }
}
