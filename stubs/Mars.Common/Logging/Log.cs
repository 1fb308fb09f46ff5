// Stand-in for the maker's Mars.Common library: the program's log, one file in its data folder.
using System;
using System.IO;

namespace Mars.Common.Logging
{
    public static class Log
    {
        private static readonly object syncRoot = new object();

        public static string FilePath
        {
            get { return Path.Combine(AppInfo.DataDir, AppInfo.ProductName + ".log"); }
        }

        public static void Debug(string message)
        {
            System.Diagnostics.Debug.WriteLine(message);
        }

        public static void DebugFormat(string format, params object[] args)
        {
            Debug(string.Format(format, args));
        }

        public static void Info(string message)
        {
            Write("INFO", message);
        }

        public static void InfoFormat(string format, params object[] args)
        {
            Info(string.Format(format, args));
        }

        public static void Error(string message)
        {
            Write("ERROR", message);
        }

        public static void ErrorFormat(string format, params object[] args)
        {
            Error(string.Format(format, args));
        }

        private static void Write(string level, string message)
        {
            try
            {
                lock (syncRoot)
                {
                    Directory.CreateDirectory(AppInfo.DataDir);
                    File.AppendAllText(FilePath, string.Format("{0:yyyy-MM-dd HH:mm:ss} {1} {2}{3}", DateTime.Now, level, message, Environment.NewLine));
                }
            }
            catch (IOException)
            {
                // the log is best effort: the program goes on without it
            }
        }
    }
}
