using System;
using System.Diagnostics;

namespace REX.Common
{
    /// <summary>
    /// Writes framework messages to the trace listeners, each prefixed with the source set last.
    /// </summary>
    public static class REXLogger
    {
        public enum Level
        {
            LOG = 0,
            ERROR = 1,
            CRITICAL = 2
        }

        private static string Source = "";

        public static void Set(string Name)
        {
            Source = Name ?? "";
        }

        public static void Log(string Message)
        {
            Log(Level.LOG, Message, null);
        }

        public static void Log(string Message, Exception Ex)
        {
            Log(Level.LOG, Message, Ex);
        }

        public static void Log(Level Type, string Message)
        {
            Log(Type, Message, null);
        }

        public static void Log(Level Type, string Message, Exception Ex)
        {
            string Line = string.Format("[{0}] {1} {2}", Type, Source, Message);
            if (Ex != null)
                Line += Environment.NewLine + Ex;
            Trace.WriteLine(Line);
        }
    }
}
