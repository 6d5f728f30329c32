/*
 * Drives the unlocked main window through its File menu to copy recordings between databases,
 * export them as device files and read them back, import MAS text files, and cancel a running
 * import. Each test builds its databases and files in a fresh folder, which Dispose deletes after
 * closing the forms. Actions on a form are queued with FormDriver.WhenShown before the click that
 * opens it, so the handler is in place when the form appears during that click. Results are
 * compared through Contents, which flattens a database into one string per recording, so two
 * databases match when folders, machines, times, types, bar counts, notes, samples and bars all
 * agree.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Ralnotec.Desktop.DatabaseExportImport;
using Ralnotec.Desktop.Tests.Support;
using Xunit;

namespace Ralnotec.Desktop.Tests
{
    /// <summary>
    /// Import and export through the File menu of frmMain, behind the licence gate: between
    /// databases, to device recording files and back, from a MAS file, and the progress box's Cancel.
    /// </summary>
    public class ImportExportTests : IDisposable
    {
        /// <summary>
        /// Each test instance gets its own folder, which Dispose removes together with every file
        /// written into it.
        /// </summary>
        private readonly string _folder = TestData.NewFolder();
        private readonly frmMain _main = new frmMain();

        /// <summary>
        /// xUnit creates a new instance for each test, so every test starts from a shown main
        /// window with the lock lifted by EnableApp.
        /// </summary>
        public ImportExportTests()
        {
            _main.Show();
            _main.EnableApp();
        }

        public void Dispose()
        {
            // Forms are closed before the delete because the main window keeps a database from
            // this folder open through its context.
            FormDriver.CloseAll(_main);
            Directory.Delete(_folder, true);
        }

        /// <summary>
        /// Answers Mono's file dialog (a CommonDialog form) as a user typing the quoted names and
        /// pressing Open.
        /// </summary>
        private static void AnswerFileDialog(params string[] paths)
        {
            // The dialog is recognised by its type name alone, and the handler fills it in as soon
            // as it appears.
            FormDriver.WhenShown(f => f.GetType().Name == "DialogForm", f =>
            {
                // The combo box with the exact ComboBox type and a DropDown style is taken as the
                // file-name box. Several paths go in as one string, each quoted and separated by
                // spaces, e.g. "a.dat" "b.dat".
                f.Controls.OfType<ComboBox>().First(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown).Text =
                    string.Join(" ", paths.Select(p => "\"" + p + "\""));
                f.Controls.OfType<Button>().First(b => b.Text == "Open").PerformClick();
            });
        }

        /// <summary>
        /// The form's completion message; the form is closed once it has been seen.
        /// </summary>
        private static Func<string> CloseWithMessage(Form form)
        {
            // shown stays null until the message box is closed; the form's close waits on it, so
            // the form stays open until its result message has appeared.
            string shown = null;
            FormDriver.CloseMessageBox(text => shown = text);
            FormDriver.WhenShown(f => f == form && shown != null, f => f.Close());
            // The caller reads the captured text through this function later, after the click that
            // raised the message has returned.
            return () => shown;
        }

        /// <summary>
        /// Every recording with its folder, machine, samples and bars, in creation order.
        /// </summary>
        private static string[] Contents(string path)
        {
            using (var db = TestData.Open(path))
            {
                // ToList fetches the rows first, so GetFolder and the string building run in
                // memory. Times use the sortable 's' format and values at most four decimals, so a
                // sample at position 0.5 with 0.5 mm both ways reads 0.5:0.5:0.5.
                return db.Recordings.ToList().OrderBy(r => r.DatetimeCreated).Select(r =>
                    r.GetFolder(db).FolderName + "/" + r.Machines.MachineName + "/" + r.DatetimeCreated.ToString("s") + "/" + r.RecordingType + "/" + r.AutostopBarCount + "/" + r.Notes +
                    "/" + string.Join(" ", r.RecordingData.OrderBy(d => d.Position).Select(d => d.Position + ":" + d.MinDisplacement.ToString("0.####") + ":" + d.MaxDisplacement.ToString("0.####"))) +
                    "/" + string.Join(" ", r.BarData.OrderBy(b => b.Sequence).Select(b => b.Sequence + ":" + b.MinDisplacement.ToString("0.####") + ":" + b.MaxDisplacement.ToString("0.####")))).ToArray();
            }
        }

        /// <summary>
        /// Opens the import/export form through the given menu item, browses to otherDatabase,
        /// selects every listed recording and runs the copy, returning the completion message. The
        /// same form and its Import button serve both directions; the menu item decides which way
        /// the recordings go.
        /// </summary>
        private string CopyAllRecordings(string menuItem, string otherDatabase)
        {
            Func<string> shown = null;
            FormDriver.WhenShown<frmImportExportDatabase>(form =>
            {
                // The open-database dialog is answered before Browse is clicked, because that
                // click shows it.
                FormDriver.AnswerOpenDatabase(otherDatabase);
                FormDriver.Find<Button>(form, "btnBrowseDatabase").PerformClick();
                FormDriver.Find<CheckBox>(form, "chkSelectAll").Checked = true;
                // The message watcher is set up before Import, so the message raised by the copy
                // is captured and the form then closed.
                shown = CloseWithMessage(form);
                FormDriver.Find<Button>(form, "btnImport").PerformClick();
            });
            FormDriver.MenuItem(_main, menuItem).PerformClick();
            // The handler has run by the time the menu click returns, so shown is set.
            return shown();
        }

        private string[] TreeFolders()
        {
            // The top-level nodes of the tree are the folders.
            return FormDriver.Find<TreeView>(_main, "tvRecordings").Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray();
        }

        [Fact]
        public void RecordingsExportedToASecondDatabaseImportIntoAThirdOnce()
        {
            var source = TestData.DatabaseWithTwoRecordings(_folder, "source.sdf");
            var second = TestData.NewDatabase(_folder, "second.sdf");
            var third = TestData.NewDatabase(_folder, "third.sdf");
            FormDriver.OpenDatabase(_main, source);

            // The whole message is compared, double spaces and line breaks included: two exported,
            // none failed, none already there.
            Assert.Equal("Export  completed:\r\n2 exported  OK,\r\n0 failed with errors, \r\n0 already existed in target database.",
                CopyAllRecordings("mniExportToDatabase", second));
            Assert.Equal(Contents(source), Contents(second));

            FormDriver.OpenDatabase(_main, third);
            // Importing into the empty third database gives it the same contents as the source and
            // a single folder node.
            Assert.StartsWith("Import  completed:\r\n2 imported  OK", CopyAllRecordings("mniImportFromDatabase", second));
            Assert.Equal(Contents(source), Contents(third));
            Assert.Equal(new[] { "Site A" }, TreeFolders());

            // A repeated import adds nothing: both recordings are counted as already in the
            // target, and its contents stay the same.
            Assert.EndsWith("0 imported  OK,\r\n0 failed with errors, \r\n2 already existed in target database.",
                CopyAllRecordings("mniImportFromDatabase", second));
            Assert.Equal(Contents(source), Contents(third));
        }

        [Fact]
        public void RecordingsExportedAsDeviceFilesImportBackAsRecordingFiles()
        {
            var source = TestData.DatabaseWithTwoRecordings(_folder, "source.sdf");
            var exportFolder = Directory.CreateDirectory(Path.Combine(_folder, "device")).FullName;
            // The folder the form offers is the one saved by the last export.
            var settings = typeof(frmExportToPTRFile).Assembly.GetType("Ralnotec.Desktop.DatabaseExportImport.Properties.Settings").GetProperty("Default").GetValue(null);
            // Settings.Default is reached by reflection through the type name, and the folder is
            // set on it before the form opens.
            settings.GetType().GetProperty("ExportRecordingsDefaultFolder").SetValue(settings, exportFolder);
            FormDriver.OpenDatabase(_main, source);

            Func<string> shown = null;
            FormDriver.WhenShown<frmExportToPTRFile>(form =>
            {
                FormDriver.Find<CheckBox>(form, "chkSelectAll").Checked = true;
                shown = CloseWithMessage(form);
                FormDriver.Find<Button>(form, "btnExport").PerformClick();
            });
            FormDriver.MenuItem(_main, "mniExportToDeviceFiles").PerformClick();

            // This form's message uses single spaces, unlike the database copy's message.
            Assert.Equal("Export completed:\r\n2 exported OK,\r\n0 failed with errors.", shown());
            var files = Directory.GetFiles(exportFolder).OrderBy(f => f).ToArray();
            // Each file name joins folder, machine and creation time with '!' separators and ends
            // in .dat; the ordinal sort puts them in time order.
            Assert.Equal(new[] { "Site A!Motor 1!20240301_100000.dat", "Site A!Motor 1!20240302_113000.dat" }, files.Select(Path.GetFileName));

            var empty = TestData.NewDatabase(_folder, "empty.sdf");
            FormDriver.OpenDatabase(_main, empty);
            // The dialog is answered before the menu click that opens it, with both files passed
            // at once.
            AnswerFileDialog(files);
            FormDriver.MenuItem(_main, "mniImportRecordingFiles").PerformClick();

            // Reading the device files back restores the same folders, machines, samples and bars
            // as the source.
            Assert.Equal(Contents(source), Contents(empty));
            Assert.Equal(new[] { "Site A" }, TreeFolders());

            // An export straight after the import reads the imported samples and bars.
            var again = TestData.NewDatabase(_folder, "again.sdf");
            // The import left the new database open in the main window, so this export copies from
            // it.
            CopyAllRecordings("mniExportToDatabase", again);
            Assert.Equal(Contents(source), Contents(again));
        }

        [Fact]
        public void ARecordingTheTargetRefusesLeavesTheRestOfTheExportToRun()
        {
            var source = TestData.DatabaseWithTwoRecordings(_folder, "source.sdf");
            var target = TestData.NewDatabase(_folder, "target.sdf");
            using (var sourceContext = TestData.Open(source))
            using (var targetContext = TestData.Open(target))
            {
                // The target keeps one recording per machine and time, and has a bar recording at
                // the time of the source's shape recording.
                targetContext.ExecuteCommand("CREATE UNIQUE INDEX [IX_MachineTime] ON [Recordings] ([FKMachineID], [DatetimeCreated])");
                TestData.Import(targetContext, TestData.BarRecording("Site A", "Motor 1", TestData.ShapeCreated), _folder);

                // The exporter runs directly, without its form, on the source recordings in time
                // order, so the first result belongs to the recording that clashes with the
                // target's index and the second to the one the target accepts.
                var results = new DatabaseExporter(sourceContext, targetContext).ExportRecordings(sourceContext.Recordings.OrderBy(r => r.DatetimeCreated).ToList());

                Assert.Equal(new[] { RecordExportResult.Failed, RecordExportResult.OK }, results.Select(r => r.Result).ToArray());
            }
            // The target ends with its own bar recording plus the one accepted from the source:
            // two in all.
            Assert.Equal(2, Contents(target).Length);
        }

        private string WriteMASFile(string name, params string[] lines)
        {
            var path = Path.Combine(_folder, name);
            File.WriteAllLines(path, lines);
            return path;
        }

        /// <summary>
        /// Builds one record's header block; its fields are joined with '\n', so the block is one
        /// element of the lines array but several lines in the written file.
        /// </summary>
        private static string Detail(string type, string xUnits, string yUnits, string name, string testTime, string bars)
        {
            return string.Join("\n", "HighRes:0", "DatasetID:Generator 2", "RecordingName:" + name, "TestTime:" + testTime,
                "ActualNumBars:" + bars, "RecordType:" + type, "XUnits:" + xUnits, "YUnits:" + yUnits, "Remark:" + name + " remark");
        }

        /// <summary>
        /// Answers the file dialog with the path and then clicks Browse, returning the form so
        /// calls can be chained.
        /// </summary>
        private static frmMASDBImporter BrowseMASFile(frmMASDBImporter form, string path)
        {
            AnswerFileDialog(path);
            FormDriver.Find<Button>(form, "btnBrowseDatabase").PerformClick();
            return form;
        }

        [Fact]
        public void MASFileListsItsSlipRingAndCommutatorRecordsAndImportsThemInMillimetres()
        {
            // Three records: a slip ring in micrometres, a commutator in mils with four bars, and
            // a high-resolution commutator. The Item blocks after the headers hold each record's
            // samples, spread over one or more lines.
            var mas = WriteMASFile("Plant 7.mas",
                "Database:Plant 7", "Items:3",
                Detail("Slip ring", "segments", "um", "Rings", "16 May 2013 ( 8:09:12 PM)", ""),
                Detail("Commutator", "bars", "mil", "Comm", "17 May 2013 (10:15:00 AM)", "4"),
                Detail("Commutator H/R", "bars", "um", "CommHR", "18 May 2013 (11:00:00 AM)", "4"),
                "Item 0", "250", "500 750", "1000",
                "Item 1", "10 20 30 40",
                "Item 2", "1 2 3 4");
            var db = TestData.NewDatabase(_folder);
            FormDriver.OpenDatabase(_main, db);

            string[] listed = null;
            string status = null;
            FormDriver.WhenShown<frmMASDBImporter>(form =>
            {
                BrowseMASFile(form, mas);
                // Each list entry holds the record name after its first " - "; the slip-ring and
                // plain commutator records are listed checked, the H/R one is not.
                listed = FormDriver.Find<CheckedListBox>(form, "clbRecordingList").CheckedItems.Cast<object>().Select(i => i.ToString().Split(new[] { " - " }, StringSplitOptions.None)[1]).ToArray();
                // A second import of the same records finds them there and adds nothing.
                FormDriver.Find<Button>(form, "btnImport").PerformClick();
                FormDriver.Find<Button>(form, "btnImport").PerformClick();
                // The status label is read after both import clicks.
                status = FormDriver.Find<StatusStrip>(form, "statusStrip1").Items["statusLabel"].Text;
                form.Close();
            });
            FormDriver.MenuItem(_main, "mniImportMASFile").PerformClick();

            Assert.Equal(new[] { "Rings", "Comm" }, listed);
            Assert.Equal("2 Recordings imported OK, 0 had errors.", status);
            // Two recordings after two imports show the second click added nothing. Micrometres
            // are divided by 1000 (250 um gives 0.25) and mils multiplied by 0.0254 (10 mil gives
            // 0.254). The slip ring's samples land in RecordingData at positions 0, 0.5, 1, 1.5,
            // the commutator's in BarData numbered 0 to 3 with its bar count of 4, and 8:09:12 PM
            // becomes 20:09:12.
            Assert.Equal(new[]
            {
                "Imported from Plant 7/Generator 2/2013-05-16T20:09:12/0//Rings remark/0:0.25:0.25 0.5:0.5:0.5 1:0.75:0.75 1.5:1:1/",
                "Imported from Plant 7/Generator 2/2013-05-17T10:15:00/1/4/Comm remark//0:0.254:0.254 1:0.508:0.508 2:0.762:0.762 3:1.016:1.016"
            }, Contents(db));
            // The imported records go into a folder named after the file's Database line.
            Assert.Equal(new[] { "Imported from Plant 7" }, TreeFolders());
        }

        [Fact]
        public void MASSamplesWithADecimalPointReadTheSameUnderACommaDecimalCulture()
        {
            var mas = WriteMASFile("decimals.mas", "Database:decimals", "Items:1", Detail("Slip ring", "segments", "um", "Rings", "", ""), "Item 0", "250.5", "500.25 750");
            // Under de-DE the comma is the decimal separator, so this checks that the reader's
            // number parsing does not follow the thread culture.
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                // The reader is built directly with a null first argument; the sample lines
                // "250.5" and "500.25 750" come back as three values in file order.
                Assert.Equal(new[] { 250.5, 500.25, 750 }, new MASDBConverter.MASDBFileReader(null, mas).ProfileRecords.Single().RecordingData.ToArray());
            }
            finally
            {
                // The culture is restored in finally so later tests on this thread run under the
                // culture they started with.
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void MASFileWithoutItemsHeaderIsRefused()
        {
            // The file has a Database line and a record header but no Items line.
            var mas = WriteMASFile("broken.mas", "Database:broken", Detail("Slip ring", "segments", "um", "Rings", "", ""), "Item 0", "250");
            FormDriver.OpenDatabase(_main, TestData.NewDatabase(_folder));

            string shown = null;
            int listed = -1;
            FormDriver.WhenShown<frmMASDBImporter>(form =>
            {
                // The error message box is answered before Browse, whose click raises it.
                FormDriver.CloseMessageBox(text => shown = text);
                listed = FormDriver.Find<CheckedListBox>(BrowseMASFile(form, mas), "clbRecordingList").Items.Count;
                form.Close();
            });
            FormDriver.MenuItem(_main, "mniImportMASFile").PerformClick();

            // The failed read leaves the recording list empty, and the message names the file path
            // and the missing record.
            Assert.Equal(0, listed);
            Assert.Equal("An error occurred when trying to read the selected Telveria Profiler MAS Data File: Profiler MAS Data File '" + mas +
                "' is invalid or corrupt: missing 'Items' record", shown);
        }

        [Fact]
        public void CancelOnTheProgressBoxStopsBeforeTheNextFile()
        {
            var db = TestData.NewDatabase(_folder);
            // Three shape recordings a day apart, each written to its own recording file.
            var files = Enumerable.Range(0, 3).Select(i => TestData.WriteRecordingFile(TestData.ShapeRecording("Site A", "Motor 1", TestData.ShapeCreated.AddDays(i)), _folder).FullName).ToArray();
            FormDriver.OpenDatabase(_main, db);

            int importedAtCancel = -1;
            // Cancel is pressed once the progress box names the second or third file, so at least
            // the first file has already been imported.
            var laterFiles = files.Skip(1).Select(Path.GetFileName).ToList();
            FormDriver.WhenShown(f => f is frmExportImportProgress && laterFiles.Contains(FormDriver.Find<Label>(f, "txtImportingFilename").Text), f =>
            {
                // The count is taken at the moment of cancelling, to compare with what remains
                // afterwards.
                importedAtCancel = _main.LINQContext.Recordings.Count();
                FormDriver.Find<Button>(f, "bntCancel").PerformClick();
            });
            AnswerFileDialog(files);
            FormDriver.MenuItem(_main, "mniImportRecordingFiles").PerformClick();

            // Cancel can land before the second or the third file, hence one or two; recordings
            // imported before it stay in the database.
            Assert.InRange(importedAtCancel, 1, 2);
            Assert.Equal(importedAtCancel, Contents(db).Length);
            Assert.EndsWith("Import Cancelled", FormDriver.Find<StatusStrip>(_main, "statusStrip").Items["lblStatus"].Text);
            // No progress box is left open after the cancel.
            Assert.Empty(Application.OpenForms.OfType<frmExportImportProgress>());
        }
    }
}
