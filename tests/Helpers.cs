/*
 * Shared test fixtures. Person maps the person table through data-annotation attributes. Db makes
 * a fresh SQLite file for each test and runs single-value queries. Ui drives WinForms controls
 * without a user, and Modal is its core: it starts a timer before calling code that blocks in a
 * modal loop, and each tick finds the newly opened form and runs the next step on it. Find, Click,
 * Field and Raise reach controls, buttons, private fields and protected handlers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;
using Mono.Data.Sqlite;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The Table and Column attributes give the SQL names: person, and tag_list for Tags.
    /// </summary>
    [Table("person")]
    public class Person
    {
        [Key] public long Id { get; set; }
        public string Name { get; set; }
        public DateTime? Born { get; set; }
        public bool Active { get; set; }
        public bool? Vip { get; set; }
        public decimal? Salary { get; set; }
        [Column("tag_list")] public string Tags { get; set; }
        /// <summary>
        /// Code is filled by the table's default, and Note has no column at all.
        /// </summary>
        [DatabaseGenerated(DatabaseGeneratedOption.Computed)] public string Code { get; set; }
        [NotMapped] public string Note { get; set; }
    }

    static class Db
    {
        /// <summary>
        /// A new SQLite file in a temporary folder with the person table, set as DBMapper's
        /// default connection.
        /// </summary>
        public static string Create(params string[] names)
        {
            // A new GUID for each file keeps every test's database separate.
            var cs = "Data Source=" + Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db");
            // Set before the CREATE, because Exec opens this connection string.
            DBMapper.Settings.ConnectionString = cs;
            Exec("CREATE TABLE person (Id INTEGER PRIMARY KEY AUTOINCREMENT, Name TEXT, Born DATETIME, Active INTEGER NOT NULL DEFAULT 0,"
                + " Vip INTEGER, Salary NUMERIC, tag_list TEXT, Code TEXT DEFAULT 'gen')");
            // Each name goes in as the @v parameter. The other columns take their defaults, so
            // Active is 0 and Code is gen.
            foreach (var n in names)
                Exec("INSERT INTO person (Name) VALUES (@v)", n);
            return cs;
        }

        public static object Exec(string sql, object value = null)
        {
            using (var c = new SqliteConnection(DBMapper.Settings.ConnectionString))
            {
                c.Open();
                var cmd = c.CreateCommand();
                cmd.CommandText = sql;
                // @v is always added, holding null when no value is given. ExecuteScalar returns
                // the first column of the first row, or null when no row comes back.
                cmd.Parameters.AddWithValue("@v", value);
                return cmd.ExecuteScalar();
            }
        }
    }

    static class Ui
    {
        /// <summary>
        /// Calls open, which shows a modal dialog, and runs the steps, one a tick, on the form of
        /// type F that it opens. A failed step, or a dialog still open ten seconds on, closes the
        /// forms it opened and fails the caller.
        /// </summary>
        public static void Modal<F>(Action open, params Action<F>[] steps) where F : Form
        {
            // Forms that were already open are excluded, so the steps act only on a dialog that
            // this call opens.
            var before = Application.OpenForms.Cast<Form>().ToList();
            Exception failure = null;
            int next = 0, ticks = 0;
            // A WinForms timer ticks on this thread while the modal loop inside open runs, which
            // is how the steps reach the dialog.
            var t = new Timer { Interval = 50 };
            t.Tick += (s, e) =>
            {
                // Stopped while a step runs, so a step that opens its own modal dialog does not
                // get a reentrant tick from this timer.
                t.Stop();
                // Takes the newest visible form of type F that is not in before; with nested
                // dialogs of one type, that is the innermost.
                var form = Application.OpenForms.OfType<F>().LastOrDefault(x => x.Visible && !before.Contains(x));
                // 200 ticks of 50 ms make the ten-second limit.
                if (++ticks > 200)
                    failure = new TimeoutException(typeof(F).Name + " was still open after step " + next);
                else if (form != null && next < steps.Length)
                {
                    try { steps[next++](form); }
                    catch (Exception ex) { failure = ex; }
                }
                // On failure the timer stays stopped and every form opened since the start is
                // closed, which ends open's modal loop.
                if (failure == null)
                    t.Start();
                else
                    foreach (var f in Application.OpenForms.Cast<Form>().Except(before).ToList())
                        f.Close();
            };
            t.Start();
            // The timer is disposed even when open throws.
            try { open(); }
            finally { t.Dispose(); }
            if (failure != null)
                ExceptionDispatchInfo.Capture(failure).Throw();
            // Fails when open returned before every step ran, for example when the dialog closed
            // early.
            Assert.Equal(steps.Length, next);
        }

        public static C Find<C>(Control root, Func<C, bool> match = null) where C : Control
        {
            foreach (Control c in root.Controls)
            {
                // Depth-first: a matching child is returned before its own children are searched,
                // and a child that does not match is searched in turn.
                var found = c as C != null && (match == null || match((C)c)) ? (C)c : Find(c, match);
                if (found != null)
                    return found;
            }
            return null;
        }

        public static void Click(Form form, string text)
        {
            // Throws NullReferenceException when no button has that text.
            Find<Button>(form, b => b.Text == text).PerformClick();
        }

        public static T Field<T>(object o, string name)
        {
            var type = o.GetType();
            // GetField with these flags does not see private fields declared in base types, so the
            // loop walks up the hierarchy until one type declares the field.
            while (type.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance) == null)
                type = type.BaseType;
            return (T)type.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }

        /// <summary>
        /// Raises a control's event as the user's action would, through its protected On method.
        /// </summary>
        public static void Raise(Control c, string onMethod, EventArgs e)
        {
            // The method is matched on the exact runtime type of e, so e must be of the type the
            // On method declares.
            c.GetType().GetMethod(onMethod, BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { e.GetType() }, null).Invoke(c, new object[] { e });
        }
    }
}
