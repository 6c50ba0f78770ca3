/*
 * Writes log messages to an optional callback and a file, gated by a numeric level. Trace messages
 * also need a filter flag. FuncStart and FuncEnd write call entry and exit lines, with method
 * names, to System.Diagnostics.Trace. All state is static, so every caller shares the level, the
 * flags, the file path and the lock.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;

namespace Utils
{
    public class Logger
    {
        static uint indent_ = 0;

        static public Dictionary<int, bool> Flags = new Dictionary<int, bool>();
        static public Dictionary<int, bool> Filter = new Dictionary<int, bool>();

        public bool TraceOn = false;

        // Both skip this getter and FuncStart or FuncEnd, which read them, so neither may be inlined.
        public static string MethodName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Frame 0 is this getter, frame 1 is FuncStart or FuncEnd, and frame 2 is the
                // method that called them.
                return new StackFrame(2).GetMethod().Name;
            }
        }

        public static string CallerName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // One frame deeper than MethodName: frame 3 is whoever called the method that
                // called FuncStart.
                return new StackTrace().GetFrame(3).GetMethod().Name;
            }
        }

        public void ClearIndent()
        {
            indent_ = 0;
        }

        public void Indent(int step = 1)
        {
            indent_ += (uint)step;
        }

        public void Unindent(int step = 1)
        {
            indent_ -= (uint)step;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void FuncStart()
        {
            Output(MethodName + " called by " + CallerName);
            System.Diagnostics.Trace.Indent();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void FuncEnd()
        {
            System.Diagnostics.Trace.Unindent();
            Output("End of " + MethodName);
        }

        public static void Output(string s, string category = null)
        {
            System.Diagnostics.Trace.WriteLine(s, category);
        }

        static private string path_ = null;
        static Mutex mut_ = null;

        static public string Path
        {
            get { return path_; }
            set 
            {
                // Creates the file's folder up front so later appends do not fail on a missing
                // directory. Setting null turns file logging off.
                if (value != null && !File.Exists(value))
                {
                    var fi = new FileInfo(value);
                    Directory.CreateDirectory(fi.DirectoryName);
                }
                path_ = value; 
            }
        }

        static public bool MultiThread
        {
            get { return mut_ != null; }
            set
            {
                // A Mutex makes concurrent FileLog calls append one at a time.
                if (value) mut_ = new Mutex();
                else mut_ = null;
            }
        }

        static public void FileLog(string s, string path)
        {
            //preparing
            if(mut_ != null)mut_.WaitOne();

            // Each entry is one line: date, time, a tab, then the text.
            string msg = String.Format("{0} {1}\t{2}\r\n",
                DTime.ToMMddyyyy(DateTime.Now.Date, "/"),
                DTime.ToPM_AM_Time(DateTime.Now.TimeOfDay),
                s);

            try
            {
                File.AppendAllText(path, msg);
            }
            finally
            {
                //releasing, also when the append throws
                if (mut_ != null)mut_.ReleaseMutex();
            }
        }

        public static void Trace(string s)
        {
            Trace(s, -1);
        }

        public static void Trace(string s, int filter)
        {
            bool log = false;
            // A negative filter always logs. Any other filter logs only if its flag is present and
            // true.
            if (filter < 0)
                log = true;
            else if (Flags.ContainsKey(filter) && Flags[filter])
                log = true;

            if (log)
                Log(s, 100);    
        }

        public static void Log(string s)
        {
            Log(s, 0);
        }

        public delegate void LogFunc(string s);
        public static LogFunc func = null;

        public static int Level = 0;

        public static void Log(string s, int level)
        {
            if (level <= Level)
            {
                // The callback runs before the file append and does not depend on Path.
                if(func != null)func(s);
                if(Path != null) FileLog(s, Path);
            }
        }
    }
}
