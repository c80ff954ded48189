using System;

namespace BOSCommon.Parsing
{
    /// <summary>The text an enum member is written as in CSV import and export files.</summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public class CsvValueAttribute : Attribute
    {
        public CsvValueAttribute(string value)
        {
            Value = value;
        }

        public string Value { get; }
    }
}
