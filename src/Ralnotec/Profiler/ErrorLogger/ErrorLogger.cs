/*
 * Writes error-level entries through the NLog logger named "logfile", behind one shared instance
 * built by the static constructor. Each public overload formats its text and passes it to
 * LogErrorMessage, which looks the logger up on first use and caches it in a static field. Lookup
 * or write failures go to the console instead of to the caller.
 */
using System;
using System.IO;
using System.Text;
using NLog;

namespace Ralnotec.Profiler.ErrorLogger
{

    public class ErrorLogger : IErrorLogger
    {
        public static ErrorLogger Instance { get; private set; }

        static ErrorLogger()
        {
            Instance = new ErrorLogger();
        }

        private static void CreateEventLogFile()
        {
            try
            {
                _eventLog = LogManager.GetLogger("logfile");
            }
            catch(Exception e)
            {
                _eventLog = null;
                // Clearing the cache makes the next call retry the lookup; LogErrorMessage catches
                // this and prints it.
                throw new ApplicationException("Exception when creating Error Log File", e);
            }
            if (_eventLog == null)
            {
                throw new ApplicationException("Error Log File was not created");
            }
        }


        private static Logger _eventLog;

        private static void LogErrorMessage(string message)
        {
            try
            {
                if (_eventLog == null)
                {
                    CreateEventLogFile();
                }
                if (_eventLog != null)
                {
                    _eventLog.Error(message);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("LogErrorMessage exception: " + e + ". Input message: " + message);
            }

            // This check is outside the try, so the exception reaches the caller, after the entry
            // was already passed to Error.
            if (_eventLog != null && !_eventLog.IsErrorEnabled)
            {
                throw new ApplicationException("Logging for Errors is not enabled");
            }
        }

        public void WriteLogEntry(string message)
        {
            LogErrorMessage("Message: " + message);
        }

        public void WriteLogEntry(string message, Exception exception)
        {
            // Yields two entries: this text without the "Message: " prefix, then the formatted
            // exception.
            LogErrorMessage(message);
            WriteLogEntry(exception);
        }


        public void WriteLogEntry(Exception exception)
        {
            var str = new StringBuilder();
            str.Append("Exception: " + exception);
            // A null exception throws here; the inner exception and stack trace go on
            // CRLF-separated indented lines.
            if (exception.InnerException != null)
            {
                str.Append("\r\n   Inner: " + exception.InnerException);
            }
            if (exception.StackTrace != null)
            {
                str.Append("\r\n   Stack Trace: " + exception.StackTrace);
            }
            LogErrorMessage(str.ToString());
        }
    }
}
