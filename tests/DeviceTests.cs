/*
 * Drives the main window's Device menu against a folder that stands in for a connected device.
 * Each test picks a handler through the DeviceHandlerType user setting, which is reached by
 * reflection because the settings class is internal. It then points RALNOTEC_DEVICE_FOLDER at a
 * folder laid out with Archive and Data subfolders, a launcher file and a device info XML, shows
 * and enables the main window, and opens a database. Results are checked through the status label,
 * the main window's LINQ context and the XML files written back into the device folder. Dispose
 * restores the environment variable and setting captured at construction, so one test's choices do
 * not carry into the next.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;
using Ralnotec.Desktop.DAL.Compact;
using Ralnotec.Desktop.Tests.Support;
using Ralnotec.Profiler.DAL;
using Xunit;

namespace Ralnotec.Desktop.Tests
{
    /// <summary>
    /// The Device menu of the main window with the handler the DeviceHandlerType setting names,
    /// against a device folder (RALNOTEC_DEVICE_FOLDER) filled as the handheld keeps its files.
    /// </summary>
    public class DeviceTests : IDisposable
    {
        private const string DeviceFolderVariable = "RALNOTEC_DEVICE_FOLDER";
        private readonly string _folder = TestData.NewFolder();
        private readonly string _device;
        /// <summary>
        /// Captured before any test changes them, so Dispose can put them back.
        /// </summary>
        private readonly string _savedDeviceFolder = Environment.GetEnvironmentVariable(DeviceFolderVariable);
        private readonly string _savedHandlerType = HandlerType;
        private readonly frmMain _main = new frmMain();

        public DeviceTests()
        {
            _device = Path.Combine(_folder, "device");
        }

        public void Dispose()
        {
            // Forms are closed before the setting is restored and the folder holding the open
            // database is deleted.
            FormDriver.CloseAll(_main);
            Environment.SetEnvironmentVariable(DeviceFolderVariable, _savedDeviceFolder);
            HandlerType = _savedHandlerType;
            Directory.Delete(_folder, true);
        }

        [Fact]
        public void RapiImportsTheCheckedRecordingsAndDeletesThemFromTheDevice()
        {
            // Expected entries are built from the files before import and sorted, since the
            // dialog's listing order is not checked.
            var expectedList = FillDeviceWithTwoRecordings().Select(ListEntry).OrderBy(s => s).ToList();
            var database = TestData.NewDatabase(_folder);
            Start("RAPI", database);

            // Connection is reported after a delay, so the status is polled; its text carries the
            // DeviceID written into the info XML.
            Assert.Equal("MMS 7000 device connected, Device ID PROFILER-0042", WaitForStatus("MMS 7000 device connected"));
            var listed = ImportFromDevice(deleteFromDevice: true);

            Assert.Equal(expectedList, listed.OrderBy(s => s));
            Assert.Equal("2 Recordings imported OK, 0 had errors.", Status());
            // With the delete option, the imported files leave the device's Archive folder.
            Assert.Empty(Directory.GetFiles(Path.Combine(_device, "Archive")));
            AssertImported();
        }

        [Fact]
        public void Rapi2ImportsTheCheckedRecordingsAndLeavesThemOnTheDevice()
        {
            var files = FillDeviceWithTwoRecordings();
            var database = TestData.NewDatabase(_folder);
            Start("RAPI2", database);

            Assert.Equal("MMS 7000 device connected, Device ID PROFILER-0042", WaitForStatus("MMS 7000 device connected"));
            var listed = ImportFromDevice(deleteFromDevice: false);

            Assert.Equal(files.Select(ListEntry).OrderBy(s => s), listed.OrderBy(s => s));
            // With the leave option, Archive still holds both files under the same full paths.
            Assert.Equal(files.Select(f => f.FullName).OrderBy(s => s), Directory.GetFiles(Path.Combine(_device, "Archive")).OrderBy(s => s));
            AssertImported();
        }

        [Fact]
        public void SendMachineDataWritesTheDatabaseFoldersAndMachinesToTheDevice()
        {
            FillDevice();
            Start("RAPI2", TestData.DatabaseWithTwoRecordings(_folder));

            FormDriver.MenuItem(_main, "mniSendMachineData").PerformClick();

            var sent = Read<DeviceMachineDatastore>(Path.Combine(_device, "Data", "MMS7000_Machine_Data.db"));
            // The folder is sent as its own entry with a null machine name, which prints as "Site
            // A/", followed by its machine.
            Assert.Equal(new[] { "Site A/", "Site A/Motor 1" }, sent.Machines.Select(m => m.FolderName + "/" + m.MachineName));
            Assert.Null(sent.Machines[0].MachineName);
        }

        [Fact]
        public void SynchroniseAddsTheDeviceNotesAndUserNamesAndSendsBackTheFullLists()
        {
            FillDevice();
            var database = TestData.NewDatabase(_folder);
            // "Worn bar" is already in the database and also on the device, so the merged lists
            // must hold it once: two notes and two users on each side.
            using (var context = TestData.Open(database))
            {
                var helper = new DatabaseHelper(context);
                helper.CreateNote("Worn bar");
                helper.CreateDeviceUser("Ann");
            }
            var notes = new DeviceNotesDatastore();
            notes.DeviceNotes.Add(new DeviceNote { NoteID = 7, Note = "Loose brush", DisplaySequence = 1 });
            notes.DeviceNotes.Add(new DeviceNote { NoteID = 8, Note = "Worn bar", DisplaySequence = 2 });
            Write(Path.Combine(_device, "Data", "Bond_Notes.cedb"), notes);
            var users = new DeviceUserNamesDatastore();
            users.DeviceUserNames.Add(new DeviceUser { DeviceUserID = 3, Name = "Bob", DisplaySequence = 1 });
            Write(Path.Combine(_device, "Data", "User_Names.cedb"), users);
            Start("RAPI", database);

            FormDriver.MenuItem(_main, "mniSynchroniseNotes").PerformClick();
            FormDriver.MenuItem(_main, "mniSynchroniseUserNames").PerformClick();

            var allNotes = new[] { "Loose brush", "Worn bar" };
            var allUsers = new[] { "Ann", "Bob" };
            // ToList runs the query before OrderBy, so sorting happens in memory.
            Assert.Equal(allNotes, _main.LINQContext.Notes.Select(n => n.Note).ToList().OrderBy(n => n));
            Assert.Equal(allUsers, _main.LINQContext.DeviceUsers.Select(u => u.Name).ToList().OrderBy(n => n));
            Assert.Equal(allNotes, Read<DeviceNotesDatastore>(Path.Combine(_device, "Data", "Bond_Notes.cedb")).DeviceNotes.Select(n => n.Note).OrderBy(n => n));
            Assert.Equal(allUsers, Read<DeviceUserNamesDatastore>(Path.Combine(_device, "Data", "User_Names.cedb")).DeviceUserNames.Select(u => u.Name).OrderBy(n => n));
        }

        /// <summary>
        /// RAPI without the device folder; USB looks for removable drives, which this machine
        /// lacks, so the folder does not count.
        /// </summary>
        [Theory]
        [InlineData("RAPI", false)]
        [InlineData("USB", true)]
        public void WithoutADeviceTheCommandsSaySo(string handlerType, bool deviceFolder)
        {
            if (deviceFolder)
            {
                FillDeviceWithTwoRecordings();
            }
            Start(handlerType, TestData.NewDatabase(_folder));
            var dialogShown = false;
            // The handler flags and closes the import dialog if it ever opens for the main window;
            // without a device it must not.
            FormDriver.WhenShown(f => f is frmImportFromDevice && f.Owner == _main, f => { dialogShown = true; f.Close(); });

            foreach (var command in new[] { "mniImportFromDevice", "mniSendMachineData", "mniSynchroniseNotes", "mniSynchroniseUserNames" })
            {
                FormDriver.MenuItem(_main, command).PerformClick();
                Assert.Equal("No MMS 7000 device connected", Status());
            }
            Assert.False(dialogShown);
            // No machine data file is written, even though the USB case has a filled device
            // folder.
            Assert.False(File.Exists(Path.Combine(_device, "Data", "MMS7000_Machine_Data.db")));
        }

        private void FillDevice()
        {
            Directory.CreateDirectory(Path.Combine(_device, "Archive"));
            Directory.CreateDirectory(Path.Combine(_device, "Data"));
            // An empty file; with no content, only its presence counts.
            File.WriteAllText(Path.Combine(_device, "PTLauncher.exe"), "");
            Write(Path.Combine(_device, "BADevicePersistedInfo.xml"), new DeviceInfo { DeviceID = "PROFILER-0042", License = "" });
        }

        private List<FileInfo> FillDeviceWithTwoRecordings()
        {
            FillDevice();
            var archive = Path.Combine(_device, "Archive");
            return new List<FileInfo>
            {
                TestData.WriteRecordingFile(TestData.ShapeRecording("Site B", "Pump 2", TestData.ShapeCreated), archive),
                TestData.WriteRecordingFile(TestData.BarRecording("Site B", "Pump 2", TestData.BarCreated), archive)
            };
        }

        private static string ListEntry(FileInfo file)
        {
            // Folder and machine names are padded to 18 characters and joined by spaces, then the
            // file's creation time is added in local date format, e.g. "Site B" followed by 12
            // spaces.
            return "Site B".PadRight(18) + " " + "Pump 2".PadRight(18) + " " + File.GetCreationTime(file.FullName);
        }

        /// <summary>
        /// Chooses the handler, points the device link at the device folder, unlocks the window
        /// (which creates the handler) and opens the database.
        /// </summary>
        private void Start(string handlerType, string database)
        {
            // The setting is chosen before EnableApp, which creates the handler from it.
            HandlerType = handlerType;
            Environment.SetEnvironmentVariable(DeviceFolderVariable, _device);
            _main.Show();
            _main.EnableApp();
            FormDriver.OpenDatabase(_main, database);
        }

        private List<string> ImportFromDevice(bool deleteFromDevice)
        {
            List<string> listed = null;
            FormDriver.WhenShown<frmImportFromDevice>(import =>
            {
                // The checked items are read before importing; comparing them with all files shows
                // every recording starts checked.
                listed = FormDriver.Find<CheckedListBox>(import, "clbRecordings").CheckedItems.Cast<object>().Select(i => i.ToString()).ToList();
                FormDriver.Find<RadioButton>(import, deleteFromDevice ? "rdoDeleteFromDevice" : "rdoLeaveOnDevice").Checked = true;
                FormDriver.Find<Button>(import, "btnImport").PerformClick();
            });
            // The handler was registered before this click, because the import dialog opens
            // modally and blocks until closed.
            FormDriver.MenuItem(_main, "mniImportFromDevice").PerformClick();
            return listed;
        }

        private void AssertImported()
        {
            var recordings = _main.LINQContext.Recordings.ToList();
            Assert.Equal(new[] { TestData.ShapeCreated, TestData.BarCreated }, recordings.Select(r => r.DatetimeCreated).OrderBy(d => d));
            Assert.All(recordings, r => Assert.Equal("Site B/Pump 2", r.Machines.Folders.FolderName + "/" + r.Machines.MachineName));
            // Both recordings sit under one folder, so the tree shows a single top node.
            Assert.Equal("Site B", FormDriver.Find<TreeView>(_main, "tvRecordings").Nodes.Cast<TreeNode>().Single().Text);
        }

        /// <summary>
        /// The user setting Settings.Default.DeviceHandlerType (the settings class is internal).
        /// </summary>
        private static string HandlerType
        {
            get { return (string)HandlerTypeSetting.GetValue(SettingsDefault); }
            set { HandlerTypeSetting.SetValue(SettingsDefault, value); }
        }

        /// <summary>
        /// The settings type is found by full name in frmMain's assembly; Default is static, so it
        /// is read with a null target.
        /// </summary>
        private static readonly Type SettingsType = typeof(frmMain).Assembly.GetType("Ralnotec.Desktop.Properties.Settings");
        private static readonly object SettingsDefault = SettingsType.GetProperty("Default").GetValue(null);
        private static readonly System.Reflection.PropertyInfo HandlerTypeSetting = SettingsType.GetProperty("DeviceHandlerType");

        private string Status()
        {
            return FormDriver.Find<StatusStrip>(_main, "statusStrip").Items["lblStatus"].Text;
        }

        private string WaitForStatus(string start)
        {
            // After 15 seconds the current status is returned anyway, so a failed wait shows the
            // actual text in the assertion.
            var giveUpAt = DateTime.Now.AddSeconds(15);
            while (!Status().StartsWith(start) && DateTime.Now < giveUpAt)
            {
                // Pending window messages are processed so the status label can update between
                // checks.
                FormDriver.Pump();
            }
            return Status();
        }

        /// <summary>
        /// Device data files are plain XmlSerializer documents, written and read in the same way
        /// here.
        /// </summary>
        private static void Write<T>(string path, T value)
        {
            using (var writer = new StreamWriter(path))
            {
                new XmlSerializer(typeof(T)).Serialize(writer, value);
            }
        }

        private static T Read<T>(string path)
        {
            using (var reader = File.OpenRead(path))
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
            }
        }
    }
}
