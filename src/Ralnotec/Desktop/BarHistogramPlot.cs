/*
 * Builds a histogram of the absolute bar-to-bar changes of each bar recording. Recordings of
 * another type or with fewer than two bars are reported through the status delegate and skipped.
 * The bin width comes from the largest change over all kept recordings, so every recording is
 * counted into the same bins. Each recording then becomes one dataset of bin counts, drawn as
 * outlined vertical bars placed side by side within each bin. Axes, grid, legend and an optional
 * title are added before the single final draw.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;

using com.ixnerel.chart2dnet;
using Ralnotec.Desktop.DAL.Compact;
using Ralnotec.Profiler.DAL;

namespace Ralnotec.Desktop
{
    /// <summary>
    /// Histogram of the bar-to-bar changes (their size, in display units) of each bar recording:
    /// kBinCount equal bins from 0 to the largest change, one bar per recording in each bin.
    /// </summary>
    public class BarHistogramPlot : PlotBase
    {
        /// <summary>
        /// The last bin is closed at the top, so it also takes the largest change.
        /// </summary>
        private const int kBinCount = 10;

        public BarHistogramPlot(RalnotecCompact LINQcontext, ChartView chartView, StatusMessageDisplayerDelegate statusMessageDisplayerDelegateDisplay) :
            base(LINQcontext, chartView, statusMessageDisplayerDelegateDisplay)
        {
        }

        public override PlotManager.ePlotType PlotType
        {
            get { return PlotManager.ePlotType.BarHistogramPlot; }
        }

        public override void Redraw()
        {
            _chartView.ResetChartObjectList();

            List<PlotRecording> recordings = new List<PlotRecording>();
            List<double[]> changes = new List<double[]>();
            foreach (PlotRecording plotRecording in _plotRecordingList)
            {
                // At least two bars are needed for one bar-to-bar pair.
                if (plotRecording.RecordingType != eRecordingType.Bars || plotRecording.BarCount < 2)
                {
                    _statusMessageDisplayerDelegate("Recording " + plotRecording.Recording.RecordingID + " has no Bar data.");
                    continue;
                }
                // Without a full revolution the last entry is a 0 standing in for the wrapped pair.
                double[] btb = plotRecording.BarToBarDisplacementArray;
                // With 12 entries only 11 pairs are counted. After one full revolution the last
                // entry is a real pair, and all 12 are kept.
                int count = plotRecording.Recording.RecordedOneRevolution ? btb.Length : btb.Length - 1;
                recordings.Add(plotRecording);
                // Only the size of a change counts: its sign is dropped before scaling.
                changes.Add(btb.Take(count).Select(d => ScaleDisplacementFromMmToDisplayUnits(Math.Abs(d))).ToArray());
            }
            if (recordings.Count == 0)
            {
                _chartView.UpdateDraw();
                return;
            }

            double maxChange = changes.SelectMany(c => c).Max();
            // A largest change of 0.5 gives bins 0.05 wide. When every change is 0 the width falls
            // back to 1, all changes land in the first bin, and the divisions below stay finite.
            double binWidth = maxChange > 0 ? maxChange / kBinCount : 1;
            // Each bin holds one bar per recording, side by side in the middle 80% of the bin.
            double barWidth = binWidth * 0.8 / recordings.Count;

            SimpleDataset[] datasets = new SimpleDataset[recordings.Count];
            // Starting at 1 keeps the top of the y scale, maxCount + 1, at 2 or more.
            int maxCount = 1;
            for (int r = 0; r < recordings.Count; r++)
            {
                double[] x = new double[kBinCount];
                double[] y = new double[kBinCount];
                for (int b = 0; b < kBinCount; b++)
                {
                    // The bar centre for recording r in bin b skips the bin's first 10%, then r
                    // bar widths, then half of one more. For bin 1 with width 0.05, bar width 0.02
                    // and r = 1, the centre is 0.05 + 0.005 + 1.5 * 0.02 = 0.085, so the bar spans
                    // 0.075 to 0.095.
                    x[b] = b * binWidth + binWidth * 0.1 + (r + 0.5) * barWidth;
                }
                foreach (double change in changes[r])
                {
                    // Truncation picks the bin. A change of 0.12 in bins 0.05 wide goes to bin 2,
                    // while the largest change, 0.5, gives 10 and is clamped into bin 9.
                    y[Math.Min((int)(change / binWidth), kBinCount - 1)]++;
                }
                maxCount = Math.Max(maxCount, (int)y.Max());
                datasets[r] = new SimpleDataset(recordings[r].ToString(), x, y);
                for (int b = 0; b < kBinCount; b++)
                {
                    datasets[r].SetValidData(b, y[b] > 0);
                }
            }

            CartesianCoordinates cc = new CartesianCoordinates();
            // The x range covers the kBinCount bins exactly, and the extra count on y leaves room
            // above the tallest bar.
            cc.SetPhysScale(0, 0, binWidth * kBinCount, maxCount + 1);
            cc.SetGraphBorderInsets(0.1, 0.2, 0.05, 0.15);

            _chartView.AddChartObject(new Background(cc, 0, SystemColors.Window));

            LinearAxis xAxis = new LinearAxis(cc, (int)ChartConstants.Axis_Pos.X_AXIS_BOTTOM);
            xAxis.SetColor(Color.Black);
            _chartView.AddChartObject(xAxis);
            NumericAxisLabels xAxisLabels = new NumericAxisLabels(xAxis);
            xAxisLabels.SetColor(Color.Black);
            _chartView.AddChartObject(xAxisLabels);
            AxisTitle xAxisTitle = new AxisTitle(xAxis, AxisFont, "Bar-to-Bar Change (" + UnitHelpers.DisplacementUnits + ")");
            xAxisTitle.SetColor(Color.Black);
            _chartView.AddChartObject(xAxisTitle);

            LinearAxis yAxis = new LinearAxis(cc, (int)ChartConstants.Axis_Pos.Y_AXIS_LEFT);
            yAxis.SetColor(Color.Black);
            _chartView.AddChartObject(yAxis);
            NumericAxisLabels yAxisLabels = new NumericAxisLabels(yAxis);
            yAxisLabels.SetColor(Color.Black);
            _chartView.AddChartObject(yAxisLabels);
            AxisTitle yAxisTitle = new AxisTitle(yAxis, AxisFont, "Number Of Bar Pairs");
            yAxisTitle.SetColor(Color.Black);
            _chartView.AddChartObject(yAxisTitle);

            Grid grid = new Grid(xAxis, yAxis, (int)ChartConstants.Grid_Style.GRID_SOLID_LINE, 2);
            grid.SetColor(Color.LightGray);
            _chartView.AddChartObject(grid);

            ChartAttribute legendAttr = new ChartAttribute(Color.Black, 1.0, DashStyle.Solid, SystemColors.Window);
            legendAttr.SetLineFlag(true);
            legendAttr.SetFillFlag(true);
            StandardLegend legend = new StandardLegend(0.0, .01, .95, .3, legendAttr, (int)ChartConstants.Legend_Anchor.ANCHOR_NORTHEAST);

            for (int r = 0; r < recordings.Count; r++)
            {
                // Outlines are drawn at least 2 pixels wide, whatever the recording's pen width.
                ChartAttribute attr = new ChartAttribute(recordings[r].PlotColor, Math.Max(2, recordings[r].PenWidthPixels), DashStyle.Solid);
                // The bar width here is the same barWidth used to space the centres, so the bars
                // of one bin touch without overlapping.
                SimpleBarPlot plot = new SimpleBarPlot(cc, datasets[r], barWidth, 0.0, attr, (int)ChartConstants.PlotBar_Style.OUTLINE);
                plot.SetBarOrient((int)ChartConstants.Simple_Bar_Orientation.BAR_VERTICAL);
                _chartView.AddChartObject(plot);
                if (ShowChartLegend)
                {
                    legend.AddLegendItem(recordings[r].ToString(false, false, false, true, true), 8, plot, LegendFont);
                }
            }
            _chartView.AddChartObject(legend);

            if (ShowChartTitle)
            {
                ChartTitle title = new ChartTitle(cc, TitleFont, "Bar-to-Bar Histogram");
                title.SetTitleType((int)ChartConstants.Title_Type.TT_MAIN_TITLE);
                title.SetTitlePosition((int)ChartConstants.Title_Position.TP_TOP);
                title.SetColor(Color.Black);
                _chartView.AddChartObject(title);
            }

            _chartView.SetResizeMode((int)ChartConstants.Chart_Resize.RESIZE_NONE);
            _chartView.UpdateDraw();
        }
    }
}
