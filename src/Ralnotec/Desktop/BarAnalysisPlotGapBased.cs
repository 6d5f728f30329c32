/*
 * Draws a shape plot for a set of recordings, with each recording's samples fed through an
 * injected bar detector. Redraw clears the chart view and calls DrawShapeGraph. DrawShapeGraph
 * calls GetShapeDatasets for each recording and skips any that yield no shape data. It then builds
 * one coordinate system scaled over both the raw shapes and the bar outlines, and adds the
 * background, axes, titles, grid, a dotted raw-shape line and a solid bar-outline line per
 * recording, and a legend. The detector is shared state: it is reset before each recording, and
 * its sample and bar lists are read right after FinaliseRecording. Drawing ends by installing a
 * move listener and then a zoom object whose stack ZoomOut pops.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using com.ixnerel.chart2dnet;
using Ralnotec.Desktop;
using Ralnotec.Desktop.DAL.Compact;
using Ralnotec.Profiler;
using Ralnotec.Profiler.DAL;

namespace Ralnotec.Desktop
{
    public class BarAnalysisPlotGapBased : PlotBase
    {
        /// <summary>
        /// Created anew at the end of every successful DrawShapeGraph, so an earlier zoom stack is
        /// discarded on redraw; null until the first draw completes.
        /// </summary>
        private ChartZoom _zoomObj;


        /// <summary>
        /// The detector is only stored here; GetShapeDatasets resets and refills it for each
        /// recording on every redraw.
        /// </summary>
        public BarAnalysisPlotGapBased(RalnotecCompact LINQcontext, ChartView chartView, StatusMessageDisplayerDelegate statusMessageDisplayerDelegateDisplay, IBarDetector barDetector) : base(LINQcontext, chartView, statusMessageDisplayerDelegateDisplay) 
        {
            BarDetector = barDetector;
        }


        public override PlotManager.ePlotType PlotType { get { return PlotManager.ePlotType.BarAnalysisPlot; } }

        /// <summary>
        /// Chart objects are cleared first so an empty recording list leaves a blank chart. Any
        /// exception from drawing, including the wrapped one from GetShapeDatasets, is shown in a
        /// message box and not rethrown; objects added before the failure stay in the view.
        /// </summary>
        public override void Redraw()
        {
            _chartView.ResetChartObjectList();

            if ( _plotRecordingList.Count == 0)
                return;
            BarDetector.Reset();

            try
            {
                DrawShapeGraph(_plotRecordingList);
            }
            catch (Exception e)
            {
                MessageBox.Show("An error occurred when displaying this recording:\r\n" + e.Message, "Plot Error",
                                MessageBoxButtons.OK, MessageBoxIcon.Error);

            }
         
        }

        public override void ZoomOut()
        {
            // The zoom object is only created at the end of DrawShapeGraph; before any successful
            // draw there is nothing to zoom out of.
            if (_zoomObj != null) _zoomObj.PopZoomStack();
        }

        /// <summary>
        /// A new detector set here is used from the next Redraw on.
        /// </summary>
        public IBarDetector BarDetector { get; set; }

        private void DrawShapeGraph(List<PlotRecording> plotRecordingList)
        {
            Cursor.Current = Cursors.WaitCursor;

            if (plotRecordingList.Count == 0)
                return;

            // These three lists are kept index-aligned: the same index refers to the same
            // recording in each, and the drawing loop below relies on that through count.
            List<SimpleDataset> rawShapes = new List<SimpleDataset>();
            List<SimpleDataset> detectedBars = new List<SimpleDataset>();
            List<PlotRecording> shownRecordings = new List<PlotRecording>();

            foreach (PlotRecording plotRecording in plotRecordingList)
            {
                SimpleDataset rawShape;
                SimpleDataset detectedSegments;

                GetShapeDatasets(plotRecording, out rawShape, out detectedSegments);

                // rawShape is null for a recording with no data, and XData is empty when the
                // detector returns no sample states; such recordings are reported through the
                // status delegate and left out of both the plot and the legend.
                if (rawShape == null || rawShape.XData.Length == 0)
                {
                    _statusMessageDisplayerDelegate("Recording " + plotRecording.Recording.RecordingID + " has no shape data.");
                    continue;
                }

                rawShapes.Add(rawShape);
                detectedBars.Add(detectedSegments);
                shownRecordings.Add(plotRecording);
                
            }

            // When every recording was skipped, the view keeps only what Redraw left after
            // clearing it.
            if (rawShapes.Count == 0) return;
            
            var rawShapeArray = rawShapes.ToArray();
            var barDetections = detectedBars.ToArray();
            
            // Create our coordinate system...
            CartesianCoordinates cc = new CartesianCoordinates();
            // AutoScale looks only at the raw shapes; the y range is widened below so the bar
            // outlines fit as well.
            cc.AutoScale(rawShapeArray, 0, (int)ChartConstants.Working_Coord_Fit.FIT_DATA);
            cc.SetGraphBorderInsets(0.1, 0.1, .05, .05);
            // Starting at MaxValue and MinValue lets the first data value replace both bounds; the
            // two calls widen them over the raw shapes and then over the bar outlines, whose bar
            // level can lie outside the raw range.
            double YPointsScaledMin = Double.MaxValue;
            double YPointsScaledMax = Double.MinValue;
            GetSimpleDatasetArrayYAxisMinMax(rawShapeArray, ref YPointsScaledMin, ref YPointsScaledMax);
            GetSimpleDatasetArrayYAxisMinMax(barDetections, ref YPointsScaledMin, ref YPointsScaledMax);

            ScaleYAxis(cc, YPointsScaledMin, YPointsScaledMax);

            Background backgr = new Background(cc, 0, SystemColors.Window);
            _chartView.AddChartObject(backgr);


            LinearAxis xAxis = new LinearAxis(cc, (int)ChartConstants.Axis_Pos.X_AXIS_BOTTOM);
            xAxis.SetColor(Color.Black);
            _chartView.AddChartObject(xAxis);

            AxisTitle axisTitle;

            // The title names the unit that ScalePositionDisplayUnits converted the x data to, and
            // any unit other than millimetres or inches is labelled as degrees.
            switch (DisplayPositionUnits)
            {
                case EPositionUnits.Millimetres:
                    axisTitle = new AxisTitle(xAxis, AxisFont, "Position (mm)");
                    break;
                case EPositionUnits.Inches:
                    axisTitle = new AxisTitle(xAxis, AxisFont, "Position (inches)");
                    break;
                default:
                    axisTitle = new AxisTitle(xAxis, AxisFont, "Position (degrees)");
                    break;
            }

            axisTitle.SetColor(Color.Black);
            _chartView.AddChartObject(axisTitle);

            NumericAxisLabels xAxisLabels = new NumericAxisLabels(xAxis);
            xAxisLabels.SetColor(Color.Black);
            _chartView.AddChartObject(xAxisLabels);

            LinearAxis yAxis = new LinearAxis(cc, (int)ChartConstants.Axis_Pos.Y_AXIS_LEFT);
            yAxis.SetColor(Color.Black);
            _chartView.AddChartObject(yAxis);

            // Displacements were converted by ScaleDisplacementFromMmToDisplayUnits in
            // GetShapeDatasets, and every unit other than millimetres or microns is labelled as
            // mils.
            switch (DisplayDisplacementUnits)
            {
                case EDisplacementUnits.Millimetres:
                    axisTitle = new AxisTitle(yAxis, AxisFont, "Displacement (mm)");
                    break;
                case EDisplacementUnits.Microns:
                    axisTitle = new AxisTitle(yAxis, AxisFont, "Displacement (microns)");
                    break;
                default:
                    axisTitle = new AxisTitle(yAxis, AxisFont, "Displacement (mils)");
                    break;
            }

            axisTitle.SetColor(Color.Black);
            _chartView.AddChartObject(axisTitle);

            NumericAxisLabels yAxisLabels = new NumericAxisLabels(yAxis);
            yAxisLabels.SetColor(Color.Black);
            _chartView.AddChartObject(yAxisLabels);

            Grid grid = new Grid(xAxis, yAxis, (int)ChartConstants.Grid_Style.GRID_SOLID_LINE, 2);
            grid.SetColor(Color.Black);
            _chartView.AddChartObject(grid);

            ChartTitle ctitle = new ChartTitle(cc, TitleFont, "Shape Plot");
            ctitle.SetTitleType((int)ChartConstants.Title_Type.TT_MAIN_TITLE);
            ctitle.SetTitlePosition((int)ChartConstants.Title_Position.TP_TOP);
            ctitle.SetColor(Color.Black);
            _chartView.AddChartObject(ctitle);

            _chartView.SetResizeMode((int)ChartConstants.Chart_Resize.RESIZE_NONE);
            
            // The ChartAttribute class object line and fill stuff is used by the legend
            // to create the appropriate background and line objects for this legend.
            ChartAttribute legendAttributes = new ChartAttribute(Color.Black, 1, DashStyle.Solid);
            legendAttributes.SetLineFlag(true);
            legendAttributes.SetFillColor(SystemColors.Window);
            legendAttributes.SetFillFlag(true);

            StandardLegend legend = new StandardLegend(0, 0, .55, .3, legendAttributes, (int)ChartConstants.Legend_Anchor.ANCHOR_NORTHEAST);

            // count indexes rawShapeArray and barDetections in step with shownRecordings, since
            // all three were filled together.
            var count = 0;

            foreach (PlotRecording plotRecording in shownRecordings)
            {
                try
                {
                    Color plotColor = plotRecording.PlotColor;
                    DashStyle dashStyle = plotRecording.DashStyle;
                    // The raw shape is drawn dotted at about half the recording's pen width and
                    // the bars solid at the full width; for example, a width of 4 gives 4 / 2 + .5
                    // = 2.5, truncated to 2.
                    var plotPenWidth = plotRecording.PenWidthPixels;

                    // first shape
                    ChartAttribute plotAttributes = new ChartAttribute(plotColor,
                                                (int)(plotPenWidth / 2 + .5),
                                                DashStyle.Dot);
                    SimpleLinePlot linePlot = new SimpleLinePlot(cc, rawShapeArray[count], plotAttributes);
                    linePlot.SetSegmentAttributesMode(true);
                    _chartView.AddChartObject(linePlot);

                    // first segments
                    plotAttributes = new ChartAttribute(plotColor,
                                                plotPenWidth,
                                                DashStyle.Solid);
                    linePlot = new SimpleLinePlot(cc, barDetections[count], plotAttributes);
                    linePlot.SetSegmentAttributesMode(true);
                    // The legend item added next refers to this bar-outline plot, so its sample
                    // uses the solid style and full width.
                    _chartView.AddChartObject(linePlot);


                    // now add it to the legend

                    legend.AddLegendItem(plotRecording.ToString(false,false,true,true,false), 8,
                                         linePlot, LegendFont);

                    ++count;
                }

                catch (Exception)
                {
                    // Rethrows unchanged; Redraw's handler shows the message.
                    throw;
                }
            }
            // Added after the loop, so the legend holds an item for every shown recording.
            _chartView.AddChartObject(legend);

            

            // allow to move plots

            MoveCoordinates move = new MoveCoordinates(_chartView, cc, MouseButtons.Right);
            move.SetEnable(true);
            _chartView.SetCurrentMouseListener(move);

            // Renders the finished chart before the zoom object is created.
            _chartView.UpdateDraw();

            _zoomObj = new ChartZoom(_chartView, cc, true);
            
            _zoomObj.SetButtonMask(MouseButtons.Left);
            _zoomObj.SetZoomYEnable(true);
            _zoomObj.SetZoomXEnable(true);
            _zoomObj.SetZoomXRoundMode((int)ChartConstants.Coordinate_RoundModes.ROUND_DEFAULT_DIGITS);
            _zoomObj.SetZoomYRoundMode((int)ChartConstants.Coordinate_RoundModes.ROUND_DEFAULT_DIGITS);           

            _zoomObj.InternalZoomStackProcesssing = true;  // this ensure the class adds to the zoom stack
            _zoomObj.ZoomStackButtonMask = MouseButtons.Middle;  // this button does a zoom back with each mouse click
            _zoomObj.SetEnable(true);
            // Installed after the move object as the view's current mouse listener.
            _chartView.SetCurrentMouseListener(_zoomObj);

            Cursor.Current = Cursors.Default;

        }

        private class ChartSegments
        {
            public int SampleCount;
            public SimpleDataset RawShape;
            public SimpleDataset DetectedBars;
        }

        /// <summary>
        /// Feeds every sample through the shared detector and returns the raw shape in display
        /// units and a four-point outline for each completed bar. Both outputs are
        /// null when the recording has no data.
        /// </summary>
        private void GetShapeDatasets(PlotRecording plotRecording, out SimpleDataset rawShape, out SimpleDataset detectedBars)
        {
            // The catch below wraps any failure here, including one from the detector, in an
            // ApplicationException that keeps the original as its inner exception.
            try
            {                
                if (plotRecording.RecordingDataList.Count == 0)
                {
                    rawShape = null;
                    detectedBars = null;
                    return;
                }

                // Without this reset, samples and bars from the previous recording would stay in
                // the shared detector and mix with this one.
                BarDetector.Reset();

                foreach (RecordingData recordingData in plotRecording.RecordingDataList)
                {
                    Sample sample = new Sample(recordingData.Position, recordingData.NominalDisplacement);
                    BarDetector.AddSample(sample);
                }
                // The sample state and bar lists are read only after this call.
                BarDetector.FinaliseRecording();

                List<BarDetectorSampleState> sampleStates = BarDetector.SampleStateList;

                // The arrays are sized from the detector's sample states rather than from
                // RecordingDataList, so they match exactly what the loop below fills.
                double[] rawPositions = new double[BarDetector.SampleStateList.Count];
                double[] rawDisplacements = new double[BarDetector.SampleStateList.Count];

                

                int i = 0;
                foreach (BarDetectorSampleState sampleState in sampleStates)
                {
                    // Displacement is converted per sample here, while positions are converted in
                    // place in a single pass after the loop.
                    rawDisplacements[i] = ScaleDisplacementFromMmToDisplayUnits(sampleState.Sample.Displacement);
                    rawPositions[i] = sampleState.Sample.Position;
                    ++i;
                }
                ScalePositionDisplayUnits(plotRecording, rawPositions);

                rawShape = new SimpleDataset(plotRecording.ToString(), rawPositions, rawDisplacements);

                // Each completed bar becomes four points: up from its first raw sample to the bar
                // level, across to its last position, and down to its last raw sample. For
                // example, a bar from 10 to 20 mm with edge displacements 0.1 and 0.3 and level
                // 0.5 gives (10,0.1), (10,0.5), (20,0.5), (20,0.3). Successive bars follow one
                // another in one dataset.
                List<Profiler.Bar> barList = BarDetector.BarListCompletedOnly;
                List<Sample> normalizedSampleList = new List<Sample>();

                foreach (Profiler.Bar bar in barList)
                {

                    normalizedSampleList.Add(new Sample() {Displacement = bar.SampleList.First().Displacement, Position = bar.SampleList.First().Position});
                    normalizedSampleList.Add(new Sample() {Displacement = bar.Displacement, Position = bar.SampleList.First().Position});
                    normalizedSampleList.Add(new Sample() {Displacement = bar.Displacement, Position = bar.SampleList.Last().Position});
                    normalizedSampleList.Add(new Sample() {Displacement = bar.SampleList.Last().Displacement, Position = bar.SampleList.Last().Position});
                }

                var xList = new List<double>();
                var yList = new List<double>();
                foreach (Sample sample in normalizedSampleList)
                {
                    xList.Add(sample.Position);
                    yList.Add(ScaleDisplacementFromMmToDisplayUnits(sample.Displacement));
                }
                
                double[] barPositions = xList.ToArray();
                // The same conversion as the raw shape is applied, so the outlines line up with it
                // on the shared x axis.
                ScalePositionDisplayUnits(plotRecording, barPositions);
                detectedBars = new SimpleDataset(plotRecording.ToString(), barPositions, yList.ToArray());
            }

            catch (Exception e)
            {
                throw new ApplicationException("Bar Analysis Plot exception: " + e.Message,e);
            }

        }

        /// <summary>
        /// Scans the x data for the first value exactly equal to samplePos and marks that point
        /// valid; with no exact match nothing changes.
        /// </summary>
        private void SetPointValid(SimpleDataset simpleDataset, double samplePos)
        {
            int i = 0;
            foreach (double aPos in simpleDataset.GetXData())
            {
                if (aPos == samplePos)
                {
                    simpleDataset.SetValidData(i, true);
                    break;
                }

                ++i;
            }
        }

        /// <summary>
        /// Converts positions in place. Millimetres pass through, and inches multiply by 0.0393701,
        /// so 254 mm becomes about 10.0. Any other unit maps onto 0 to 360 degrees by the
        /// recording's MaxPosition; with MaxPosition 500, position 125 becomes 125 / 500 * 360 =
        /// 90.
        /// </summary>
        private void ScalePositionDisplayUnits(PlotRecording plotRecording, double[] position)
        {
            EPositionUnits displayUnits = DisplayPositionUnits;

            switch (displayUnits)
            {
                case EPositionUnits.Millimetres:
                    break;

                case EPositionUnits.Inches:
                    const double conversion = 0.0393701;
                    for (int i = 0; i <= position.GetUpperBound(0); i++)
                    {
                        position[i] = position[i] * conversion;
                    }
                    break;

                default:  // order schedule
                    double maxPos = plotRecording.MaxPosition;
                    // When MaxPosition is not positive, the division is skipped and the values
                    // stay as given.
                    if (maxPos > 0)
                    {
                        for (int i = 0; i <= position.GetUpperBound(0); i++)
                        {
                            position[i] = position[i] / maxPos * 360.0;
                        }
                    }
                    break;
            }
        }
    }
}
