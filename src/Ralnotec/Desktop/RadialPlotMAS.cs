using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;

using com.ixnerel.chart2dnet;
using Ralnotec.Desktop.DAL.Compact;

namespace Ralnotec.Desktop
{
    /// <summary>
    /// Polar plot of each recording's displacement (the radius, in display units) against its angle
    /// round one turn (0 degrees at the top, clockwise). The radius scale starts one ring below the
    /// smallest displacement, so the shape's deviations fill the circle.
    /// </summary>
    public class RadialPlotMAS : PlotBase
    {
        public RadialPlotMAS(RalnotecCompact LINQcontext, ChartView chartView, StatusMessageDisplayerDelegate statusMessageDisplayerDelegateDisplay) :
            base(LINQcontext, chartView, statusMessageDisplayerDelegateDisplay)
        {
        }

        public override PlotManager.ePlotType PlotType
        {
            get { return PlotManager.ePlotType.RadialPlot; }
        }

        public override void Redraw()
        {
            _chartView.ResetChartObjectList();

            List<PlotRecording> recordings = new List<PlotRecording>();
            List<SimpleDataset> datasets = new List<SimpleDataset>();
            foreach (PlotRecording plotRecording in _plotRecordingList)
            {
                double[,] angleDisplacement = plotRecording.AngleDisplacementArray;
                if (angleDisplacement.GetLength(0) <= 1)
                {
                    _statusMessageDisplayerDelegate("Recording " + plotRecording.Recording.RecordingID + " has no shape data.");
                    continue;
                }
                // The polar dataset holds the radius as x and the angle as y.
                SimpleDataset dataset = new SimpleDataset();
                for (int i = 0; i < angleDisplacement.GetLength(0); i++)
                {
                    dataset.AddDataPoint(ScaleDisplacementFromMmToDisplayUnits(angleDisplacement[i, 1]), angleDisplacement[i, 0]);
                }
                recordings.Add(plotRecording);
                datasets.Add(dataset);
            }
            if (datasets.Count == 0)
            {
                _chartView.UpdateDraw();
                return;
            }

            AntennaCoordinates coordinates = AddPolarAxes(_chartView, datasets.Min(d => d.GetDatasetMin(0)), datasets.Max(d => d.GetDatasetMax(0)));
            StandardLegend legend = NewLegend();

            for (int i = 0; i < datasets.Count; i++)
            {
                ChartAttribute attr = new ChartAttribute(recordings[i].PlotColor, recordings[i].PenWidthPixels, recordings[i].DashStyle, recordings[i].PlotColor);
                AntennaLineMarkerPlot plot = new AntennaLineMarkerPlot(coordinates, datasets[i], attr);
                _chartView.AddChartObject(plot);
                if (ShowChartLegend)
                {
                    legend.AddLegendItem(recordings[i].ToString(false, false, false, false, false), 8, plot, LegendFont);
                }
            }
            _chartView.AddChartObject(legend);

            if (ShowChartTitle)
            {
                AddTopLeftTitle(_chartView, TitleFont, "Radial Plot");
            }

            _chartView.SetResizeMode((int)ChartConstants.Chart_Resize.RESIZE_NONE);
            _chartView.UpdateDraw();
        }

        /// <summary>
        /// Adds the background, axes, rings and labels of a polar chart whose radius runs from one
        /// ring below min to max, and returns its coordinates.
        /// </summary>
        internal static AntennaCoordinates AddPolarAxes(ChartView chartView, double min, double max)
        {
            double ring = RingStep(max - min);
            AntennaCoordinates coordinates = new AntennaCoordinates(Math.Floor(min / ring) * ring - ring, Math.Ceiling(max / ring) * ring);
            coordinates.SetGraphBorderDiagonal(0.1, 0.15, 0.9, 0.9);
            chartView.AddChartObject(new Background(coordinates, 0, SystemColors.Window));

            AntennaAxes axes = new AntennaAxes(coordinates);
            axes.LineColor = Color.Black;
            axes.SetAntennaAxesTicks(ring / 5, 5, 10.0, 3, 5.0, 10.0, 1);
            chartView.AddChartObject(axes);
            AntennaGrid grid = new AntennaGrid(axes, 2);
            grid.ChartObjAttributes = new ChartAttribute(Color.LightBlue, 1.0, DashStyle.Solid);
            chartView.AddChartObject(grid);
            chartView.AddChartObject(axes.GetCompatibleAxesLabels());
            return coordinates;
        }

        /// <summary>
        /// A legend at the top right of a polar chart.
        /// </summary>
        internal static StandardLegend NewLegend()
        {
            ChartAttribute legendAttr = new ChartAttribute(Color.Black, 1.0, DashStyle.Solid, SystemColors.Window);
            legendAttr.SetLineFlag(true);
            legendAttr.SetFillFlag(true);
            return new StandardLegend(0.0, .01, .99, .3, legendAttr, (int)ChartConstants.Legend_Anchor.ANCHOR_NORTHEAST);
        }

        /// <summary>
        /// The title sits top left, clear of the 0 degree label and of the legend.
        /// </summary>
        internal static void AddTopLeftTitle(ChartView chartView, Font titleFont, string text)
        {
            CartesianCoordinates titleArea = new CartesianCoordinates();
            titleArea.SetGraphBorderDiagonal(0.0, 0.08, 0.4, 1.0);
            ChartTitle title = new ChartTitle(titleArea, titleFont, text);
            title.SetTitleType((int)ChartConstants.Title_Type.TT_MAIN_TITLE);
            title.SetTitlePosition((int)ChartConstants.Title_Position.TP_TOP);
            title.SetColor(Color.Black);
            chartView.AddChartObject(title);
        }

        /// <summary>
        /// A round ring spacing (1, 2 or 5 times a power of ten) giving about five rings over range.
        /// </summary>
        internal static double RingStep(double range)
        {
            double raw = range > 0 ? range / 5 : 0.1;
            double magnitude = Math.Pow(10, Math.Floor(Math.Log10(raw)));
            double fraction = raw / magnitude;
            return (fraction < 1.5 ? 1 : fraction < 3.5 ? 2 : fraction < 7.5 ? 5 : 10) * magnitude;
        }
    }
}
