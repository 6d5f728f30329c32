// Stand-in for the chart library com.ixnerel.chart2dnet: the chart control, image export, mouse tools.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace com.ixnerel.chart2dnet
{
    /// <summary>A control that holds chart objects and draws them, in the order added, when it paints.</summary>
    public class ChartView : UserControl
    {
        internal readonly List<GraphObj> chartObjects = new List<GraphObj>();
        private readonly List<MouseListener> listeners = new List<MouseListener>();
        private int resizeMode;

        public ChartView()
        {
            DoubleBuffered = true;
            BackColor = Color.White;
        }

        public void AddChartObject(GraphObj obj) { chartObjects.Add(obj); }
        public void ResetChartObjectList() { chartObjects.Clear(); Invalidate(); }
        public void UpdateDraw() { Invalidate(); }
        public void SetResizeMode(int mode) { resizeMode = mode; }

        /// <summary>Makes listener active; it replaces an earlier listener of the same kind.</summary>
        public void SetCurrentMouseListener(MouseListener listener)
        {
            listeners.RemoveAll(l => l.GetType() == listener.GetType());
            listeners.Add(listener);
        }

        internal void Render(Graphics g, Rectangle area)
        {
            g.Clear(BackColor);
            foreach (GraphObj obj in chartObjects.ToList())
            {
                if (obj.chartObjScale != null) obj.chartObjScale.view = area;
                if (obj.enabled) obj.Draw(g);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Render(e.Graphics, ClientRectangle);
            foreach (MouseListener l in listeners) l.Paint(e.Graphics);
        }

        protected override void OnMouseDown(MouseEventArgs e) { base.OnMouseDown(e); foreach (MouseListener l in Active()) l.MouseDown(e); }
        protected override void OnMouseMove(MouseEventArgs e) { base.OnMouseMove(e); foreach (MouseListener l in Active()) l.MouseMove(e); }
        protected override void OnMouseUp(MouseEventArgs e) { base.OnMouseUp(e); foreach (MouseListener l in Active()) l.MouseUp(e); }
        private List<MouseListener> Active() { return listeners.Where(l => l.enabled).ToList(); }
    }

    /// <summary>The view drawn into a bitmap of the view's size, passed through the image format unless it is BMP.</summary>
    public class BufferedImage : ChartObj
    {
        private readonly ChartView view;
        private readonly ImageFormat format;

        public BufferedImage(ChartView view, ImageFormat format) { this.view = view; this.format = format; }

        public Image GetBufferedImage()
        {
            Bitmap bmp = new Bitmap(Math.Max(1, view.Width), Math.Max(1, view.Height));
            // A screen image at 96 dpi, as on Windows (libgdiplus leaves a new bitmap at 0 dpi).
            bmp.SetResolution(96, 96);
            using (Graphics g = Graphics.FromImage(bmp)) view.Render(g, new Rectangle(Point.Empty, bmp.Size));
            if (format == null || format.Guid == ImageFormat.Bmp.Guid || format.Guid == ImageFormat.MemoryBmp.Guid) return bmp;
            using (MemoryStream ms = new MemoryStream())
            {
                bmp.Save(ms, format);
                bmp.Dispose();
                using (Image img = Image.FromStream(ms)) return new Bitmap(img);
            }
        }
    }

    public class MouseListener : ChartObj
    {
        internal readonly ChartView view;

        internal MouseListener(ChartView view) { this.view = view; }

        public void SetEnable(bool enable) { enabled = enable; }
        internal virtual void MouseDown(MouseEventArgs e) { }
        internal virtual void MouseMove(MouseEventArgs e) { }
        internal virtual void MouseUp(MouseEventArgs e) { }
        internal virtual void Paint(Graphics g) { }
    }

    /// <summary>Dragging with the button mask zooms the coordinates to the dragged rectangle; the stack button steps back.</summary>
    public class ChartZoom : MouseListener
    {
        private readonly PhysicalCoordinates coords;
        private readonly bool showRectangle;
        private readonly Stack<double[]> zoomStack = new Stack<double[]>();
        private MouseButtons buttonMask = MouseButtons.Left;
        private bool zoomX = true, zoomY = true;
        private int roundX, roundY;
        private Point? start;
        private Rectangle box;

        public ChartZoom(ChartView view, PhysicalCoordinates transform, bool showrectangle) : base(view)
        {
            coords = transform;
            showRectangle = showrectangle;
        }

        public bool InternalZoomStackProcesssing { get; set; }
        public MouseButtons ZoomStackButtonMask { get; set; }
        public void SetButtonMask(MouseButtons mask) { buttonMask = mask; }
        public void SetZoomXEnable(bool enable) { zoomX = enable; }
        public void SetZoomYEnable(bool enable) { zoomY = enable; }
        public void SetZoomXRoundMode(int mode) { roundX = mode; }
        public void SetZoomYRoundMode(int mode) { roundY = mode; }

        /// <summary>Restores the scale from before the last zoom.</summary>
        public void PopZoomStack()
        {
            if (zoomStack.Count == 0) return;
            double[] s = zoomStack.Pop();
            coords.SetPhysScale(s[0], s[1], s[2], s[3]);
            view.UpdateDraw();
        }

        internal override void MouseDown(MouseEventArgs e)
        {
            if (InternalZoomStackProcesssing && e.Button == ZoomStackButtonMask) PopZoomStack();
            else if (e.Button == buttonMask) start = e.Location;
        }

        internal override void MouseMove(MouseEventArgs e)
        {
            if (start == null) return;
            box = Rectangle.FromLTRB(Math.Min(start.Value.X, e.X), Math.Min(start.Value.Y, e.Y), Math.Max(start.Value.X, e.X), Math.Max(start.Value.Y, e.Y));
            if (showRectangle) view.Invalidate();
        }

        internal override void MouseUp(MouseEventArgs e)
        {
            if (start == null) return;
            MouseMove(e);
            start = null;
            if (box.Width < 3 || box.Height < 3) { view.Invalidate(); return; }
            Zoom(coords.ToData(new PointF(box.Left, box.Bottom)), coords.ToData(new PointF(box.Right, box.Top)));
        }

        internal void Zoom(Point2D from, Point2D to)
        {
            if (InternalZoomStackProcesssing)
                zoomStack.Push(new[] { coords.ScaleStartX, coords.ScaleStartY, coords.ScaleStopX, coords.ScaleStopY });
            double[] x = zoomX ? Round(from.x, to.x, roundX) : new[] { coords.ScaleStartX, coords.ScaleStopX };
            double[] y = zoomY ? Round(from.y, to.y, roundY) : new[] { coords.ScaleStartY, coords.ScaleStopY };
            coords.SetPhysScale(x[0], y[0], x[1], y[1]);
            box = Rectangle.Empty;
            view.UpdateDraw();
        }

        private static double[] Round(double a, double b, int mode)
        {
            LinearAutoScale s = new LinearAutoScale();
            s.CalcRoundAxisValues(a, b, mode);
            return new[] { s.GetFinalMin(), s.GetFinalMax() };
        }

        internal override void Paint(Graphics g)
        {
            if (start != null && showRectangle)
                using (Pen p = new Pen(Color.Gray) { DashStyle = System.Drawing.Drawing2D.DashStyle.Dash }) g.DrawRectangle(p, box);
        }
    }

    /// <summary>Dragging with the button moves the coordinates' scale with the mouse.</summary>
    public class MoveCoordinates : MouseListener
    {
        private readonly PhysicalCoordinates coords;
        private readonly MouseButtons button;
        private PointF? last;

        public MoveCoordinates(ChartView view, PhysicalCoordinates transform, MouseButtons button) : base(view)
        {
            coords = transform;
            this.button = button;
        }

        internal override void MouseDown(MouseEventArgs e) { if (e.Button == button) last = e.Location; }
        internal override void MouseUp(MouseEventArgs e) { last = null; }

        internal override void MouseMove(MouseEventArgs e)
        {
            if (last == null) return;
            Point2D a = coords.ToData(last.Value), b = coords.ToData(e.Location);
            double dx = a.x - b.x, dy = a.y - b.y;
            coords.SetPhysScale(coords.ScaleStartX + dx, coords.ScaleStartY + dy, coords.ScaleStopX + dx, coords.ScaleStopY + dy);
            last = e.Location;
            view.UpdateDraw();
        }
    }

    /// <summary>A dot drawn at a data point.</summary>
    public class ChartSymbol : GraphObj
    {
        internal Point2D at;

        public override void Draw(Graphics g2)
        {
            if (at == null || chartObjScale == null) return;
            PointF p = chartObjScale.ToDevice(at.x, at.y);
            using (Brush b = new SolidBrush(chartObjAttributes.lineColor)) g2.FillEllipse(b, p.X - 4, p.Y - 4, 8, 8);
        }
    }

    /// <summary>Hovering near a plotted point shows its x and y, with the given number of significant digits, and marks it.</summary>
    public class DataToolTip : MouseListener
    {
        private readonly ChartSymbol symbol = new ChartSymbol();
        private readonly ToolTip tip = new ToolTip();
        private int digits = 4;

        public DataToolTip(ChartView view) : base(view) { }

        public void SetDataToolTipFormat(int format) { digits = format; }
        public ChartSymbol GetToolTipSymbol() { return symbol; }

        internal override void MouseMove(MouseEventArgs e)
        {
            if (e.Button != MouseButtons.None) return;
            ChartPlot best = null;
            int bestIndex = 0;
            double bestDist = 8;
            foreach (ChartPlot p in view.chartObjects.OfType<ChartPlot>())
                for (int i = 0; i < p.dataset.NumberDatapoints; i++)
                {
                    PointF d = p.chartObjScale.ToDevice(p.dataset.X(i), p.dataset.Y(0, i));
                    double dist = Math.Sqrt((d.X - e.X) * (d.X - e.X) + (d.Y - e.Y) * (d.Y - e.Y));
                    if (dist < bestDist) { best = p; bestIndex = i; bestDist = dist; }
                }
            Point2D old = symbol.at;
            symbol.at = best == null ? null : new Point2D(best.dataset.X(bestIndex), best.dataset.Y(0, bestIndex));
            if (best == null) { tip.SetToolTip(view, null); if (old != null) view.Invalidate(); return; }
            symbol.SetChartObjScale(best.chartObjScale);
            string g = "G" + digits;
            tip.SetToolTip(view, symbol.at.x.ToString(g) + ", " + symbol.at.y.ToString(g));
            view.Invalidate();
        }

        internal override void Paint(Graphics g) { symbol.Draw(g); }
    }
}
