/*
 * Models one device configuration parameter: its number, byte size, default and current value, and
 * a list of described value ranges. Clone produces a separate Parameter with its own list of the
 * same range objects. ToJsonString exports the descriptive fields through ParameterJsonObject.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace RenriLia.Zwave.Common
{
    [Serializable]
    public class Parameter
    {
        public int Id;
        public string Name;
        public string Description;
        public int Number;
        public int Size;
        public int Default;
        public int Value;
        public List<ParameterValueInfo> Values;
        /// <summary>
        /// Every constructor sets this to false; only callers change it.
        /// </summary>
        public bool Edited;

        public Parameter()
        {
            Value = 0;
            Number = 0;
            Size = 0;
            Name = "";
            Description = "";
            Default = 0;
            Values = new List<ParameterValueInfo>();
            Edited = false;
        }

        public Parameter(int currentValue, string name, string description, int number, int size, int defaultValue, List<ParameterValueInfo> values)
        {
            Value = currentValue;
            Name = name;
            Description = description;
            Number = number;
            Size = size;
            Default = defaultValue;
            Values = values;
            Edited = false;
        }

        public Parameter(string name, string description, int number, int size, int defaultValue, List<ParameterValueInfo> values)
        {
            // Without a current value, the parameter starts at its default.
            Value = defaultValue;
            Name = name;
            Description = description;
            Number = number;
            Size = size;
            Default = defaultValue;
            Values = values;
            Edited = false;
        }

        /// <summary>
        /// Used for a parameter known only by number, value and size; the text is empty and the
        /// default is 0.
        /// </summary>
        public Parameter(int number, int currentValue, int size)
        {
            Value = currentValue;
            Number = number;
            Size = size;
            Name = "";
            Description = "";
            Default = 0;
            Values = new List<ParameterValueInfo>();
            Edited = false;
        }

        public override string ToString() => "";

        public string ToJsonString()
        {
            var parameterJsonObject = new ParameterJsonObject(this);

            return JsonConvert.SerializeObject(parameterJsonObject, Formatting.Indented);
        }

        public Parameter Clone()
        {
            // The constructor resets Edited and takes no Id, so the initializer copies both.
            // Values.ToList() gives the copy its own list, but the ParameterValueInfo items are
            // shared.
            return new Parameter(Value, Name, Description, Number, Size, Default, Values.ToList())
            {
                Id = Id,
                Edited = Edited
            };
        }

        private string ValuesToString()
        {
            // Joins each range's ToString with no separator.
            return Values.Aggregate("", (current, value) => current + value.ToString());
        }
    }

    /// <summary>
    /// Export shape for JSON. It renames Number and Default and leaves out Id, Value and Edited, so
    /// the output describes the parameter but not its current setting.
    /// </summary>
    public class ParameterJsonObject
    {
        public string Name;
        public string Description;
        public int ParameterNumber;
        public int Size;
        public int DefaultValue;
        public List<ParameterValueInfo> ConfigurationParameterValues;

        public ParameterJsonObject(Parameter parameter)
        {
            Name = parameter.Name;
            Description = parameter.Description;
            ParameterNumber = parameter.Number;
            Size = parameter.Size;
            DefaultValue = parameter.Default;
            // Shares the parameter's list rather than copying it.
            ConfigurationParameterValues = parameter.Values;
        }
    }
}
