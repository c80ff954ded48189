using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Reflection;
using Microsoft.EntityFrameworkCore.Infrastructure;

namespace Microsoft.EntityFrameworkCore
{
    /// <summary>
    /// SqlQueryRaw as later EF Core versions have it, for EF Core 3.1 (net48): runs the query on the
    /// context's connection and fills one <typeparamref name="T"/> per row, matching columns to
    /// properties by name.
    /// </summary>
    public static class SqlQueryRawExtensions
    {
        public static List<T> SqlQueryRaw<T>(this DatabaseFacade database, string sql, params object[] parameters) where T : new()
        {
            DbConnection connection = database.GetDbConnection();
            bool opened = connection.State != ConnectionState.Open;
            if (opened)
            {
                connection.Open();
            }
            try
            {
                using (DbCommand command = connection.CreateCommand())
                {
                    command.CommandText = sql;
                    foreach (object parameter in parameters)
                    {
                        command.Parameters.Add(parameter);
                    }
                    var result = new List<T>();
                    using (DbDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            result.Add(ReadRow<T>(reader));
                        }
                    }
                    return result;
                }
            }
            finally
            {
                if (opened)
                {
                    connection.Close();
                }
            }
        }

        private static T ReadRow<T>(DbDataReader reader) where T : new()
        {
            var row = new T();
            for (int i = 0; i < reader.FieldCount; i++)
            {
                PropertyInfo property = typeof(T).GetProperty(reader.GetName(i), BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                if (property == null || !property.CanWrite || reader.IsDBNull(i))
                {
                    continue;
                }
                Type type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
                property.SetValue(row, Convert.ChangeType(reader.GetValue(i), type, System.Globalization.CultureInfo.InvariantCulture));
            }
            return row;
        }
    }
}
