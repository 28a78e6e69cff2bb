using System;
using System.IO;

namespace ToolsBag.SysLog
{
    public static class LogMessager
    {
        public enum LogMessageType
        {
            Error,
            Info
        }

        /// <summary>
        /// Appends one line (time, type, message) to the day's file in the Log folder under the
        /// application base directory, creating the folder when it is missing.
        /// </summary>
        public static void Write(String message, LogMessageType type)
        {
            DateTime now = DateTime.Now;
            string dirPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log");
            Directory.CreateDirectory(dirPath);

            string filePath = Path.Combine(dirPath, now.ToString("yyyyMMdd") + ".log");
            File.AppendAllText(filePath,
                string.Format("{0:yyyy-MM-dd HH:mm:ss} {1} {2}{3}", now, type, message, Environment.NewLine));
        }

        public static void WriteInfo(String message)
        {
            Write(message, LogMessageType.Info);
        }

        public static void WriteError(String message)
        {
            Write(message, LogMessageType.Error);
        }
    }
}
