/*
 * Contract for writing a log entry from a message, an exception, or both.
 */
using System;

namespace Ralnotec.Profiler.ErrorLogger
{

    public interface IErrorLogger
    {
        void WriteLogEntry(string message);
        void WriteLogEntry(string message, Exception exception);        
        void WriteLogEntry(Exception exception);
    }
}
