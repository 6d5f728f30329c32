/*
 * Exports database recordings to files in a directory that must already exist, writing one file
 * per recording. The constructor checks the directory and creates the database helper and
 * serializer that every export shares. Each export builds a filename from the recording's folder
 * name, machine name and creation time, loads the full device recording through the helper, and
 * serializes it into that file. Exceptions are caught per recording and reported in its result, so
 * a batch continues past a failing item.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Ralnotec.Desktop.DAL.Compact;
using Ralnotec.Profiler.DAL;
using System.IO;

using Ralnotec.Profiler.ErrorLogger;

namespace Ralnotec.Desktop.DatabaseExportImport
{
    public class PTRFileExporter
    {
        private const char _sepchar = '!';
        private const string _fileExtension = ".ptr";

        private readonly RalnotecCompact _LINQContextSource;      

        private readonly string _targetDirectory;

        private DatabaseHelper _dbHelperSource;

        private DeviceRecordingSerializer _deviceRecordingSerializer;

        public PTRFileExporter(RalnotecCompact LINQContextSource, string targetDirectory)
        {
            _LINQContextSource = LINQContextSource;

            _targetDirectory = targetDirectory;

            _dbHelperSource = new DatabaseHelper(_LINQContextSource);
            _deviceRecordingSerializer = new DeviceRecordingSerializer(ErrorLogger.Instance);

            // The directory is checked only here, so if it disappears later, each export fails
            // inside its own catch rather than throwing.
            if (!Directory.Exists(_targetDirectory))
            {
                throw new RalnotecApplicationException("Output Folder '" + _targetDirectory + "' does not exist.");
            }
        }

        /// <summary>
        /// Returns one result per input recording, in input order; an empty list gives an empty
        /// result.
        /// </summary>
        public List<DatabaseExporterResult> ExportRecordings(List<Recordings> recordingList)
        {
            var result = new List<DatabaseExporterResult>();

            foreach (var recording in recordingList)
            {
                var outputitem = ExportRecording(recording);

                result.Add(outputitem);
            }

            return result;
        }

        public DatabaseExporterResult ExportRecording(Recordings recording)
        {
            var result = new DatabaseExporterResult();

            result.Recording = recording;
            // Starts as Failed so any exception before the success line leaves the failure status
            // in place.
            result.Result = RecordExportResult.Failed;

            try
            {
                string ptrFilename = DeviceRecordingSerializer.GenerateRecordingFilename(recording.GetFolder(_LINQContextSource).FolderName, recording.Machines.MachineName, recording.DatetimeCreated);

                ptrFilename = Path.Combine(_targetDirectory, ptrFilename);

                //*************************************
                //Create Output file
                //*************************************
                // Append is false, so an existing file with this name is overwritten;
                // Encoding.Default is the system's ANSI code page.
                using (StreamWriter outputfile = new StreamWriter(ptrFilename, false, Encoding.Default))
                {
                    // The file is already created or truncated at this point, so if loading
                    // throws, an empty file stays at the target path.
                    DeviceRecording deviceRecording = _dbHelperSource.LoadDeviceRecordingFromDatabase(recording);

                    _deviceRecordingSerializer.SerializeToFile(outputfile, deviceRecording);

                    outputfile.Flush();
                }

                // Reached only after the writer has been flushed and disposed without an
                // exception.
                result.Result = RecordExportResult.OK;
            }
            catch (Exception exception)
            {
                result.Result = RecordExportResult.Failed;
                result.Message = exception.Message;
            }
            return result;
        }


    }
}
