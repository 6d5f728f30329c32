using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Ralnotec.Desktop.DAL.Compact;
using Ralnotec.Profiler.DAL;
using Ralnotec.Profiler.ErrorLogger;

namespace Ralnotec.Desktop.Tests.Support
{
    /// <summary>
    /// Database files and recording files for the tests, made through the program's own code: a
    /// new database from DatabaseConnectionHelpers, recordings written by DeviceRecordingSerializer
    /// and imported by DatabaseHelper.ImportRecordingFileToDatabase.
    /// </summary>
    internal static class TestData
    {
        public static readonly DateTime ShapeCreated = new DateTime(2024, 3, 1, 10, 0, 0);
        public static readonly DateTime BarCreated = new DateTime(2024, 3, 2, 11, 30, 0);

        public static string NewFolder()
        {
            var folder = Path.Combine(Path.GetTempPath(), "ralnotec-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>
        /// Creates an empty database file and returns its path.
        /// </summary>
        public static string NewDatabase(string folder, string name = "test.sdf")
        {
            var path = Path.Combine(folder, name);
            DatabaseConnectionHelpers.CreateNewDatabase("Data Source=" + path);
            return path;
        }

        public static RalnotecCompact Open(string path)
        {
            return DatabaseConnectionHelpers.GetLINQDataContext(DatabaseConnectionHelpers.BuildConnectionString(path, ""));
        }

        /// <summary>
        /// A database holding folder "Site A", machine "Motor 1", a shape recording
        /// (ShapeCreated) and a bar recording (BarCreated).
        /// </summary>
        public static string DatabaseWithTwoRecordings(string folder, string name = "test.sdf")
        {
            return DatabaseWith(folder, name, ShapeRecording("Site A", "Motor 1", ShapeCreated), BarRecording("Site A", "Motor 1", BarCreated));
        }

        /// <summary>A new database in the folder holding the recordings, imported in turn.</summary>
        public static string DatabaseWith(string folder, string name, params DeviceRecording[] recordings)
        {
            var path = NewDatabase(folder, name);
            using (var context = Open(path))
            {
                foreach (var recording in recordings)
                {
                    Import(context, recording, folder);
                }
            }
            return path;
        }

        /// <summary>
        /// One revolution of 8 bars 24 mm apart: 20 mm faces at 1.0 mm (bar i raised by i * 0.01)
        /// between V-shaped 4 mm gaps falling to 0.2 mm, sampled every 0.5 mm.
        /// </summary>
        public static List<Sample> ShapeSamples(int bars = 8)
        {
            var samples = new List<Sample>();
            const double step = 0.5, face = 20, gap = 4;
            double pos = 0;
            for (int b = 0; b <= bars; b++)
            {
                for (double g = 0; g < gap; g += step, pos += step)
                {
                    samples.Add(new Sample(pos, 0.2 + 0.8 * Math.Abs(g - gap / 2) / (gap / 2)));
                }
                if (b == bars) break;
                for (double f = 0; f < face; f += step, pos += step)
                {
                    samples.Add(new Sample(pos, 1.0 + b * 0.01));
                }
            }
            return samples;
        }

        public static DeviceRecording ShapeRecording(string folderName, string machineName, DateTime created)
        {
            var recording = NewRecording(folderName, machineName, created, eRecordingType.Shape);
            recording.RecordingSamples = ShapeSamples();
            return recording;
        }

        /// <summary>
        /// A bar recording of 12 bars whose heights rise and fall around 1 mm.
        /// </summary>
        public static DeviceRecording BarRecording(string folderName, string machineName, DateTime created)
        {
            var recording = NewRecording(folderName, machineName, created, eRecordingType.Bar);
            recording.AutostopBarCount = 12;
            for (int i = 1; i <= 12; i++)
            {
                var height = 1.0 + 0.02 * Math.Sin(i * Math.PI / 6);
                recording.Bars.Add(new Profiler.DAL.Bar { Sequence = i, MinDispl = height - 0.01, MaxDispl = height });
            }
            return recording;
        }

        /// <summary>
        /// A bar recording of the 8-bar profile's samples (ShapeSamples) without bars; the
        /// program detects its bars when it first loads them.
        /// </summary>
        public static DeviceRecording SampledBarRecording(string folderName, string machineName, DateTime created)
        {
            var recording = NewRecording(folderName, machineName, created, eRecordingType.Bar);
            recording.RecordingSamples = ShapeSamples();
            return recording;
        }

        private static DeviceRecording NewRecording(string folderName, string machineName, DateTime created, eRecordingType type)
        {
            return new DeviceRecording
            {
                ID = Guid.NewGuid(),
                DeviceID = "TEST-DEVICE",
                FolderName = folderName,
                MachineName = machineName,
                RecordingDatetimeCreated = created,
                RecordingDatetimeLastSaved = created,
                RecordingDatetimeStart = created,
                RecordingDatetimeEnd = created.AddMinutes(1),
                RecordingNotes = "",
                RecordingType = type,
                UserCreatedBy = "Tester",
                RecordingSamples = new List<Sample>(),
                Bars = new List<Profiler.DAL.Bar>()
            };
        }

        /// <summary>
        /// Writes the recording as the device names it, into folder, and returns the file.
        /// </summary>
        public static FileInfo WriteRecordingFile(DeviceRecording recording, string folder)
        {
            var path = Path.Combine(folder, DeviceRecordingSerializer.GenerateRecordingFilename(recording.FolderName, recording.MachineName, recording.RecordingDatetimeCreated));
            using (var writer = new StreamWriter(path, false, Encoding.Default))
            {
                new DeviceRecordingSerializer(ErrorLogger.Instance).SerializeToFile(writer, recording);
            }
            return new FileInfo(path);
        }

        public static int Import(RalnotecCompact context, DeviceRecording recording, string folder)
        {
            var file = WriteRecordingFile(recording, folder);
            var id = new DatabaseHelper(context).ImportRecordingFileToDatabase(file);
            file.Delete();
            return id;
        }
    }
}
