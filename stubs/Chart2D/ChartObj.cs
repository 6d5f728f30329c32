// Stand-in for the chart library com.ixnerel.chart2dnet: base object, constants and helpers.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Linq;

namespace com.ixnerel.chart2dnet
{
    public class ChartObj
    {
        public enum TICK_RULE { MINORCROSSOVEREVENT_MAJORCROSSOVEREVENT, MAJORCROSSOVEREVENT, MAJOREVENT, MINOREVENT_MAJOREVENT }

        public static class EventScaleEnum
        {
            public const int ALLDATASCALE = 1;
            public const int SCENARIOSCALE = 2;
        }

        protected const int X_AXIS = 0;
        protected const int MINOR_TICK = 0;
        protected const int MAJOR_TICK = 1;
        protected const int MAJOR_TICK_LINE = 2;
        protected const int EVENT_AXIS = 101;
        protected const int EVENT_COORDINATES = 102;
        protected const int ERROR_AUTOSCALE_DATASET = 301;
        protected const int ERROR_AUTOSCALE_DATASETSARRAY = 302;

        // Time fields of the event axis: the crossover that starts a new tick.
        public const int DAY_OF_MONTH = 1, WEEK_OF_MONTH = 2, MONTH = 3, YEAR = 4, HOUR_OF_DAY = 5,
            MINUTE = 6, SECOND = 7, MILLISECOND = 8;
        public const int SECOND_PER_MIN = 60, MINUTES_PER_HOUR = 60, HOUR_PER_DAYS = 24, DAYS_PER_YEAR = 365,
            WEEK_PER_YEAR = 52, MONTH_PER_YEAR = 12, YEAR_COUNTER_MOD = 10000, MSECS_PER_SEC = 1000;
        public const long MSECS_PER_MSEC = 1, MSECS_PER_HOUR = 3600000L, MSECS_PER_DAY = 24 * MSECS_PER_HOUR,
            MSECS_PER_WEEK = 7 * MSECS_PER_DAY, MSECS_PER_MONTH = 30 * MSECS_PER_DAY, MSECS_PER_YEAR = 365 * MSECS_PER_DAY;

        protected int chartObjType;
        protected internal ChartAttribute chartObjAttributes = new ChartAttribute(Color.Black, 1, DashStyle.Solid);
        protected internal PhysicalCoordinates chartObjScale;
        internal bool enabled = true;

        public ChartAttribute ChartObjAttributes { get { return chartObjAttributes; } set { chartObjAttributes = value; } }
        protected PhysicalCoordinates ChartObjScale { get { return chartObjScale; } }

        public void SetChartObjScale(PhysicalCoordinates transform) { chartObjScale = transform; }
        protected int GetChartObjEnable() { return enabled ? 1 : 0; }

        /// <summary>Returns an earlier error unchanged; a plain object has nothing else to check.</summary>
        public virtual int ErrorCheck(int nerror) { return nerror; }

        public virtual object Clone() { return MemberwiseClone(); }

        public virtual void Copy(object source)
        {
            ChartObj src = source as ChartObj;
            if (src == null) return;
            chartObjType = src.chartObjType;
            chartObjAttributes = src.chartObjAttributes;
            chartObjScale = src.chartObjScale;
            enabled = src.enabled;
        }

        public virtual bool CheckIntersection(Point2D testpoint, NearestPointData np) { return false; }
    }

    public static class ChartSupport
    {
        /// <summary>True when obj's class, or one of its base classes, has the given name.</summary>
        public static bool IsKindOf(object obj, string name)
        {
            for (Type t = obj == null ? null : obj.GetType(); t != null; t = t.BaseType)
                if (t.Name == name) return true;
            return false;
        }

        public static double Log10Abs(double x) { return Math.Log10(Math.Abs(x)); }
        public static double Log10Ex(double x) { return Math.Log10(x); }
        public static double GetMaximum(double[] values) { return values.Max(); }
        public static double GetMinimum(double[] values) { return values.Min(); }

        public static double GetDatasetsMin(ChartDataset[] datasets, int n, int axis)
        {
            return datasets.Take(n).Select(d => d.GetDatasetMin(axis)).DefaultIfEmpty(0).Min();
        }

        public static double GetDatasetsMax(ChartDataset[] datasets, int n, int axis)
        {
            return datasets.Take(n).Select(d => d.GetDatasetMax(axis)).DefaultIfEmpty(1).Max();
        }

        /// <summary>A 1, 2 or 5 times a power of ten, about a fifth of span.</summary>
        internal static double NiceMajor(double span)
        {
            if (!(span > 0)) return 1;
            double raw = span / 5, p = Math.Pow(10, Math.Floor(Math.Log10(raw))), f = raw / p;
            return (f < 1.5 ? 1 : f < 3 ? 2 : f < 7 ? 5 : 10) * p;
        }
    }

    /// <summary>A point in time, to the millisecond.</summary>
    public class ChartCalendar
    {
        // Field ids: YEAR is 6 (EventAutoScale adds a year with 6) and SECOND 13 (EventCoordinates'
        // time stamp resolution, and the second it adds to a zero-width time axis).
        public const int YEAR = 6, MONTH = 7, WEEK_OF_YEAR = 8, DAY_OF_YEAR = 9, HOUR = 10, HOUR_OF_DAY = 11,
            MINUTE = 12, SECOND = 13, MILLISECOND = 14;
        private static readonly DateTime epoch = new DateTime(1970, 1, 1);
        private DateTime time;

        public ChartCalendar() : this(DateTime.Now) { }
        public ChartCalendar(DateTime time) { this.time = time; }

        public int Get(int field)
        {
            switch (field)
            {
                case YEAR: return time.Year;
                case MONTH: return time.Month;
                case WEEK_OF_YEAR: return CultureInfo.InvariantCulture.Calendar.GetWeekOfYear(time, CalendarWeekRule.FirstDay, DayOfWeek.Sunday);
                case DAY_OF_YEAR: return time.DayOfYear;
                case HOUR: return time.Hour % 12;
                case HOUR_OF_DAY: return time.Hour;
                case MINUTE: return time.Minute;
                case SECOND: return time.Second;
                case MILLISECOND: return time.Millisecond;
            }
            throw new ArgumentOutOfRangeException("field");
        }

        public void Add(int field, int amount)
        {
            switch (field)
            {
                case YEAR: time = time.AddYears(amount); break;
                case MONTH: time = time.AddMonths(amount); break;
                case WEEK_OF_YEAR: time = time.AddDays(7 * amount); break;
                case DAY_OF_YEAR: time = time.AddDays(amount); break;
                case HOUR: case HOUR_OF_DAY: time = time.AddHours(amount); break;
                case MINUTE: time = time.AddMinutes(amount); break;
                case SECOND: time = time.AddSeconds(amount); break;
                case MILLISECOND: time = time.AddMilliseconds(amount); break;
                default: throw new ArgumentOutOfRangeException("field");
            }
        }

        public long GetCalendarMsecs() { return (time - epoch).Ticks / TimeSpan.TicksPerMillisecond; }
        public object Clone() { return new ChartCalendar(time); }
        public override string ToString() { return time.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture); }
    }

    public class ChartEvent : ChartObj
    {
        public double position;
        public DoubleArray numericValues = new DoubleArray(new double[] { 0 });

        public ChartEvent() { TimeStamp = new ChartCalendar(); }

        /// <summary>An event at time with one value per group.</summary>
        public ChartEvent(ChartCalendar time, params double[] values)
        {
            TimeStamp = time;
            numericValues = new DoubleArray(values);
        }

        public ChartCalendar TimeStamp { get; set; }
        public double Position { get { return position; } }

        public override object Clone()
        {
            ChartEvent e = (ChartEvent)MemberwiseClone();
            e.TimeStamp = (ChartCalendar)TimeStamp.Clone();
            return e;
        }
    }

    public class DoubleArray
    {
        private readonly double[] values;
        internal DoubleArray(double[] values) { this.values = values; }
        public double GetElement(int index) { return values[index]; }
    }

    public class Point2D
    {
        public double x, y;
        public Point2D() { }
        internal Point2D(double x, double y) { this.x = x; this.y = y; }
    }

    public class NearestPointData { }

    public class TickMark
    {
        public Point2D startPoint, stopPoint;
        public double tickValue;
        public int tickType;
        public ChartEvent tickEvent;
        public ChartCalendar tickDate;

        /// <summary>The points are copied, so callers may reuse theirs for the next tick.</summary>
        public TickMark(Point2D startp, Point2D stopp, double tickvalue, int ticktype)
        {
            startPoint = new Point2D(startp.x, startp.y);
            stopPoint = new Point2D(stopp.x, stopp.y);
            tickValue = tickvalue;
            tickType = ticktype;
        }
    }

    public static class EventTicks
    {
        public const int MINOR = 0, MAJOR = 1, MAJOR_WITHLINE = 2;
    }

    public class ChartException : Exception
    {
        public const int ERR_NULLTICKSPACE = 201;
    }

    public class ChartAttribute
    {
        internal Color lineColor, fillColor;
        internal double lineWidth;
        internal DashStyle lineStyle;
        internal bool lineFlag = true, fillFlag;

        public ChartAttribute(Color color, double width, DashStyle style) : this(color, width, style, color) { }

        public ChartAttribute(Color color, double width, DashStyle style, Color fill)
        {
            lineColor = color;
            lineWidth = width;
            lineStyle = style;
            fillColor = fill;
        }

        public void SetFillColor(Color color) { fillColor = color; }
        public void SetFillFlag(bool flag) { fillFlag = flag; }
        public void SetLineFlag(bool flag) { lineFlag = flag; }

        public Pen GetCurrentPen()
        {
            return new Pen(lineColor, (float)Math.Max(lineWidth, 1)) { DashStyle = lineStyle };
        }
    }

    public static class ChartConstants
    {
        public enum Axis_Pos { X_AXIS_BOTTOM = 0, Y_AXIS_LEFT = 1 }
        public enum Chart_Resize { RESIZE_NONE = 1 }
        public enum Coordinate_RoundModes { ROUND_DEFAULT_DIGITS = 2 }
        public enum Grid_Style { GRID_SOLID_LINE = 1 }
        public enum Legend_Anchor { ANCHOR_NORTHEAST = 1 }
        public enum PlotBar_Style { OUTLINE = 1 }
        public enum Simple_Bar_Orientation { BAR_VERTICAL = 0 }
        public enum Title_Position { TP_TOP = 0 }
        public enum Title_Type { TT_MAIN_TITLE = 0 }
        public enum Vert_Bar_Baseline { FROM_BOTTOM = 0 }
        public enum Working_Coord_Fit { FIT_DATA = 2 }
    }
}
