/*
 * Generates Word reports from the main window against a database of three recordings. It checks
 * the .docx produced, the settings checks that refuse a report, and the report plot tabs. The
 * constructor saves the report settings, points them at a temporary output folder with every
 * section on, puts the stubs folder first on PATH and builds the database. Dispose puts all of it
 * back, saves the settings and deletes the folder. Results are read from the file's XML, the open
 * log and the plot bitmaps.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using com.ixnerel.chart2dnet;
using Ralnotec.Desktop.Tests.Support;
using Xunit;

namespace Ralnotec.Desktop.Tests
{
    /// <summary>
    /// Report ▸ Generate Report on the recordings shown in the main window, and the three report
    /// plots on their pages.
    /// </summary>
    public class ReportTests : IDisposable
    {
        /// <summary>
        /// Names of every setting the tests change; Dispose restores each one to the value read in
        /// the constructor.
        /// </summary>
        private static readonly string[] ReportSettings =
        {
            "ReportOutputPath", "ReportTemplatePath", "AfterReportGeneration", "ReportHeadingChecked", "ReportHeading",
            "ReportSectionSummaryChecked", "ReportSectionShapePlotChecked", "ReportSectionHistogramPlotChecked",
            "ReportSectionRadialPlotChecked", "ReportSectionBarGroupStatsPlotChecked"
        };

        /// <summary>
        /// The application's Settings.Default, reached by reflection through frmMain's assembly and
        /// used through its string indexer.
        /// </summary>
        private readonly ApplicationSettingsBase _settings = (ApplicationSettingsBase)typeof(frmMain).Assembly
            .GetType("Ralnotec.Desktop.Properties.Settings").GetProperty("Default").GetValue(null);
        private readonly Dictionary<string, object> _savedSettings;
        /// <summary>
        /// The PATH at construction, restored by Dispose after the stubs folder has been put in
        /// front of it.
        /// </summary>
        private readonly string _savedPath = Environment.GetEnvironmentVariable("PATH");
        private readonly string _folder = TestData.NewFolder();
        private readonly string _outputFolder;
        private readonly string _openLog;
        private readonly string _database;
        private readonly frmMain _main = new frmMain();

        public ReportTests()
        {
            // Saved before any setting is changed, so Dispose restores the values found at the
            // start.
            _savedSettings = ReportSettings.ToDictionary(name => name, name => _settings[name]);
            _outputFolder = Directory.CreateDirectory(Path.Combine(_folder, "reports")).FullName;
            _openLog = Path.Combine(_folder, "opened.log");
            _settings["ReportOutputPath"] = _outputFolder;
            // An empty template path; the refusal test sets a missing file here instead.
            _settings["ReportTemplatePath"] = "";
            _settings["AfterReportGeneration"] = 0;
            _settings["ReportHeadingChecked"] = true;
            _settings["ReportHeading"] = "Measurement Report";
            // Each ReportSection* setting is turned on, so every section the checked recordings
            // allow is generated.
            foreach (string section in ReportSettings.Where(n => n.StartsWith("ReportSection")))
            {
                _settings[section] = true;
            }

            // The report is opened with WINWORD.EXE: the stand-in on PATH logs what it was asked to open.
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            // Walks up from the test binaries' folder until it reaches one that holds
            // stubs/WindowsPrograms.
            while (!Directory.Exists(Path.Combine(dir.FullName, "stubs", "WindowsPrograms")))
            {
                dir = dir.Parent;
            }
            // Prepended so the WINWORD.EXE in stubs/WindowsPrograms is found before any other on
            // PATH.
            Environment.SetEnvironmentVariable("PATH", Path.Combine(dir.FullName, "stubs", "WindowsPrograms") + Path.PathSeparator + _savedPath);
            // STUB_OPEN_LOG carries the path of the log file that the open test polls.
            Environment.SetEnvironmentVariable("STUB_OPEN_LOG", _openLog);

            // Folder Site A and machine Motor 1, with a shape recording and a bar recording; a
            // third recording is added next.
            _database = TestData.DatabaseWithTwoRecordings(_folder);
            using (var context = TestData.Open(_database))
            {
                // Motor 2's bar recording carries only the sampled 8-bar profile, so its bars are
                // detected when it is first loaded.
                TestData.Import(context, TestData.SampledBarRecording("Site A", "Motor 2", TestData.ShapeCreated), _folder);
            }
        }

        public void Dispose()
        {
            FormDriver.CloseAll(_main);
            foreach (var setting in _savedSettings)
            {
                _settings[setting.Key] = setting.Value;
            }
            // Saved after restoring, so values written during the test do not persist.
            _settings.Save();
            Environment.SetEnvironmentVariable("PATH", _savedPath);
            Environment.SetEnvironmentVariable("STUB_OPEN_LOG", null);
            Directory.Delete(_folder, true);
        }

        /// <summary>
        /// Opens the database in the main window and checks the recordings whose tree text holds
        /// typeText ("(Bars)" or "(Continuous)"), of every machine or of the one named.
        /// </summary>
        private void ShowRecordings(string typeText, string machine = null)
        {
            _main.Show();
            _main.EnableApp();
            FormDriver.OpenDatabase(_main, _database);

            var tree = FormDriver.Find<TreeView>(_main, "tvRecordings");
            // The tree levels are folder, machine and recording; the machine filter applies at the
            // middle level.
            var recordingNodes = tree.Nodes.Cast<TreeNode>().SelectMany(f => f.Nodes.Cast<TreeNode>())
                .Where(m => machine == null || m.Text == machine).SelectMany(m => m.Nodes.Cast<TreeNode>());
            foreach (var node in recordingNodes.Where(n => n.Text.Contains(typeText)).ToList())
            {
                node.Checked = true;
            }
        }

        /// <summary>
        /// Opens Report ▸ Generate Report, lets act work the form, closes it and returns the form.
        /// </summary>
        private frmReportGenerator GenerateReport(Action<frmReportGenerator> act)
        {
            // Set inside the answer, so it stays null if no report form showed before FormDriver's
            // 30-second limit.
            frmReportGenerator shown = null;
            FormDriver.WhenShown<frmReportGenerator>(form =>
            {
                shown = form;
                act(form);
                form.Close();
            });
            FormDriver.MenuItem(_main, "mniGenerateReport").PerformClick();
            Assert.NotNull(shown);
            return shown;
        }

        private static void ClickGenerate(frmReportGenerator form)
        {
            FormDriver.Find<Button>(form, "btnGenerate").PerformClick();
        }

        private static string DocumentText(string docx, out int pictures)
        {
            // A .docx is a zip, and its body text lives in word/document.xml.
            using (var zip = new ZipArchive(File.OpenRead(docx), ZipArchiveMode.Read))
            using (var reader = new StreamReader(zip.GetEntry("word/document.xml").Open()))
            {
                string xml = reader.ReadToEnd();
                // Each <a:blip element is one embedded picture, and the next Assert requires
                // exactly as many files under media/.
                pictures = Regex.Matches(xml, "<a:blip ").Count;
                Assert.Equal(pictures, zip.Entries.Count(e => e.FullName.Contains("media/")));
                // Joins the text of each run in document order with "|". A table row whose cells
                // hold one run each therefore reads as "Folder|Site A|Site A".
                return string.Join("|", Regex.Matches(xml, "<w:t[^>]*>([^<]*)</w:t>").Cast<Match>().Select(m => m.Groups[1].Value));
            }
        }

        [Fact]
        public void ReportOnTwoBarRecordingsHoldsTheSummaryAndFourCharts()
        {
            // Both bar recordings are checked: Motor 1's imported bars and Motor 2's sampled
            // profile.
            ShowRecordings("(Bars)");
            // The file name keeps whole seconds only, so the lower bound starts a second early to
            // allow for the dropped fraction.
            DateTime before = DateTime.Now.AddSeconds(-1);
            string reportFile = null;

            GenerateReport(form =>
            {
                ClickGenerate(form);
                // The name the form reports is read after Generate and must match the one file in
                // the output folder.
                reportFile = FormDriver.Find<TextBox>(form, "txtOutputFilename").Text;
            });

            string docx = Directory.GetFiles(_outputFolder).Single();
            Assert.Equal(reportFile, docx);
            string name = Path.GetFileNameWithoutExtension(docx);
            // The name is the creation time, with the month in words in the current culture;
            // ParseExact fails on any other form.
            DateTime stamp = DateTime.ParseExact(name, "yyyy-MMMM-dd HH-mm-ss", CultureInfo.CurrentCulture);
            Assert.InRange(stamp, before, DateTime.Now);
            Assert.Equal(".docx", Path.GetExtension(docx));

            int pictures;
            string text = DocumentText(docx, out pictures);
            // Four pictures: the shape plot, histogram, radial plot and bar group statistics.
            Assert.Equal(4, pictures);
            // Headings and summary rows, whose two value columns follow recording ID order.
            var expected = new List<string> { "Measurement Report", "Recording Summary", "Shape Plot", "Bar-to-Bar Histogram", "Radial Plot", "Bar Group Statistics Over 10 Bars", "Folder|Site A|Site A", "Machine|Motor 1|Motor 2" };
            using (var context = TestData.Open(_database))
            {
                // The statistics text comes from PlotRecording over the recordings with
                // RecordingType 1, in ID order, rather than from fixed numbers.
                var recordings = context.Recordings.Where(r => r.RecordingType == 1).OrderBy(r => r.RecordingID).ToList().Select(r => new PlotRecording(context, r)).ToList();
                expected.Add("TIR|" + recordings[0].TIRText + "|" + recordings[1].TIRText);
                expected.Add("Max BTB|" + recordings[0].MaxBTBText + "|" + recordings[1].MaxBTBText);
                expected.Add("Mean BTB|" + recordings[0].MeanBTBText + "|" + recordings[1].MeanBTBText);
            }
            foreach (string part in expected)
            {
                Assert.Contains(part, text);
            }

            // Open Report hands the file to WINWORD.EXE.
            string opened = "";
            // The opener runs apart from the test, so the log is polled every 50 ms for up to 200
            // tries (10 s) until it names the report.
            for (int i = 0; i < 200 && !opened.Contains(docx); i++)
            {
                System.Threading.Thread.Sleep(50);
                opened = File.Exists(_openLog) ? File.ReadAllText(_openLog) : "";
            }
            // The log line must show the program name followed by the report's full path.
            Assert.Contains("WINWORD.EXE " + docx, opened);
        }

        [Fact]
        public void ShapeRecordingsOfferNoHistogramOrBarGroupPages()
        {
            // Only the shape recording, whose tree text holds "(Continuous)", is checked.
            ShowRecordings("(Continuous)");

            var barOnlyBoxes = new List<CheckBox>();
            GenerateReport(form =>
            {
                // The two bar-only boxes are kept so they can be inspected after the form has
                // closed.
                barOnlyBoxes.Add(FormDriver.Find<CheckBox>(form, "chkBTBHistogram"));
                barOnlyBoxes.Add(FormDriver.Find<CheckBox>(form, "chkBarGroupStats"));
                ClickGenerate(form);
            });

            // Each box must be neither checked nor enabled, and its name becomes the failure
            // message.
            Assert.All(barOnlyBoxes, box => Assert.False(box.Checked || box.Enabled, box.Name));

            int pictures;
            string text = DocumentText(Directory.GetFiles(_outputFolder).Single(), out pictures);
            // Two pictures: the shape plot and the radial plot.
            Assert.Equal(2, pictures);
            Assert.Contains("Recording Summary", text);
            Assert.Contains("Shape Plot", text);
            Assert.Contains("Radial Plot", text);
            Assert.DoesNotContain("Histogram", text);
            Assert.DoesNotContain("Bar Group", text);
        }

        [Fact]
        public void MissingOutputFolderAndTemplateAreRefusedWithoutAReport()
        {
            // An empty output folder plus a template path with no file, so both checks fail at
            // once.
            _settings["ReportOutputPath"] = "";
            string template = Path.Combine(_folder, "missing.dotx");
            _settings["ReportTemplatePath"] = template;
            ShowRecordings("(Bars)");
            string shown = null;

            GenerateReport(form =>
            {
                // The refusal message is captured and closed inside the form's answer, registered
                // before Generate is clicked.
                FormDriver.CloseMessageBox(text => shown = text);
                ClickGenerate(form);
            });

            // Both problems are listed in one message, template first, with the lines joined by CR
            // LF.
            Assert.Equal("Some settings are invalid:\r\nReport Template File '" + template + "' does not exist.\r\nPlease select an Output Folder.", shown);
            // No .docx may exist anywhere under the test folder, the output folder included.
            Assert.Empty(Directory.GetFiles(_folder, "*.docx", SearchOption.AllDirectories));
        }

        [Fact]
        public void TheThreeReportPlotsDrawABarRecordingOnTheirPages()
        {
            // Only Motor 2's sampled bar recording is shown, so the plots draw bars detected from
            // its samples.
            ShowRecordings("(Bars)", "Motor 2");
            var tabs = FormDriver.Find<TabControl>(_main, "tabPlots");

            foreach (string page in new[] { "tabBarHistogramPlot", "tabRadialPlot", "tabBarGroupStatsPlot" })
            {
                tabs.SelectedTab = tabs.TabPages[page];
                // Lets the newly selected page lay out and draw its chart before it is captured.
                FormDriver.Pump();
                var view = tabs.SelectedTab.Controls.OfType<ChartView>().Single();
                // The chart is rendered into a bitmap, which is disposed after the pixel count.
                using (var image = (Bitmap)new BufferedImage(view, ImageFormat.Bmp).GetBufferedImage())
                {
                    // Blue is the colour of the first recording shown.
                    Assert.True(FormDriver.CountPixels(image, Color.Blue) > 50, page + " shows no recording");
                }
            }
        }
    }
}
