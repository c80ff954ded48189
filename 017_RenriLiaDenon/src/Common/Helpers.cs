/*
 * Static helpers that cut a substring out of text between two markers, returning null or an empty
 * string when markers or input are missing.
 */
using System;
using System.Net.Http;
using System.Net.Sockets;
using System.Xml.Serialization;
using Newtonsoft.Json;
using System.Web;


namespace RenriLia.Denon.Common;

public class Helpers
{
    /// <summary>
    /// Returns the text after startString up to endString, or to the end when endString is null.
    /// For example, ("a=1;b=2", "a=", ";") gives iStart 2, iEnd 3 and returns "1". A missing start
    /// gives null, and a missing end makes the length negative, so Substring throws and null is
    /// returned.
    /// </summary>
    public static string StringExtract(string text, string startString, string endString = null)
    {
        if (text == null)
            return null;
        try
        {
            if (text.IndexOf(startString, StringComparison.Ordinal) == -1)
                return null;
            var iStart = text.IndexOf(startString, StringComparison.Ordinal) + startString.Length;
            var iEnd = endString == null ? text.Length : text.IndexOf(endString, iStart, StringComparison.Ordinal);
            var returnValue = iEnd - iStart;
            return text.Substring(iStart, returnValue);
        }
        catch
        {
            return null;
        }
    }

    /// <summary>
    /// Returns "" rather than null when the first marker is missing, and the rest of the message
    /// when the second is missing. For example, ("x=5&amp;y=6", "y=") returns "6".
    /// </summary>
    public static string MessageDataExtract(string message, string firstSearchString, string secondSearchString = "&")
    {
        if (message == null)
            return null;
        try
        {
            var extractedString = "";
            var iStart = message.IndexOf(firstSearchString, StringComparison.Ordinal);
            if (iStart == -1)
                return extractedString;
            iStart = iStart + firstSearchString.Length;
            var iEnd = message.IndexOf(secondSearchString, iStart, StringComparison.Ordinal);
            extractedString = iEnd != -1 ? message.Substring(iStart, iEnd - iStart) : message.Substring(iStart);
            return extractedString;
        }
        catch
        {
            return null;
        }
    }
}
