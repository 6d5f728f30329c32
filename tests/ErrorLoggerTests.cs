/*
 * Writes one entry through the shared error logger and checks that both its message and its
 * exception's message reach Logs/ErrorLog.txt beside the test binaries.
 */
using System;
using System.IO;
using Ralnotec.Profiler.ErrorLogger;
using Xunit;

namespace Ralnotec.Desktop.Tests
{
    public class ErrorLoggerTests
    {
        [Fact]
        public void EntryWrittenThroughInstanceReachesTheLogFile()
        {
            var marker = "marker-" + Guid.NewGuid();
            ErrorLogger.Instance.WriteLogEntry(marker, new InvalidOperationException("inner-problem"));
            // NLog may still hold the entry in a buffer, so the file is read only after a flush.
            NLog.LogManager.Flush();
            var logFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Logs", "ErrorLog.txt");
            var text = File.ReadAllText(logFile);
            Assert.Contains(marker, text);
            Assert.Contains("inner-problem", text);
        }
    }
}
