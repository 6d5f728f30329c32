/*
 * Drives the tree's commands on a real database through the main window. Each test selects a node,
 * clicks a menu item by name and answers the dialogs it raises through FormDriver. It then reads
 * the tree, and a second data context on the same database file. Dialog answers are always
 * registered before the click that shows them. Each test gets its own folder and main window, and
 * Dispose closes the forms before it deletes the folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Ralnotec.Desktop.Tests.Support;
using Xunit;

namespace Ralnotec.Desktop.Tests
{
    /// <summary>
    /// The Recording menu on the selected tree node, through frmMain and DatabaseHelper, and its
    /// notes editor.
    /// </summary>
    public class RecordingCommandTests : IDisposable
    {
        private readonly string _folder = TestData.NewFolder();
        private readonly frmMain _main = new frmMain();
        /// <summary>
        /// Set by Open, so Run can only be used after Open has been called.
        /// </summary>
        private TreeView _tree;

        public void Dispose()
        {
            FormDriver.CloseAll(_main);
            Directory.Delete(_folder, true);
        }

        /// <summary>
        /// Opens the two-recording database and returns its machine node. The folder node is its
        /// Parent and the recordings are its child nodes.
        /// </summary>
        private TreeNode Open()
        {
            var machine = PlotTests.OpenTwoRecordings(_main, _folder);
            _tree = machine.TreeView;
            return machine;
        }

        /// <summary>
        /// Commands act on the tree's selected node, so the node is selected before the menu item
        /// is clicked.
        /// </summary>
        private void Run(TreeNode selected, string menuItem)
        {
            _tree.SelectedNode = selected;
            FormDriver.MenuItem(_main, menuItem).PerformClick();
        }

        [Fact]
        public void NotesPasteInsertsTheClipboardTextAndKeepsASelectionTheUserKeeps()
        {
            _main.Show();
            _main.EnableApp();
            FormDriver.MenuItem(_main, "mniEditNotes").PerformClick();
            // The notes editor is found among the open forms; Single fails if the menu opened none
            // or more than one.
            var editor = Application.OpenForms.OfType<frmEditRecordingNotes>().Single();
            var notes = editor.Controls.OfType<RichTextBox>().Single();
            // Paste is reached by position: the sixth item of the editor's second menu.
            var paste = editor.Menu.MenuItems[1].MenuItems[5];
            Clipboard.SetText("X");

            // With an empty selection at the start, paste only inserts, so "X" lands before the
            // existing text.
            notes.Select(0, 0);
            paste.PerformClick();
            Assert.Equal("XEnter text here.", notes.Text);

            // Select(1, 5) covers "Enter". Pasting over it raises a message box, and answering No
            // keeps the selected text. The paste then lands right after it at index 6, giving
            // "XEnterX text here.".
            notes.Select(1, 5);
            FormDriver.ClickInMessageBoxes("No");
            paste.PerformClick();
            Assert.Equal("XEnterX text here.", notes.Text);
        }

        [Fact]
        public void DeletingAFolderRemovesItsMachinesRecordingsAndSamples()
        {
            var machine = Open();

            // The Yes answer to the delete confirmation must be waiting before the click that
            // raises it.
            FormDriver.ClickInMessageBoxes("Yes");
            Run(machine.Parent, "mniDelete");

            Assert.Empty(_tree.Nodes);
            // A separate context on the same database file shows what was stored, not what the
            // main window's context holds in memory.
            using (var context = TestData.Open(_main.LINQContext.Connection.Database))
            {
                Assert.Equal(0, context.Folders.Count() + context.Machines.Count() + context.Recordings.Count());
                // Samples and bar rows must be gone too, so the delete reaches every level below
                // the folder.
                Assert.Equal(0, context.RecordingData.Count() + context.BarData.Count());
            }
        }

        [Fact]
        public void ConvertingStoresTheBarsDetectedFromTheSamplesAndReDetectReplacesThem()
        {
            var machine = Open();
            string shown = null;
            // Converting the first recording only shows a message, which is captured here and
            // closed.
            FormDriver.CloseMessageBox(text => shown = text);
            Run(machine.Nodes[0], "mniConvertToBar");
            Assert.EndsWith("is already a Bar Recording.", shown);

            Run(machine.Nodes[1], "mniConvertToBar");

            // The machine node is read again from the tree after the conversion instead of using
            // the earlier reference.
            machine = _tree.Nodes[0].Nodes[0];
            // Each recording node's text from its '(' onward must be "(Bars)".
            Assert.Equal(new[] { "(Bars)", "(Bars)" }, machine.Nodes.Cast<TreeNode>().Select(n => n.Text.Substring(n.Text.IndexOf('('))));
            var converted = (DAL.Compact.Recordings)machine.Nodes[1].Tag;
            using (var context = TestData.Open(_main.LINQContext.Connection.Database))
            {
                // ShapeSamples() gives 9 gaps of 8 samples (4 mm at 0.5 mm) plus 8 faces of 40
                // samples (20 mm), so 392 rows.
                Assert.Equal(TestData.ShapeSamples().Count, context.RecordingData.Count());
                // Eight bar rows, one per bar of the sampled profile, belong to the converted
                // recording.
                Assert.Equal(8, context.BarData.Count(b => b.FKRecordingID == converted.RecordingID));
            }

            // The bar row IDs are read through the main window's context before re-detecting.
            var before = _main.LINQContext.BarData.Where(b => b.FKRecordingID == converted.RecordingID).Select(b => b.BarDataID).ToList();
            Run(machine.Nodes[1], "mniRedetectBars");
            using (var context = TestData.Open(_main.LINQContext.Connection.Database))
            {
                var after = context.BarData.Where(b => b.FKRecordingID == converted.RecordingID).Select(b => b.BarDataID).ToList();
                Assert.Equal(8, after.Count);
                // No ID survives, so re-detecting deletes the old rows and inserts new ones rather
                // than updating them; the count stays 8.
                Assert.Empty(after.Intersect(before));
            }
        }

        [Fact]
        public void ANewFolderTakesAPastedMachineCopyAndAMovedRecording()
        {
            var machine = Open();
            // Once frmNewFolder shows, the answer fills in the name and presses OK.
            FormDriver.WhenShown<frmNewFolder>(prompt =>
            {
                FormDriver.Find<TextBox>(prompt, "txtFolderName").Text = "Site B";
                FormDriver.Find<Button>(prompt, "btnOK").PerformClick();
            });
            // The command is started from a machine node, yet the new folder appears at the top
            // level after "Site A".
            Run(machine, "mniNewFolder");
            Assert.Equal(new[] { "Site A", "Site B" }, _tree.Nodes.Cast<TreeNode>().Select(n => n.Text));

            // Copies the machine into Site B, then cuts its first recording and pastes it onto the
            // copy.
            Run(_tree.Nodes[0].Nodes[0], "mniCopy");
            Run(_tree.Nodes[1], "mniPaste");
            Run(_tree.Nodes[0].Nodes[0].Nodes[0], "mniCut");
            Run(_tree.Nodes[1].Nodes[0], "mniPaste");

            // Site A's machine keeps one recording after the cut; the copy holds its two copied
            // recordings plus the moved one.
            Assert.Single(_tree.Nodes[0].Nodes[0].Nodes);
            Assert.Equal("Motor 1", _tree.Nodes[1].Nodes[0].Text);
            Assert.Equal(3, _tree.Nodes[1].Nodes[0].Nodes.Count);
            using (var context = TestData.Open(_main.LINQContext.Connection.Database))
            {
                // Copying doubles the recordings, samples and bar rows, and moving one adds none,
                // so there are 4 recordings.
                Assert.Equal(4, context.Recordings.Count());
                Assert.Equal(2 * TestData.ShapeSamples().Count, context.RecordingData.Count());
                Assert.Equal(24, context.BarData.Count());
            }
        }
    }
}
