/*
 * Writes error and information entries to the Windows event log under a given source, registering
 * the source under LOG_NAME the first time it is seen. Both methods do nothing while
 * ENABLE_LOGGING is false. If the event log cannot be used, the same text goes to Logger.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace UtilsLibrary.Log
{
    /// <summary>
    /// Encapsulates an MS Windows logging utility
    /// </summary>
    public class MSLogger
    {
        #region Constants
        public const string SOURCE_ANYSIGN = "AnySign";
        public const string SOURCE_ANYSIGN_VERIFIER = "AnySign Verifier";
        public const string SOURCE_ANYSIGN_UTILS = "AnySign Utilities";
        #endregion

        #region Fields
        /// <summary>
        /// Read only when a new source is registered; a source that already exists keeps writing to
        /// whatever log it was registered with.
        /// </summary>
        public static string LOG_NAME = "Teltalin";
        #endregion

        /// <summary>
        /// False by default, so every call returns at once and the Logger fallback is not reached
        /// either.
        /// </summary>
        public static bool ENABLE_LOGGING = false;

        #region Methods
        /// <summary>
        /// Public method to write an error message to the log
        /// </summary>
        /// <param name="source"></param>
        /// <param name="data"></param>
        public static void WriteError(String source, String data, Exception ex)
        {
            if (!ENABLE_LOGGING)
            {
                return;
            }

            try
            {
                // Checking for or creating a source can throw, for example without sufficient
                // rights; the catch then falls back to Logger.
                if (!EventLog.SourceExists(source))
                {
                    EventLog.CreateEventSource(source, LOG_NAME);
                }

                EventLog log = new EventLog();
                log.Source = source;

                String logData = data;
                if (ex != null)
                {
                    // For example: "Error deleting\r\nException
                    // Message:\r\n<message>\r\n\r\nException Stack Trace:\r\n<trace>".
                    logData = logData + "\r\nException Message:\r\n" + ex.Message + "\r\n\r\nException Stack Trace:\r\n" + ex.StackTrace;
                }
                
                log.WriteEntry(logData, EventLogEntryType.Error); 
            }
            catch (Exception)
            {
                // The fallback receives the source as a prefix and the caller's exception, not the
                // one raised by the event log.
                Logger.WriteError(source + ": " + data, ex);
            }
        }

        public static void WriteInfo(String source, String data)
        {
            if (!ENABLE_LOGGING)
            {
                return;
            }

            try
            {
                if (!EventLog.SourceExists(source))
                {
                    EventLog.CreateEventSource(source, LOG_NAME);
                }

                EventLog log = new EventLog();
                log.Source = source;                
                log.WriteEntry(data, EventLogEntryType.Information); 
            }
            catch (Exception)
            {
                Logger.WriteInfo(source + ": " + data);
            }
        }
        #endregion
    }
}
