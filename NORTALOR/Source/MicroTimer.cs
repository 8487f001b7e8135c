using System;
using System.Collections.Generic;
using System.Diagnostics;


namespace NortaLor.Source
{
    /// <summary>
    /// This class is used to time actions in a loop so
    /// you can profile methods.
    /// </summary>

    public class MicroTimer : IDisposable
    {
        /// <summary>
        /// Filled only by StopMini, and only when asked to write; nothing shown ever clears it.
        /// </summary>
        private static readonly List<string> LogStrings = new List<string>();
        /// <summary>
        /// Shared by every instance and keyed by timer name, so timers with the same name pile
        /// their readings into one list. Dispose is the only writer.
        /// </summary>
        public static readonly Dictionary<string, List<float>> Times = new Dictionary<string, List<float>>();

        /// <summary>
        /// The name under which this timer's results are stored.
        /// </summary>
        public readonly string name;

        /// <summary>
        /// Replaced, not reset, by StartNew, so any earlier elapsed time is thrown away.
        /// </summary>
        Stopwatch timer;
        private bool JustDebugWindow;


        /// <summary>
        /// Standard constructor.
        /// </summary>
        public MicroTimer(string in_Name, bool in_AutoStart)
        {
            timer = in_AutoStart ? Stopwatch.StartNew() : new Stopwatch();
            name = in_Name;
        }



        /// <summary>
        /// When in_JustDebugWindow is true, Dispose records nothing into Times.
        /// </summary>
        public MicroTimer(string in_Name, bool in_AutoStart, bool in_JustDebugWindow)
        {
            JustDebugWindow = in_JustDebugWindow;
            timer = in_AutoStart ? Stopwatch.StartNew() : new Stopwatch();
            name = in_Name;
        }

        /// <summary>
        /// This is to restart the watch.
        /// </summary>
        public void StartNew()
        {
            // A fresh watch that starts at zero, unlike Start, which resumes the current one and
            // keeps adding to it.
            timer = Stopwatch.StartNew();
        }

        public void Start()
        {
            timer.Start();
        }

        public void Pause()
        {
            timer.Stop();
        }

        /// <summary>
        /// This method allows you to specify a method that you want to repeat.
        /// Useful for performance testing.
        /// </summary>
        public static void TimeThis(string in_Name, int in_Repeat, Action in_Action, double in_LengthOfCollection)
        {
            // The timing covers the whole loop, including its own overhead, and the sum is then
            // divided by the repeat count.
            Stopwatch miniTimer = Stopwatch.StartNew();

            // A repeat count of zero runs nothing, and the division below becomes 0/0, which gives
            // NaN.
            for (int i = 0; i < in_Repeat; ++i)
            {
                in_Action();
            }

            // We need to get milliseconds avergae
            double l_TimeMilli = miniTimer.Elapsed.TotalMilliseconds / in_Repeat;

            // Get microsecond average
            if (in_LengthOfCollection > 0)
            {
                // The per-item figure is the average for one run divided by the collection length,
                // so a 12 ms run over 400 items prints 0.03 ms per item.
                Console.WriteLine("{0}: {1:0.00}ms ({2:0.00}ms per item)", in_Name, l_TimeMilli, l_TimeMilli / in_LengthOfCollection);
                return;
            }
            // Any length of zero or less ends up here. The average is printed in microseconds, so
            // 2.5 ms prints as 2500.00us.
            Console.WriteLine("{0}: {1:0.00}us)", in_Name, l_TimeMilli * 1000);
        }

        public static void TimeThis(string in_Name, Action in_Action)
        {
            TimeThis(in_Name, 1, in_Action, 0);
        }

        public static void TimeThis(string in_Name, int in_Repeat, Action in_Action)
        {
            TimeThis(in_Name, in_Repeat, in_Action, 0);
        }

        public static void TimeThis(string in_Name, Action in_Action, double in_LengthOfCollection)
        {
            TimeThis(in_Name, 1, in_Action, in_LengthOfCollection);
        }

        /// <summary>
        /// This is a manual method to end the timer. You may want to do this in rare cases.
        /// </summary>
        public float Stop(bool WriteToLog)
        {
            // Stops before reading, so the value written to the log and the value returned are the
            // same.
            timer.Stop();

            if (WriteToLog)
                NORTALOR.OUTPUT.Log.Write(name + " took " + GetMilliseconds() + " ms", NORTALOR.OUTPUT.LogLevel.Always);

            return GetMilliseconds();
        }


        public float StopMini(bool WriteToLog)
        {
            timer.Stop();

            if (WriteToLog)
                LogStrings.Add(name + " took " + GetMilliseconds() + " ms");

            return GetMilliseconds();
        }

        public double ElapsedMilliseconds()
        {
            // Cuts the value down to two decimals rather than rounding, so 3.4567 becomes 3.45.
            // The int cast caps this at about 21474 ms.
            return ((int)(timer.Elapsed.TotalMilliseconds * 100)) / 100d;
        }

        public static void WriteMiniLog()
        {
            for (int i = 0; i < LogStrings.Count; ++i)
            {
                NORTALOR.OUTPUT.Log.Write(LogStrings[i], NORTALOR.OUTPUT.LogLevel.Always);
            }
        }

        /// <summary>
        /// This is the dispose method that lets C# auto-magically handle things.
        /// This is hacky and you need the curly braces on the using to handle the
        /// elapsed time.
        ///
        /// IDisposable is extrememly powerful. Use me!
        /// </summary>
        public void Dispose()
        {
            // Does not stop the watch, so a timer that is still running records the time elapsed
            // up to the moment of disposal.
            if (JustDebugWindow)
                return;

            if (Times.ContainsKey(name))
            {
                Times[name].Add(GetMilliseconds());
            }
            else
            {
                // The first reading for a name creates its list; readings after that append to it.
                Times.Add(name, new List<float>());
                Times[name].Add(GetMilliseconds());
            }
        }

        private float GetMilliseconds()
        {
            return timer.Elapsed.Ticks / (float)TimeSpan.TicksPerMillisecond;
        }

        public static void WriteOutAllTimes(bool DidCrash, string CrashLog1, string CrashLog2, string BetterName, bool AutoTest)
        {
            int l_Pos = 0;
            int l_MaxLines = 0;
            List<List<string>> l_ResultStringList = new List<List<string>>();

            // Each name becomes a column: the name, then each reading, then the average. Because a
            // column holds two more rows than it has readings, rows run to l_MaxLines + 3.
            foreach (KeyValuePair<string, List<float>> pair in Times)
            {
                if (pair.Value.Count > l_MaxLines)
                    l_MaxLines = pair.Value.Count;
                l_ResultStringList.Add(new List<string>());
                l_ResultStringList[l_Pos].Add(pair.Key);

                float l_Average = 0;
                foreach (float f in pair.Value)
                {
                    l_ResultStringList[l_Pos].Add(f.ToString());
                    l_Average += f;
                }
                // Lists only come into being with one reading already in them, so Count is never
                // zero here.
                l_Average /= pair.Value.Count;

                l_ResultStringList[l_Pos].Add(l_Average.ToString());

                l_Pos++;
            }

            // Columns shorter than the longest one are filled out with " ," so that every row
            // lines up.
            for (int line = 0; line < l_MaxLines + 3; line++)
            {
                string l_LineString = "";
                for (int i = 0; i < l_ResultStringList.Count; i++)
                {
                    if (line < l_ResultStringList[i].Count)
                        l_LineString += (l_ResultStringList[i][line]) + ",";
                    else
                        l_LineString += " ,";
                }
                NORTALOR.OUTPUT.Log.WriteProfiler(l_LineString);
            }
        }
    }
}
