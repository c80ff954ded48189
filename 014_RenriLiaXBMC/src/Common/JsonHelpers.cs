using Newtonsoft.Json.Linq;
using System;

namespace RenriLia.XBMC.Common;

/// <summary>
/// Methods for dealing with Json objects.
/// </summary>
public static class JsonHelpers
{
    /// <summary>
    /// Gets the value of a json field for a json object.
    /// </summary>
    /// <typeparam name="TType">Data type of the field.</typeparam>
    /// <param name="obj">The json object containing the field.</param>
    /// <param name="field">The field.</param>
    public static TType GetField<TType>(JObject obj, string field)
    {
        // A missing or unconvertible field gives default(TType): null for strings and 0 for ints.
        return GetField<TType>(obj, field, default);
    }

    /// <summary>
    /// Gets the value of a json field for a json object.
    /// </summary>
    /// <typeparam name="TType">Data type of the field.</typeparam>
    /// <param name="obj">The json object containing the field.</param>
    /// <param name="field">The field.</param>
    /// <param name="defaultValue">The value to be returned should the field not exist.</param>
    public static TType GetField<TType>(JObject obj, string field, TType defaultValue)
    {
        if (obj == null)
        {
            throw new ArgumentNullException(nameof(obj));
        }

        if (string.IsNullOrEmpty(field))
        {
            throw new ArgumentException();
        }

        try
        {
            if (obj[field] != null)
            {
                // An object or array fails the JValue cast, and a bad value fails ChangeType. Both
                // end in the catch. For example, "1999" read as int gives 1999, while "abc" gives
                // the default.
                return (TType)Convert.ChangeType(((JValue)obj[field]).Value, typeof(TType));
            }
            return defaultValue;
        }
        catch (Exception)
        {
            return defaultValue;
        }
    }
}
