// Stand-in for the chart library com.ixnerel.chart2dnet: drawable objects, axes, labels, titles.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;

namespace com.ixnerel.chart2dnet
{
    public class GraphObj : ChartObj
    {
        protected internal GraphicsPath thePath;
        protected bool updateFlag;

        public virtual void Draw(Graphics g2) { }

        protected void PrePlot(Graphics g2) { thePath = new GraphicsPath(); }

        protected bool DefaultCheckIntersection(Point2D testpoint, NearestPointData np)
        {
            return thePath != null && thePath.GetBounds().Contains((float)testpoint.x, (float)testpoint.y);
        }

        public void SetColor(Color color) { chartObjAttributes.lineColor = color; }
        public void SetLineWidth(double width) { chartObjAttributes.lineWidth = width; }
        public void SetLineStyle(DashStyle style) { chartObjAttributes.lineStyle = style; }
        public Color LineColor { set { SetColor(value); } }

        internal RectangleF Area { get { return chartObjScale.PlotArea; } }
        internal Brush TextBrush() { return new SolidBrush(chartObjAttributes.lineColor); }
    }

    public class Axis : GraphObj
    {
        protected internal AxisLabels axisLabels;
        protected internal int axisType;
        protected int majorTickCntr, numTickStagger = 1, maxNumTickMarks, axisMinorNthTick = 1, axisMajorNthTick = 1, axisTickDir;
        protected int axisMinorTicksPerMajor = 5;
        protected internal double axisMin, axisMax = 1;
        protected double axisTickOrigin, axisMinorTickLength = 4, axisMajorTickLength = 8;
        protected internal ArrayList axisTicksArrayList = new ArrayList();
        private double axisIntercept;

        protected Axis() { }

        public void SetAxisType(int axtype) { axisType = axtype; }
        protected void SetAxisIntercept(double value) { axisIntercept = value; }
        public int GetAxisMinorTicksPerMajor() { return axisMinorTicksPerMajor; }

        protected void ResetAxisTicks()
        {
            axisTicksArrayList.Clear();
            majorTickCntr = 0;
        }

        /// <summary>One tick for every two pixels of axis length.</summary>
        protected int CalcMaxNumTickMarks()
        {
            RectangleF a = Area;
            return (int)((axisType == X_AXIS ? a.Width : a.Height) / 2) + 2;
        }

        /// <summary>Fills the two points with the device ends of the tick at value; ticks point out of the plot unless axisTickDir is set.</summary>
        protected void CalcCartesianTickPoint(double value, int ticktype, Point2D startpt, Point2D stoppt, int stagger)
        {
            PointF p = axisType == X_AXIS ? chartObjScale.ToDevice(value, axisIntercept) : chartObjScale.ToDevice(axisIntercept, value);
            double len = (ticktype == MINOR_TICK ? axisMinorTickLength : axisMajorTickLength) * (1 + stagger) * (axisTickDir == 0 ? 1 : -1);
            startpt.x = p.X; startpt.y = p.Y;
            stoppt.x = axisType == X_AXIS ? p.X : p.X - len;
            stoppt.y = axisType == X_AXIS ? p.Y + len : p.Y;
        }

        /// <summary>Adds the axis line and every tick in the tick list to path.</summary>
        protected void DrawAxis(GraphicsPath path)
        {
            PointF a = AxisPoint(axisMin), b = AxisPoint(axisMax);
            path.AddLine(a, b);
            foreach (TickMark t in axisTicksArrayList)
            {
                path.StartFigure();
                path.AddLine((float)t.startPoint.x, (float)t.startPoint.y, (float)t.stopPoint.x, (float)t.stopPoint.y);
            }
        }

        private PointF AxisPoint(double v)
        {
            return axisType == X_AXIS ? chartObjScale.ToDevice(v, axisIntercept) : chartObjScale.ToDevice(axisIntercept, v);
        }

        /// <summary>Takes the axis range from the coordinates and places the axis at the other axis' start.</summary>
        public virtual void InitAxis(PhysicalCoordinates transform, int axtype)
        {
            SetChartObjScale(transform);
            axisType = axtype;
            axisMin = Math.Min(transform.GetStart(axtype), transform.GetStop(axtype));
            axisMax = Math.Max(transform.GetStart(axtype), transform.GetStop(axtype));
            axisTickOrigin = axisMin;
            axisIntercept = transform.GetStart(axtype == X_AXIS ? 1 : 0);
        }

        /// <summary>Fills the tick list: minor ticks at a nice spacing, every axisMinorTicksPerMajor-th a major.</summary>
        public virtual void CalcAutoAxis()
        {
            double major = ChartSupport.NiceMajor(axisMax - axisMin);
            axisMinorTicksPerMajor = Math.Abs(major / Math.Pow(10, Math.Floor(Math.Log10(major))) - 2) < 1e-9 ? 4 : 5;
            double space = major / axisMinorTicksPerMajor;
            ResetAxisTicks();
            Point2D p1 = new Point2D(), p2 = new Point2D();
            for (long k = (long)Math.Ceiling(axisMin / space - 1e-9); k * space <= axisMax + 1e-9 * space; k++)
            {
                int type = k % axisMinorTicksPerMajor == 0 ? MAJOR_TICK : MINOR_TICK;
                CalcCartesianTickPoint(k * space, type, p1, p2, 0);
                axisTicksArrayList.Add(new TickMark(p1, p2, k * space, type));
            }
            axisTickOrigin = Math.Ceiling(axisMin / major) * major;
        }

        /// <summary>Decimals needed to tell the major tick labels apart.</summary>
        public virtual int CalcAxisLabelsDecimalPos()
        {
            return Math.Max(0, -(int)Math.Floor(Math.Log10(ChartSupport.NiceMajor(axisMax - axisMin))));
        }

        public virtual AxisLabels GetCompatibleAxisLabels() { return new NumericAxisLabels(this); }

        protected void Copy(Axis source)
        {
            base.Copy(source);
            axisType = source.axisType;
            axisMin = source.axisMin; axisMax = source.axisMax;
            axisTickOrigin = source.axisTickOrigin;
            axisIntercept = source.axisIntercept;
            axisMinorTicksPerMajor = source.axisMinorTicksPerMajor;
            axisMinorNthTick = source.axisMinorNthTick; axisMajorNthTick = source.axisMajorNthTick;
            axisMinorTickLength = source.axisMinorTickLength; axisMajorTickLength = source.axisMajorTickLength;
            axisTickDir = source.axisTickDir;
        }

        /// <summary>Re-reads the range from the coordinates (they may have been zoomed), then draws line and ticks.</summary>
        public override void Draw(Graphics g2)
        {
            InitAxis(chartObjScale, axisType);
            CalcAutoAxis();
            PrePlot(g2);
            DrawAxis(thePath);
            chartObjScale.DrawPath(g2, chartObjAttributes.GetCurrentPen(), thePath);
            thePath = null;
        }
    }

    public class LinearAxis : Axis
    {
        internal LinearAxis() { }

        /// <summary>axtype 0 is the X axis along the bottom, 1 the Y axis on the left.</summary>
        public LinearAxis(PhysicalCoordinates transform, int axtype)
        {
            InitAxis(transform, axtype);
            CalcAutoAxis();
        }
    }

    public class AxisLabels : GraphObj
    {
        protected internal Axis theAxis;
        internal Font font = new Font(FontFamily.GenericSansSerif, 8);
        private readonly List<KeyValuePair<TickMark, string>> labels = new List<KeyValuePair<TickMark, string>>();

        protected AxisLabels(Axis axis)
        {
            theAxis = axis;
            chartObjScale = axis.chartObjScale;
        }

        /// <summary>Makes the label texts for the axis' current major ticks.</summary>
        public void CalcAutoAxisLabels()
        {
            labels.Clear();
            foreach (TickMark t in theAxis.axisTicksArrayList)
                if (t.tickType != MINOR_TICK)
                    labels.Add(new KeyValuePair<TickMark, string>(t, LabelText(t)));
        }

        protected virtual string LabelText(TickMark tick) { return tick.tickValue.ToString(); }

        public override void Draw(Graphics g2)
        {
            CalcAutoAxisLabels();
            bool x = theAxis.axisType == X_AXIS;
            using (Brush b = TextBrush())
            using (StringFormat f = new StringFormat { Alignment = x ? StringAlignment.Center : StringAlignment.Far, LineAlignment = x ? StringAlignment.Near : StringAlignment.Center })
                foreach (var l in labels)
                    g2.DrawString(l.Value, font, b, (float)l.Key.stopPoint.x - (x ? 0 : 2), (float)l.Key.stopPoint.y + (x ? 2 : 0), f);
        }
    }

    public class NumericAxisLabels : AxisLabels
    {
        public NumericAxisLabels(Axis axis) : base(axis) { }

        protected override string LabelText(TickMark tick)
        {
            return tick.tickValue.ToString("F" + Math.Min(10, Math.Max(0, theAxis.CalcAxisLabelsDecimalPos())));
        }
    }

    /// <summary>An X axis title centred under the axis labels, a Y axis title turned up the left side.</summary>
    public class AxisTitle : GraphObj
    {
        private readonly Axis axis;
        private readonly Font font;
        private readonly string text;

        public AxisTitle(Axis axis, Font font, string text)
        {
            this.axis = axis; this.font = font; this.text = text;
            chartObjScale = axis.chartObjScale;
        }

        public override void Draw(Graphics g2)
        {
            RectangleF a = Area;
            float h = font.GetHeight(g2);
            using (Brush b = TextBrush())
            using (StringFormat f = new StringFormat { Alignment = StringAlignment.Center })
            {
                if (axis.axisType == X_AXIS)
                {
                    g2.DrawString(text, font, b, a.Left + a.Width / 2, a.Bottom + 1.5f * h, f);
                    return;
                }
                GraphicsState s = g2.Save();
                g2.TranslateTransform(a.Left - 4 * h, a.Top + a.Height / 2);
                g2.RotateTransform(-90);
                g2.DrawString(text, font, b, 0, 0, f);
                g2.Restore(s);
            }
        }
    }

    /// <summary>Text centred over the plot area (position 0), otherwise under the axis titles.</summary>
    public class ChartTitle : GraphObj
    {
        private readonly Font font;
        private readonly string text;
        private int titleType, titlePosition;

        public ChartTitle(PhysicalCoordinates transform, Font font, string text)
        {
            chartObjScale = transform; this.font = font; this.text = text;
        }

        public void SetTitleType(int type) { titleType = type; }
        public void SetTitlePosition(int position) { titlePosition = position; }

        public override void Draw(Graphics g2)
        {
            RectangleF a = Area;
            float h = font.GetHeight(g2);
            using (Brush b = TextBrush())
            using (StringFormat f = new StringFormat { Alignment = StringAlignment.Center })
                g2.DrawString(text, font, b, a.Left + a.Width / 2, titlePosition == 0 ? a.Top - 1.5f * h : a.Bottom + 3 * h, f);
        }
    }

    /// <summary>Fills the plot area (type 0) or the whole view with a colour.</summary>
    public class Background : GraphObj
    {
        private readonly int type;
        private readonly Color color;

        public Background(PhysicalCoordinates transform, int type, Color color)
        {
            chartObjScale = transform; this.type = type; this.color = color;
        }

        public override void Draw(Graphics g2)
        {
            using (Brush b = new SolidBrush(color))
                g2.FillRectangle(b, type == 0 ? Area : (RectangleF)chartObjScale.view);
        }
    }

    /// <summary>Lines across the plot area at the axes' major ticks (all ticks for type 0).</summary>
    public class Grid : GraphObj
    {
        private readonly Axis xAxis, yAxis;
        private readonly int style, type;

        public Grid(Axis xaxis, Axis yaxis, int style, int type)
        {
            xAxis = xaxis; yAxis = yaxis; this.style = style; this.type = type;
            chartObjScale = xaxis.chartObjScale;
            chartObjAttributes = new ChartAttribute(Color.Gray, 1, DashStyle.Solid);
        }

        public override void Draw(Graphics g2)
        {
            RectangleF a = Area;
            using (Pen p = chartObjAttributes.GetCurrentPen())
            {
                p.DashStyle = style == (int)ChartConstants.Grid_Style.GRID_SOLID_LINE ? DashStyle.Solid : DashStyle.Dot;
                foreach (Axis axis in new[] { xAxis, yAxis })
                    foreach (TickMark t in axis.axisTicksArrayList)
                        if (type == 0 || t.tickType != MINOR_TICK)
                        {
                            if (axis.axisType == X_AXIS) g2.DrawLine(p, (float)t.startPoint.x, a.Top, (float)t.startPoint.x, a.Bottom);
                            else g2.DrawLine(p, a.Left, (float)t.startPoint.y, a.Right, (float)t.startPoint.y);
                        }
            }
        }
    }

    /// <summary>Type 1 is a vertical line through x, type 2 a horizontal line through y, across the plot area; other types a square of size pixels at (x, y).</summary>
    public class Marker : GraphObj
    {
        private readonly int type;
        private readonly double x, y, size;

        public Marker(PhysicalCoordinates transform, int type, double x, double y, double size, int style)
        {
            chartObjScale = transform; this.type = type; this.x = x; this.y = y; this.size = size;
        }

        public override void Draw(Graphics g2)
        {
            RectangleF a = Area;
            PointF p = chartObjScale.ToDevice(x, y);
            using (Pen pen = chartObjAttributes.GetCurrentPen())
            {
                if (type == 1) g2.DrawLine(pen, p.X, a.Top, p.X, a.Bottom);
                else if (type == 2) g2.DrawLine(pen, a.Left, p.Y, a.Right, p.Y);
                else g2.DrawRectangle(pen, p.X - (float)size / 2, p.Y - (float)size / 2, (float)size, (float)size);
            }
        }
    }

    /// <summary>
    /// A box of entries, each a short line in its plot's colour and the text. The box sits in the
    /// region (x, y, width, height) of the view, given as fractions, at its top-right corner for
    /// anchor 1 and at its top-left corner otherwise; a box wider than the region starts at its left.
    /// </summary>
    public class StandardLegend : GraphObj
    {
        private readonly double x, y, width;
        private readonly int anchor;
        private readonly List<Tuple<string, GraphObj, Font>> items = new List<Tuple<string, GraphObj, Font>>();

        public StandardLegend(double x, double y, double width, double height, ChartAttribute attrib, int anchor)
        {
            this.x = x; this.y = y; this.width = width; this.anchor = anchor;
            chartObjAttributes = attrib;
        }

        public void AddLegendItem(string text, int symbol, GraphObj plot, Font font)
        {
            items.Add(Tuple.Create(text, plot, font));
            chartObjScale = chartObjScale ?? plot.chartObjScale;
        }

        public override void Draw(Graphics g2)
        {
            if (items.Count == 0) return;
            Rectangle v = chartObjScale.view;
            float w = items.Max(i => g2.MeasureString(i.Item1, i.Item3).Width) + 36, h = items.Sum(i => i.Item3.GetHeight(g2)) + 8;
            float left = (float)(v.Left + (anchor == 1 ? (x + width) * v.Width - w : x * v.Width)), top = (float)(v.Top + y * v.Height);
            left = Math.Max(left, (float)(v.Left + x * v.Width));
            if (chartObjAttributes.fillFlag)
                using (Brush b = new SolidBrush(chartObjAttributes.fillColor)) g2.FillRectangle(b, left, top, w, h);
            if (chartObjAttributes.lineFlag)
                using (Pen p = chartObjAttributes.GetCurrentPen()) g2.DrawRectangle(p, left, top, w, h);
            float ty = top + 4;
            foreach (var i in items)
            {
                float lh = i.Item3.GetHeight(g2);
                using (Pen p = i.Item2.chartObjAttributes.GetCurrentPen()) g2.DrawLine(p, left + 4, ty + lh / 2, left + 28, ty + lh / 2);
                using (Brush b = TextBrush()) g2.DrawString(i.Item1, i.Item3, b, left + 32, ty);
                ty += lh;
            }
        }
    }
}
