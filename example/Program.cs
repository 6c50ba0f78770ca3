/*
 * Points the mapper's default connection string at example.db in the program folder and runs
 * schema.sql on it once. It then shows a DataGrid of Contact in DataGridDialog with
 * DataGridDialogSelectMode.None.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.IO;
using Mono.Data.Sqlite;
using Utils;

namespace Example
{
    [Table("contact")]
    public class Contact
    {
        [Key] public long Id { get; set; }
        public string Name { get; set; }
        public DateTime? Birthday { get; set; }
        public bool Active { get; set; }
        public decimal? Balance { get; set; }
    }

    /// <summary>
    /// Lists, finds, adds, edits and deletes contacts in example.db beside the program; the table
    /// is made from schema.sql when it is missing.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main()
        {
            var dir = AppDomain.CurrentDomain.BaseDirectory;
            // This must be set before the first database call, because the stub's Saver, Remover
            // and SQLCommand all build their default connections from it.
            DBMapper.Settings.ConnectionString = "Data Source=" + Path.Combine(dir, "example.db");
            using (var conn = new SqliteConnection(DBMapper.Settings.ConnectionString))
            {
                conn.Open();
                var cmd = conn.CreateCommand();
                // The whole file goes out as one command text. If schema.sql is missing,
                // ReadAllText throws before the grid opens.
                cmd.CommandText = File.ReadAllText(Path.Combine(dir, "schema.sql"));
                cmd.ExecuteNonQuery();
            }

            var contacts = new DataGrid<Contact>("Contacts") { FilterPanel = new TextSearchFilterPanel<Contact>() };
            DataGridDialog.Open(contacts, DataGridDialogSelectMode.None, true, 0);
        }
    }
}
