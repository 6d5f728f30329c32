using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Ralnotec.Desktop.Tests.Support;
using Ralnotec.Profiler.DAL;
using Xunit;

namespace Ralnotec.Desktop.Tests
{
    /// <summary>
    /// The plots of the checked recordings, and the Chart menu, through frmMain and its PlotManager.
    /// </summary>
    public class PlotTests : IDisposable
    {
        private readonly string _folder = TestData.NewFolder();
        private readonly frmMain _main = new frmMain();

        public void Dispose()
        {
            FormDriver.CloseAll(_main);
            Directory.Delete(_folder, true);
        }

        /// <summary>
        /// Opens the two-recording database in the unlocked main window and returns the machine
        /// node, whose children are the bar recording and then the shape recording.
        /// </summary>
        internal static TreeNode OpenTwoRecordings(frmMain main, string folder)
        {
            return OpenMachine(main, TestData.DatabaseWithTwoRecordings(folder));
        }

        /// <summary>
        /// Opens a new database of the recordings in the unlocked main window and returns the node
        /// of their machine.
        /// </summary>
        private TreeNode Open(params DeviceRecording[] recordings)
        {
            return OpenMachine(_main, TestData.DatabaseWith(_folder, "test.sdf", recordings));
        }

        private static TreeNode OpenMachine(frmMain main, string path)
        {
            main.Show();
            main.EnableApp();
            FormDriver.OpenDatabase(main, path);
            return FormDriver.Find<TreeView>(main, "tvRecordings").Nodes[0].Nodes[0];
        }

        private Bitmap ChartOfPage(string pageName)
        {
            var tabs = FormDriver.Find<TabControl>(_main, "tabPlots");
            tabs.SelectedTab = tabs.TabPages[pageName];
            FormDriver.Pump();
            return (Bitmap)_main.PlotManager.CurrentPlot.GetChartImage();
        }

        private DataGridView TableOfPage(string pageName)
        {
            var tabs = FormDriver.Find<TabControl>(_main, "tabPlots");
            tabs.SelectedTab = tabs.TabPages[pageName];
            FormDriver.Pump();
            return tabs.SelectedTab.Controls.OfType<DataGridView>().Single();
        }

        /// <summary>
        /// The height in pixels between the highest and the lowest pixel of the colour in the upper
        /// chart of the shape page (or between the given percentages of the image height), right of
        /// the legend.
        /// </summary>
        private static int Height(Bitmap image, Color color, int fromPercent = 10, int toPercent = 70)
        {
            int top = int.MaxValue, bottom = -1;
            for (int x = image.Width * 6 / 10; x < image.Width * 95 / 100; x++)
            {
                for (int y = image.Height * fromPercent / 100; y < image.Height * toPercent / 100; y++)
                {
                    if (image.GetPixel(x, y).ToArgb() == color.ToArgb())
                    {
                        top = Math.Min(top, y);
                        bottom = Math.Max(bottom, y);
                    }
                }
            }
            return bottom - top;
        }

        /// <summary>
        /// The rightmost column holding the colour in the lower half of the image, below the legend.
        /// </summary>
        private static int Right(Bitmap image, Color color)
        {
            for (int x = image.Width - 1; x >= 0; x--)
            {
                for (int y = image.Height / 2; y < image.Height; y++)
                {
                    if (image.GetPixel(x, y).ToArgb() == color.ToArgb())
                    {
                        return x;
                    }
                }
            }
            return -1;
        }

        [Fact]
        public void CheckedRecordingsAreDrawnOnTheChartsAndListedInTheTables()
        {
            var machine = OpenTwoRecordings(_main, _folder);
            TreeNode bars = machine.Nodes[0], shape = machine.Nodes[1];
            shape.Checked = true;
            bars.Checked = true;

            // The shape recording is drawn in blue and sets the layout; the bar recording, which
            // has no samples, shows its average line and legend entry in red.
            var shapePlot = ChartOfPage("tabShapePlot");
            Assert.True(FormDriver.CountPixels(shapePlot, Color.Blue) > 1000);
            Assert.True(FormDriver.CountPixels(shapePlot, Color.Red) > 100);
            Assert.True(FormDriver.CountPixels(ChartOfPage("tabBarAnalysisPlot"), Color.Blue) > 1000);

            var shapeData = TableOfPage("tabShapeDataTable");
            Assert.Equal(3, shapeData.ColumnCount);
            Assert.Equal(TestData.ShapeSamples().Count, shapeData.RowCount);
            Assert.Equal(new object[] { "0.00", "1.000", "" }, shapeData.Rows[0].Cells.Cast<DataGridViewCell>().Select(c => c.Value));
            var barData = TableOfPage("tabBarDataTable");
            Assert.Equal(12, barData.RowCount);
            Assert.Equal("1.010", barData.Rows[0].Cells[2].Value);
            var analysis = TableOfPage("tabBarAnalysisTable");
            Assert.Equal(TestData.ShapeSamples().Count, analysis.RowCount);
            // Samples before the first gap belong to no complete bar; the rest carry their bar's number.
            Assert.Equal("- 1 2 3 4 5 6 7 8", string.Join(" ", analysis.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[5].Value ?? "-").Distinct()));

            // The bar recording first: the bar layout draws its bars, the shape recording is left out.
            shape.Checked = false;
            shape.Checked = true;
            var barPlot = ChartOfPage("tabShapePlot");
            Assert.True(FormDriver.CountPixels(barPlot, Color.Red) > 1000);
            Assert.Equal(0, FormDriver.CountPixels(barPlot, Color.Blue));
            Assert.Contains("is not a Bar recording", FormDriver.Find<StatusStrip>(_main, "statusStrip").Items["lblStatus"].Text);
        }

        [Fact]
        public void ChartCommandsChangeWhatIsDrawn()
        {
            var machine = OpenTwoRecordings(_main, _folder);
            var tree = FormDriver.Find<TreeView>(_main, "tvRecordings");
            machine.Nodes[1].Checked = true;
            tree.SelectedNode = machine.Nodes[1];
            var recording = _main.PlotManager.RecordingList.Single();
            var samples = recording.DisplacementArray;
            var before = ChartOfPage("tabShapePlot");

            FormDriver.MenuItem(_main, "mniOffsetRight").PerformClick();
            Assert.Equal(samples.Skip(1).Concat(samples.Take(1)), recording.DisplacementArray);
            Assert.NotEqual(FormDriver.CountPixels(before, Color.Blue), FormDriver.CountPixels(ChartOfPage("tabShapePlot"), Color.Blue));
            FormDriver.MenuItem(_main, "mniOffsetLeft").PerformClick();
            Assert.Equal(samples, recording.DisplacementArray);

            FormDriver.MenuItem(_main, "mniFlipXAxis").PerformClick();
            Assert.Equal(samples.Reverse(), recording.DisplacementArray);
            Assert.NotEqual(FormDriver.CountPixels(before, Color.Blue), FormDriver.CountPixels(ChartOfPage("tabShapePlot"), Color.Blue));
            // Back at offset 0 the samples are read afresh, and still flipped.
            FormDriver.MenuItem(_main, "mniOffsetRight").PerformClick();
            FormDriver.MenuItem(_main, "mniOffsetLeft").PerformClick();
            Assert.Equal(samples.Reverse(), recording.DisplacementArray);
            FormDriver.MenuItem(_main, "mniFlipXAxis").PerformClick();

            FormDriver.MenuItem(_main, "mniYScaleUp").PerformClick();
            Assert.True(Height(ChartOfPage("tabShapePlot"), Color.Blue) < Height(before, Color.Blue));
            FormDriver.MenuItem(_main, "mniResetChart").PerformClick();
            Assert.Equal(Height(before, Color.Blue), Height(ChartOfPage("tabShapePlot"), Color.Blue));
            // The scale stops at 10%: 0% would collapse the axis.
            for (int i = 0; i < 10; i++)
            {
                FormDriver.MenuItem(_main, "mniYScaleDown").PerformClick();
            }
            Assert.Equal("Y Axis scale = 10", FormDriver.Find<StatusStrip>(_main, "statusStrip").Items["lblStatus"].Text);
            FormDriver.MenuItem(_main, "mniResetChart").PerformClick();

            Clipboard.Clear();
            FormDriver.MenuItem(_main, "mniCopyChart").PerformClick();
            Assert.True(Clipboard.ContainsImage());
        }

        [Fact]
        public void ZoomOutBeforeAnythingIsDrawnDoesNothing()
        {
            _main.Show();
            _main.EnableApp();
            var tabs = FormDriver.Find<TabControl>(_main, "tabPlots");
            foreach (var page in new[] { "tabShapePlot", "tabBarAnalysisPlot" })
            {
                tabs.SelectedTab = tabs.TabPages[page];
                FormDriver.MenuItem(_main, "mniZoomOut").PerformClick();
            }
        }

        [Fact]
        public void TheRateOfChangeChartShowsTheLastPairOfSamples()
        {
            var shape = TestData.ShapeRecording("Site A", "Motor 1", TestData.ShapeCreated);
            // Flat, then a step up between the last two samples.
            shape.RecordingSamples = new List<Sample> { new Sample(0, 1), new Sample(1, 1), new Sample(2, 2) };
            Open(shape).Nodes[0].Checked = true;

            // The rate-of-change chart, below the shape chart, rises to the step and falls back.
            Assert.True(Height(ChartOfPage("tabShapePlot"), Color.Blue, 75, 95) > 20);
        }

        [Fact]
        public void BarAnalysisPositionsAreShownInDegrees()
        {
            var shorter = TestData.ShapeRecording("Site A", "Motor 1", TestData.ShapeCreated.AddDays(1));
            shorter.RecordingSamples = TestData.ShapeSamples(4);
            var machine = Open(TestData.ShapeRecording("Site A", "Motor 1", TestData.ShapeCreated), shorter);
            machine.Nodes[0].Checked = true;
            machine.Nodes[1].Checked = true;
            FormDriver.MenuItem(_main, "mniPositionDegrees").PerformClick();
            try
            {
                // Each recording runs over one turn, 0 to 360 degrees, whatever its length.
                var image = ChartOfPage("tabBarAnalysisPlot");
                Assert.InRange(Right(image, Color.Red), Right(image, Color.Blue) - 5, Right(image, Color.Blue) + 5);
            }
            finally
            {
                FormDriver.MenuItem(_main, "mniPositionMillimetres").PerformClick();
            }
        }

        [Fact]
        public void TheAntennaChartOpensAndDraws()
        {
            _main.Show();
            _main.EnableApp();
            FormDriver.MenuItem(_main, "mniAntennaChart").PerformClick();
            FormDriver.Pump();

            var antenna = Application.OpenForms.OfType<AntennaChartForm>().Single();
            var view = FormDriver.Find<com.ixnerel.chart2dnet.ChartView>(antenna, "chartViewPolar");
            var image = (Bitmap)new com.ixnerel.chart2dnet.BufferedImage(view, System.Drawing.Imaging.ImageFormat.Bmp).GetBufferedImage();
            Assert.True(FormDriver.CountPixels(image, Color.Blue) > 100);
        }

        [Fact]
        public void TheNotesEditorOpensAndImportsAnRtfFile()
        {
            var rtf = Path.Combine(_folder, "notes.rtf");
            File.WriteAllText(rtf, @"{\rtf1\ansi Bearing checked, {\b no wear}.\par}");
            _main.Show();
            _main.EnableApp();
            FormDriver.MenuItem(_main, "mniEditNotes").PerformClick();
            var editor = Application.OpenForms.OfType<frmEditRecordingNotes>().Single();

            FormDriver.WhenShown(f => f.GetType().Name == "DialogForm", dialog =>
            {
                var controls = All(dialog).ToList();
                controls.OfType<ComboBox>().First(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown).Text = rtf;
                controls.OfType<Button>().First(b => b.Text == "Open").PerformClick();
            });
            editor.Menu.MenuItems[0].MenuItems[0].PerformClick();

            Assert.Equal("Bearing checked, no wear.", editor.Controls.OfType<RichTextBox>().Single().Text.Trim());
        }

        private static System.Collections.Generic.IEnumerable<Control> All(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                yield return child;
                foreach (var grandChild in All(child))
                {
                    yield return grandChild;
                }
            }
        }
    }
}
