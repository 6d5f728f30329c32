/*
 * Draws the shape-plot charts for a list of plotted recordings into one shared chart view,
 * choosing the charts from the type of the first recording. A shape recording gets a
 * displacement-against-position line chart plus a rate-of-change chart built from differences
 * between neighbouring samples. A bar recording gets a per-bar displacement chart plus a
 * bar-to-bar change chart, or the shape line chart when it has no bars. Each Draw method turns the
 * recordings into datasets through a Get...Dataset method, which converts millimetre values to
 * display units and, in several cases, applies the recording's X axis sample rotation; it then
 * builds coordinates, axes, titles, grid and plots and adds them to the view. The shape and bar
 * drawing methods store a zoom object in _zoomObj, which ZoomOut later pops, and Redraw clears the
 * view before anything is drawn.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;

using com.ixnerel.chart2dnet;
using Ralnotec.Desktop.DAL.Compact;
using Ralnotec.Profiler.DAL;
using Ralnotec.Profiler.ErrorLogger;

namespace Ralnotec.Desktop
{
    /// <summary>
    /// Plot type for shape and bar recordings; all of its charts go into the single ChartView held
    /// by the base class, and Redraw rebuilds them from _plotRecordingList.
    /// </summary>
    public class ShapePlot : PlotBase
    {
        #region Private Fields

        /// <summary>
        /// Zoom handler of the last chart drawn that creates one: DrawShapeGraph on the shape path,
        /// and DrawBTBBargraph on the bar path, where it replaces the one DrawDisplacementBargraph
        /// made just before. ZoomOut acts on this object, and Redraw does not clear it.
        /// </summary>
        private ChartZoom _zoomObj;
        /// <summary>
        /// Used three ways: as the width of each floating bar, as the fraction of the data range
        /// that sets the floating-bar height, and as a graph border inset in the rate-of-change and
        /// bar-to-bar charts.
        /// </summary>
        private const double kbarwidth = 0.75;

        /// <summary>
        /// Chooses each bar's bottom value in GetBarRecordingDisplacementDataset. FloatingBars and
        /// GradientBars hang the bottom kbarwidth of the overall range below the top. TopLinesOnly
        /// puts it 0.0001 mm below the top. AlignedBottoms gives every bar the same bottom, just
        /// under the lowest value.
        /// </summary>
        private enum eBarStyle
        {
            FloatingBars,
            GradientBars,
            TopLinesOnly,
            AlignedBottoms
        }

        /// <summary>
        /// Nothing in this class assigns it again, so the AlignedBottoms rule is the one in effect.
        /// </summary>
        private eBarStyle _barStyle = eBarStyle.AlignedBottoms;

        #endregion

        #region Public Constructor

        /// <summary>
        /// Passes the data context, target view and status callback to the base class; nothing is
        /// drawn until Redraw is called.
        /// </summary>
        public ShapePlot(RalnotecCompact LINQcontext, ChartView chartView, StatusMessageDisplayerDelegate statusMessageDisplayerDelegateDisplay) :
            base(LINQcontext, chartView, statusMessageDisplayerDelegateDisplay)
        {
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Lets PlotManager identify this plot as the shape plot.
        /// </summary>
        public override PlotManager.ePlotType PlotType
        {
            get { return PlotManager.ePlotType.ShapePlot; }
        }

        #endregion

        #region Public Methods

        #region Redraw

        /// <summary>
        /// Redraws the Shape Plot
        /// </summary>
        public override void Redraw()
        {
            // Clearing first means an empty list or an Error recording leaves a blank view instead
            // of the previous charts.
            _chartView.ResetChartObjectList();

            if (_plotRecordingList.Count == 0)
            {
                return;
            }

            try
            {
                // Only the first recording decides which charts are drawn. The whole list is still
                // passed on, and the bar and rate-of-change charts report and skip recordings they
                // cannot show.
                PlotRecording plotRecording = _plotRecordingList[0];

                switch ((eRecordingType)plotRecording.Recording.RecordingType)
                {
                    case eRecordingType.Bar:
                        // Only the first recording's bar count is checked here. Both bar charts
                        // are then added to the same view, one after the other.
                        if (plotRecording.BarCount > 0)
                        {
                            DrawDisplacementBargraph(_plotRecordingList);
                            DrawBTBBargraph(_plotRecordingList);
                        }
                        else
                        {
                            _statusMessageDisplayerDelegate(
                                String.Format("No Bars detected for Bar Recording {0} - Displaying Shape Data instead",
                                              plotRecording.Recording.RecordingID));

                            // Falls back to the displacement-against-position line chart alone,
                            // with no second chart.
                            DrawShapeGraph(_plotRecordingList);
                        }
                        break;
                    case eRecordingType.Shape:
                        // The line chart and the rate-of-change chart share the view. Their border
                        // insets divide it between them.
                        DrawShapeGraph(_plotRecordingList);
                        DrawSTSBargraph(_plotRecordingList);
                        break;
                    case eRecordingType.Error:
                        // Do nothing
                        break;
                }
            }
            catch (Exception plotError)
            {
                // Any exception from the drawing methods ends up here. Chart objects added before
                // the failure stay in the view.
                MessageBox.Show(
                    "An error occurred when displaying this recording:" + Environment.NewLine +
                    plotError.Message, "Plot Error", MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }
        }

        #endregion

        #region ZoomOut

        public override void ZoomOut()
        {
            // _zoomObj is assigned only when a shape line chart or one of the bar charts has been
            // drawn. Before that, there is nothing to zoom out of.
            if (this._zoomObj != null) this._zoomObj.PopZoomStack();
        }

        #endregion

        #endregion

        #region Private Methods

        #region DrawGraph

        /// <summary>
        /// Draws the displacement against position for each recording
        /// </summary>
        private void DrawShapeGraph(List<PlotRecording> plotRecordingList)
        {
            if (plotRecordingList.Count == 0)
            {
                return;
            }

            List<SimpleDataset> simpleDatasetList = new List<SimpleDataset>();

            // Add Posts
            foreach (PlotRecording plotRecording in plotRecordingList)
            {
                // Each dataset is added even when it has one point or none; that case is only
                // reported. This keeps simpleDatasetArray index-aligned with plotRecordingList for
                // the drawing loop below.
                SimpleDataset displacementDataset = (SimpleDataset)GetShapeRecordingDataset(plotRecording);
                if (displacementDataset.XData.Length <= 1)
                {
                    _statusMessageDisplayerDelegate("Recording " + plotRecording.Recording.RecordingID + " has no shape data.");
                }
                simpleDatasetList.Add(displacementDataset);
            }

            if (simpleDatasetList.Count == 0)
            {
                return;
            }

            SimpleDataset[] simpleDatasetArray = simpleDatasetList.ToArray();

            // Add plot area
            CartesianCoordinates tf = new CartesianCoordinates();
            // Autoscaling fits both axes to the data. The Y range is then replaced by ScaleYAxis,
            // using the min and max gathered across all datasets.
            tf.AutoScale(simpleDatasetArray, 0, (int)ChartConstants.Working_Coord_Fit.FIT_DATA);
            // The 0.3 inset here and the kbarwidth (0.75) inset in DrawSTSBargraph split the
            // shared view, so the shape chart and the rate-of-change chart do not overlap.
            tf.SetGraphBorderInsets(0.1, 0.1, 0.05, 0.3);

            // Get Y Axis Min and Max
            double min = double.MaxValue;
            // The start values are the extremes of double, so the first Y value seen replaces each
            // one; GetSimpleDatasetArrayYAxisMinMax narrows them across every dataset.
            double max = double.MinValue;

            GetSimpleDatasetArrayYAxisMinMax(simpleDatasetArray, ref min, ref max);

            ScaleYAxis(tf, min, max);

            Background backg = new Background(tf, 0, SystemColors.Window);
            _chartView.AddChartObject(backg);

            // Add x and y axes and labels
            LinearAxis array_axis = new LinearAxis(tf, (int)ChartConstants.Axis_Pos.X_AXIS_BOTTOM);
            array_axis.SetColor(Color.Black);
            _chartView.AddChartObject(array_axis);
            NumericAxisLabels array_axis_label = new NumericAxisLabels(array_axis);
            array_axis_label.SetColor(Color.Black);
            _chartView.AddChartObject(array_axis_label);

            LinearAxis displacement_axis = new LinearAxis(tf, (int)ChartConstants.Axis_Pos.Y_AXIS_LEFT);
            displacement_axis.SetColor(Color.Black);
            _chartView.AddChartObject(displacement_axis);

            AxisTitle yAxisTitle;

            // Any unit other than millimetres or microns is titled as mils.
            switch (DisplayDisplacementUnits)
            {
                case EDisplacementUnits.Millimetres:
                    yAxisTitle = new AxisTitle(displacement_axis, AxisFont, "Displacement (mm)");
                    break;

                case EDisplacementUnits.Microns:
                    yAxisTitle = new AxisTitle(displacement_axis, AxisFont, "Displacement (microns)");
                    break;

                default:
                    yAxisTitle = new AxisTitle(displacement_axis, AxisFont, "Displacement (mils)");
                    break;
            }

            yAxisTitle.SetColor(Color.Black);
            _chartView.AddChartObject(yAxisTitle);

            NumericAxisLabels displacement_axis_label = new NumericAxisLabels(displacement_axis);
            displacement_axis_label.SetColor(Color.Black);
            _chartView.AddChartObject(displacement_axis_label);

            Grid grid = new Grid(array_axis, displacement_axis, (int)ChartConstants.Grid_Style.GRID_SOLID_LINE, 2);
            grid.SetColor(Color.Black);
            _chartView.AddChartObject(grid);

            if (ShowChartTitle)
            {
                // Add Chart Title
                ChartTitle title = new ChartTitle(tf, TitleFont, "Shape Plot");
                title.SetTitleType((int)ChartConstants.Title_Type.TT_MAIN_TITLE);
                title.SetTitlePosition((int)ChartConstants.Title_Position.TP_TOP);
                title.SetColor(Color.Black);
                _chartView.AddChartObject(title);
            }

            _chartView.SetResizeMode((int)ChartConstants.Chart_Resize.RESIZE_NONE);

            // line color between legend entries
            ChartAttribute legendAttributes = new ChartAttribute(Color.Black, 1.0,
                                                               DashStyle.Solid);
            // The legend box gets a black one-pixel outline over the window colour.
            legendAttributes.SetLineFlag(true);
            legendAttributes.SetFillColor(SystemColors.Window);
            legendAttributes.SetFillFlag(true);

            // Add Legend
            StandardLegend legend =
                new StandardLegend(0.0, .025, .55, .3, legendAttributes,
                                   (int)ChartConstants.Legend_Anchor.ANCHOR_NORTHEAST);

            // Add Plot line and average line for each record
            int i = 0;
            // i indexes simpleDatasetArray, which holds one dataset per recording in the same
            // order, so it advances once per recording.
            foreach (PlotRecording plotRecording in plotRecordingList)
            {
                try
                {
                    Color plotColor = plotRecording.PlotColor;
                    DashStyle dashStyle = plotRecording.DashStyle;
                    int penWidthPixels = plotRecording.PenWidthPixels;

                    ChartAttribute plotAttributes = new ChartAttribute(plotColor,
                                                                        penWidthPixels, dashStyle);
                    
                    SimpleLinePlot displacement_plot = new SimpleLinePlot(tf, simpleDatasetArray[i], plotAttributes);
                    _chartView.AddChartObject(displacement_plot);

                    // Add Legend Item
                    if (ShowChartLegend)
                    {
                        legend.AddLegendItem(
                            plotRecording.ToString(false, false, true, true, false), 8,
                            displacement_plot, this.LegendFont);
                    }

                    // Optionally Add Average Line
                    if (showRecordingAverageLine)
                    {
                        // AverageDisplacement is converted from millimetres to the display
                        // displacement unit, so the dashed line sits on the same scale as the
                        // plotted data.
                        double displacement = plotRecording.AverageDisplacement;
                        displacement = UnitHelpers.MillimetresToDisplacement(displacement);
                        DrawHLine(tf, displacement, plotColor, DashStyle.Dash);
                    }

                    i++;
                }
// ReSharper disable once RedundantCatchClause
                catch (Exception)
                {
                    throw;
                }
            }

            // The legend is added even when ShowChartLegend is false; it then holds no items.
            _chartView.AddChartObject(legend);
            _chartView.UpdateDraw();

            // Zoom is bound to the shape chart's coordinates. The left button zooms both axes, the
            // middle button works through the zoom stack, and the right button moves the
            // coordinates through MoveCoordinates. ZoomOut pops this same object.
            this._zoomObj = new ChartZoom(_chartView, tf, true);
            _zoomObj.SetButtonMask(MouseButtons.Left);
            _zoomObj.SetZoomYEnable(true);
            _zoomObj.SetZoomXEnable(true);
            _zoomObj.SetZoomXRoundMode((int)ChartConstants.Coordinate_RoundModes.ROUND_DEFAULT_DIGITS);
            _zoomObj.SetZoomYRoundMode((int)ChartConstants.Coordinate_RoundModes.ROUND_DEFAULT_DIGITS);
            _zoomObj.InternalZoomStackProcesssing = true;
            _zoomObj.ZoomStackButtonMask = (System.Windows.Forms.MouseButtons.Middle);
            _zoomObj.SetEnable(true);
            _chartView.SetCurrentMouseListener(_zoomObj);
            MoveCoordinates mvObj = new MoveCoordinates(_chartView, tf, MouseButtons.Right);
            mvObj.SetEnable(true);
            _chartView.SetCurrentMouseListener(mvObj);
        }

        #endregion

        #region DrawSTSBargraph

        /// <summary>
        /// Draws the rate-of-change chart for shape recordings as line plots of the neighbour
        /// differences built by GetShapeRecordingSTSDataset. It adds no legend, title or zoom
        /// object, so after Redraw _zoomObj still refers to the shape chart drawn before it.
        /// </summary>
        private void DrawSTSBargraph(List<PlotRecording> plotRecordingList)
        {
            if (plotRecordingList.Count == 0)
            {
                return;
            }

            List<SimpleDataset> simpleDatasetList = new List<SimpleDataset>();
            // shownRecordings grows in step with simpleDatasetList, so index i picks a recording
            // together with its own dataset in the drawing loop.
            List<PlotRecording> shownRecordings = new List<PlotRecording>();

            foreach (PlotRecording plotRecording in plotRecordingList)
            {
                SimpleDataset displacementDataset = (SimpleDataset)GetShapeRecordingSTSDataset(plotRecording);
                // A recording that gives no usable rate-of-change data, a bar recording among
                // them, is left out of the list, and of the recordings the loop below draws.
                if (displacementDataset == null || displacementDataset.XData.Length <= 1)
                {
                    _statusMessageDisplayerDelegate("Recording " + plotRecording.Recording.RecordingID + " has no data.");
                }
                else
                {
                    simpleDatasetList.Add(displacementDataset);
                    shownRecordings.Add(plotRecording);
                }
            }

            SimpleDataset[] simpleDatasetArray = simpleDatasetList.ToArray();

            // Add plot area
            CartesianCoordinates pTransform = new CartesianCoordinates();
            pTransform.AutoScale(simpleDatasetArray, 0, (int)ChartConstants.Working_Coord_Fit.FIT_DATA);
            
            // The kbarwidth inset complements the 0.3 inset of the chart drawn by DrawShapeGraph,
            // keeping the two charts apart in the shared view.
            pTransform.SetGraphBorderInsets(0.1, kbarwidth, 0.05, 0.05);

            Background backg = new Background(pTransform, 0, SystemColors.Window);
            _chartView.AddChartObject(backg);

            // AXIS 1
            LinearAxis xAxis = new LinearAxis(pTransform, (int)ChartConstants.Axis_Pos.X_AXIS_BOTTOM);
            xAxis.SetColor(Color.Black);
            _chartView.AddChartObject(xAxis);
            NumericAxisLabels xAxisLabels = new NumericAxisLabels(xAxis);
            xAxisLabels.SetColor(Color.Black);
            _chartView.AddChartObject(xAxisLabels);

            // Degrees and any unlisted position unit share the degrees title.
            switch (DisplayPositionUnits)
            {
                case EPositionUnits.Millimetres:
                    AxisTitle xAxisTitle = new AxisTitle(xAxis, AxisFont, "Position (mm)");
                    xAxisTitle.SetColor(Color.Black);
                    _chartView.AddChartObject(xAxisTitle);
                    break;

                case EPositionUnits.Inches:
                    AxisTitle xAxisTitle2 = new AxisTitle(xAxis, AxisFont, "Position (inches)");
                    xAxisTitle2.SetColor(Color.Black);
                    _chartView.AddChartObject(xAxisTitle2);
                    break;

                case EPositionUnits.Degrees:
                default:
                    AxisTitle xAxisTitle3 = new AxisTitle(xAxis, AxisFont, "Position (degrees)");
                    xAxisTitle3.SetColor(Color.Black);
                    _chartView.AddChartObject(xAxisTitle3);
                    break;
            }

            LinearAxis yAxis = new LinearAxis(pTransform, (int)ChartConstants.Axis_Pos.Y_AXIS_LEFT);
            yAxis.SetColor(Color.Black);
            _chartView.AddChartObject(yAxis);

            // The title joins the displacement unit and the position unit. For example, Microns
            // with Degrees gives Rate Of Change (microns/degree). Millimetres is the fallback for
            // both parts.
            string ytitle = "Rate Of Change ";

            switch (DisplayDisplacementUnits)
            {
                case EDisplacementUnits.Microns:
                    ytitle += "(microns/";
                    break;
                case EDisplacementUnits.Mils:
                    ytitle += "(mils/";
                    break;
                case EDisplacementUnits.Millimetres:
                default:
                    ytitle += "(mm/";
                    break;
            }

            switch (DisplayPositionUnits)
            {
                case EPositionUnits.Inches:
                    ytitle += "inch)";
                    break;
                case EPositionUnits.Degrees:
                    ytitle += "degree)";
                    break;
                case EPositionUnits.Millimetres:
                default:
                    ytitle += "mm)";
                    break;
            }

            AxisTitle yAxisTitle = new AxisTitle(yAxis, AxisFont, ytitle);
            yAxisTitle.SetColor(Color.Black);
            _chartView.AddChartObject(yAxisTitle);

            NumericAxisLabels yAxisLabels = new NumericAxisLabels(yAxis);
            yAxisLabels.SetColor(Color.Black);
            _chartView.AddChartObject(yAxisLabels);

            Grid grid = new Grid(xAxis, yAxis, (int)ChartConstants.Grid_Style.GRID_SOLID_LINE, 2);
            grid.SetColor(Color.Black);
            grid.SetLineWidth(1.0);
            _chartView.AddChartObject(grid);

            // Add Plot
            for (int i = 0; i < shownRecordings.Count; i++)
            {
                PlotRecording plotRecording = shownRecordings[i];

                Color plotColor = plotRecording.PlotColor;
                DashStyle dashStyle = plotRecording.DashStyle;
                int penWidthPixels = plotRecording.PenWidthPixels;

                // The fourth argument sets a fill colour, but fill is switched off next, so only
                // the line is drawn.
                ChartAttribute plotAttributes = new ChartAttribute(plotColor,
                                                                    penWidthPixels, dashStyle, plotColor);

                plotAttributes.SetFillFlag(false);
                

                SimpleLinePlot displacement_plot = new SimpleLinePlot(pTransform, simpleDatasetArray[i], plotAttributes);
                _chartView.AddChartObject(displacement_plot);
            }

            _chartView.UpdateDraw();
        }
        
        #endregion

        #region DrawDisplacementBargraph

        /// <summary>
        /// Draws one floating bar per bar of each bar recording, at x = 1, 2, 3 and so on. It adds
        /// a legend, optional average and maximum bar-to-bar lines, a data tooltip and zoom.
        /// Recordings that are not bar recordings, or that yield fewer than two bars, are reported
        /// and skipped.
        /// </summary>
        private void DrawDisplacementBargraph(List<PlotRecording> plotRecordingList)
        {
            if (plotRecordingList.Count == 0)
            {
                return;
            }

            List<GroupDataset> groupDatasetList = new List<GroupDataset>();
            // Kept in step with groupDatasetList, so the loop below pairs each recording with its
            // own dataset.
            List<PlotRecording> shownRecordings = new List<PlotRecording>();

            // Add Posts
            foreach (PlotRecording plotRecording in plotRecordingList)
            {
                if (plotRecording.Recording.RecordingType == (int) eRecordingType.Bar)
                {
                    GroupDataset displacementDataset =
                    (GroupDataset)GetBarRecordingDisplacementDataset(plotRecording);
                    if (displacementDataset == null || displacementDataset.XData.Length <= 1)
                    {
                        _statusMessageDisplayerDelegate("Recording " + plotRecording.Recording.RecordingID + " has no Bar data.");
                    }
                    else
                    {
                        groupDatasetList.Add(displacementDataset);
                        shownRecordings.Add(plotRecording);
                    }
                }
                else
                {
                    _statusMessageDisplayerDelegate("Recording " + plotRecording.Recording.RecordingID + " is not a Bar recording.");
                }
            }

            GroupDataset[] groupDatasetArray = groupDatasetList.ToArray();

            // Add plot area
            CartesianCoordinates cc = new CartesianCoordinates();
            cc.AutoScale(groupDatasetArray, 1,
                         (int)ChartConstants.Working_Coord_Fit.FIT_DATA);
            // The 0.3 inset matches DrawShapeGraph's. DrawBTBBargraph's kbarwidth inset keeps the
            // bar-to-bar chart clear of this one in the same view.
            cc.SetGraphBorderInsets(0.1, 0.1, 0.05, 0.3);

            // Pins the first bar position at 1, since GetBarRecordingDisplacementDataset numbers
            // bars from 1.
            cc.SetScaleStartX(1);

            // Get Y Axis Min and Max
            double min = double.MaxValue;
            double max = double.MinValue;

            // Gathers the Y extremes over both rows of every group dataset, tops and bottoms
            // alike, before ScaleYAxis sets the Y range.
            GetGroupDatasetArrayYAxisMinMax(groupDatasetArray, ref min, ref max);

            ScaleYAxis(cc, min, max);

            // Widening by half a unit on each side keeps the end bars inside the plot. If the
            // scale runs from 1 to 12, it becomes 0.5 to 12.5.
            double oldMinX = cc.GetScaleStartX();
            double oldMaxX = cc.GetScaleStopX();
            cc.SetScaleStartX(oldMinX - .5);
            cc.SetScaleStopX(oldMaxX + .5);

            Background backg = new Background(cc, 0, SystemColors.Window);
            _chartView.AddChartObject(backg);

            // Add x and y axes and labels
            LinearAxis array_axis = new LinearAxis(cc, (int)ChartConstants.Axis_Pos.X_AXIS_BOTTOM);
            array_axis.SetColor(Color.Black);
            _chartView.AddChartObject(array_axis);
            NumericAxisLabels array_axis_label = new NumericAxisLabels(array_axis);
            array_axis_label.SetColor(Color.Black);
            _chartView.AddChartObject(array_axis_label);

            LinearAxis displacement_axis = new LinearAxis(cc, (int)ChartConstants.Axis_Pos.Y_AXIS_LEFT);
            displacement_axis.SetColor(Color.Black);
            _chartView.AddChartObject(displacement_axis);

            AxisTitle yAxisTitle;

            switch (DisplayDisplacementUnits)
            {
                case EDisplacementUnits.Millimetres:
                    yAxisTitle = new AxisTitle(displacement_axis, AxisFont, "Displacement (mm)");
                    break;

                case EDisplacementUnits.Microns:
                    yAxisTitle = new AxisTitle(displacement_axis, AxisFont, "Displacement (microns)");
                    break;

                default:
                    yAxisTitle = new AxisTitle(displacement_axis, AxisFont, "Displacement (mils)");
                    break;
            }
            yAxisTitle.SetColor(Color.Black);
            _chartView.AddChartObject(yAxisTitle);
            NumericAxisLabels displacement_axis_label = new NumericAxisLabels(displacement_axis);
            displacement_axis_label.SetColor(Color.Black);
            _chartView.AddChartObject(displacement_axis_label);

            Grid grid = new Grid(array_axis, displacement_axis, (int)ChartConstants.Grid_Style.GRID_SOLID_LINE, 2);
            grid.SetColor(Color.Black);
            grid.SetLineWidth(1.0);
            _chartView.AddChartObject(grid);

            // line color between legend entries
            ChartAttribute legendAttributes = new ChartAttribute(Color.Black, 1.0,
                DashStyle.Solid, SystemColors.Window);
            legendAttributes.SetLineFlag(true);
            legendAttributes.SetFillFlag(true);

            // Add Legend
            StandardLegend legend = new StandardLegend(0.0, .025, .55, .3, legendAttributes,
                (int)ChartConstants.Legend_Anchor.ANCHOR_NORTHEAST);

            // Add Plot
            for (int i = 0; i < shownRecordings.Count; i++)
            {
                PlotRecording plotRecording = shownRecordings[i];

                Color plotColor = plotRecording.PlotColor;
                DashStyle dashStyle = plotRecording.DashStyle;
                int penWidthPixels = plotRecording.PenWidthPixels;
                
                ChartAttribute plotAttributes = new ChartAttribute(plotColor,
                                                                    penWidthPixels, dashStyle, plotColor);

                // Bars are drawn in the recording's colour with fill switched off.
                plotAttributes.SetFillFlag(false);

                // FloatingBarPlot draws each bar between its two group values, row 0 being the top
                // and row 1 the bottom.
                FloatingBarPlot displacement_plot = new FloatingBarPlot(cc, groupDatasetArray[i],
                                        kbarwidth,
                                        plotAttributes,
                                        (int)ChartConstants.Vert_Bar_Baseline.FROM_BOTTOM);
                // Vertical bars stand at their X index, and their extent on the Y axis comes from
                // the two group rows.
                displacement_plot.SetBarOrient((int)ChartConstants.Simple_Bar_Orientation.BAR_VERTICAL);
                _chartView.AddChartObject(displacement_plot);

                // Add Legend Item
                if (ShowChartLegend)
                {
                    legend.AddLegendItem(
                        plotRecording.ToString(false, false, true, true, false), 8,
                        displacement_plot, LegendFont);
                }

                // Optionally Add Average Line
                if (showRecordingAverageLine)
                {
                    double displacement = plotRecording.AverageDisplacement;
                    displacement = UnitHelpers.MillimetresToDisplacement(displacement);
                    DrawHLine(cc, displacement, plotColor, DashStyle.Dash);
                }

                if (plotRecording.Recording.RecordingType == (int) eRecordingType.Bar)
                {
                    if (this.showMBTBLine)
                    {
                        // Marks where the largest bar-to-bar change occurs, as a dashed vertical
                        // line in the recording's colour.
                        DrawMBTBLine(cc, plotRecording);
                    }
                }

            }

            // The legend is added even when ShowChartLegend is false, in which case it has no
            // items.
            _chartView.AddChartObject(legend);

            // Optionally Add Chart Title
            if (ShowChartTitle)
            {
                ChartTitle title = new ChartTitle(cc, this.TitleFont, "Bar View");
                title.SetTitleType((int)ChartConstants.Title_Type.TT_MAIN_TITLE);
                title.SetTitlePosition((int)ChartConstants.Title_Position.TP_TOP);
                title.SetColor(Color.Black);
                _chartView.AddChartObject(title);
            }

            // Enables a data tooltip with a green marker for reading values off the bars.
            DataToolTip adtToolTip = new DataToolTip(_chartView);
            adtToolTip.SetDataToolTipFormat(4);
            adtToolTip.GetToolTipSymbol().SetColor(Color.Green);
            adtToolTip.SetEnable(true);
            _chartView.SetCurrentMouseListener(adtToolTip);

            // Same zoom and move setup as the shape chart, bound to this chart's coordinates. On
            // Redraw's bar path, DrawBTBBargraph runs next and replaces this _zoomObj.
            _zoomObj = new ChartZoom(_chartView, cc, true);
            _zoomObj.SetButtonMask(MouseButtons.Left);
            _zoomObj.SetZoomYEnable(true);
            _zoomObj.SetZoomXEnable(true);
            _zoomObj.SetZoomXRoundMode((int)ChartConstants.Coordinate_RoundModes.ROUND_DEFAULT_DIGITS);
            _zoomObj.SetZoomYRoundMode((int)ChartConstants.Coordinate_RoundModes.ROUND_DEFAULT_DIGITS);
            _zoomObj.InternalZoomStackProcesssing = true;
            _zoomObj.ZoomStackButtonMask = (System.Windows.Forms.MouseButtons.Middle);
            _zoomObj.SetEnable(true);
            _chartView.SetCurrentMouseListener(_zoomObj);

            MoveCoordinates mvObj = new MoveCoordinates(_chartView, cc, MouseButtons.Right);
            mvObj.SetEnable(true);
            _chartView.SetCurrentMouseListener(mvObj);

            _chartView.SetResizeMode((int)ChartConstants.Chart_Resize.RESIZE_NONE);

            _chartView.UpdateDraw();
        }

        #endregion

        #region DrawBTBBargraph

        /// <summary>
        /// Draws the change from each bar to the next as outlined vertical bars, one series per bar
        /// recording, with a tooltip, zoom and move. Its _zoomObj replaces
        /// DrawDisplacementBargraph's, so ZoomOut acts on this chart.
        /// </summary>
        private void DrawBTBBargraph(List<PlotRecording> plotRecordingList)
        {
            if (plotRecordingList.Count == 0)
            {
                return;
            }

            List<SimpleDataset> simpleDatasetList = new List<SimpleDataset>();
            List<PlotRecording> shownRecordings = new List<PlotRecording>();

            // Add Posts
            foreach (PlotRecording plotRecording in plotRecordingList)
            {
                if (plotRecording.Recording.RecordingType == (int) eRecordingType.Bar)
                {
                    SimpleDataset displacementDataset =
                    (SimpleDataset)GetBarRecordingBTBDataset(plotRecording);
                    if (displacementDataset == null || displacementDataset.XData.Length <= 1)
                    {
                        _statusMessageDisplayerDelegate("Recording " + plotRecording.Recording.RecordingID +
                                                        " has no Bar data.");
                    }
                    else
                    {
                        simpleDatasetList.Add(displacementDataset);
                        shownRecordings.Add(plotRecording);
                    }
                }
                else
                {
                    _statusMessageDisplayerDelegate("Recording " + plotRecording.Recording.RecordingID +
                                                    " is not a Bar recording.");
                }
            }

            SimpleDataset[] simpleDatasetArray = simpleDatasetList.ToArray();

            // Add plot area
            CartesianCoordinates cc = new CartesianCoordinates();
            cc.AutoScale(simpleDatasetArray, 1,
                         (int)ChartConstants.Working_Coord_Fit.FIT_DATA);
            // The kbarwidth inset, against the 0.3 inset of the displacement bar chart, places
            // this chart in a separate part of the shared view.
            cc.SetGraphBorderInsets(0.1, kbarwidth, 0.05, 0.05);

            // X starts at 1 and is then widened by half a unit on each side, to 0.5. The change
            // values sit at 1.25, 2.25 and so on, so the first one falls inside that start.
            cc.SetScaleStartX(1);
            double oldMinX = cc.GetScaleStartX();
            double oldMaxX = cc.GetScaleStopX();
            cc.SetScaleStartX(oldMinX - .5);
            cc.SetScaleStopX(oldMaxX + .5);

            Background backg = new Background(cc, 0, SystemColors.Window);
            _chartView.AddChartObject(backg);

            // Add x and y axes and labels
            LinearAxis array_axis = new LinearAxis(cc, (int)ChartConstants.Axis_Pos.X_AXIS_BOTTOM);
            array_axis.SetColor(Color.Black);
            _chartView.AddChartObject(array_axis);
            NumericAxisLabels array_axis_label = new NumericAxisLabels(array_axis);
            array_axis_label.SetColor(Color.Black);
            _chartView.AddChartObject(array_axis_label);
            AxisTitle xAxisTitle = new AxisTitle(array_axis, AxisFont, "Bars");
            xAxisTitle.SetColor(Color.Black);
            _chartView.AddChartObject(xAxisTitle);

            LinearAxis displacement_axis = new LinearAxis(cc, (int)ChartConstants.Axis_Pos.Y_AXIS_LEFT);
            displacement_axis.SetColor(Color.Black);
            _chartView.AddChartObject(displacement_axis);

            string title = "Bar-to-Bar Change ";

            switch (DisplayDisplacementUnits)
            {
                case EDisplacementUnits.Millimetres:
                    title += "(mm)";
                    break;

                case EDisplacementUnits.Microns:
                    title += "(microns)";
                    break;

                default:
                    title += "(mils)";
                    break;
            }

            AxisTitle yAxisTitle = new AxisTitle(displacement_axis, AxisFont, title);
            yAxisTitle.SetColor(Color.Black);
            _chartView.AddChartObject(yAxisTitle);

            NumericAxisLabels displacement_axis_label = new NumericAxisLabels(displacement_axis);
            displacement_axis_label.SetColor(Color.Black);
            _chartView.AddChartObject(displacement_axis_label);

            Grid grid = new Grid(array_axis, displacement_axis,
                (int)ChartConstants.Grid_Style.GRID_SOLID_LINE, 2);
            grid.SetColor(Color.Black);
            grid.SetLineWidth(1.0);
            _chartView.AddChartObject(grid);

            // Add Plot
            for (int i = 0; i < shownRecordings.Count; i++)
            {
                PlotRecording plotRecording = shownRecordings[i];

                Color plotColor = plotRecording.PlotColor;
                DashStyle dashStyle = plotRecording.DashStyle;
                int penWidthPixels = plotRecording.PenWidthPixels;

                ChartAttribute plotAttributes = new ChartAttribute(plotColor,
                                                                    penWidthPixels, dashStyle, plotColor);

                plotAttributes.SetFillFlag(false);

                // Bars are 0.5 units wide and drawn as outlines in the recording's colour.
                SimpleBarPlot displacement_plot = new SimpleBarPlot(cc, simpleDatasetArray[i],
                                        0.5, 0.0,
                                        plotAttributes,
                                        (int)ChartConstants.PlotBar_Style.OUTLINE);
                displacement_plot.SetBarOrient((int)ChartConstants.Simple_Bar_Orientation.BAR_VERTICAL);
                _chartView.AddChartObject(displacement_plot);
            }

            DataToolTip adtToolTip = new DataToolTip(_chartView);
            adtToolTip.SetDataToolTipFormat(4);
            adtToolTip.GetToolTipSymbol().SetColor(Color.Green);
            adtToolTip.SetEnable(true);
            _chartView.SetCurrentMouseListener(adtToolTip);

            _zoomObj = new ChartZoom(_chartView, cc, true);
            _zoomObj.SetButtonMask(MouseButtons.Left);
            _zoomObj.SetZoomYEnable(true);
            _zoomObj.SetZoomXEnable(true);
            _zoomObj.SetZoomXRoundMode((int)ChartConstants.Coordinate_RoundModes.ROUND_DEFAULT_DIGITS);
            _zoomObj.SetZoomYRoundMode((int)ChartConstants.Coordinate_RoundModes.ROUND_DEFAULT_DIGITS);
            _zoomObj.InternalZoomStackProcesssing = true;
            _zoomObj.ZoomStackButtonMask = (MouseButtons.Middle);
            _zoomObj.SetEnable(true);
            _chartView.SetCurrentMouseListener(_zoomObj);

            MoveCoordinates mvObj = new MoveCoordinates(_chartView, cc, MouseButtons.Right);
            mvObj.SetEnable(true);
            _chartView.SetCurrentMouseListener(mvObj);

            _chartView.SetResizeMode((int)ChartConstants.Chart_Resize.RESIZE_NONE);

            _chartView.UpdateDraw();
        }

        #endregion

        #region DrawMBTBLine

        /// <summary>
        /// Draws a dashed vertical line at the largest bar-to-bar displacement of a recording.
        /// Nothing is drawn when GetMaxBarToBarDisplacement returns no value.
        /// </summary>
        private void DrawMBTBLine(CartesianCoordinates coords, PlotRecording plotRecording)
        {
            int barIndex;
            int endBarIndex;

            if (plotRecording.GetMaxBarToBarDisplacement(out barIndex, out endBarIndex).HasValue)
            {
                // Determine bar index shift for Rotations
                barIndex = AdjustBarIndexForXAxisOffset(plotRecording, barIndex);

                // After the index is adjusted for the X axis offset, adding 1 maps the zero-based
                // index onto the 1-based bar positions, and 0.5 moves the line between that bar
                // and the next. An index of 2 gives x = 3.5, between bars 3 and 4.
                double indexVal = barIndex + 0.5 + 1;

                DrawVLine(coords, indexVal, plotRecording.PlotColor, DashStyle.Dash);
            }
        }

        #endregion

        #region GetShapeRecordingDataset

        /// <summary>
        /// Builds a dataset of displacement against position from the recording's arrays, after
        /// each array is passed through the millimetre-to-display-unit conversion. If anything in
        /// the try block throws, the error is logged, a message box is shown and null is returned.
        /// </summary>
        private ChartDataset GetShapeRecordingDataset(PlotRecording plotRecording)
        {
            SimpleDataset displacementDataset = null;
            try
            {
                double[] displacementArray = plotRecording.DisplacementArray;
                double[] positionArray = plotRecording.PositionArray;

                ScaleDisplacementArrayFromMmToDisplayUnits(displacementArray);
                ScalePositionArrayFromMmToDisplayUnits(positionArray);

                displacementDataset = new SimpleDataset(plotRecording.ToString(), positionArray,
                                                                            displacementArray);
            }
            catch (Exception ex)
            {
                string title = "An error occured while checking for a valid software license: " + ex.Message;
                ErrorLogger.Instance.WriteLogEntry(title, ex);

                MessageBox.Show(
                                "An error occurred when displaying this recording:" + Environment.NewLine + title, 
                                "Plot Error", MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }

            return displacementDataset;
        }

        #endregion

        #region GetBarRecordingDisplacementDataset

        /// <summary>
        /// Builds a two-row group dataset for the floating bar chart. Row 0 holds each bar's
        /// displacement, the top, and row 1 its bottom from _barStyle, both converted from
        /// millimetres to display units; the X positions run from 1 to count. Returns null for a
        /// non-bar recording or a zero bar count, which DrawDisplacementBargraph reports and skips.
        /// </summary>
        private ChartDataset GetBarRecordingDisplacementDataset(PlotRecording plotRecording)
        {
            if (plotRecording.Recording.RecordingType != (int) eRecordingType.Bar)
            {
                return null;
            }

            if (plotRecording.BarCount == 0)
            {
                return null;
            }

            double[] displArray = plotRecording.BarDisplacementArray;
            // Rotation is applied before the min, max and bars are computed, so bar 1 is the first
            // value after rotation.
            ApplyXAxisSampleRotation(ref displArray, plotRecording.XAxisOffset);

            if (displArray.Count() == 0)
            {
                return GetShapeRecordingDataset(plotRecording);
            }

            // Min and max are taken in millimetres, before conversion, and feed both the floating
            // height and the aligned bottom.
            double min = displArray.Min();
            double max = displArray.Max();
            // With bars of 2, 5 and 3 mm, the range is 3 mm and the height 2.25 mm, so floating
            // bottoms would be -0.25, 2.75 and 0.75 mm.
            double height = (max - min) * kbarwidth;

            int count = displArray.Count();
            double[,] barArray = new double[2, count];

            for (int i = 0; i < count; i++)
            {
                barArray[0, i] = ScaleDisplacementFromMmToDisplayUnits(displArray[i]);
                switch (_barStyle)
                {
                    case eBarStyle.FloatingBars:
                    case eBarStyle.GradientBars:
                        barArray[1, i] = ScaleDisplacementFromMmToDisplayUnits(displArray[i] - height);
                        break;
                    case eBarStyle.TopLinesOnly:
                        // The bottom sits just under the top, so each bar is drawn as a thin band
                        // at its displacement.
                        barArray[1, i] = ScaleDisplacementFromMmToDisplayUnits(displArray[i] - .0001);
                        break;
                    case eBarStyle.AlignedBottoms:
                        // Every bar gets the same bottom, 5% of the range below the lowest bar.
                        // For 2, 5 and 3 mm that is 2 - 0.15 = 1.85 mm before conversion.
                        barArray[1, i] = ScaleDisplacementFromMmToDisplayUnits(min - (((max - min) * .05)));
                        break;
                    default:
                        throw new ApplicationException("Unexpected Bar Style setting " + _barStyle);
                }
            }

            double[] indexArray = new double[count];

            // Bar positions start at 1, matching SetScaleStartX(1) in DrawDisplacementBargraph.
            for (int j = 0; j < indexArray.Count(); j++)
            {
                indexArray[j] = j + 1;
            }

            return new GroupDataset(plotRecording.ToString(),
                indexArray,
                barArray);
        }

        #endregion

        #region GetBarRecordingBTBDataset

        /// <summary>
        /// Builds the bar-to-bar change dataset: the values are converted to display units, rotated
        /// by the recording's X axis offset, and placed at 1.25, 2.25 and so on. Returns null for a
        /// non-bar recording or a zero bar count.
        /// </summary>
        private ChartDataset GetBarRecordingBTBDataset(PlotRecording plotRecording)
        {
            if (plotRecording.Recording.RecordingType != (int) eRecordingType.Bar)
            {
                return null;
            }

            if (plotRecording.BarCount == 0)
            {
                return null;
            }

            double[] displArray = plotRecording.BarToBarDisplacementArray;

            for (int i = 0; i < displArray.Length; i++)
            {
                // Each value is converted from millimetres to display units inside the array,
                // before rotation. Since the conversion works on each element alone, the order of
                // conversion and rotation does not change the values.
                displArray[i] = ScaleDisplacementFromMmToDisplayUnits(displArray[i]);
            }

            ApplyXAxisSampleRotation(ref displArray, plotRecording.XAxisOffset);

            double[] indexArray = new double[displArray.Count()];

            for (int j = 0; j < indexArray.Count(); j++)
            {
                // The quarter offset places each change bar just right of the whole-number
                // positions of the displacement bars: change 1 at 1.25, change 2 at 2.25.
                indexArray[j] = j + 1.25;
            }

            return new SimpleDataset(plotRecording.ToString(),
                indexArray,
                displArray);
        }

        #endregion

        #region GetShapeRecordingSTSDataset

        /// <summary>
        /// Builds the rate-of-change dataset for a shape recording from RecordingDataList. Each X
        /// is the midpoint of two neighbouring sample positions and each Y the difference of their
        /// nominal displacements, plus one closing point. Returns null for a non-shape recording or
        /// no samples.
        /// </summary>
        private ChartDataset GetShapeRecordingSTSDataset(PlotRecording plotRecording)
        {
            if (plotRecording.Recording.RecordingType != (int) eRecordingType.Shape)
            {
                return null;
            }

            if (plotRecording.SampleCount == 0)
            {
                return null;
            }

            List<double> newPositionArray = new List<double>();
            List<double> newDisplacementArray = new List<double>();

            // count is one less than the samples. The loop below forms the difference between
            // each pair of neighbours, and the block after it adds one closing value.
            int count = plotRecording.SampleCount - 1;
            for (int i = 0; i < count; i++)
            {
                RecordingData rec1 = plotRecording.RecordingDataList[i];
                RecordingData rec2 = plotRecording.RecordingDataList[i + 1];

                // Positions 0, 1, 2, 3 with displacements 10, 12, 11, 15 give midpoints 0.5, 1.5,
                // 2.5 and differences 2, -1, 4.
                newPositionArray.Add((rec2.Position + rec1.Position) / 2);
                newDisplacementArray.Add(rec2.NominalDisplacement - rec1.NominalDisplacement);
            }

            // Final Case - Recording can either be 0 to X or 0 is not the first point!
            if (count > 1)
            {
                // Reached only with at least three samples. The closing point sits one sample
                // spacing after the last position, 3 + (1 - 0) = 4 in the example. With two
                // samples, just one difference is produced and no closing point.
                RecordingData rec2 = plotRecording.RecordingDataList[plotRecording.SampleCount - 1];
                RecordingData rec1 = plotRecording.RecordingDataList[0];

                // For a recording of one full revolution, the closing difference wraps from the
                // last sample back to the first: 10 - 15 = -5 in the example. Otherwise it is 0.
                if (plotRecording.Recording.RecordedOneRevolution && count > 1)
                {
                    newPositionArray.Add(rec2.Position + (plotRecording.RecordingDataList[1].Position - plotRecording.RecordingDataList[0].Position));
                    newDisplacementArray.Add(rec1.NominalDisplacement - rec2.NominalDisplacement);
                }
                else
                {
                    newPositionArray.Add(rec2.Position + (plotRecording.RecordingDataList[1].Position - plotRecording.RecordingDataList[0].Position));
                    newDisplacementArray.Add(0.0);
                }
            }

            double[] positionArray = newPositionArray.ToArray();
            double[] differenceArray = newDisplacementArray.ToArray();

            for (int i = 0; i < positionArray.Length; i++)
            {
                // Each position is converted with the last element as the second argument. That
                // element is converted last, so every call sees its millimetre value, 4 in the
                // example.
                positionArray[i] = UnitHelpers.MillimetresToPosition(positionArray[i], positionArray[positionArray.Length - 1]);
            }

            for (int i = 0; i < differenceArray.Length; i++)
            {
                differenceArray[i] = UnitHelpers.MillimetresToDisplacement(differenceArray[i]);
            }

            // Only the differences are rotated; the positions keep their order.
            ApplyXAxisSampleRotation(ref differenceArray, plotRecording.XAxisOffset);

            return new SimpleDataset(plotRecording.ToString(), positionArray, differenceArray);
        }

        #endregion

        #endregion
    }
}
