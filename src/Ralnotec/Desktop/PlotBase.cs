using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows.Forms;
using Ralnotec.Desktop.DAL.Compact;
using com.ixnerel.chart2dnet;
using Ralnotec.Desktop.Properties;

namespace Ralnotec.Desktop
{
    public abstract class PlotBase
    {
        protected List<PlotRecording> _plotRecordingList;
        protected RalnotecCompact _LINQcontext;     
        protected ChartView _chartView;
        protected TabPage _tabPage;
        protected ChartZoom _chartZoomH;
        protected StatusMessageDisplayerDelegate _statusMessageDisplayerDelegate;


        public abstract void Redraw();
        public abstract PlotManager.ePlotType PlotType { get; }

        /// <summary>
        /// The units are read from Settings on every access, so a change to the setting takes
        /// effect at the next conversion or redraw.
        /// </summary>
        protected EPositionUnits DisplayPositionUnits => (EPositionUnits)Settings.Default.PositionUnits;
        protected EDisplacementUnits DisplayDisplacementUnits => (EDisplacementUnits) Settings.Default.DisplacementUnits;

        public Font AxisFont = new Font("Microsoft Sans Serif", 10, FontStyle.Bold);
        public Font TitleFont = new Font("Microsoft Sans Serif", 12, FontStyle.Bold);
        public Font LegendFont = new Font("Microsoft Sans Serif", 10, FontStyle.Bold);
        public Font BarCountFont = new Font("Microsoft Sans Serif", 10, FontStyle.Bold);
        public Font RadialScaleFont = new Font("Microsoft Sans Serif", 10, FontStyle.Bold);
        public Font HistogramValueFont = new Font("Microsoft Sans Serif", 10, FontStyle.Bold);

        public bool ShowChartTitle = true;
        public bool ShowChartLegend = true;

        /// <summary>
        /// zoomed-in versus zoomed-out. 100% is default. anything over 100% zoomed out, less than 100% zoomed in.
        /// </summary>
        protected int YAxisScaleRangePercent = 100;

        // To maintain the state between plots
        protected bool showRecordingAverageLine = true;
        protected bool showBarCountLabels = true;
        protected bool showMBTBLine = true;

        /// <summary>
        /// Constructor for PlotBase. Stores the db context and chart view for whatever plot uses this
        /// </summary>
        /// <param name="LINQcontext">
        /// LINQ db context for whatever plot uses this
        /// </param>
        /// <param name="chartView"></param>
        /// <param name="statusMessageDisplayerDelegateDisplay"></param>
        public PlotBase(RalnotecCompact LINQcontext, ChartView chartView, StatusMessageDisplayerDelegate statusMessageDisplayerDelegateDisplay)
        {
            _LINQcontext = LINQcontext;
            _chartView = chartView;

            // The caller's delegate is wrapped in a new one, so a null argument throws here rather
            // than later at the first status message.
            _statusMessageDisplayerDelegate = new StatusMessageDisplayerDelegate(statusMessageDisplayerDelegateDisplay.Invoke);
        }

        public TabPage GetTabPage()
        {
            return _tabPage;
        }

        public void  Redraw(List<PlotRecording> plotRecordingList)
        {
            // The list is stored before the abstract Redraw runs, because derived plots draw from
            // _plotRecordingList.
            _plotRecordingList = plotRecordingList;
            Redraw();
        }

        public virtual void ZoomOut()
        {
            return;
        }

        public virtual void SetDisplacementUnits(EDisplacementUnits units)
        {
            return;
        }

        public virtual void ResetYAxisScale()
        {
            // 100% shows exactly the data range.
            YAxisScaleRangePercent = 100;
        }

        public virtual void SetAverageLineVisible(bool visible)
        {
            showRecordingAverageLine = visible;
        }

        public virtual void SetShowMBTBLine(bool visible)
        {
            showMBTBLine = visible;
        }

        public virtual void SetBarCountsVisible(bool visible)
        {
            showBarCountLabels = visible;
        }

        public void ChangeYAxisScale(int percentChange)
        {
            // The change is cumulative. A change that would bring the total to 0 or below is
            // refused, since 0 collapses the axis range in ScaleYAxis and a negative total swaps
            // the scale start and stop.
            if (YAxisScaleRangePercent + percentChange > 0)
                YAxisScaleRangePercent += percentChange;
            

            _statusMessageDisplayerDelegate("Y Axis scale = " + YAxisScaleRangePercent);
        }

        public virtual void CopyToClipboard()
        {
            // This replaces the clipboard contents with an image rendered in ChartImageFormat,
            // which is BMP unless a subclass overrides it.
            Clipboard.SetImage(GetChartImage());
        }

        public virtual ImageFormat ChartImageFormat => ImageFormat.Bmp;

        public string PlotTypeName
        {
            get
            {
                string stringReturned = "";
                switch (PlotType)
                {
                    case PlotManager.ePlotType.ShapePlot:
                        stringReturned = "Shape";
                        break;
                    case PlotManager.ePlotType.RadialPlot:
                        stringReturned = "Radial";
                        break;
                    case PlotManager.ePlotType.BarGroupStatsPlot:
                        stringReturned = "Bar Group Stats";
                        break;
                    case PlotManager.ePlotType.ShapeDataTable:
                        stringReturned = "Shape Data";
                        break;
                    case PlotManager.ePlotType.BarDataTable:
                        stringReturned = "Bar Data";
                        break;
                    case PlotManager.ePlotType.BarAnalysisTable:
                        stringReturned = "Bar Analysis Data";
                        break;
                    case PlotManager.ePlotType.BarAnalysisPlot:
                        stringReturned = "Bar Analysis";
                        break;
                    case PlotManager.ePlotType.BarHistogramPlot:
                        stringReturned = "Bar-To-Bar Histogram";
                        break;
                    default:
                        // Any plot type without a display name here throws, so a new ePlotType
                        // value needs its own case.
                        throw new ArgumentOutOfRangeException();
                }
                return stringReturned;
            }
        }

        public virtual Image GetChartImage()
        {
            // The current _chartView is rendered into an image in the requested format.
            BufferedImage bufferedImage = new BufferedImage(_chartView, ChartImageFormat);
            return bufferedImage.GetBufferedImage();
        }


        /// <summary>
        /// Draws a horizontal line on a map corrdinates at a specific Y value
        /// </summary>
        /// <param name="coords">the coordinates in which to draw</param>
        /// <param name="YPos">point at which to draw line graphic</param>
        /// <param name="color">color of line graphic</param>
        /// <param name="dashstyle">dashstyle of line graphic. 'Solid' gives you a normal solid line</param>
        protected void DrawHLine(CartesianCoordinates coords, double YPos, Color color, DashStyle dashstyle)
        {
            double xpos, ypos;
            // The Marker is placed at an x of 180 with the given Y. The marker type passed here,
            // 2, differs from the one DrawVLine uses, 1.
            xpos = 180; // x-offset
            ypos = YPos;// y-offset
            Marker hlineMarker = new Marker(coords, 2, xpos, ypos, 0, 1);
            hlineMarker.SetColor(color);
            hlineMarker.SetLineStyle(dashstyle);
            hlineMarker.SetLineWidth(2);
            _chartView.AddChartObject(hlineMarker);
        }

        /// <summary>
        /// Draws a vertical line on a map corrdinates at a specific X value
        /// </summary>
        /// <param name="coords">the coordinates in which to draw</param>
        /// <param name="XPos">point at which to draw line graphic</param>
        /// <param name="color">color of line graphic</param>
        /// <param name="dashstyle">dashstyle of line graphic. 'Solid' gives you a normal solid line</param>
        protected void DrawVLine(CartesianCoordinates coords, double XPos, Color color, DashStyle dashstyle)
        {
            // The Marker is placed at the given X with a y of 0.
            Marker vlineMarker = new Marker(coords, 1, XPos, 0, 0, 1);
            vlineMarker.SetColor(color);
            vlineMarker.SetLineWidth(2);
            vlineMarker.SetLineStyle(dashstyle);
            _chartView.AddChartObject(vlineMarker);
        }

        /// <summary>
        /// Scales an array from mm to display values 
        /// </summary>
        /// <param name="displacement">the array to scale</param>
        protected void ScaleDisplacementArrayFromMmToDisplayUnits(double[] displacement)
        {
            // Each element is converted in place, so calling this twice on the same array scales
            // it twice.
            if (displacement.Count() <= 0)
                return;

            for (int i = 0; i < displacement.Count(); i++)
            {
                displacement[i] = ScaleDisplacementFromMmToDisplayUnits(displacement[i]);
            }
        }

        /// <summary>
        /// Scales and array from mm to display values
        /// </summary>
        /// <param name="position">the array to scale</param>
        protected void ScalePositionArrayFromMmToDisplayUnits(double[] position)
        {
            EPositionUnits units = this.DisplayPositionUnits;
            double scaleFactor;
            double maxValue;
           
            switch (units)
            {
                // Positions are already in mm, so the array is left untouched.
                case EPositionUnits.Mm:
                    return;
                case EPositionUnits.Inches:
                    // Inches use a fixed factor of 1/25.4. For example, 25.4 mm becomes about 1.0
                    // in. The array is scaled in place.
                    scaleFactor = 0.0393701; // in/mm
                    for (int i = 0; i <= position.GetUpperBound(0); i++)
                    {
                        position[i] = position[i] * scaleFactor;
                    }
                    break;
                default:
                    // For any other position unit, positions are mapped onto 0-360 degrees by
                    // taking the last element as one full turn. This assumes the array is
                    // ascending and ends at the full circumference. With a last value of 200 mm,
                    // 50 mm becomes 90 degrees. If the array is empty or the last value is not
                    // positive, it is left unchanged.
                    maxValue =  position.Length > 0 ? position[position.Length - 1] : 0;
                    if (maxValue > 0)
                    {
                        for (int i = 0; i < position.Length; i++)
                        {
                            position[i] = (position[i] / maxValue) * 360;
                        }
                    }

                    break;
            }
        }

        /// <summary>
        /// Scales a value from mm to the desired value
        /// </summary>
        /// <param name="displacement">the value to scale</param>
        /// <returns></returns>
        protected static double ScaleDisplacementFromMmToDisplayUnits(double displacement)
        {
            double displacementInDisplayUnits = displacement;
            // Any displacement unit not listed here falls through, and the value is returned in
            // mm.
            switch ((EDisplacementUnits) Settings.Default.DisplacementUnits)
            {
                case EDisplacementUnits.Mils:
                    // As an example, 0.0254 mm becomes about 1 mil.
                    displacementInDisplayUnits = displacementInDisplayUnits*39.3701; // 1000 mils/25.4mm. 
                    // 39.3701 mil/mm
                    break;
                case EDisplacementUnits.Microns:
                    // As an example, 0.005 mm becomes 5 microns.
                    displacementInDisplayUnits = displacementInDisplayUnits *1000;
                    break;
                case EDisplacementUnits.Mm:
                    // no scaling needed
                    break;
            }
            return displacementInDisplayUnits;
        }

        /// <summary>
        /// Gets an array of simple datasets YAxis minimum and maximum
        /// </summary>
        /// <param name="simpleDatasetArray">the array to investigate</param>
        /// <param name="dataMin">an output param that contains the min</param>
        /// <param name="dataMax">an output param that contains the max</param>
        protected static void GetSimpleDatasetArrayYAxisMinMax(SimpleDataset[] simpleDatasetArray, ref double dataMin, ref double dataMax)
        {
            // This only widens the caller's starting values. Callers must seed dataMin high and
            // dataMax low, or pass an existing range. An empty array leaves both values unchanged.
            foreach (var dataset in simpleDatasetArray)
            {
                var currentMin = dataset.GetDatasetMin(1);
                if (currentMin < dataMin)
                    dataMin = currentMin;

                var currentMax = dataset.GetDatasetMax(1);
                if (currentMax > dataMax)
                    dataMax = currentMax;
            }
        }

        /// <summary>
        /// Gets an array of group datasets YAxis minimum and maximum
        /// </summary>
        /// <param name="groupDatasetArray">the array to investigate</param>
        /// <param name="dataMin">an output param that contains the min</param>
        /// <param name="dataMax">an output param that contains the max</param>
        protected static void GetGroupDatasetArrayYAxisMinMax(GroupDataset[] groupDatasetArray, ref double dataMin, ref double dataMax)
        {
            // This uses the same widening rule as the simple-dataset version. The caller's seed
            // values survive if no group extends past them.
            foreach (var dataset in groupDatasetArray)
            {
                var currentMin = dataset.GetGroupDatasetMin(1);
                if (currentMin < dataMin)
                    dataMin = currentMin;

                var currentMax = dataset.GetGroupDatasetMax(1);
                if (currentMax > dataMax)
                    dataMax = currentMax;
            }
        }

        /// <summary>
        /// Sets the scaling of the YAxis to perhaps be zoomed in or out past what limits the data specifies
        /// </summary>
        /// <param name="coords">Coordinates to scale</param>
        /// <param name="dataMin">the data's min</param>
        /// <param name="dataMax">the data's max</param>
        protected void ScaleYAxis(CartesianCoordinates coords, double dataMin, double dataMax)
        {
            double origRange;
            double middle;
            double scaledMin;
            double scaledMax;

            // The scale is centred on the midpoint of the data and the span is stretched by
            // YAxisScaleRangePercent. With data from 0 to 10 at 150%, the axis runs from -2.5 to
            // 12.5. At 50% it runs from 2.5 to 7.5. When dataMin equals dataMax the range is zero
            // whatever the percent.
            middle = (dataMax + dataMin) / 2.0;
            origRange = dataMax - dataMin;
            double scaledRange = origRange * (YAxisScaleRangePercent / 100.0);
            scaledMin = middle - scaledRange / 2.0;
            scaledMax = middle + scaledRange / 2.0;

            coords.SetScaleStartY(scaledMin);
            coords.SetScaleStopY(scaledMax);
        }

        /// <summary>
        /// Rotates a displacement array given a positive/negative offset about 0
        /// </summary>
        /// <param name="rawDisplacements">The displacement array to rotate</param>
        /// <param name="xAxisOffset">the number of positions to rotate by</param>
        protected void ApplyXAxisSampleRotation(ref double[] rawDisplacements, int xAxisOffset)
        {
            // An offset of zero returns early, so the caller's array reference is kept. Any other
            // offset replaces it with a new array.
            if (xAxisOffset == 0)
                return;

            // Each step rotates by one element. A positive offset moves the head to the tail, and
            // a negative offset moves the tail to the head. An empty array with a non-zero offset
            // throws on the first step. An offset larger than the length wraps around the array
            // fully.
            List<double> modDisplacementList = new List<double>(rawDisplacements);
            if (xAxisOffset > 0)
            {
                // Positive offset.
                // for each positive offset move the first element to the end
                // For example {5,4,3,2,1} becomes {4,3,2,1,5} after applying a +1 offset
                for (int i = 0; i < xAxisOffset; i++)
                {
                    // copy first to last
                    modDisplacementList.Add(modDisplacementList[0]);
                    // remove first.
                    modDisplacementList.RemoveAt(0);
                }
            }
            else if (xAxisOffset < 0)
            {
                // Negative offset.
                // for each negative offset move the last element to the beginning
                // For example {5,4,3,2,1} becomes {1,5,4,3,2} after applying a -1 offset
                for (int i = 0; i < Math.Abs(xAxisOffset); i++)
                {
                    // Batch move end to beginning
                    var last = modDisplacementList.Last();
                    modDisplacementList.RemoveAt(modDisplacementList.Count - 1);
                    modDisplacementList.Insert(0, last);
                }
            }
            rawDisplacements = modDisplacementList.ToArray();
        }

        /// <summary>
        /// Adjusts the bar number based on the offset of the X axis
        /// </summary>
        /// <param name="plotRecording">the plot recording to investigate</param>
        /// <param name="startBar">the starting start index</param>
        /// <returns></returns>
        protected int AdjustBarIndexForXAxisOffset(PlotRecording plotRecording, int startBar)
        {
            int resultBar = startBar;
            if (plotRecording.XAxisOffset != 0)
            {
                int barCount = plotRecording.BarCount;
                if (plotRecording.XAxisOffset > 0)
                {
                    // The loop runs once per unit of offset, so the cost grows with the offset and
                    // not with barCount. An offset larger than barCount still wraps correctly.
                    for (int i = 0; i < plotRecording.XAxisOffset; i++)
                    {
                        // A positive offset steps the bar index backwards, wrapping from 0 to
                        // barCount - 1, which undoes the left rotation ApplyXAxisSampleRotation
                        // applies to the data. With barCount 5 and offset +1, bar 0 maps to 4 and
                        // bar 3 maps to 2.
                        resultBar = resultBar == 0 ? barCount - 1 : resultBar - 1;
                    }
                }
                else if (plotRecording.XAxisOffset < 0)
                {
                    for (int i = 0; i < Math.Abs(plotRecording.XAxisOffset); i++)
                    {
                        // A negative offset steps forward modulo barCount. With barCount 5 and
                        // offset -2, bar 4 maps to 1. A zero barCount makes the modulo throw
                        // DivideByZeroException.
                        resultBar = (resultBar + 1) % barCount;
                    }
                }
            }

            return resultBar;
        }
    }
}
