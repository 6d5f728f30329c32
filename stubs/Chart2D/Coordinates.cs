// Stand-in for the chart library com.ixnerel.chart2dnet: scales, coordinate systems, auto-scaling.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace com.ixnerel.chart2dnet
{
    public class Scale : ChartObj
    {
        /// <summary>The range of the coordinates that own this scale, kept up to date by them.</summary>
        protected internal double scaleStart, scaleStop = 1;

        public virtual Axis GetCompatibleAxis() { return new LinearAxis(); }
        public virtual AutoScale GetCompatibleAutoScale() { return new LinearAutoScale(); }

        /// <summary>Where v lies between the scale ends, 0 at the start and 1 at the stop.</summary>
        internal virtual double Fraction(double v)
        {
            return scaleStop == scaleStart ? 0 : (v - scaleStart) / (scaleStop - scaleStart);
        }

        internal virtual double Value(double fraction) { return scaleStart + fraction * (scaleStop - scaleStart); }
    }

    public class LinearScale : Scale
    {
        public LinearScale(double min, double max) { scaleStart = min; scaleStop = max; }
    }

    public class LogScale : Scale
    {
        public LogScale(double min, double max) { scaleStart = min; scaleStop = max; }

        internal override double Fraction(double v)
        {
            double a = Math.Log10(scaleStart), b = Math.Log10(scaleStop);
            return a == b || v <= 0 ? 0 : (Math.Log10(v) - a) / (b - a);
        }

        internal override double Value(double fraction)
        {
            double a = Math.Log10(scaleStart), b = Math.Log10(scaleStop);
            return Math.Pow(10, a + fraction * (b - a));
        }
    }

    /// <summary>Places the plot area inside the view, as fractions of the view's width and height.</summary>
    public class WorkingCoordinates : ChartObj
    {
        internal double left = 0.15, top = 0.15, right = 0.85, bottom = 0.85;
        internal Rectangle view = new Rectangle(0, 0, 640, 480);

        public void SetGraphBorderDiagonal(double x1, double y1, double x2, double y2)
        {
            left = x1; top = y1; right = x2; bottom = y2;
        }

        public void SetGraphBorderInsets(double leftInset, double topInset, double rightInset, double bottomInset)
        {
            SetGraphBorderDiagonal(leftInset, topInset, 1 - rightInset, 1 - bottomInset);
        }

        internal RectangleF PlotArea
        {
            get
            {
                return RectangleF.FromLTRB((float)(view.X + left * view.Width), (float)(view.Y + top * view.Height),
                    (float)(view.X + right * view.Width), (float)(view.Y + bottom * view.Height));
            }
        }
    }

    public class PhysicalCoordinates : WorkingCoordinates
    {
        protected Scale xScale = new LinearScale(0, 1), yScale = new LinearScale(0, 1);
        private double x1, y1, x2 = 1, y2 = 1;
        private ChartAttribute currentAttributes;

        public double ScaleStartX { get { return x1; } }
        public double ScaleStopX { get { return x2; } set { SetPhysScale(x1, y1, value, y2); } }
        public double ScaleStartY { get { return y1; } }
        public double ScaleStopY { get { return y2; } set { SetPhysScale(x1, y1, x2, value); } }
        public double ScaleMinX { get { return Math.Min(x1, x2); } }
        public double ScaleMaxX { get { return Math.Max(x1, x2); } }
        public double ScaleMinY { get { return Math.Min(y1, y2); } }
        public double ScaleMaxY { get { return Math.Max(y1, y2); } }

        public void SetPhysScale(double xstart, double ystart, double xstop, double ystop)
        {
            x1 = xstart; y1 = ystart; x2 = xstop; y2 = ystop;
            xScale.scaleStart = x1; xScale.scaleStop = x2;
            yScale.scaleStart = y1; yScale.scaleStop = y2;
        }

        public void SetCoordinateBounds(double xstart, double ystart, double xstop, double ystop)
        {
            SetPhysScale(xstart, ystart, xstop, ystop);
        }

        public void SetScaleStartX(double v) { SetPhysScale(v, y1, x2, y2); }
        public void SetScaleStopX(double v) { SetPhysScale(x1, y1, v, y2); }
        public void SetScaleStartY(double v) { SetPhysScale(x1, v, x2, y2); }
        public void SetScaleStopY(double v) { SetPhysScale(x1, y1, x2, v); }
        public double GetScaleStartX() { return x1; }
        public double GetScaleStopX() { return x2; }
        public double GetStartX() { return x1; }
        public double GetStopX() { return x2; }
        public double GetStartY() { return y1; }
        public double GetStart(int axis) { return axis == 0 ? x1 : y1; }
        public double GetStop(int axis) { return axis == 0 ? x2 : y2; }

        public Scale GetXScale() { return xScale; }
        public Scale GetYScale() { return yScale; }
        public void SetXScale(Scale scale) { xScale = scale; SetPhysScale(x1, y1, x2, y2); }
        public void SetYScale(Scale scale) { yScale = scale; SetPhysScale(x1, y1, x2, y2); }

        public void SetCurrentAttributes(ChartAttribute attributes) { currentAttributes = attributes; }

        /// <summary>Strokes path with pen, or with the current attributes' pen when pen is null.</summary>
        public void DrawPath(Graphics g, Pen pen, GraphicsPath path)
        {
            using (Pen p = pen ?? (currentAttributes ?? chartObjAttributes).GetCurrentPen())
                g.DrawPath(p, path);
        }

        /// <summary>Device position of the data point (x, y) in the plot area.</summary>
        internal virtual PointF ToDevice(double x, double y)
        {
            RectangleF a = PlotArea;
            return new PointF(a.Left + (float)(xScale.Fraction(x) * a.Width), a.Bottom - (float)(yScale.Fraction(y) * a.Height));
        }

        internal Point2D ToData(PointF p)
        {
            RectangleF a = PlotArea;
            return new Point2D(xScale.Value((p.X - a.Left) / a.Width), yScale.Value((a.Bottom - p.Y) / a.Height));
        }

        /// <summary>Fits the scale to its current range with nice ends.</summary>
        public virtual void AutoScale(int nroundmodeX, int nroundmodeY)
        {
            AutoScale ax = xScale.GetCompatibleAutoScale(), ay = yScale.GetCompatibleAutoScale();
            ax.SetChartAutoScale(this, 0, nroundmodeX);
            ax.CalcChartAutoScaleTransform();
            ay.SetChartAutoScale(this, 1, nroundmodeY);
            ay.CalcChartAutoScaleTransform();
            SetPhysScale(ax.GetFinalMin(), ay.GetFinalMin(), ax.GetFinalMax(), ay.GetFinalMax());
        }

        /// <summary>Fits both axes to all the datasets.</summary>
        public virtual void AutoScale(ChartDataset[] datasets, int nroundmodeX, int nroundmodeY)
        {
            AutoScale ax = xScale.GetCompatibleAutoScale(), ay = yScale.GetCompatibleAutoScale();
            ax.theChartCoordinates = ay.theChartCoordinates = this;
            ax.SetChartAutoScale(datasets, 0, nroundmodeX);
            ax.CalcChartAutoScaleDatasets();
            ay.SetChartAutoScale(datasets, 1, nroundmodeY);
            ay.CalcChartAutoScaleDatasets();
            SetPhysScale(ax.GetFinalMin(), ay.GetFinalMin(), ax.GetFinalMax(), ay.GetFinalMax());
        }

        public virtual void AutoScale(ChartDataset[] datasets) { AutoScale(datasets, 1, 1); }
        public virtual void AutoScale(ChartDataset dataset, int nroundmodeX, int nroundmodeY) { AutoScale(new[] { dataset }, nroundmodeX, nroundmodeY); }
        public virtual void AutoScale(ChartDataset dataset) { AutoScale(new[] { dataset }, 1, 1); }

        public virtual Axis GetCompatibleAxis(int axis)
        {
            Axis a = (axis == 0 ? xScale : yScale).GetCompatibleAxis();
            a.InitAxis(this, axis);
            return a;
        }
    }

    public class CartesianCoordinates : PhysicalCoordinates
    {
        public CartesianCoordinates() { }

        public void Copy(CartesianCoordinates source)
        {
            base.Copy(source);
            SetGraphBorderDiagonal(source.left, source.top, source.right, source.bottom);
            xScale = (Scale)source.xScale.Clone();
            yScale = (Scale)source.yScale.Clone();
            SetPhysScale(source.ScaleStartX, source.ScaleStartY, source.ScaleStopX, source.ScaleStopY);
        }
    }

    /// <summary>Polar coordinates: x is the radius, y the angle in degrees, 0 at the top, clockwise.</summary>
    public class AntennaCoordinates : PhysicalCoordinates
    {
        public AntennaCoordinates() : this(0, 1) { }
        public AntennaCoordinates(double minRadius, double maxRadius) { SetPhysScale(minRadius, 0, maxRadius, 360); }

        internal override PointF ToDevice(double radius, double angle)
        {
            RectangleF a = PlotArea;
            double r = xScale.Fraction(radius) * Math.Min(a.Width, a.Height) / 2, t = angle * Math.PI / 180;
            return new PointF((float)(a.Left + a.Width / 2 + r * Math.Sin(t)), (float)(a.Top + a.Height / 2 - r * Math.Cos(t)));
        }

        /// <summary>The radius runs from 0 to a nice value above the largest radius; the angles stay 0 to 360.</summary>
        public override void AutoScale(ChartDataset dataset)
        {
            AutoScale ar = new LinearAutoScale(new[] { dataset }, 0, 1);
            SetPhysScale(0, 0, ar.GetFinalMax(), 360);
        }
    }

    public class AutoScale : ChartObj
    {
        public PhysicalCoordinates theChartCoordinates;
        protected ChartDataset theDataset;
        protected ChartDataset[] theDatasetsArray;
        protected int axisType, roundMode, numDatasets, axisMinorTicksPerMajor = 5;
        protected double minValue, maxValue, initialMin, initialMax, finalMin, finalMax, minRangeAdjust, maxRangeAdjust, labelsOrigin;

        protected AutoScale() { }

        public void SetChartAutoScale(PhysicalCoordinates transform, int naxis, int nmode)
        {
            theChartCoordinates = transform; axisType = naxis; roundMode = nmode;
        }

        public void SetChartAutoScale(ChartDataset dataset, int naxis, int nmode)
        {
            theDataset = dataset; axisType = naxis; roundMode = nmode;
        }

        public void SetChartAutoScale(ChartDataset[] datasets, int naxis, int nmode)
        {
            theDatasetsArray = datasets; numDatasets = datasets.Length; axisType = naxis; roundMode = nmode;
        }

        public void SetChartAutoScale(double rmin, double rmax, int naxis, int nmode)
        {
            initialMin = rmin; initialMax = rmax; axisType = naxis; roundMode = nmode;
        }

        public double GetFinalMin() { return finalMin; }
        public double GetFinalMax() { return finalMax; }
        public double GetLabelsOrigin() { return labelsOrigin; }
        public int GetAxisMinorTicksPerMajor() { return axisMinorTicksPerMajor; }

        public virtual void CalcChartAutoScaleDataset()
        {
            CalcRoundAxisValues(theDataset.GetDatasetMin(axisType), theDataset.GetDatasetMax(axisType), roundMode);
        }

        public virtual void CalcChartAutoScaleDatasets()
        {
            CalcRoundAxisValues(ChartSupport.GetDatasetsMin(theDatasetsArray, numDatasets, axisType),
                ChartSupport.GetDatasetsMax(theDatasetsArray, numDatasets, axisType), roundMode);
        }

        public virtual void CalcChartAutoScaleTransform()
        {
            CalcRoundAxisValues(theChartCoordinates.GetStart(axisType), theChartCoordinates.GetStop(axisType), roundMode);
        }

        public virtual void CalcChartAutoScaleInitialValues() { CalcRoundAxisValues(initialMin, initialMax, roundMode); }

        /// <summary>
        /// Round mode 0 keeps the data ends, 1 rounds them outward to major ticks, any other value to
        /// minor ticks. A descending range stays descending.
        /// </summary>
        public virtual void CalcRoundAxisValues(double raxmin, double raxmax, int nroundmode)
        {
            minValue = initialMin = raxmin;
            maxValue = initialMax = raxmax;
            AdjustForZeroEndpoints(raxmin, raxmax);
            double lo = Math.Min(minValue, maxValue) - minRangeAdjust, hi = Math.Max(minValue, maxValue) + maxRangeAdjust;
            double tick = CalcTickInterval(hi - lo);
            axisMinorTicksPerMajor = CalcNthTickMajor(hi - lo);
            finalMin = labelsOrigin = CalcFinalMin(lo, tick, axisMinorTicksPerMajor, nroundmode);
            finalMax = CalcFinalMax(hi, tick, axisMinorTicksPerMajor, nroundmode);
            if (raxmin > raxmax)
            {
                double t = finalMin; finalMin = finalMax; finalMax = t;
            }
        }

        /// <summary>Widens an empty range: 0..0 to 0..1, 5..5 to 0..5, -3..-3 to -3..0.</summary>
        protected void AdjustForZeroEndpoints(double rmin, double rmax)
        {
            if (rmin != rmax) return;
            if (rmin > 0) minValue = 0;
            else maxValue = rmin == 0 ? 1 : 0;
        }

        protected double ShiftDecimalLeft(double v, int n) { return v * Math.Pow(10, n); }
        protected double ShiftDecimalRight(double v, int n) { return v / Math.Pow(10, n); }

        /// <summary>The part of v above its last n integer digits; v = CalcOffset(v, n) + MaskDigits(v, n).</summary>
        protected double CalcOffset(double v, int n) { double p = Math.Pow(10, n); return Math.Floor(v / p) * p; }
        protected double MaskDigits(double v, int n) { return v - CalcOffset(v, n); }

        /// <summary>The minor tick spacing for a span.</summary>
        protected double CalcTickInterval(double dist) { return ChartSupport.NiceMajor(dist) / CalcNthTickMajor(dist); }

        /// <summary>Minor ticks per major: 4 when the major spacing is a 2, else 5.</summary>
        protected int CalcNthTickMajor(double dist)
        {
            double m = ChartSupport.NiceMajor(dist);
            return Math.Abs(m / Math.Pow(10, Math.Floor(Math.Log10(m))) - 2) < 1e-9 ? 4 : 5;
        }

        protected double CalcFinalMin(double v, double tickinterval, int nth, int nroundmode)
        {
            double step = nroundmode == 1 ? tickinterval * nth : tickinterval;
            return nroundmode == 0 ? v : Math.Floor(v / step + 1e-9) * step;
        }

        protected double CalcFinalMax(double v, double tickinterval, int nth, int nroundmode)
        {
            double step = nroundmode == 1 ? tickinterval * nth : tickinterval;
            return nroundmode == 0 ? v : Math.Ceiling(v / step - 1e-9) * step;
        }

        protected void Copy(AutoScale source)
        {
            base.Copy(source);
            theChartCoordinates = source.theChartCoordinates;
            axisType = source.axisType;
            roundMode = source.roundMode;
            axisMinorTicksPerMajor = source.axisMinorTicksPerMajor;
            initialMin = source.initialMin; initialMax = source.initialMax;
            finalMin = source.finalMin; finalMax = source.finalMax;
            labelsOrigin = source.labelsOrigin;
        }
    }

    public class LinearAutoScale : AutoScale
    {
        internal LinearAutoScale() { }

        public LinearAutoScale(ChartDataset dataset, int naxis, int nmode)
        {
            SetChartAutoScale(dataset, naxis, nmode);
            CalcChartAutoScaleDataset();
        }

        public LinearAutoScale(ChartDataset[] datasets, int naxis, int nmode)
        {
            SetChartAutoScale(datasets, naxis, nmode);
            CalcChartAutoScaleDatasets();
        }
    }

    /// <summary>Scales elapsed times (cycles) as plain numbers.</summary>
    public class ElapsedTimeAutoScale : LinearAutoScale
    {
        public ElapsedTimeAutoScale(ChartDataset dataset, int naxis, int nmode) : base(dataset, naxis, nmode) { }
        public ElapsedTimeAutoScale(ChartDataset[] datasets, int naxis, int nmode) : base(datasets, naxis, nmode) { }
    }
}
