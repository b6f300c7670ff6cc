// Stands in for SubSonic 2's SubSonic.DataService: runs the queries' SQL on SQLite.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Reflection;
using Mono.Data.Sqlite;

namespace SubSonic
{
    /// <summary>
    /// Opens the connection string named "SubSonic" in the application's config.
    /// </summary>
    internal static class DataService
    {
        private static SqliteCommand CreateCommand(string sql, object[] parameters)
        {
            ConnectionStringSettings settings = ConfigurationManager.ConnectionStrings["SubSonic"];
            if (settings == null)
            {
                throw new ConfigurationErrorsException("The connection string \"SubSonic\" is missing from the config.");
            }
            var connection = new SqliteConnection(settings.ConnectionString);
            connection.Open();
            var command = new SqliteCommand(sql, connection);
            for (int i = 0; i < parameters.Length; i++)
            {
                command.Parameters.AddWithValue("@p" + i, parameters[i]);
            }
            return command;
        }

        public static int ExecuteScalar(string sql, params object[] parameters)
        {
            using (SqliteCommand command = CreateCommand(sql, parameters))
            using (command.Connection)
            {
                return Convert.ToInt32(command.ExecuteScalar());
            }
        }

        /// <summary>
        /// The rows of a table in primary key order, all of them when pageSize is 0, else the
        /// 1-based page; one T per row, each public property set from the column of its name.
        /// </summary>
        public static List<T> ExecuteTypedList<T>(TableSchema.Table table, int page, int pageSize) where T : new()
        {
            string sql = "SELECT * FROM [" + table.Name + "] ORDER BY [" + table.PrimaryKey.ColumnName + "]";
            object[] parameters = new object[0];
            if (pageSize > 0)
            {
                sql += " LIMIT @p0 OFFSET @p1";
                parameters = new object[] { pageSize, (page - 1) * pageSize };
            }
            var list = new List<T>();
            using (SqliteCommand command = CreateCommand(sql, parameters))
            using (command.Connection)
            using (SqliteDataReader reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    var item = new T();
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        PropertyInfo property = typeof(T).GetProperty(reader.GetName(i), BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                        if (property != null && property.CanWrite && !reader.IsDBNull(i))
                        {
                            Type type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
                            property.SetValue(item, Convert.ChangeType(reader.GetValue(i), type), null);
                        }
                    }
                    list.Add(item);
                }
            }
            return list;
        }
    }
}
