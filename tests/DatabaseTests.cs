/*
 * Tests database creation, opening and version upgrades through the same calls frmOpenDatabase
 * makes. CreateDatabase is internal and static because DatabaseHelperTests builds its databases
 * with it as well. Old-format files are written with raw SQL by CreateOldDatabase. RunVersionCheck
 * then replays the dialog's upgrade sequence directly through DatabaseConnectionHelpers, while
 * OpenThroughDialog drives frmOpenDatabase itself, clicking message boxes in a scripted order.
 * AssertOldRowsKeptAndNewTablesUsable checks that the upgraded file keeps its original rows and
 * accepts writes to the tables and columns the steps add. Both old-file helpers use the one name
 * old.sdf in the per-instance folder.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Ralnotec.Desktop.DAL.Compact;
using Ralnotec.Desktop.DatabaseHelpers;
using Ralnotec.Desktop.Tests.Support;
using Xunit;

namespace Ralnotec.Desktop.Tests
{
    /// <summary>
    /// Creating, opening and upgrading database files as frmOpenDatabase does.
    /// </summary>
    public class DatabaseTests : IDisposable
    {
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "ralnotec-db-" + Guid.NewGuid().ToString("N"));

        public DatabaseTests()
        {
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        // A new database file of the current version, as the create path of frmOpenDatabase makes it.
        internal static string CreateDatabase(string folder)
        {
            // The fixed name means a second call in the same folder writes over the first file,
            // which the replace test relies on.
            string path = Path.Combine(folder, "test.sdf");
            // Creation takes a bare "Data Source=" string, while callers get the string from
            // BuildConnectionString with an empty second argument.
            DatabaseConnectionHelpers.CreateNewDatabase("Data Source=" + path);
            return DatabaseConnectionHelpers.BuildConnectionString(path, "");
        }

        [Fact]
        public void CreatingOverAnExistingFileReplacesIt()
        {
            string cs = CreateDatabase(_folder);
            using (var db = DatabaseConnectionHelpers.GetLINQDataContext(cs))
            {
                new DatabaseHelper(db).CreateFolder("Old");
            }

            // The old connection string still points at the same path, now holding an empty
            // database, so the "Old" folder is gone.
            CreateDatabase(_folder);

            using (var db = DatabaseConnectionHelpers.GetLINQDataContext(cs))
            {
                Assert.Equal(0, db.Folders.Count());
            }
        }

        [Fact]
        public void OpeningAMissingFileThrows()
        {
            string cs = DatabaseConnectionHelpers.BuildConnectionString(Path.Combine(_folder, "missing.sdf"), "");
            // Only that some exception is thrown is checked; its type is not fixed.
            Assert.ThrowsAny<Exception>(() => DatabaseConnectionHelpers.OpenDatabase(cs));
        }

        [Fact]
        public void Version1DatabaseIsUpgradedTo10KeepingItsRows()
        {
            // A version 1 file with its Control row goes through every step up to 10.
            string cs = CreateOldDatabase(true, 1);

            Assert.Equal(10, RunVersionCheck(cs));

            AssertOldRowsKeptAndNewTablesUsable(cs);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void DatabaseWithoutVersionIsRepairedThenUpgraded(bool hasEmptyControlTable)
        {
            // With no version the Control table is either empty (true) or missing (false);
            // ControlData throws NoControlDataException, and its message ends with "[No Row]" or
            // "[No Table]" to match.
            string cs = CreateOldDatabase(hasEmptyControlTable, null);
            using (var db = DatabaseConnectionHelpers.GetLINQDataContext(cs))
            {
                var e = Assert.Throws<NoControlDataException>(() => new DatabaseHelper(db).ControlData);
                Assert.EndsWith(hasEmptyControlTable ? "[No Row]" : "[No Table]", e.Message);
            }

            // The repair brings the file to version 1 and the upgrades follow in the same open.
            Assert.Equal(10, RunVersionCheck(cs));

            AssertOldRowsKeptAndNewTablesUsable(cs);
        }

        [Fact]
        public void OpenDialogRepairsAndUpgradesAFileWithoutVersion()
        {
            string cs = CreateOldDatabase(false, null);

            // The three buttons answer the message boxes in the order they appear; the dialog then
            // closes with OK.
            Assert.Equal(DialogResult.OK, OpenThroughDialog("OK", "Yes", "OK"));

            // A new context read after the dialog closes shows the file stored at version 10.
            Assert.Equal(10, new DatabaseHelper(DatabaseConnectionHelpers.GetLINQDataContext(cs)).ControlData.DatabaseVersion);
        }

        [Fact]
        public void OpenDialogStaysOpenWhenAnUpgradeStepFails()
        {
            // A version 2 file that already has the column the step to version 3 adds.
            string cs = CreateOldDatabase(true, 2);
            using (var connection = new SqlCeConnection(cs))
            {
                connection.Open();
                // With Comments already present, AddRecordingCommentsColumn fails on the 2 → 3
                // step. The dialog answers Yes and OK, stays open, and the helper's Cancel click
                // makes the result Cancel.
                Execute(connection, "ALTER TABLE [Recordings] ADD [Comments] ntext NULL");
            }

            Assert.Equal(DialogResult.Cancel, OpenThroughDialog("Yes", "OK"));
        }

        // Opens old.sdf through frmOpenDatabase, clicking the buttons in the message boxes that
        // show in turn, and cancels the dialog if it stays open.
        private DialogResult OpenThroughDialog(params string[] buttons)
        {
            using (var open = new frmOpenDatabase(Path.Combine(_folder, "old.sdf"), "", false, false))
            {
                // The handler is registered before ShowDialog blocks; it queues the message box
                // clicks, then presses Open.
                FormDriver.WhenShown<frmOpenDatabase>(f =>
                {
                    FormDriver.ClickInMessageBoxes(buttons);
                    FormDriver.Find<Button>(f, "btnOpen").PerformClick();
                    // A successful open has already closed the dialog with OK; otherwise Cancel is
                    // clicked so ShowDialog returns instead of waiting forever.
                    if (f.DialogResult != DialogResult.OK)
                    {
                        FormDriver.Find<Button>(f, "btnCancel").PerformClick();
                    }
                });
                return open.ShowDialog();
            }
        }

        private void AssertOldRowsKeptAndNewTablesUsable(string cs)
        {
            using (var db = DatabaseConnectionHelpers.GetLINQDataContext(cs))
            {
                var dbHelper = new DatabaseHelper(db);
                // The old file holds exactly one recording.
                Recordings recording = db.Recordings.Single();
                Assert.Equal(24, recording.AutostopBarCount);
                // Step 9 renamed BarCount and Circumference, so the old values 24 and 1.25 now
                // read through AutostopBarCount and AutostopCircumference.
                Assert.Equal(1.25, recording.AutostopCircumference);
                Assert.Equal("old notes", recording.Notes);
                // The column added at step 3 reads false for the pre-existing row.
                Assert.False(recording.RecordedOneRevolution);
                Assert.Equal("Machine A", recording.Machines.MachineName);
                Assert.Equal("Folder A", recording.Machines.Folders.FolderName);
                // Positions come from the two RecordingData rows written at 0.0 and 1.0.
                Assert.Equal(new[] { 0.0, 1.0 }, recording.GetPositionArray(db));
                // The two items inserted at step 6 survived the table rebuild at step 7.
                Assert.Equal(new[] { 1, 2 }, db.RecordingGroupItems.Select(i => i.FKRecordingID).ToArray());

                recording.Comments = "checked";
                recording.UserCreatedBy = "tester";
                db.SubmitChanges();
                dbHelper.CreateNote("a note");
                dbHelper.CreateDeviceUser("a user");
                // The group is submitted before the item that refers to FKGroupID 1, its first
                // identity value.
                db.RecordingGroups.InsertOnSubmit(new RecordingGroups { RecordGroupGUID = Guid.NewGuid() });
                db.SubmitChanges();
                db.RecordingGroupItems.InsertOnSubmit(new RecordingGroupItems { FKGroupID = 1, FKRecordingID = recording.RecordingID });
                db.SubmitChanges();
                // Items 1 and 2 were kept, so the new item gets identity 3, showing the identity
                // seed continues after the kept rows.
                Assert.Equal(3, db.RecordingGroupItems.Max(i => i.ItemID));
            }
        }

        // The steps frmOpenDatabase.DoDatabaseVersionCheck takes, in its order, with every question
        // answered yes; returns the version the file is left at.
        private static int RunVersionCheck(string cs)
        {
            // Missing control data counts as version 0, the state the repair handles.
            int version;
            try
            {
                version = new DatabaseHelper(DatabaseConnectionHelpers.GetLINQDataContext(cs)).ControlData.DatabaseVersion;
            }
            catch (NoControlDataException)
            {
                version = 0;
            }

            using (var connection = new SqlCeConnection(cs))
            {
                connection.Open();
                // Repair creates Control and BarData, then records version 1 so the upgrade loop
                // starts from there.
                if (version == 0)
                {
                    DatabaseConnectionHelpers.CreateControlTable(connection);
                    DatabaseConnectionHelpers.CreateBarDataTable(connection);
                    DatabaseConnectionHelpers.SetDBControlVersion(connection, ++version);
                }
                // Each pass runs the step for the current version, then stores version + 1.
                // Versions 8 and 0 have no case and only bump the number. Starting at 1 takes nine
                // passes and ends at 10.
                while (version < 10)
                {
                    switch (version)
                    {
                        case 1: DatabaseConnectionHelpers.CreateNotesTable(connection); break;
                        case 2: DatabaseConnectionHelpers.AddRecordingCommentsColumn(connection); break;
                        case 3: DatabaseConnectionHelpers.AddRecordingRecordedOneRevolutionColumn(connection); break;
                        case 4: DatabaseConnectionHelpers.CreateDeviceUsersTable(connection); break;
                        case 5: DatabaseConnectionHelpers.AddRecordingUserCreatedByColumn(connection); break;
                        case 6:
                            DatabaseConnectionHelpers.CreateRecordingGroupsTable(connection);
                            DatabaseConnectionHelpers.CreateRecordingGroupItemsTable(connection);
                            // Items as a version 7 file holds them, to be kept by the next step.
                            Execute(connection, "INSERT INTO [RecordingGroupItems] ([FKGroupID], [FKRecordingID]) VALUES (@g, @r)", 1, 1);
                            Execute(connection, "INSERT INTO [RecordingGroupItems] ([FKGroupID], [FKRecordingID]) VALUES (@g, @r)", 1, 2);
                            break;
                        // Step 7 rebuilds RecordingGroupItems in its version 8 form, keeping the
                        // two rows inserted at step 6.
                        case 7: DatabaseConnectionHelpers.CreateRecordingGroupItemsTableV8(connection); break;
                        case 9: DatabaseConnectionHelpers.RenameBarcountAndCircumferenceColumns(connection); break;
                    }
                    DatabaseConnectionHelpers.SetDBControlVersion(connection, ++version);
                }
            }
            return version;
        }

        // A file as an early version left it: one folder, machine and recording with two samples;
        // with a Control row when a version is given.
        private string CreateOldDatabase(bool withControlTable, int? version)
        {
            string path = Path.Combine(_folder, "old.sdf");
            string cs = DatabaseConnectionHelpers.BuildConnectionString(path, "");
            // SqlCeEngine creates an empty database file with no tables.
            using (var engine = new SqlCeEngine(cs))
            {
                engine.CreateDatabase();
            }
            using (var connection = new SqlCeConnection(cs))
            {
                connection.Open();
                if (withControlTable)
                {
                    Execute(connection, "CREATE TABLE [Control] ([DatabaseVersion] int NOT NULL)");
                }
                // A version needs the Control table, so callers pass one only when
                // withControlTable is true. BarData is made here because RunVersionCheck creates
                // it only during the version 0 repair.
                if (version != null)
                {
                    Execute(connection, "INSERT INTO [Control] ([DatabaseVersion]) VALUES (@v)", version);
                    Execute(connection, "CREATE TABLE [BarData] ([BarDataID] int IDENTITY(1,1) NOT NULL PRIMARY KEY, [FKRecordingID] int NOT NULL, [Sequence] int NOT NULL, [MinDisplacement] float NOT NULL, [MaxDisplacement] float NOT NULL)");
                }
                Execute(connection, "CREATE TABLE [Folders] ([FolderID] int IDENTITY(1,1) NOT NULL PRIMARY KEY, [FolderName] nvarchar(100) NOT NULL, [Description] nvarchar(255) NULL)");
                Execute(connection, "CREATE TABLE [Machines] ([MachineID] int IDENTITY(1,1) NOT NULL PRIMARY KEY, [FKFolderID] int NOT NULL, [MachineName] nvarchar(100) NOT NULL, [BarCount] int NULL, [Circumference] float NULL, [Description] nvarchar(255) NULL, [FKAlarmSchemeID] int NULL)");
                // The early column set: BarCount and Circumference under their old names, and no
                // Comments, UserCreatedBy or one-revolution column.
                Execute(connection, "CREATE TABLE [Recordings] ([RecordingID] int IDENTITY(1,1) NOT NULL PRIMARY KEY, [FKMachineID] int NOT NULL, [DatetimeCreated] datetime NOT NULL, [DatetimeLastSaved] datetime NOT NULL, [DatetimeStart] datetime NOT NULL, [DatetimeEnd] datetime NOT NULL, [BarCount] int NULL, [Circumference] float NULL, [Notes] ntext NULL, [RecordingType] int NOT NULL, [DeviceID] nvarchar(50) NULL)");
                Execute(connection, "CREATE TABLE [RecordingData] ([RecordingDataID] int IDENTITY(1,1) NOT NULL PRIMARY KEY, [FKRecordingID] int NOT NULL, [Position] float NOT NULL, [MinDisplacement] float NOT NULL, [MaxDisplacement] float NOT NULL)");
                Execute(connection, "INSERT INTO [Folders] ([FolderName]) VALUES (@n)", "Folder A");
                Execute(connection, "INSERT INTO [Machines] ([FKFolderID], [MachineName]) VALUES (@f, @n)", 1, "Machine A");
                DateTime created = new DateTime(2012, 3, 4, 5, 6, 7);
                Execute(connection, "INSERT INTO [Recordings] ([FKMachineID], [DatetimeCreated], [DatetimeLastSaved], [DatetimeStart], [DatetimeEnd], [BarCount], [Circumference], [Notes], [RecordingType], [DeviceID]) VALUES (@m, @c, @l, @s, @e, @b, @ci, @n, @t, @d)",
                    1, created, created, created, created, 24, 1.25, "old notes", 0, "DEV1");
                Execute(connection, "INSERT INTO [RecordingData] ([FKRecordingID], [Position], [MinDisplacement], [MaxDisplacement]) VALUES (@r, @p, @min, @max)", 1, 0.0, 0.5, 0.5);
                Execute(connection, "INSERT INTO [RecordingData] ([FKRecordingID], [Position], [MinDisplacement], [MaxDisplacement]) VALUES (@r, @p, @min, @max)", 1, 1.0, 0.7, 0.7);
            }
            return cs;
        }

        // Runs one statement; values bind to the @names in the order they appear.
        private static void Execute(SqlCeConnection connection, string sql, params object[] values)
        {
            using (IDbCommand command = connection.CreateCommand())
            {
                command.CommandText = sql;
                // The @names are found in order of appearance and matched to values by position,
                // e.g. @m gets 1 and @c gets created in the Recordings insert. A value beyond the
                // last name finds no match at names[i] and throws.
                var names = System.Text.RegularExpressions.Regex.Matches(sql, @"@\w+");
                for (int i = 0; i < values.Length; i++)
                {
                    IDbDataParameter parameter = command.CreateParameter();
                    parameter.ParameterName = names[i].Value;
                    parameter.Value = values[i];
                    command.Parameters.Add(parameter);
                }
                command.ExecuteNonQuery();
            }
        }
    }
}
