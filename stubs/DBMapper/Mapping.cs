// Stand-in for the outside DBMapper library, which can't be had here: the mapping part that the
// library calls, read from the framework's DataAnnotations attributes. Not the real library.
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data;
using System.Linq;
using System.Reflection;
using Mono.Data.Sqlite;

namespace DBMapper
{
    /// <summary>
    /// The default connection, used when a caller hands none in.
    /// </summary>
    public static class Settings
    {
        /// <summary>
        /// SQLite connection string, e.g. "Data Source=file.db"; the caller sets it.
        /// </summary>
        public static string ConnectionString { get; set; }

        internal static IDbConnection Connection()
        {
            if (ConnectionString == null)
                throw new InvalidOperationException("DBMapper.Settings.ConnectionString is not set");
            return new SqliteConnection(ConnectionString);
        }
    }

    public interface IProgress
    {
    }

    public class SqlOrder<T>
    {
    }

    /// <summary>
    /// A select of T's table, with an optional SQL condition.
    /// </summary>
    public class SQLQuery<T>
    {
        public SQLQuery() : this(null) { }

        public SQLQuery(string condition)
        {
            Condition = condition;
        }

        public string Condition { get; private set; }
    }

    public class MappedProperty
    {
        public PropertyInfo Property { get; internal set; }
        public string Column { get; internal set; }
        public bool IsIdentity { get; internal set; }
        public bool IsGenerated { get; internal set; }
    }

    /// <summary>
    /// The mapping of one class: its table and its mapped properties in declaration order.
    /// </summary>
    public class TableMap
    {
        public string DBTable { get; internal set; }
        public List<MappedProperty> Columns { get; internal set; }

        public MappedProperty Identity
        {
            get { return Columns.FirstOrDefault(c => c.IsIdentity); }
        }

        public MappedProperty GetByPropertyName(string name)
        {
            return Columns.FirstOrDefault(c => c.Property.Name == name);
        }

        public bool IsDefaultValue(object item, PropertyInfo p)
        {
            var t = p.PropertyType;
            return Equals(p.GetValue(item, null), t.IsValueType ? Activator.CreateInstance(t) : null);
        }
    }

    public static class MapStorage
    {
        static Dictionary<Type, TableMap> maps_ = new Dictionary<Type, TableMap>();

        public static bool IsMapped(Type type)
        {
            return type.GetCustomAttribute<TableAttribute>() != null;
        }

        public static TableMap Get<T>()
        {
            var type = typeof(T);
            lock (maps_)
            {
                TableMap map;
                if (!maps_.TryGetValue(type, out map))
                {
                    if (!IsMapped(type))
                        throw new InvalidOperationException(type.Name + " is not mapped to a table");
                    map = new TableMap
                    {
                        DBTable = type.GetCustomAttribute<TableAttribute>().Name,
                        Columns = type.GetProperties()
                            .Where(p => p.CanRead && p.CanWrite && p.GetCustomAttribute<NotMappedAttribute>() == null)
                            .Select(p => new MappedProperty
                            {
                                Property = p,
                                Column = p.GetCustomAttribute<ColumnAttribute>()?.Name ?? p.Name,
                                IsIdentity = p.GetCustomAttribute<KeyAttribute>() != null,
                                IsGenerated = p.GetCustomAttribute<DatabaseGeneratedAttribute>()?.DatabaseGeneratedOption == DatabaseGeneratedOption.Computed
                            }).ToList()
                    };
                    maps_[type] = map;
                }
                return map;
            }
        }

        public static object GetPropertyValue(object item, string propertyName)
        {
            var p = item == null ? null : item.GetType().GetProperty(propertyName);
            return p == null ? null : p.GetValue(item, null);
        }
    }
}
