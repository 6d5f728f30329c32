/*
 * Tests DatabaseHelper against a newly created compact database. Each test instance gets its own
 * temp folder, database file, LINQ context and helper, and all of them are removed in Dispose.
 * Recordings enter the database the way real files do: MakeDeviceRecording builds one in memory,
 * WriteRecordingFile serializes it under its generated name, and ImportRecording imports that file
 * and reloads the row. Several tests open a second context on the same connection string to prove
 * that rows were stored, not just tracked, so they submit changes first or rely on the helper call
 * itself to store them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using Ralnotec.Desktop.DAL.Compact;
using Ralnotec.Profiler.DAL;
using Ralnotec.Profiler.ErrorLogger;
using Xunit;

namespace Ralnotec.Desktop.Tests
{
    /// <summary>
    /// Folders, machines, recordings, notes and users through DatabaseHelper on a new database file.
    /// </summary>
    public class DatabaseHelperTests : IDisposable
    {
        /// <summary>
        /// Fixed so the generated file name is predictable: 2015-06-07 08:09:10 becomes
        /// "20150607_080910" in the expected name.
        /// </summary>
        private static readonly DateTime Created = new DateTime(2015, 6, 7, 8, 9, 10);

        /// <summary>
        /// The "N" Guid format gives a unique folder per test instance, so tests never share a
        /// database file.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "ralnotec-dbh-" + Guid.NewGuid().ToString("N"));
        private readonly string _cs;
        private readonly RalnotecCompact _db;
        private readonly DatabaseHelper _dbHelper;

        public DatabaseHelperTests()
        {
            Directory.CreateDirectory(_folder);
            _cs = DatabaseTests.CreateDatabase(_folder);
            // The same context is wrapped by _dbHelper and queried directly, for example to count
            // BarData rows after helper calls.
            _db = DatabaseConnectionHelpers.GetLINQDataContext(_cs);
            _dbHelper = new DatabaseHelper(_db);
        }

        public void Dispose()
        {
            // The context is disposed first so its connection to the file inside the folder is
            // closed before the recursive delete.
            _db.Dispose();
            Directory.Delete(_folder, true);
        }

        // A shape recording of 24 bars: 20 samples high (with a little ripple), then a V-shaped gap.
        private static DeviceRecording MakeDeviceRecording(Guid groupID)
        {
            var recording = new DeviceRecording
            {
                ID = Guid.NewGuid(), DeviceID = "DEV7", FolderName = "Site", MachineName = "Motor 1",
                RecordingDatetimeCreated = Created, RecordingDatetimeLastSaved = Created.AddMinutes(1),
                RecordingDatetimeStart = Created, RecordingNotes = "notes", RecordingType = eRecordingType.ShapeOnly,
                AutostopBarCount = 24, AutostopCircumference = 0.5, UserCreatedBy = "Ann", RecordingGroupID = groupID,
                MeasuredExactlyOneRevolution = true
            };
            // n runs across all bars, so positions rise by 0.5 per sample: 24 bars × 25 samples =
            // 600 samples at positions 0 to 299.5, the 600 the tests expect from GetSampleCount.
            int n = 0;
            double[] gap = { 0.6, 0.3, 0.1, 0.3, 0.6 };
            for (int bar = 0; bar < 24; bar++)
            {
                for (int i = 0; i < 25; i++)
                {
                    // The first 20 samples of a bar are 1.0 plus a ripple of 0, 0.01 or 0.02 (i %
                    // 3) plus 0.001 per bar, e.g. bar 3, i = 4 gives 1.0 + 0.01 + 0.003 = 1.013.
                    // The last five take gap[i - 20], dipping to 0.1 and back.
                    double displacement = i < 20 ? 1.0 + 0.01 * (i % 3) + 0.001 * bar : gap[i - 20];
                    recording.RecordingSamples.Add(new Sample(n++ * 0.5, displacement));
                }
            }
            // Only two Bar entries exist, although the samples hold 24 bars; the conversion test
            // expects detection to replace them.
            recording.Bars.Add(new Profiler.DAL.Bar { Sequence = 0, MinDispl = 0.9, MaxDispl = 1.1 });
            recording.Bars.Add(new Profiler.DAL.Bar { Sequence = 1, MinDispl = 0.8, MaxDispl = 1.2 });
            return recording;
        }

        private string WriteRecordingFile(DeviceRecording recording)
        {
            // The serializer builds the name from folder, machine and creation time, giving a .dat
            // file that the import accepts by its extension.
            string path = Path.Combine(_folder, DeviceRecordingSerializer.GenerateRecordingFilename(recording.FolderName, recording.MachineName, recording.RecordingDatetimeCreated));
            using (var writer = new StreamWriter(path, false, Encoding.Default))
            {
                new DeviceRecordingSerializer(ErrorLogger.Instance).SerializeToFile(writer, recording);
            }
            return path;
        }

        private Recordings ImportRecording(Guid groupID)
        {
            // The import returns the integer recording ID, and GetRecording loads that row through
            // the shared context.
            int id = _dbHelper.ImportRecordingFileToDatabase(new FileInfo(WriteRecordingFile(MakeDeviceRecording(groupID))));
            return _dbHelper.GetRecording(id);
        }

        [Fact]
        public void RecordingFileImportsAndExportsWithTheSameSamplesAndBars()
        {
            DeviceRecording original = MakeDeviceRecording(Guid.NewGuid());
            string path = WriteRecordingFile(original);
            Assert.Equal("Site!Motor 1!20150607_080910.dat", Path.GetFileName(path));

            int id = _dbHelper.ImportRecordingFileToDatabase(new FileInfo(path));

            Recordings recording = _dbHelper.GetRecording(id);
            Assert.Equal(Created, recording.DatetimeEnd);
            // GetRecordingGroupID maps the recording's group Guid to the stored group ID, and that
            // group must hold exactly this recording.
            Assert.Equal(id, _dbHelper.GetRecordingsForRecordingGroupID(_dbHelper.GetRecordingGroupID(original.RecordingGroupID).Value).Single().RecordingID);
            string exportPath = Path.Combine(_folder, "export.dat");
            using (var writer = new StreamWriter(exportPath, false, Encoding.Default))
            {
                // The export rebuilds a DeviceRecording from the stored rows and writes it.
                // Reading it back with LoadDeviceRecordingFromPTRFile makes the checks below cover
                // a full file-to-database-to-file round trip.
                new DeviceRecordingSerializer(ErrorLogger.Instance).SerializeToFile(writer, _dbHelper.LoadDeviceRecordingFromDatabase(recording));
            }
            DeviceRecording exported = _dbHelper.LoadDeviceRecordingFromPTRFile(new FileInfo(exportPath));

            Assert.Equal("Site", exported.FolderName);
            Assert.Equal("Motor 1", exported.MachineName);
            Assert.Equal(Created, exported.RecordingDatetimeCreated);
            Assert.Equal(24, exported.AutostopBarCount);
            Assert.Equal("Ann", exported.UserCreatedBy);
            // Samples are compared as ordered "position:displacement" strings, so order, count and
            // every value must match exactly.
            Assert.Equal(original.RecordingSamples.Select(s => s.Position + ":" + s.Displacement),
                exported.RecordingSamples.Select(s => s.Position + ":" + s.Displacement));
            Assert.Equal(original.Bars.Select(b => b.Sequence + ":" + b.MinDispl + ":" + b.MaxDispl),
                exported.Bars.Select(b => b.Sequence + ":" + b.MinDispl + ":" + b.MaxDispl));

            // Importing the same file again reuses the recording and replaces its data.
            Assert.Equal(id, _dbHelper.ImportRecordingFileToDatabase(new FileInfo(path)));
            // The counts equal the original's (600 samples, 2 bars), so re-importing replaced the
            // rows instead of appending to them.
            Assert.Equal(original.RecordingSamples.Count, _dbHelper.GetSampleCount(id));
            Assert.Equal(original.Bars.Count, _db.BarData.Count(b => b.FKRecordingID == id));
        }

        [Fact]
        public void ImportOfAnUnknownFileTypeIsRefused()
        {
            // The file is empty; it is refused by its .txt extension before any content matters.
            string path = Path.Combine(_folder, "recording.txt");
            File.WriteAllText(path, "");

            var e = Assert.Throws<ApplicationException>(() => _dbHelper.ImportRecordingFileToDatabase(new FileInfo(path)));
            Assert.Equal("Unable to read files of type '.txt'", e.Message);
        }

        [Fact]
        public void FoldersMachinesAndRecordingsAreCreatedFoundCopiedMovedAndDeleted()
        {
            // The import creates folder "Site" and machine "Motor 1" from the recording's own
            // names.
            Recordings recording = ImportRecording(Guid.NewGuid());
            Folders site = _dbHelper.GetFolderByName("Site");
            Machines motor = _dbHelper.GetMachine(site, "Motor 1");
            // Assert.Same shows that lookups hand back the instance the context already tracks,
            // and CreateFolder with an existing name returns that folder rather than a new one.
            Assert.Same(recording, _dbHelper.GetRecording(motor, Created));
            Assert.Same(site, _dbHelper.CreateFolder("Site"));
            Folders other = _dbHelper.CreateFolder("Other");
            Machines pump = _dbHelper.CreateMachine(other, "Pump");

            // Copying with true takes the recordings along; the copy is named with a " (2)" suffix
            // and its recording carries all 600 samples and both bars.
            Folders copy = _dbHelper.CopyFolder(site, true);
            Assert.Equal("Site (2)", copy.FolderName);
            Recordings copied = _dbHelper.GetRecordingsForFolderID(copy.FolderID).Single();
            Assert.Equal(600, _dbHelper.GetSampleCount(copied));
            Assert.Equal(2, _db.BarData.Count(b => b.FKRecordingID == copied.RecordingID));
            Assert.Equal(1, copy.GetRecordingCount(_db));

            // The recording's machine is loaded before the move, as the plots do.
            Assert.Equal("Motor 1", recording.Machines.MachineName);
            // MoveRecording updates the already loaded Machines association, so the in-memory
            // recording shows the new machine at once.
            _dbHelper.MoveRecording(recording, pump);
            Assert.Equal("Pump", recording.Machines.MachineName);
            // Motor 1 is now in Other, so the copy made below into Site, moved into Other, throws.
            _dbHelper.MoveMachine(motor, other);
            Assert.Equal("Other", motor.Folders.FolderName);
            Assert.Throws<RalnotecDataException>(() => _dbHelper.MoveMachine(_dbHelper.CopyMachine(motor, site, false), other));

            // Deleting Other removes Pump with the moved original recording and Motor 1.
            // SubmitChanges is needed because the checks use a fresh context.
            _dbHelper.DeleteFolder(other);
            _db.SubmitChanges();

            using (var db = DatabaseConnectionHelpers.GetLINQDataContext(_cs))
            {
                // Left are Site with the copy of Motor 1 made by the failed move, and Site (2)
                // with the copied Motor 1 that holds the only recording.
                Assert.Equal(new[] { "Site", "Site (2)" }, db.Folders.OrderBy(f => f.FolderName).Select(f => f.FolderName).ToArray());
                Assert.Equal(new[] { "Motor 1", "Motor 1" }, db.Machines.Select(m => m.MachineName).ToArray());
                Assert.Equal(copied.RecordingID, db.Recordings.Single().RecordingID);
                Assert.Equal(600, db.RecordingData.Count());
                Assert.Equal(2, db.BarData.Count());
                // The deleted recording was the only member of its group, so both the item and the
                // group row are gone.
                Assert.Equal(0, db.RecordingGroupItems.Count() + db.RecordingGroups.Count());
            }
        }

        [Fact]
        public void GroupLosesOnlyTheDeletedMemberWhileTwoRemain()
        {
            Guid group = Guid.NewGuid();
            Recordings first = ImportRecording(group);
            DeviceRecording second = MakeDeviceRecording(group);
            DeviceRecording third = MakeDeviceRecording(group);
            // Different creation times give different file names and different recordings. The
            // same time would reuse one recording, as the re-import check shows.
            second.RecordingDatetimeCreated = Created.AddHours(1);
            third.RecordingDatetimeCreated = Created.AddHours(2);
            _dbHelper.ImportRecordingFileToDatabase(new FileInfo(WriteRecordingFile(second)));
            _dbHelper.ImportRecordingFileToDatabase(new FileInfo(WriteRecordingFile(third)));

            _dbHelper.DeleteRecording(first);
            _db.SubmitChanges();
            Assert.Equal(2, _dbHelper.GetRecordingGroupItemCount(_dbHelper.GetRecordingGroupID(group).Value));

            // All three share folder and machine names, so this finds a remaining member on the
            // same machine; deleting it leaves one member.
            _dbHelper.DeleteRecording(_dbHelper.GetRecordingsForMachineID(first.FKMachineID).First());
            _db.SubmitChanges();
            // With a single member left, the group and its last item are both removed.
            Assert.Equal(0, _db.RecordingGroupItems.Count() + _db.RecordingGroups.Count());
        }

        [Fact]
        public void NullFolderIsRefused()
        {
            // A null folder raises DataException for a lookup but ApplicationException for a copy.
            var e = Assert.Throws<DataException>(() => _dbHelper.GetMachine((Folders)null, "Pump"));
            Assert.Equal("Supplied Folder is null", e.Message);
            Assert.Throws<ApplicationException>(() => _dbHelper.CopyFolder(null, false));
        }

        [Fact]
        public void ShapeRecordingConvertsToBarsAndBackAndBarsAreRedetected()
        {
            // Guid.Empty is passed as the group ID.
            Recordings shape = ImportRecording(Guid.Empty);
            int shapeID = shape.RecordingID;

            // Conversion creates a new recording and removes the shape one, so the old ID no
            // longer loads.
            Recordings bars = _dbHelper.ConvertToBarRecording(shape, false);

            Assert.Equal((int)eRecordingType.BarOnly, bars.RecordingType);
            Assert.Null(_dbHelper.GetRecording(shapeID));
            // The two imported bars give way to the detected ones.
            int detected = _db.BarData.Count(b => b.FKRecordingID == bars.RecordingID);
            // Detection works from the V-shaped gaps in the samples; only a range of 20 to 24 bars
            // is required, not an exact count.
            Assert.InRange(detected, 20, 24);
            Assert.Equal(600, _dbHelper.GetSampleCount(bars));

            // A new recording's samples and bars load through a context that reads it back.
            using (var db = DatabaseConnectionHelpers.GetLINQDataContext(_cs))
            {
                var dbHelper = new DatabaseHelper(db);
                Recordings stored = dbHelper.GetRecording(bars.RecordingID);
                Assert.Equal("Ann", stored.UserCreatedBy);
                Assert.True(stored.RecordedOneRevolution);
                dbHelper.RedetectBars(stored);
                // Redetection leaves the same number of bars, numbered 0 to detected − 1 without
                // gaps.
                Assert.Equal(Enumerable.Range(0, detected), db.BarData.Where(b => b.FKRecordingID == bars.RecordingID).Select(b => b.Sequence).OrderBy(q => q));

                Recordings shapeAgain = dbHelper.ConvertToShapeRecording(stored, false);
                Assert.Equal((int)eRecordingType.ShapeOnly, shapeAgain.RecordingType);
            }

            using (var db = DatabaseConnectionHelpers.GetLINQDataContext(_cs))
            {
                Recordings stored = db.Recordings.Single();
                // The fresh context sees one shape recording with all 600 samples and no bars, so
                // converting back removed the bar rows.
                Assert.Equal((int)eRecordingType.ShapeOnly, stored.RecordingType);
                Assert.Equal(600, stored.RecordingData.Count);
                Assert.Equal(0, db.BarData.Count());
                // Redetecting bars on a shape recording is refused.
                Assert.Throws<ApplicationException>(() => new DatabaseHelper(db).RedetectBars(stored));
            }
        }

        [Fact]
        public void NotesAndDeviceUsersAreCreatedOnceInDisplaySequence()
        {
            Notes first = _dbHelper.CreateNote("Loose brush");
            Notes second = _dbHelper.CreateNote("Worn bar");
            // Creating a note or user with an existing text returns the tracked instance instead
            // of adding a row.
            Assert.Same(first, _dbHelper.CreateNote("Loose brush"));
            DeviceUsers ann = _dbHelper.CreateDeviceUser("Ann");
            DeviceUsers bob = _dbHelper.CreateDeviceUser("Bob");
            Assert.Same(bob, _dbHelper.CreateDeviceUser("Bob"));

            using (var db = DatabaseConnectionHelpers.GetLINQDataContext(_cs))
            {
                var dbHelper = new DatabaseHelper(db);
                // Display sequences start at 1 and follow creation order; reading them through a
                // second context shows the creates were stored.
                Assert.Equal(new[] { 1, 2 }, new[] { dbHelper.GetNote("Loose brush").DisplaySequence, dbHelper.GetNote("Worn bar").DisplaySequence });
                Assert.Equal(second.NoteID, dbHelper.GetNoteID("Worn bar"));
                Assert.Null(dbHelper.GetNoteID("Unknown"));
                Assert.Equal(2, dbHelper.GetMaxNoteDisplaySequence());
                Assert.Equal(ann.DeviceUserID, dbHelper.GetDeviceUserID("Ann"));
                Assert.Equal(2, dbHelper.GetDeviceUser("Bob").DisplaySequence);
                Assert.Equal(2, dbHelper.GetMaxDeviceUserDisplaySequence());
            }
        }
    }
}
