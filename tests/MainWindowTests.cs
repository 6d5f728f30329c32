/*
 * Starts the main window as the program does and checks the locked state that follows a refused
 * licence, including a failing activation. The other tests lift the lock with EnableApp and then
 * open an existing database, create a new one, and cancel the open dialog. Each test gets a fresh
 * folder, which Dispose removes after closing all forms.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Ralnotec.Desktop.DatabaseHelpers;
using Ralnotec.Desktop.Tests.Support;
using Xunit;

namespace Ralnotec.Desktop.Tests
{
    /// <summary>
    /// The program's start: frmMain as Program.Main creates it, behind the refusing licence.
    /// </summary>
    public class MainWindowTests : IDisposable
    {
        private readonly string _folder = TestData.NewFolder();
        private readonly frmMain _main = new frmMain();

        public void Dispose()
        {
            FormDriver.CloseAll(_main);
            Directory.Delete(_folder, true);
        }

        [Fact]
        public void StartsLockedShowingTheLicenceRefusalAndActivationFails()
        {
            _main.Show();
            // Pumping messages lets the window finish showing, including the licence form looked
            // up below.
            FormDriver.Pump();

            Assert.False(FormDriver.MenuItem(_main, "mniOpenDatabase").Enabled);
            Assert.False(FormDriver.MenuItem(_main, "mnuChart").Enabled);
            // The licence item stays enabled while the database and chart menus are off, so a
            // licence can still be entered.
            Assert.True(FormDriver.MenuItem(_main, "mniLicence").Enabled);
            var licence = Application.OpenForms.OfType<frmLicenceControl>().Single();
            Assert.StartsWith("No valid license found.", FormDriver.Find<Label>(licence, "txtStatus").Text);

            string shown = null;
            FormDriver.CloseMessageBox(text => shown = text);
            // The activation fails with this serial, and the menus stay locked afterwards.
            FormDriver.Find<TextBox>(licence, "txtSerial").Text = "ANY-SERIAL-NUMBER";
            FormDriver.Find<Button>(licence, "btnActivate").PerformClick();

            Assert.StartsWith("Licence Activation failed", shown);
            Assert.False(FormDriver.MenuItem(_main, "mniOpenDatabase").Enabled);
        }

        [Fact]
        public void OpenDatabaseShowsItsFoldersMachinesAndRecordingsInTheTree()
        {
            var path = TestData.DatabaseWithTwoRecordings(_folder);
            _main.Show();
            // EnableApp lifts the lock without any licence.
            _main.EnableApp();

            FormDriver.OpenDatabase(_main, path);

            // The connection's Database property holds the path of the opened file.
            Assert.Equal(path, _main.LINQContext.Connection.Database);
            var tree = FormDriver.Find<TreeView>(_main, "tvRecordings");
            var folderNode = tree.Nodes.Cast<TreeNode>().Single();
            Assert.Equal("Site A", folderNode.Text);
            var machineNode = folderNode.Nodes.Cast<TreeNode>().Single();
            Assert.Equal("Motor 1", machineNode.Text);
            // Each recording node ends in its type in brackets; the text from the first '(' on is
            // compared, with the bar recording listed before the continuous one.
            Assert.Equal(new[] { "(Bars)", "(Continuous)" }, machineNode.Nodes.Cast<TreeNode>().Select(n => n.Text.Substring(n.Text.IndexOf('('))));
            Assert.StartsWith("OK - Database connected", FormDriver.Find<StatusStrip>(_main, "statusStrip").Items["lblStatus"].Text);
        }

        [Fact]
        public void OpenDatabaseCreatesANewDatabaseAtTheCurrentVersionWithAllTables()
        {
            _main.Show();
            _main.EnableApp();

            string created = null;
            FormDriver.WhenShown<frmOpenDatabase>(open =>
            {
                FormDriver.Find<RadioButton>(open, "rdoNew").Checked = true;
                FormDriver.Find<TextBox>(open, "txtNewFolderName").Text = _folder;
                FormDriver.Find<TextBox>(open, "txtNewFileName").Text = "created";
                // The creation message box is answered before Open is clicked, because that click
                // raises it.
                FormDriver.CloseMessageBox(text => created = text);
                FormDriver.Find<Button>(open, "btnOpen").PerformClick();
            });
            FormDriver.MenuItem(_main, "mniOpenDatabase").PerformClick();

            // The file takes the typed name with .sdf added, inside the chosen folder.
            var path = Path.Combine(_folder, "created.sdf");
            Assert.Equal("Database " + path + " created OK.", created);
            using (var context = TestData.Open(path))
            {
                // The new database is at version 10, and every table starts empty.
                Assert.Equal(10, new DAL.Compact.DatabaseHelper(context).ControlData.DatabaseVersion);
                Assert.Equal(0, context.Folders.Count() + context.Machines.Count() + context.Recordings.Count()
                    + context.RecordingData.Count() + context.BarData.Count() + context.Notes.Count()
                    + context.DeviceUsers.Count() + context.RecordingGroups.Count() + context.RecordingGroupItems.Count());
            }
            // The newly created database is also left open in the main window.
            Assert.Equal(path, _main.LINQContext.Connection.Database);
        }

        [Fact]
        public void CancellingTheOpenDialogLeavesNoDatabaseOpen()
        {
            _main.Show();
            _main.EnableApp();

            FormDriver.WhenShown<frmOpenDatabase>(open => FormDriver.Find<Button>(open, "btnCancel").PerformClick());
            FormDriver.MenuItem(_main, "mniOpenDatabase").PerformClick();

            // Cancelling leaves LINQContext null rather than opening any database, and the tree
            // stays empty.
            Assert.Null(_main.LINQContext);
            Assert.Empty(FormDriver.Find<TreeView>(_main, "tvRecordings").Nodes);
        }
    }
}
