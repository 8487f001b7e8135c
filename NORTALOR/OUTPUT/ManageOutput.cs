/*
 * Collects timestamped debug messages in memory and writes them out on demand. The Write overloads
 * add entries to the shared LogList, each prefixed with the time of day. The three-argument Write
 * first checks both of its flags against a fixed mask that the static constructor builds.
 * WriteProfiler keeps a separate list and also echoes each line to the console. Initialize should
 * run before LogDumpData, which uses the recorded start time to report run length and then copies
 * LogList to a supplied writer.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace NORTALOR.OUTPUT
{
    /// <summary>
    /// Each value is a separate bit, so levels can be combined; Always is zero, so every mask
    /// contains it.
    /// </summary>
    [Flags]
    public enum LogLevel
    {
        Always = 0x00000000,
        DebugOnly = 0x00000001,
        ReleaseOnly = 0x00000002,
        Warning = 0x00000004,
        Error = 0x00000008,
        Log = 0x00000010,
        Profiling = 0x00000020,
    }

    public static class Log
    {
        /// <summary>
        /// Set once in the static constructor to Always, Log, Profiling, Warning and Error;
        /// DebugOnly and ReleaseOnly are not included.
        /// </summary>
        private static readonly LogLevel WorldLogLevel;

        private static DateTime StartingDateTime;
        public static List<String> LogList;
        public static List<String> LogListFramerate;
        public static List<String> LogListParticles;
        public static List<String> LogListProfiler;

        static Log()
        {
            LogList = new List<string>();
            LogListFramerate = new List<string>();
            LogListParticles = new List<string>();
            LogListProfiler = new List<string>();

            WorldLogLevel = LogLevel.Always | LogLevel.Log;
            WorldLogLevel |= LogLevel.Profiling;
            WorldLogLevel = WorldLogLevel | LogLevel.Warning;
            WorldLogLevel |= LogLevel.Error;
        }

        public static void Initialize()
        {
            StartingDateTime = DateTime.Now;
        }

        /// <summary>
        /// Appends whatever level is passed, using the stamp format [HH:mm:ss:fff], for example
        /// [09:05:03:007] Message.
        /// </summary>
        public static void Write(string Message, LogLevel LogLevel)
        {
            DateTime l_now = DateTime.Now;
            string l_logMessage;
            l_logMessage = "[" + l_now.Hour.ToString("00") + ":" + l_now.Minute.ToString("00") + ":" + l_now.Second.ToString("00") + ":" + l_now.Millisecond.ToString("000") + "] " + Message;
            LogList.Add(l_logMessage);
        }

        /// <summary>
        /// Calls are compiled out unless DEBUG is defined. A message is kept only when every bit of
        /// both levels is in WorldLogLevel: Warning with Error passes, DebugOnly fails, and Always
        /// always passes.
        /// </summary>
        [Conditional("DEBUG")]
        public static void Write(string Message, LogLevel LogLevel, LogLevel LogLevel2)
        {
            if ((WorldLogLevel & LogLevel) == LogLevel)
                if ((WorldLogLevel & LogLevel2) == LogLevel2)
                {
                    Write(Message);
                }
        }

        [Conditional("DEBUG")]
        public static void WriteQuick(string Message)
        {
            DateTime l_now = DateTime.Now;
            string l_logMessage;
            l_logMessage = "[" + l_now.Hour.ToString("00") + ":" + l_now.Minute.ToString("00") + ":" + l_now.Second.ToString("00") + ":" + l_now.Millisecond.ToString("000") + "] " + Message;
            LogList.Add(l_logMessage);
        }

        [Conditional("DEBUG")]
        public static void WriteQuickProfiling(string Message)
        {
            DateTime l_now = DateTime.Now;
            string l_logMessage;
            l_logMessage = "[" + l_now.Hour.ToString("00") + ":" + l_now.Minute.ToString("00") + ":" + l_now.Second.ToString("00") + ":" + l_now.Millisecond.ToString("000") + "] " + Message;
            LogList.Add(l_logMessage);
        }

        [Conditional("DEBUG")]
        public static void WriteBlankLine()
        {
        }

        [Conditional("DEBUG")]
        private static void Write(string message)
        {
            DateTime l_now = DateTime.Now;
            string l_logMessage;
            l_logMessage = "[" + l_now.Hour.ToString("00") + ":" + l_now.Minute.ToString("00") + ":" + l_now.Second.ToString("00") + ":" + l_now.Millisecond.ToString("000") + "] " + message;
            LogList.Add(l_logMessage);
        }

        /// <summary>
        /// No timestamp is added, and LogDumpData does not write these lines.
        /// </summary>
        public static void WriteProfiler(string in_Message)
        {
            Console.WriteLine(in_Message);
            LogListProfiler.Add(in_Message);
        }

        public static void LogDumpData(string Reason, StreamWriter sw)
        {
            // StartingDateTime keeps its default until Initialize has been called.
            DateTime l_end = DateTime.Now;

            double hour = l_end.Hour - StartingDateTime.Hour;
            double minute = hour * 60 + (l_end.Minute - StartingDateTime.Minute);
            double second = minute * 60 + (l_end.Second - StartingDateTime.Second);
            // Only clock-of-day parts are subtracted, and borrows resolve through the sums. Start
            // 10:59:50.500, end 11:00:10.250 gives hour 1, minute 1, second 20, and mili 19750.
            double mili = second * 1000 + (l_end.Millisecond - StartingDateTime.Millisecond);

            // Each unit now holds the whole run time. Mili 19750 gives 19.75 s, about 0.329 min
            // and 0.0055 h, not a split into parts.
            second = mili / (1000);
            minute = second / 60;
            hour = minute / 60;

            sw.WriteLine(Reason);
            sw.WriteLine("Run time: " + hour + " h, " + minute + " min, " + second + " s");
            foreach (string l_Line in LogList)
            {
                sw.WriteLine(l_Line);
            }
            // Flush so the buffered lines reach the underlying stream even if the writer is never
            // closed.
            sw.Flush();
        }

        public static string GetGamerName()
        {
            return "XBOX 360";
        }

        public static void WriteToForm(string in_Used)
        {
        }

        public static void WriteAutoTest(string in_Testname, bool DidTestPass)
        {
        }

        public static void WriteAutoTest(string Note)
        {
        }
    }

    public struct TestResult
    {
        public string TestName;
        public bool Result;
        public bool IsNote;
    }
}
