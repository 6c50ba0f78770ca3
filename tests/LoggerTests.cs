/*
 * Checks Logger's level and flag filtering, its timestamped file lines, the FuncStart and FuncEnd
 * trace lines, and that a failed append in multi-thread mode does not block other threads.
 * Logger's state is static, so each change is undone in a finally block before the assertions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using Utils;
using Xunit;

namespace Tests
{
    public class LoggerTests
    {
        /// <summary>
        /// NoInlining keeps this test's own stack frame, so the trace can name it as Traced's
        /// caller.
        /// </summary>
        [Fact]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void J11_Logging()
        {
            var seen = new List<string>();
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString(), "log.txt");
            try
            {
                // func receives each message that passes the filters, and Path names the file log.
                Logger.func = seen.Add;
                Logger.Path = path;
                Logger.Log("first");
                // Filtered out at the default level 0. At level 100 a plain Trace passes, a
                // flagged Trace passes only when its flag is set, and a Log at 101 stays filtered.
                Logger.Trace("hidden at level 0");
                Logger.Level = 100;
                Logger.Trace("traced");
                Logger.Flags[5] = true;
                Logger.Trace("flag 5", 5);
                Logger.Trace("flag 6", 6);
                Logger.Log("too deep", 101);
                Logger.FileLog("direct", path);
            }
            finally
            {
                Logger.func = null;
                Logger.Level = 0;
                Logger.Flags.Clear();
            }
            Assert.Equal(new[] { "first", "traced", "flag 5" }, seen);
            var lines = File.ReadAllLines(path);
            // Four lines: first, traced, flag 5 and direct. The filtered messages reach neither
            // func nor the file.
            Assert.Equal(4, lines.Length);
            // Each line is a month-first timestamp with AM or PM, a tab, then the text.
            Assert.Matches(@"^\d\d/\d\d/\d{4} \d\d:\d\d [AP]M\tfirst$", lines[0].TrimEnd('\r'));
            Assert.EndsWith("\tdirect", lines[3].TrimEnd('\r'));

            // the traced method and its caller are named
            var traced = new StringWriter();
            var listener = new System.Diagnostics.TextWriterTraceListener(traced);
            System.Diagnostics.Trace.Listeners.Add(listener);
            try
            {
                Traced();
            }
            finally
            {
                System.Diagnostics.Trace.Listeners.Remove(listener);
            }
            listener.Flush();
            Assert.Contains("Traced called by J11_Logging", traced.ToString());
            Assert.Contains("End of Traced", traced.ToString());

            // an append that fails, here to a folder, still lets another thread log
            var dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(dir);
            Logger.MultiThread = true;
            try
            {
                // Appending to a folder path throws.
                Assert.ThrowsAny<Exception>(() => Logger.FileLog("lost", dir));
                var other = new Thread(() => Logger.FileLog("next", Path.Combine(dir, "log.txt"))) { IsBackground = true };
                other.Start();
                // Finishing within five seconds shows that the failed append left nothing held to
                // block another thread.
                Assert.True(other.Join(5000));
            }
            finally
            {
                Logger.MultiThread = false;
            }
            Assert.EndsWith("\tnext", File.ReadAllText(Path.Combine(dir, "log.txt")).TrimEnd());
        }

        /// <summary>
        /// NoInlining keeps Traced as its own frame, so its name shows in the trace.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static void Traced()
        {
            Logger.FuncStart();
            Logger.FuncEnd();
        }
    }
}
