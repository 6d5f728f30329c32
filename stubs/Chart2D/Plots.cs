// Stand-in for the chart library com.ixnerel.chart2dnet: line, bar and polar plots, polar axes.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;

namespace com.ixnerel.chart2dnet
{
    /// <summary>A plot of one dataset in one coordinate system.</summary>
    public class ChartPlot : GraphObj
    {
        internal readonly ChartDataset dataset;

        internal ChartPlot(PhysicalCoordinates transform, ChartDataset dataset, ChartAttribute attrib)
        {
            chartObjScale = transform;
            this.dataset = dataset;
            chartObjAttributes = attrib;
        }

        /// <summary>Device points of the valid data points, first group.</summary>
        internal PointF[] DevicePoints()
        {
            return Enumerable.Range(0, dataset.NumberDatapoints).Where(dataset.IsValid)
                .Select(i => chartObjScale.ToDevice(dataset.X(i), dataset.Y(0, i))).ToArray();
        }

        /// <summary>A bar at pos, half a width either side, from one value to another; horizontal bars swap the axes.</summary>
        internal void DrawBar(Graphics g2, bool vertical, bool outline, double pos, double halfwidth, double from, double to)
        {
            PointF a = vertical ? chartObjScale.ToDevice(pos - halfwidth, from) : chartObjScale.ToDevice(from, pos - halfwidth);
            PointF b = vertical ? chartObjScale.ToDevice(pos + halfwidth, to) : chartObjScale.ToDevice(to, pos + halfwidth);
            RectangleF r = RectangleF.FromLTRB(Math.Min(a.X, b.X), Math.Min(a.Y, b.Y), Math.Max(a.X, b.X), Math.Max(a.Y, b.Y));
            if (!outline && chartObjAttributes.fillFlag)
                using (Brush br = new SolidBrush(chartObjAttributes.fillColor)) g2.FillRectangle(br, r);
            using (Pen p = chartObjAttributes.GetCurrentPen()) g2.DrawRectangle(p, r.X, r.Y, r.Width, r.Height);
        }
    }

    public class SimpleLinePlot : ChartPlot
    {
        private bool segmentAttributesMode;

        public SimpleLinePlot(PhysicalCoordinates transform, SimpleDataset dataset, ChartAttribute attrib) : base(transform, dataset, attrib) { }

        public void SetSegmentAttributesMode(bool mode) { segmentAttributesMode = mode; }

        public override void Draw(Graphics g2)
        {
            PointF[] pts = DevicePoints();
            if (pts.Length < 2) return;
            GraphicsState s = g2.Save();
            g2.SetClip(Area);
            using (Pen p = chartObjAttributes.GetCurrentPen()) g2.DrawLines(p, pts);
            g2.Restore(s);
        }
    }

    /// <summary>Bars from barBase to each y value (vertical), barWidth wide in x units.</summary>
    public class SimpleBarPlot : ChartPlot
    {
        private readonly double barWidth, barBase;
        private readonly int style;
        private bool vertical = true;

        public SimpleBarPlot(PhysicalCoordinates transform, SimpleDataset dataset, double barwidth, double barbase, ChartAttribute attrib, int style)
            : base(transform, dataset, attrib)
        {
            barWidth = barwidth; barBase = barbase; this.style = style;
        }

        public void SetBarOrient(int orient) { vertical = orient == (int)ChartConstants.Simple_Bar_Orientation.BAR_VERTICAL; }

        public override void Draw(Graphics g2)
        {
            bool outline = style == (int)ChartConstants.PlotBar_Style.OUTLINE;
            for (int i = 0; i < dataset.NumberDatapoints; i++)
                if (dataset.IsValid(i))
                    DrawBar(g2, vertical, outline, vertical ? dataset.X(i) : dataset.Y(0, i), barWidth / 2, barBase, vertical ? dataset.Y(0, i) : dataset.X(i));
        }
    }

    /// <summary>Bars from group row 1 (bottom) to group row 0 (top) at each x.</summary>
    public class FloatingBarPlot : ChartPlot
    {
        private readonly double barWidth;
        private bool vertical = true;

        public FloatingBarPlot(PhysicalCoordinates transform, GroupDataset dataset, double barwidth, ChartAttribute attrib, int barbase)
            : base(transform, dataset, attrib)
        {
            barWidth = barwidth;
        }

        public void SetBarOrient(int orient) { vertical = orient == (int)ChartConstants.Simple_Bar_Orientation.BAR_VERTICAL; }

        public override void Draw(Graphics g2)
        {
            for (int i = 0; i < dataset.NumberDatapoints; i++)
                if (dataset.IsValid(i))
                    DrawBar(g2, vertical, false, dataset.X(i), barWidth / 2, dataset.Y(1, i), dataset.Y(0, i));
        }
    }

    /// <summary>A line through the polar points (x radius, y angle) with a small circle at each.</summary>
    public class AntennaLineMarkerPlot : ChartPlot
    {
        public AntennaLineMarkerPlot(AntennaCoordinates transform, ChartDataset dataset, ChartAttribute attrib) : base(transform, dataset, attrib) { }

        public override void Draw(Graphics g2)
        {
            PointF[] pts = DevicePoints();
            using (Pen p = chartObjAttributes.GetCurrentPen())
            using (Brush b = new SolidBrush(chartObjAttributes.fillColor))
            {
                if (pts.Length > 1) g2.DrawLines(p, pts);
                foreach (PointF pt in pts) g2.FillEllipse(b, pt.X - 2, pt.Y - 2, 4, 4);
            }
        }
    }

    /// <summary>The outer circle of a polar chart with angle ticks round it and radius ticks up the 0 degree line.</summary>
    public class AntennaAxes : Axis
    {
        internal double radiusTick = 1, angleTick = 10, minorLength = 3, majorLength = 6;
        internal int radiusTicksPerMajor = 5, angleTicksPerMajor = 3, tickDir;

        public AntennaAxes(AntennaCoordinates transform) { chartObjScale = transform; }

        public void SetAntennaAxesTicks(double radiustick, int radiusnth, double angletick, int anglenth, double minorlength, double majorlength, int tickdir)
        {
            radiusTick = radiustick; radiusTicksPerMajor = radiusnth; angleTick = angletick; angleTicksPerMajor = anglenth;
            minorLength = minorlength; majorLength = majorlength; tickDir = tickdir;
        }

        public AxisLabels GetCompatibleAxesLabels() { return new AntennaAxesLabels(this); }

        internal double MaxRadius { get { return chartObjScale.ScaleStopX; } }
        internal IEnumerable<double> Radii(bool majorOnly) { return Steps(chartObjScale.ScaleStartX, MaxRadius, radiusTick, majorOnly ? radiusTicksPerMajor : 1); }
        internal IEnumerable<double> Angles(bool majorOnly) { return Steps(0, 360 - 1e-6, angleTick, majorOnly ? angleTicksPerMajor : 1); }

        private static IEnumerable<double> Steps(double from, double to, double step, int nth)
        {
            for (long k = (long)Math.Ceiling(from / step - 1e-9); k * step <= to + 1e-9 && step > 0; k++)
                if (k % nth == 0) yield return k * step;
        }

        public override void Draw(Graphics g2)
        {
            PointF c = chartObjScale.ToDevice(chartObjScale.ScaleStartX, 0), top = chartObjScale.ToDevice(MaxRadius, 0);
            float r = c.Y - top.Y, dir = tickDir == 0 ? -1 : 1;
            using (Pen p = chartObjAttributes.GetCurrentPen())
            {
                g2.DrawEllipse(p, c.X - r, c.Y - r, 2 * r, 2 * r);
                g2.DrawLine(p, c, top);
                foreach (double a in Angles(false))
                {
                    bool major = Angles(true).Contains(a);
                    float len = (float)(major ? majorLength : minorLength) * dir, s = (float)Math.Sin(a * Math.PI / 180), co = (float)Math.Cos(a * Math.PI / 180);
                    g2.DrawLine(p, c.X + r * s, c.Y - r * co, c.X + (r + len) * s, c.Y - (r + len) * co);
                }
                foreach (double rad in Radii(false))
                {
                    PointF t = chartObjScale.ToDevice(rad, 0);
                    float len = (float)(Radii(true).Contains(rad) ? majorLength : minorLength);
                    g2.DrawLine(p, t.X - len / 2, t.Y, t.X + len / 2, t.Y);
                }
            }
        }
    }

    /// <summary>Circles at the major radii and spokes at the major angles of an AntennaAxes.</summary>
    public class AntennaGrid : GraphObj
    {
        private readonly AntennaAxes axes;

        public AntennaGrid(AntennaAxes axes, int gridtype)
        {
            this.axes = axes;
            chartObjScale = axes.chartObjScale;
        }

        public override void Draw(Graphics g2)
        {
            PointF c = chartObjScale.ToDevice(chartObjScale.ScaleStartX, 0);
            using (Pen p = chartObjAttributes.GetCurrentPen())
            {
                foreach (double rad in axes.Radii(true))
                {
                    float r = c.Y - chartObjScale.ToDevice(rad, 0).Y;
                    if (r > 0) g2.DrawEllipse(p, c.X - r, c.Y - r, 2 * r, 2 * r);
                }
                foreach (double a in axes.Angles(true)) g2.DrawLine(p, c, chartObjScale.ToDevice(axes.MaxRadius, a));
            }
        }
    }

    /// <summary>Radius values beside the 0 degree line and angle values outside the circle, at the major ticks.</summary>
    public class AntennaAxesLabels : AxisLabels
    {
        internal AntennaAxesLabels(AntennaAxes axes) : base(axes) { }

        public override void Draw(Graphics g2)
        {
            AntennaAxes axes = (AntennaAxes)theAxis;
            float h = font.GetHeight(g2);
            using (Brush b = TextBrush())
            using (StringFormat f = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center })
            {
                foreach (double rad in axes.Radii(true))
                {
                    PointF p = chartObjScale.ToDevice(rad, 0);
                    g2.DrawString(rad.ToString(), font, b, p.X + 2 * h, p.Y, f);
                }
                foreach (double a in axes.Angles(true))
                {
                    PointF c = chartObjScale.ToDevice(chartObjScale.ScaleStartX, 0), p = chartObjScale.ToDevice(axes.MaxRadius, a);
                    float d = (float)Math.Sqrt((p.X - c.X) * (p.X - c.X) + (p.Y - c.Y) * (p.Y - c.Y)), k = d > 0 ? (d + 2 * h) / d : 0;
                    g2.DrawString(a.ToString(), font, b, c.X + (p.X - c.X) * k, c.Y + (p.Y - c.Y) * k, f);
                }
            }
        }
    }
}
