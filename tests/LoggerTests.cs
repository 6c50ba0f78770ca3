using System;
using System.Collections.Generic;
using System.IO;
using Utils;
using Xunit;

namespace Tests
{
    public class LoggerTests
    {
        [Fact]
        public void J11_Logging()
        {
            var seen = new List<string>();
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString(), "log.txt");
            try
            {
                Logger.func = seen.Add;
                Logger.Path = path;
                Logger.Log("first");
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
            Assert.Equal(4, lines.Length);
            Assert.Matches(@"^\d\d/\d\d/\d{4} \d\d:\d\d [AP]M\tfirst$", lines[0].TrimEnd('\r'));
            Assert.EndsWith("\tdirect", lines[3].TrimEnd('\r'));
        }
    }
}
