using System;
using System.IO;
using UtilsLibrary.Utils;

namespace UtilsLibrary.Log
{
    /// <summary>
    /// Writes log entries to a file in the temporary folder, where the event log can't be written
    /// </summary>
    public class Logger
    {
        private static string LogFile
        {
            get { return Path.Combine(Path.GetTempPath(), MSLogger.LOG_NAME + ".log"); }
        }

        public static void WriteError(String data, Exception ex)
        {
            if (ex != null)
                data += "\r\nException Message:\r\n" + ex.Message + "\r\n\r\nException Stack Trace:\r\n" + ex.StackTrace;
            write("Error", data);
        }

        public static void WriteInfo(String data)
        {
            write("Information", data);
        }

        private static void write(String type, String data)
        {
            FileUtils.AppendDataAsText(DateTime.Now + " " + type + ": " + data + "\r\n", LogFile);
        }
    }
}
