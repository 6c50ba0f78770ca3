// Stand-in for the outside DBMapper library, which can't be had here: the loading, saving and
// removing that the library calls, done on SQLite with every value as a parameter. Not the real
// library.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;

namespace DBMapper.Service
{
    static class Sql
    {
        internal static string Name(string name)
        {
            return "\"" + name.Replace("\"", "\"\"") + "\"";
        }

        internal static void AddParameter(IDbCommand cmd, string name, object value)
        {
            var p = cmd.CreateParameter();
            p.ParameterName = name;
            p.Value = value ?? DBNull.Value;
            cmd.Parameters.Add(p);
        }

        internal static void AddIdentity(IDbCommand cmd, TableMap map, object item)
        {
            if (map.Identity == null)
                throw new InvalidOperationException(map.DBTable + " has no identity");
            cmd.CommandText += " WHERE " + Name(map.Identity.Column) + " = @id";
            AddParameter(cmd, "@id", map.Identity.Property.GetValue(item, null));
        }

        /// <summary>
        /// Runs work with conn open; a closed connection is opened for it and closed again.
        /// </summary>
        internal static void WhileOpen(IDbConnection conn, Action work)
        {
            bool opened = conn.State != ConnectionState.Open;
            if (opened)
                conn.Open();
            try
            {
                work();
            }
            finally
            {
                if (opened)
                    conn.Close();
            }
        }

        /// <summary>
        /// Runs work on conn inside a transaction, committed at the end and rolled back on an
        /// error.
        /// </summary>
        internal static void InTransaction(IDbConnection conn, Action<IDbCommand> work)
        {
            WhileOpen(conn, () =>
            {
                using (var tr = conn.BeginTransaction())
                using (var cmd = conn.CreateCommand())
                {
                    cmd.Transaction = tr;
                    try
                    {
                        work(cmd);
                        tr.Commit();
                    }
                    catch
                    {
                        tr.Rollback();
                        throw;
                    }
                }
            });
        }

        internal static object ToPropertyType(object value, Type type)
        {
            if (value == null || value is DBNull)
                return null;
            return Convert.ChangeType(value, Nullable.GetUnderlyingType(type) ?? type, CultureInfo.InvariantCulture);
        }
    }

    public static class SaverWC
    {
        public static void SaveInTransaction<T>(T item, IDbConnection conn)
        {
            var map = MapStorage.Get<T>();
            var cols = map.Columns.Where(c => !c.IsIdentity && !c.IsGenerated).ToList();
            Sql.InTransaction(conn, cmd =>
            {
                cmd.CommandText = "INSERT INTO " + Sql.Name(map.DBTable) + " (" + string.Join(", ", cols.Select(c => Sql.Name(c.Column)))
                    + ") VALUES (" + string.Join(", ", cols.Select((c, i) => "@p" + i)) + ")";
                for (int i = 0; i < cols.Count; i++)
                    Sql.AddParameter(cmd, "@p" + i, cols[i].Property.GetValue(item, null));
                cmd.ExecuteNonQuery();

                if (map.Identity != null)
                {
                    cmd.Parameters.Clear();
                    cmd.CommandText = "SELECT last_insert_rowid()";
                    map.Identity.Property.SetValue(item, Sql.ToPropertyType(cmd.ExecuteScalar(), map.Identity.Property.PropertyType), null);
                }
            });
        }

        public static void UpdateInTransaction<T>(T item, IDbConnection conn, MappedProperty[] properties)
        {
            var map = MapStorage.Get<T>();
            Sql.InTransaction(conn, cmd =>
            {
                cmd.CommandText = "UPDATE " + Sql.Name(map.DBTable) + " SET " + string.Join(", ", properties.Select((c, i) => Sql.Name(c.Column) + " = @p" + i));
                for (int i = 0; i < properties.Length; i++)
                    Sql.AddParameter(cmd, "@p" + i, properties[i].Property.GetValue(item, null));
                Sql.AddIdentity(cmd, map, item);
                cmd.ExecuteNonQuery();
            });
        }
    }

    public static class RemoverWC
    {
        public static void DeleteInTransaction<T>(T item, IDbConnection conn)
        {
            var map = MapStorage.Get<T>();
            Sql.InTransaction(conn, cmd =>
            {
                cmd.CommandText = "DELETE FROM " + Sql.Name(map.DBTable);
                Sql.AddIdentity(cmd, map, item);
                cmd.ExecuteNonQuery();
            });
        }
    }

    /// <summary>
    /// Saves on the default connection (Settings.ConnectionString).
    /// </summary>
    public static class Saver
    {
        public static void Save<T>(T item)
        {
            using (var conn = Settings.Connection())
                SaverWC.SaveInTransaction(item, conn);
        }

        public static void Update<T>(T item, MappedProperty[] properties)
        {
            using (var conn = Settings.Connection())
                SaverWC.UpdateInTransaction(item, conn, properties);
        }
    }

    public static class Remover
    {
        public static void Delete<T>(T item)
        {
            using (var conn = Settings.Connection())
                RemoverWC.DeleteInTransaction(item, conn);
        }
    }

    public static class Loader
    {
        /// <summary>
        /// Runs the command and builds a T from each row, column to property by the mapped column
        /// name.
        /// </summary>
        public static List<T> LoadList<T>(IDbCommand command) where T : new()
        {
            var map = MapStorage.Get<T>();
            var list = new List<T>();
            Sql.WhileOpen(command.Connection, () =>
            {
                using (var r = command.ExecuteReader())
                {
                    var columns = Enumerable.Range(0, r.FieldCount)
                        .Select(i => map.Columns.FirstOrDefault(c => string.Equals(c.Column, r.GetName(i), StringComparison.OrdinalIgnoreCase)))
                        .ToList();
                    while (r.Read())
                    {
                        var item = new T();
                        for (int i = 0; i < columns.Count; i++)
                        {
                            if (columns[i] != null)
                                columns[i].Property.SetValue(item, Sql.ToPropertyType(r.GetValue(i), columns[i].Property.PropertyType), null);
                        }
                        list.Add(item);
                    }
                }
            });
            return list;
        }
    }

    /// <summary>
    /// A command made from a query, bound to a connection only when it is created.
    /// </summary>
    public class SQLCommand
    {
        string text_;

        internal SQLCommand(string text)
        {
            text_ = text;
        }

        /// <summary>
        /// A null connection means a new one on the default connection string.
        /// </summary>
        public IDbCommand CreateCommand(IDbConnection connection, IDbTransaction transaction)
        {
            var cmd = (connection ?? Settings.Connection()).CreateCommand();
            cmd.CommandText = text_;
            cmd.Transaction = transaction;
            return cmd;
        }
    }

    public class SQLCommandFactory
    {
        static SQLCommandFactory current_ = new SQLCommandFactory();
        public static SQLCommandFactory Current { get { return current_; } }

        public SQLCommand Select<T>(SQLQuery<T> query)
        {
            return new SQLCommand("SELECT * FROM " + Sql.Name(MapStorage.Get<T>().DBTable)
                + (string.IsNullOrEmpty(query.Condition) ? "" : " WHERE " + query.Condition));
        }
    }
}
