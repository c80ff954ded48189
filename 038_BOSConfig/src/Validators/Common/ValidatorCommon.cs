/*
 * Validation attributes for connection settings. Each exposes a Message that the caller shows when
 * Validate returns false.
 */
using System;
using BOSCommon.Node.Common;
using System.Text.RegularExpressions;

namespace BOSConfig.Validators.Common;

[AttributeUsage(AttributeTargets.Property)]
public class COMPortValidator : Attribute, IValidationAttribute
{
    private string mMessage = "Please enter the correct COM port in format COMx where x is the port number.";

    public string Message
    {
        get => mMessage;
        set => mMessage = value;
    }

    public bool Validate(NodeHost host, object value)
    {
        try
        {
            var port = (string)value;
            // Any value containing /dev/ is accepted as a device path.
            if (port.Contains("/dev/"))
                return true;
            // COM followed by 1 to 256 with no leading zero: COM7 and COM256 pass, while COM0,
            // COM07 and COM257 fail.
            var patternMatch = new Regex(@"^COM([1-9]|[1-9][0-9]|1[0-9][0-9]|2[0-4][0-9]|25[0-6])$");
            if (patternMatch.IsMatch(port))
                return true;
        }
        catch (Exception)
        {
            // A non-string value fails the cast and a null value fails Contains; both end up here
            // and count as invalid.
            return false;
        }

        return false;
    }
}

[AttributeUsage(AttributeTargets.Property)]
public class IPAddressValidator : Attribute, IValidationAttribute
{
    private string mMessage = "Please enter the correct IP address.";

    public string Message
    {
        get => mMessage;
        set => mMessage = value;
    }

    public bool Validate(NodeHost host, object value)
    {
        try
        {
            return true;
        }
        catch (Exception)
        {
            return false;
        }

    }
}
