/*
 * Turns one DeviceRecording into XML and back, and builds the device's file name for a recording.
 * A single XmlSerializer is shared by every instance. Both transfer methods pass any exception to
 * the error logger given to the constructor and then rethrow it, so callers still see the failure.
 * Reading goes through an XmlReader that refuses a DTD and resolves no external resources.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using Ralnotec.Profiler.ErrorLogger;

namespace Ralnotec.Profiler.DAL
{
    /// <summary>
    /// Reads and writes a recording file: one DeviceRecording as XML.
    /// </summary>
    public class DeviceRecordingSerializer
    {
        private const char _sepchar = '!';
        private const string _fileExtension = ".dat";
        private const string _datetimeFormat = "yyyyMMdd_HHmmss";

        private static readonly XmlSerializer _serializer = new XmlSerializer(typeof(DeviceRecording));
        private readonly IErrorLogger _errorLogger;

        public DeviceRecordingSerializer(IErrorLogger errorLogger)
        {
            _errorLogger = errorLogger;
        }

        /// <summary>
        /// The device's name for a recording file: "folder!machine!datetime.dat".
        /// </summary>
        public static string GenerateRecordingFilename(string folderName, string machineName, DateTime datetimeCreated)
        {
            // The time is written as year, month and day, an underscore, then the 24-hour hour,
            // minute and second, with no separators; a '!' inside either name would make the parts
            // hard to split apart again.
            return folderName + _sepchar + machineName + _sepchar + datetimeCreated.ToString(_datetimeFormat) + _fileExtension;
        }

        public void SerializeToFile(TextWriter writer, DeviceRecording recording)
        {
            try
            {
                _serializer.Serialize(writer, recording);
            }
            catch (Exception e)
            {
                _errorLogger.WriteLogEntry("DeviceRecordingSerializer.SerializeToFile", e);
                // A bare throw keeps the original stack trace after logging.
                throw;
            }
        }

        public DeviceRecording DeserializeFromFile(Stream stream)
        {
            try
            {
                XmlReaderSettings settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
                // Disposing the reader here leaves the caller's stream open, since the settings
                // keep the default CloseInput of false; the caller still owns and closes that
                // stream.
                using (XmlReader reader = XmlReader.Create(stream, settings))
                {
                    return (DeviceRecording)_serializer.Deserialize(reader);
                }
            }
            catch (Exception e)
            {
                _errorLogger.WriteLogEntry("DeviceRecordingSerializer.DeserializeFromFile", e);
                throw;
            }
        }
    }
}
