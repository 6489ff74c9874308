/*
 * Appends timestamped, typed lines to a log file in the application's base directory through one
 * shared Logger instance; LogException folds the exception's text into an Error entry.
 */
using System;
using System.IO;

namespace FtSettingsConverter.Logger
{
    public enum LogMessageType
    {
        Normal,
        Error
    }

    public class Logger
    {
        private static readonly Logger _instance = new Logger();

        private readonly string _logFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "FtSettingsConverter.log");

        public static Logger Instance
        {
            get { return _instance; }
        }

        public void Log(string message, LogMessageType type)
        {
            // Each call opens, appends to and closes the file, creating it if missing; a line
            // holds local time, the enum name, a colon and the message.
            File.AppendAllText(_logFile, DateTime.Now.ToString("yyyy.MM.dd HH:mm:ss") + " " + type + ": " + message + Environment.NewLine);
        }

        public void LogException(Exception e, string message)
        {
            Log(message + " " + e, LogMessageType.Error);
        }
    }
}
