namespace NORTALOR.UNITEST {
    using NortaLor.Source;
    using NORTALOR.OUTPUT;
    using Xunit;

    public class MicroTimerTests {
        public MicroTimerTests() {
            MicroTimer.Times.Clear();
            Log.LogList.Clear();
            Log.LogListProfiler.Clear();
        }

        [Fact]
        public void WriteOutAllTimesPutsOutOneRowPerLine() {
            using (new MicroTimer("a", true)) {
            }
            using (new MicroTimer("a", true)) {
            }
            using (new MicroTimer("b", true)) {
            }

            MicroTimer.WriteOutAllTimes(false, "", "", "", false);

            // A name, two readings, the average, then one row of padding.
            Assert.Equal(5, Log.LogListProfiler.Count);
            Assert.Equal("a,b,", Log.LogListProfiler[0]);
            Assert.EndsWith(" ,", Log.LogListProfiler[3]);
            Assert.Equal(" , ,", Log.LogListProfiler[4]);
        }

        [Fact]
        public void WriteMiniLogWritesWhatStopMiniGathered() {
            new MicroTimer("mini", true).StopMini(true);

            MicroTimer.WriteMiniLog();

            Assert.Contains(Log.LogList, l_line => l_line.Contains("] mini took "));
        }
    }
}
