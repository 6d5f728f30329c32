/*
 * Turns every bar recording into three polar lines of per-group statistics and draws them on
 * shared polar axes. Recordings of another type or with no bars are reported through the status
 * delegate and skipped. The kept recordings are first collected into parallel lists, so that the
 * common radial range can be found before any plot is built. That range runs from the lowest group
 * minimum to the highest group maximum over all kept recordings. The three lines of a recording
 * share its colour and differ only in dash style.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;

using com.ixnerel.chart2dnet;
using Ralnotec.Desktop.DAL.Compact;
using Ralnotec.Desktop.Properties;
using Ralnotec.Profiler.DAL;

namespace Ralnotec.Desktop
{
    /// <summary>
    /// Polar plot of the bar recordings split into groups of Settings.DefaultBarGroupStatsSize
    /// consecutive bars (the last group may be shorter): the largest, mean and smallest bar
    /// displacement of each group, drawn at the angle of the group's middle. A recording of one
    /// full revolution is closed back onto its first group.
    /// </summary>
    public class BarGroupStatsPlot : PlotBase
    {
        public BarGroupStatsPlot(RalnotecCompact LINQcontext, ChartView chartView, StatusMessageDisplayerDelegate statusMessageDisplayerDelegateDisplay) :
            base(LINQcontext, chartView, statusMessageDisplayerDelegateDisplay)
        {
        }

        public override PlotManager.ePlotType PlotType
        {
            get { return PlotManager.ePlotType.BarGroupStatsPlot; }
        }

        public override void Redraw()
        {
            // Clears the objects of the previous draw so that a redraw does not stack new lines on
            // top of old ones.
            _chartView.ResetChartObjectList();

            int groupSize = Settings.Default.DefaultBarGroupStatsSize;
            // Indexed like each stats array: solid for the maximum, dash for the mean and dot for
            // the minimum.
            DashStyle[] statStyles = { DashStyle.Solid, DashStyle.Dash, DashStyle.Dot };
            List<PlotRecording> recordings = new List<PlotRecording>();
            List<SimpleDataset[]> datasets = new List<SimpleDataset[]>();
            foreach (PlotRecording plotRecording in _plotRecordingList)
            {
                if (plotRecording.RecordingType != eRecordingType.Bars || plotRecording.BarCount == 0)
                {
                    _statusMessageDisplayerDelegate("Recording " + plotRecording.Recording.RecordingID + " has no Bar data.");
                    continue;
                }
                // Bars are converted to display units before grouping, so every statistic and the
                // axis range are in display units.
                double[] bars = plotRecording.BarDisplacementArray.Select(ScaleDisplacementFromMmToDisplayUnits).ToArray();
                SimpleDataset[] stats = { new SimpleDataset(), new SimpleDataset(), new SimpleDataset() };
                for (int start = 0; start < bars.Length; start += groupSize)
                {
                    // Skip and Take give a shorter last group: 25 bars in groups of 10 give groups
                    // of 10, 10 and 5 bars.
                    double[] group = bars.Skip(start).Take(groupSize).ToArray();
                    // Bar i covers the angles i to i + 1 times 360 / BarCount.
                    double angle = (start + group.Length / 2.0) * 360 / bars.Length;
                    // With 25 bars and groups of 10 the three angles are (0 + 5) * 360 / 25 = 72,
                    // (10 + 5) * 360 / 25 = 216 and (20 + 2.5) * 360 / 25 = 324 degrees.
                    stats[0].AddDataPoint(group.Max(), angle);
                    stats[1].AddDataPoint(group.Average(), angle);
                    stats[2].AddDataPoint(group.Min(), angle);
                }
                if (plotRecording.Recording.RecordedOneRevolution)
                {
                    foreach (SimpleDataset stat in stats)
                    {
                        // Repeats each line's first value at 360 degrees, so the line ends where
                        // it began; lines of other recordings stay open.
                        stat.AddDataPoint(stat.XData[0], 360);
                    }
                }
                recordings.Add(plotRecording);
                datasets.Add(stats);
            }
            // With no usable recording an empty chart is drawn. Returning here also keeps Min and
            // Max off an empty list, where they would throw.
            if (recordings.Count == 0)
            {
                _chartView.UpdateDraw();
                return;
            }

            AntennaCoordinates coordinates = RadialPlotMAS.AddPolarAxes(_chartView, datasets.Min(d => d[2].GetDatasetMin(0)), datasets.Max(d => d[0].GetDatasetMax(0)));
            StandardLegend legend = RadialPlotMAS.NewLegend();

            for (int i = 0; i < recordings.Count; i++)
            {
                for (int s = 0; s < statStyles.Length; s++)
                {
                    ChartAttribute attr = new ChartAttribute(recordings[i].PlotColor, recordings[i].PenWidthPixels, statStyles[s], recordings[i].PlotColor);
                    AntennaLineMarkerPlot plot = new AntennaLineMarkerPlot(coordinates, datasets[i][s], attr);
                    _chartView.AddChartObject(plot);
                    // One legend entry per recording; the line styles tell the statistics apart.
                    if (ShowChartLegend && s == 0)
                    {
                        // The entry is tied to the solid maximum line.
                        legend.AddLegendItem(recordings[i].ToString(false, false, false, false, false) + " Max / Mean / Min", 8, plot, LegendFont);
                    }
                }
            }
            _chartView.AddChartObject(legend);

            if (ShowChartTitle)
            {
                RadialPlotMAS.AddTopLeftTitle(_chartView, TitleFont, string.Format("Bar Group Statistics Over {0} Bars", groupSize));
            }

            _chartView.SetResizeMode((int)ChartConstants.Chart_Resize.RESIZE_NONE);
            _chartView.UpdateDraw();
        }
    }
}
