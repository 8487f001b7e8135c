/*
 * Checks MicroTimer: readings gathered per name in the static Times table, the comma-separated
 * profiler table that WriteOutAllTimes builds, the mini log filled by StopMini, manual Start,
 * Pause, StartNew and Stop, and the console report from TimeThis. Times and the log lists are
 * static, so each test clears them first.
 */
namespace NORTALOR.UNITEST {
    using System;
    using System.Globalization;
    using System.Text.RegularExpressions;
    using System.Threading;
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

            // Name "a" has two readings and "b" has one. Each column is the name, the readings,
            // the average and one padding cell, and shorter columns are filled with " " down to
            // the longest.
            MicroTimer.WriteOutAllTimes(false, "", "", "", false);

            // A name, two readings, the average, then one row of padding.
            Assert.Equal(5, Log.LogListProfiler.Count);
            Assert.Equal("a,b,", Log.LogListProfiler[0]);
            // Row 3 holds a's average beside b's padding cell, and row 4 is padding for both
            // columns.
            Assert.EndsWith(" ,", Log.LogListProfiler[3]);
            Assert.Equal(" , ,", Log.LogListProfiler[4]);
        }

        [Fact]
        public void WriteMiniLogWritesWhatStopMiniGathered() {
            // Only StopMini(true) queues the reading for WriteMiniLog.
            new MicroTimer("mini", true).StopMini(true);

            MicroTimer.WriteMiniLog();

            Assert.Contains(Log.LogList, l_line => l_line.Contains("] mini took "));
        }

        [Fact]
        public void DisposeRecordsUnderTheNameExceptForJustDebugWindow() {
            using (new MicroTimer("block", true)) {
                Thread.Sleep(5);
            }
            // Created with false, this timer never ran, yet it still records a reading of 0.
            using (new MicroTimer("block", false)) {
            }
            // Passing true as the third argument keeps the reading out of Times.
            using (new MicroTimer("debug", true, true)) {
            }

            Assert.Equal(2, MicroTimer.Times["block"].Count);
            Assert.True(MicroTimer.Times["block"][0] >= 5);
            Assert.Equal(0, MicroTimer.Times["block"][1]);
            Assert.False(MicroTimer.Times.ContainsKey("debug"));
        }

        [Fact]
        public void StartPauseStartNewAndStopsReturnAndLogTheTime() {
            MicroTimer l_timer = new MicroTimer("t", false);
            // A timer made with false reads 0 until Start is called.
            Assert.Equal(0, l_timer.ElapsedMilliseconds());
            l_timer.Start();
            Thread.Sleep(20);
            l_timer.Pause();
            double l_paused = l_timer.ElapsedMilliseconds();
            Thread.Sleep(20);
            Assert.True(l_paused >= 20);
            // While paused, the reading does not move, despite the second sleep.
            Assert.Equal(l_paused, l_timer.ElapsedMilliseconds());

            // Cut, not rounded, to two decimals.
            float l_stopped = l_timer.Stop(true);
            Assert.Equal(Math.Round(l_paused, 2), l_paused);
            Assert.InRange(l_stopped - l_paused, -0.001, 0.0101);
            Assert.Single(Log.LogList);
            Assert.EndsWith("] t took " + l_stopped + " ms", Log.LogList[0]);

            // StartNew restarts from zero, so a short run stops below the earlier reading of 20 ms
            // or more.
            l_timer.StartNew();
            Assert.True(l_timer.Stop(false) < l_paused);
            // StopMini(false) does not queue the reading, so WriteMiniLog does not print it.
            new MicroTimer("unasked", true).StopMini(false);
            MicroTimer.WriteMiniLog();
            Assert.DoesNotContain(Log.LogList, l_line => l_line.Contains("unasked"));
        }

        [Fact]
        public void TimeThisPrintsTheAveragePerRunAndPerItem() {
            int l_runs = 0;
            string l_out = TestInput.ConsoleOutput(() => {
                // Two runs of a 10 ms action over 4 items: the average per run is printed, and so
                // is that average divided by 4.
                MicroTimer.TimeThis("sleep", 2, () => { l_runs++; Thread.Sleep(10); }, 4);
                MicroTimer.TimeThis("none", () => Thread.Sleep(10));
            });

            Assert.Equal(2, l_runs);
            // The overload without a run count reports in microseconds, so a 10 ms sleep reads
            // between 10000 and 100000.
            Match l_line = Regex.Match(l_out, @"^sleep: ([\d.]+)ms \(([\d.]+)ms per item\)\r?\nnone: ([\d.]+)us\)",
                                       RegexOptions.Multiline);
            Assert.True(l_line.Success, l_out);
            double l_perRun = double.Parse(l_line.Groups[1].Value, CultureInfo.InvariantCulture);
            Assert.InRange(l_perRun, 10, 100);
            Assert.Equal(l_perRun / 4, double.Parse(l_line.Groups[2].Value, CultureInfo.InvariantCulture), 0.01);
            Assert.InRange(double.Parse(l_line.Groups[3].Value, CultureInfo.InvariantCulture), 10000, 100000);
        }
    }
}
