using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Linq;
using com.ixnerel.chart2dnet;
using Xunit;

namespace Ralnotec.Desktop.Tests
{
    /// <summary>
    /// Tests event scaling, rounding, time ticks, event arrays and rendering of the chart library.
    /// </summary>
    public class ChartTests
    {
        /// <summary>
        /// Builds one event per value array, the i-th at start + i × stepSeconds.
        /// </summary>
        private static ChartEvent[] Events(DateTime start, double stepSeconds, params double[][] values)
        {
            return values.Select((v, i) => new ChartEvent(new ChartCalendar(start.AddSeconds(i * stepSeconds)), v)).ToArray();
        }

        /// <summary>
        /// Wraps each value in its own array, giving one value per event.
        /// </summary>
        private static double[][] Values(params double[] v) { return v.Select(x => new[] { x }).ToArray(); }

        /// <summary>
        /// Exposes the base axis's tick list and limits so tests can assert on them.
        /// </summary>
        private class TickListAxis : EventAxis
        {
            public TickListAxis() { }
            public TickListAxis(EventCoordinates transform) : base(transform, 0) { }
            public List<TickMark> Ticks { get { return axisTicksArrayList.Cast<TickMark>().ToList(); } }
            /// <summary>
            /// The setter takes [min, max] as given, with no ordering, so ErrorCheck can be tested
            /// on reversed limits.
            /// </summary>
            public double[] Range { get { return new[] { axisMin, axisMax }; } set { axisMin = value[0]; axisMax = value[1]; } }
        }

        [Fact]
        public void EventCoordinatesPadTheEventPositionsAndFitTheValues()
        {
            var ds = new EventSimpleDataset("events", Events(new DateTime(2020, 1, 1, 10, 0, 0), 60, Values(4, 8, 6, 2, 9, 5, 7, 3)));
            // The starting value of 3 puts the eight events at positions 3 to 10.
            var cc = new EventCoordinates { AutoScaleStartingValue = 3 };

            cc.AutoScale(ds, 0, 0);

            // Events at positions 3..10 pad by 1.0 either side; the caller's x data get the positions.
            Assert.Equal(2, cc.ScaleStartX, 9);
            Assert.Equal(11, cc.ScaleStopX, 9);
            // The Y scale fits the values exactly, from 2 to 9, with no padding.
            Assert.Equal(2, cc.ScaleStartY, 9);
            Assert.Equal(9, cc.ScaleStopY, 9);
            Assert.Equal(new double[] { 3, 4, 5, 6, 7, 8, 9, 10 }, ds.GetXData());
        }

        [Fact]
        public void EventCoordinatesWidenAnEventRangeNarrowerThanTheMinimum()
        {
            var ds = new EventSimpleDataset("events", Events(new DateTime(2020, 1, 1), 60, Values(1, 2)));
            var cc = new EventCoordinates();

            cc.AutoScale(ds, 0, 0);

            // Two events span less than the minimum width, so the X scale is widened to 0 to 4.
            Assert.Equal(0, cc.ScaleStartX, 9);
            Assert.Equal(4, cc.ScaleStopX, 9);
        }

        [Fact]
        public void VisibleDataScalingUsesEveryGroupOfTheEventsInView()
        {
            var events = Events(new DateTime(2020, 1, 1), 60, new[] { 1.0, 5 }, new[] { 2.0, 8 }, new[] { 0.0, 4 }, new[] { 30.0, -20 });
            var gd = new EventGroupDataset("groups", events, 2);
            var cc = new EventCoordinates();
            cc.AutoScale(gd);
            // The fourth event lies past 3.5, so its values 30 and −20 must not count. 0 to 8
            // spans both groups of the first three events.
            cc.ScaleStopX = 3.5;

            cc.AutoScaleValuesToVisibleData(0);

            Assert.Equal(0, cc.ScaleStartY, 9);
            Assert.Equal(8, cc.ScaleStopY, 9);
        }

        [Fact]
        public void RoundingKeepsTheMaximumAboveAMinimumWhoseLastDigitsWrap()
        {
            var a = new EventAutoScale();

            a.CalcRoundAxisValues(95, 130, 2);

            // 95 is not on the tick interval of 2, so the minimum rounds down to 94. The maximum
            // of 130 is already on a tick and stays put.
            Assert.Equal(94, a.GetFinalMin(), 9);
            Assert.Equal(130, a.GetFinalMax(), 9);
            Assert.Equal(2, a.GetTickInterval(), 9);
        }

        [Fact]
        public void RoundingOfALargeDescendingSpanKeepsItsOrientation()
        {
            var a = new EventAutoScale();

            a.CalcRoundAxisValues(2600, 123, 2);

            // The minimum stays above the maximum: 2600 is kept and 123 rounds down to 100, with
            // ticks every 100.
            Assert.Equal(2600, a.GetFinalMin(), 9);
            Assert.Equal(100, a.GetFinalMax(), 9);
            Assert.Equal(100, a.GetTickInterval(), 9);
        }

        [Fact]
        public void NinetySecondsGiveMajorTicksEveryFifteenSeconds()
        {
            var t0 = new DateTime(2020, 1, 1, 10, 0, 0);
            var a = new EventAutoScale();

            // The later time is passed first.
            a.CalcTimeBaseValues(new ChartCalendar(t0.AddSeconds(90)), new ChartCalendar(t0));

            Assert.Equal(EventCoordinates.SECOND, a.MajorTickCrossoverEvent);
            Assert.Equal(15, a.NthTickMajor);
            Assert.Equal(EventCoordinates.SECOND, a.MinorTickCrossoverEvent);
            Assert.Equal(1, a.NthTickMinor);
        }

        [Fact]
        public void EventAxisPutsMajorTicksAtTheEventsAfterEachBoundary()
        {
            var start = new DateTime(2020, 1, 1, 10, 58, 20);
            var ds = new EventSimpleDataset("events", Events(start, 20, Values(Enumerable.Range(0, 13).Select(i => (double)i).ToArray())));
            var cc = new EventCoordinates();
            cc.AutoScale(ds);

            var axis = new TickListAxis(cc);

            // About four minutes of events give major ticks every 30 s, placed on the first event at or
            // after each boundary, and minor ticks every 2 s, here on every event.
            var majors = axis.Ticks.Where(t => t.tickType == EventTicks.MAJOR)
                .Select(t => string.Format("{0:00}:{1:00}", t.tickDate.Get(ChartCalendar.MINUTE), t.tickDate.Get(ChartCalendar.SECOND))).ToList();
            // Events fall on :00, :20 and :40, so the boundaries at :30 land on the :40 event and
            // those at :00 land on the event itself.
            Assert.Equal(new[] { "58:40", "59:00", "59:40", "00:00", "00:40", "01:00", "01:40", "02:00" }, majors);
            // Minor ticks every 2 s hit all 13 events, which are 20 s apart.
            Assert.Equal(13, axis.Ticks.Count(t => t.tickType == EventTicks.MINOR));
        }

        [Fact]
        public void OneEventScalesItsDatesOverTheYearFromThatEvent()
        {
            var t = new DateTime(2020, 1, 1, 10, 0, 0);
            var cc = new EventCoordinates();
            cc.AutoScale(new EventSimpleDataset("one", Events(t, 60, Values(4))));
            var callers = new ChartCalendar(new DateTime(2000, 1, 1));
            // The stop date is the caller's own calendar object. The year-2000 check below shows
            // it is replaced rather than changed in place.
            var a = new EventAutoScale(cc) { DateStop = callers };

            a.CalcChartAutoScaleTransform();
            // Calculated twice to show the stop date does not move a further year on a second
            // pass.
            a.CalcChartAutoScaleTransform();

            Assert.Equal(new ChartCalendar(t.AddYears(1)).GetCalendarMsecs(), a.DateStop.GetCalendarMsecs());
            Assert.Equal(2000, callers.Get(ChartCalendar.YEAR));
        }

        [Fact]
        public void EventAxisOrdersItsLimitsTicksEveryNthEventAndCopiesItsCoordinates()
        {
            var ds = new EventSimpleDataset("events", Events(new DateTime(2020, 1, 1, 10, 0, 0), 1, Values(Enumerable.Range(0, 91).Select(i => (double)i).ToArray())));
            var cc = new EventCoordinates();
            cc.AutoScale(ds);
            var axis = new TickListAxis(cc);

            axis.Range = new double[] { 5, 2 };
            // ErrorCheck swaps the reversed limits into ascending order.
            axis.ErrorCheck(0);
            Assert.Equal(new double[] { 2, 5 }, axis.Range);

            axis.CalcAutoAxis(ChartObj.TICK_RULE.MAJOREVENT, cc.ScaleStartX, cc.ScaleStopX);
            // 90 s of events tick every 15th event (NthTickMajor 15).
            Assert.Equal(new double[] { 0, 15, 30, 45, 60, 75, 90 }, axis.Ticks.Select(t => t.tickValue - axis.Ticks[0].tickValue));

            var crossover = new TickListAxis(cc);
            var copy = new TickListAxis();
            copy.Copy(crossover);
            // The copy gets its coordinates only through Copy, so a matching tick count shows they
            // were carried over.
            copy.DefineEventAxisTicks();
            Assert.Equal(crossover.Ticks.Count, copy.Ticks.Count);
        }

        [Fact]
        public void EventAxisDrawsItsLineAndTicks()
        {
            var ds = new EventSimpleDataset("events", Events(new DateTime(2020, 1, 1, 10, 58, 20), 20, Values(1, 2, 3, 4, 5, 6, 7, 8)));
            var cc = new EventCoordinates();
            cc.AutoScale(ds);
            var view = new ChartView { Size = new Size(400, 300) };
            var axis = new TickListAxis(cc);
            view.AddChartObject(axis);

            var image = (Bitmap)new BufferedImage(view, ImageFormat.Bmp).GetBufferedImage();

            // The X axis runs along the bottom of the plot area (15% insets) and its ticks hang below it.
            Assert.True(IsDark(image.GetPixel(200, 255)));
            TickMark tick = axis.Ticks.First();
            Assert.True(IsDark(image.GetPixel((int)Math.Round(tick.startPoint.x), 255 + 3)));
            Assert.False(IsDark(image.GetPixel(200, 150)));
        }

        [Fact]
        public void EventArrayDoublesItsCapacityUntilTheLengthFits()
        {
            var a = new EventArray();

            a.SetLength(40);

            // Capacity grows by doubling until it reaches at least 40, giving 64.
            Assert.Equal(40, a.Length);
            Assert.Equal(64, a.MaxCapacity);
        }

        [Fact]
        public void EventArrayCopiesCapAtMaxcapAndCloneIsASeparateList()
        {
            var events = Enumerable.Range(0, 20).Select(i => new ChartEvent()).ToArray();

            var a = new EventArray(events, 10);
            var b = (EventArray)a.Clone();
            b.RemoveAt(0);

            // Only the first 10 events are copied in, and they are the same instances. The clone
            // has its own list, so RemoveAt on it leaves a intact.
            Assert.Equal(10, a.Length);
            Assert.Equal(20, a.MaxCapacity);
            Assert.Same(events[0], a[0]);
            Assert.Same(events[1], b[0]);
            // Presized arrays hold a separate event in each slot.
            Assert.NotSame(new EventArray(2)[0], new EventArray(2)[1]);
        }

        [Fact]
        public void EventArrayShiftAndTrimDropsTheFirstElements()
        {
            var events = Enumerable.Range(0, 10).Select(i => new ChartEvent()).ToArray();
            var a = new EventArray(events);

            int length = a.ShiftLeftThenResize(3, true);

            // Dropping the first 3 of 10 leaves 7, and the capacity is trimmed to 8.
            Assert.Equal(7, length);
            Assert.Same(events[3], a[0]);
            Assert.Equal(8, a.MaxCapacity);
        }

        [Fact]
        public void ChartBuiltLikeTheShapePlotRendersItsLine()
        {
            var view = new ChartView { Size = new Size(400, 300) };
            var x = Enumerable.Range(0, 11).Select(i => (double)i).ToArray();
            // y is a copy of x, so the line is y = x.
            var dataset = new SimpleDataset("shape", x, x.ToArray());
            var tf = new CartesianCoordinates();
            tf.AutoScale(new[] { dataset }, 0, (int)ChartConstants.Working_Coord_Fit.FIT_DATA);
            // On 400 × 300 these insets give left 40, top 30, right 380 and bottom 210. That is 34
            // px per x unit and 18 px per y unit.
            tf.SetGraphBorderInsets(0.1, 0.1, 0.05, 0.3);
            view.AddChartObject(new Background(tf, 0, SystemColors.Window));
            var xAxis = new LinearAxis(tf, (int)ChartConstants.Axis_Pos.X_AXIS_BOTTOM);
            var yAxis = new LinearAxis(tf, (int)ChartConstants.Axis_Pos.Y_AXIS_LEFT);
            view.AddChartObject(xAxis);
            view.AddChartObject(new NumericAxisLabels(xAxis));
            view.AddChartObject(yAxis);
            view.AddChartObject(new AxisTitle(yAxis, new Font(FontFamily.GenericSansSerif, 10), "Displacement (mm)"));
            var title = new ChartTitle(tf, new Font(FontFamily.GenericSansSerif, 12), "Shape Plot");
            title.SetTitleType((int)ChartConstants.Title_Type.TT_MAIN_TITLE);
            title.SetTitlePosition((int)ChartConstants.Title_Position.TP_TOP);
            view.AddChartObject(title);
            view.AddChartObject(new SimpleLinePlot(tf, dataset, new ChartAttribute(Color.Red, 3, DashStyle.Solid)));

            var image = (Bitmap)new BufferedImage(view, ImageFormat.Bmp).GetBufferedImage();

            // The plot area spans x 40..380 and y 30..210, so the point (5, 5) is at (210, 120).
            Assert.Equal(new Size(400, 300), image.Size);
            Assert.True(IsRed(image.GetPixel(210, 120)));
            // The point (2, 2) maps to 40 + 2 × 34 = 108 and 210 − 2 × 18 = 174.
            Assert.True(IsRed(image.GetPixel(108, 174)));
            // This pixel is 50 px below the line at x = 5.
            Assert.False(IsRed(image.GetPixel(210, 170)));
        }

        /// <summary>
        /// The colour thresholds are loose enough to allow antialiasing at the line edges.
        /// </summary>
        private static bool IsDark(Color c) { return c.R < 100 && c.G < 100 && c.B < 100; }
        private static bool IsRed(Color c) { return c.R > 180 && c.G < 90 && c.B < 90; }
    }
}
