/*
 * Checks the Log's in-memory lists: which writes land in LogList, the timestamp prefix, the crash
 * dump layout, and that profiler rows go to the console and to their own list.
 */
namespace NORTALOR.UNITEST {
    using System;
    using System.IO;
    using System.Text;
    using NORTALOR.OUTPUT;
    using Xunit;

    public class LogTests {
        /// <summary>
        /// The lists are also cleared because the game's start and other tests have already written
        /// to them.
        /// </summary>
        public LogTests() {
            Log.Initialize();
            Log.LogList.Clear();
            Log.LogListProfiler.Clear();
        }

        [Fact]
        public void WriteWithTwoLevelsWritesOnlyWhenBothAreWithinTheWorldLevel() {
            // The first write passes, but the second is dropped because one of its two levels is
            // DebugOnly, even though a one-level DebugOnly write is logged.
            Log.Write("both", LogLevel.Warning, LogLevel.Error);
            Log.Write("one outside", LogLevel.Warning, LogLevel.DebugOnly);

            Assert.Single(Log.LogList);
            Assert.Matches(@"^\[\d\d:\d\d:\d\d:\d\d\d\] both$", Log.LogList[0]);
        }

        [Fact]
        public void LogDumpDataWritesReasonRunTimeAndLog() {
            Log.Write("first", LogLevel.Always);
            MemoryStream l_stream = new MemoryStream();

            Log.LogDumpData("crashed", new StreamWriter(l_stream));

            // The dump is laid out as the reason, then the run time, then each logged line in
            // order.
            string[] l_lines = Encoding.UTF8.GetString(l_stream.ToArray()).Split(Environment.NewLine);
            Assert.Equal("crashed", l_lines[0]);
            Assert.Matches(@"^Run time: .+ h, .+ min, .+ s$", l_lines[1]);
            Assert.EndsWith("] first", l_lines[2]);
        }

        [Fact]
        public void WritesAddTimestampedLinesAtAnyLevel() {
            Log.Write("debug", LogLevel.DebugOnly);
            Log.WriteQuick("quick");
            Log.WriteQuickProfiling("profiling");

            Assert.Equal(3, Log.LogList.Count);
            Assert.Matches(@"^\[\d\d:\d\d:\d\d:\d\d\d\] debug$", Log.LogList[0]);
            Assert.EndsWith("] quick", Log.LogList[1]);
            Assert.EndsWith("] profiling", Log.LogList[2]);
        }

        [Fact]
        public void WriteProfilerGoesToTheConsoleAndItsOwnList() {
            string l_out = TestInput.ConsoleOutput(() => Log.WriteProfiler("row"));

            Assert.Equal("row" + Environment.NewLine, l_out);
            Assert.Equal(new[] { "row" }, Log.LogListProfiler);
            Assert.Empty(Log.LogList);
        }
    }
}
