/*
 * Reads a named property of a JSON object as a typed value. It falls back to a default when the
 * property is missing or cannot be converted.
 */
using Newtonsoft.Json.Linq;
using System;

namespace RenriLia.SMA.Common
{
    public static class JsonHelpers
    {
        public static TType GetField<TType>(this JObject obj, string field)
        {
            return GetField<TType>(obj, field, default(TType));
        }

        public static TType GetField<TType>(this JObject obj, string field, TType defaultValue)
        {
            if (obj == null)
            {
                throw new ArgumentNullException("obj");
            }
            if (string.IsNullOrEmpty(field))
            {
                throw new ArgumentException();
            }

            var value = obj[field];
            try
            {
                // The conversion uses en-US culture, so a string like "12.5" parses with a dot
                // separator; a non-scalar token or a failed conversion is caught and yields
                // defaultValue.
                return value == null ? defaultValue : (TType)Convert.ChangeType(value.Value<JValue>().Value, typeof(TType), new System.Globalization.CultureInfo("en-US"));
            }
            catch(Exception e)
            {
                return defaultValue;
            }
        }
    }
}
