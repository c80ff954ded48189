using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace BOSCommon.Parsing
{
    /// <summary>
    /// Reads a CSV file into objects: the first line names the columns, each column fills the
    /// writable property of the same name (case and spaces ignored; other columns are skipped).
    /// Fields may be quoted ("a, b", "" for a quote). An enum field is a member's [CsvValue] text or
    /// its name; an empty field leaves a nullable property null and other properties unchanged.
    /// </summary>
    public class CsvParser<T> where T : new()
    {
        /// <summary>The field separator.</summary>
        public char Delimiter { get; set; } = ',';

        /// <summary>The objects of the file's lines after the header; a field that does not convert throws with its line.</summary>
        public List<T> Parse(string fileName)
        {
            var lines = File.ReadAllLines(fileName, Encoding.UTF8).Where(x => x.Trim().Length > 0).ToList();
            var result = new List<T>();
            if (lines.Count == 0)
            {
                return result;
            }

            var properties = typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(x => x.CanWrite)
                .ToDictionary(x => Key(x.Name), x => x);
            var columns = Split(lines[0]).Select(x => properties.TryGetValue(Key(x), out var property) ? property : null).ToList();
            for (int i = 1; i < lines.Count; i++)
            {
                var fields = Split(lines[i]);
                var item = new T();
                for (int c = 0; c < columns.Count && c < fields.Count; c++)
                {
                    if (columns[c] == null || fields[c].Length == 0)
                    {
                        continue;
                    }

                    try
                    {
                        columns[c].SetValue(item, Convert(fields[c], columns[c].PropertyType));
                    }
                    catch (Exception exception)
                    {
                        throw new FormatException($"Line {i + 1}, column {columns[c].Name}: '{fields[c]}' is not valid.", exception);
                    }
                }

                result.Add(item);
            }

            return result;
        }

        private static string Key(string name)
        {
            return name.Replace(" ", "").Trim().ToLowerInvariant();
        }

        private static object Convert(string text, Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            if (type.IsEnum)
            {
                foreach (var field in type.GetFields(BindingFlags.Public | BindingFlags.Static))
                {
                    var csv = field.GetCustomAttribute<CsvValueAttribute>();
                    if (string.Equals(csv?.Value, text, StringComparison.OrdinalIgnoreCase) || string.Equals(field.Name, text, StringComparison.OrdinalIgnoreCase))
                    {
                        return field.GetValue(null);
                    }
                }

                throw new FormatException($"No {type.Name} named '{text}'.");
            }

            return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }

        private List<string> Split(string line)
        {
            var fields = new List<string>();
            var field = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < line.Length; i++)
            {
                char c = line[i];
                if (c == '"' && quoted && i + 1 < line.Length && line[i + 1] == '"')
                {
                    field.Append('"');
                    i++;
                }
                else if (c == '"')
                {
                    quoted = !quoted;
                }
                else if (c == Delimiter && !quoted)
                {
                    fields.Add(field.ToString().Trim());
                    field.Clear();
                }
                else
                {
                    field.Append(c);
                }
            }

            fields.Add(field.ToString().Trim());
            return fields;
        }
    }
}
