// Stand-in for the chart library com.ixnerel.chart2dnet: the event (time) scale and its axis labels.
// Compiled in the main project, next to the project's own EventAxis and EventAutoScale.
namespace com.ixnerel.chart2dnet
{
    /// <summary>A linear scale over event positions that knows the times at its ends.</summary>
    public class EventScale : Scale
    {
        public int scaleMode = 1;
        public EventSimpleDataset sourceDataset;

        public EventSimpleDataset SourceDataset { get { return sourceDataset; } set { sourceDataset = value; } }
        public override Axis GetCompatibleAxis() { return new EventAxis(); }
        public override AutoScale GetCompatibleAutoScale() { return new EventAutoScale(); }

        /// <summary>The time of the first event at or before the scale start.</summary>
        public ChartCalendar GetScaleDateStart() { return sourceDataset.ConvertScaleToDate(scaleStart, 1); }

        /// <summary>The time of the first event at or after the scale stop.</summary>
        public ChartCalendar GetScaleDateStop() { return sourceDataset.ConvertScaleToDate(scaleStop, 2); }
    }

    /// <summary>Labels an event axis' major ticks with their events' times.</summary>
    public class EventAxisLabels : AxisLabels
    {
        public EventAxisLabels(EventAxis axis) : base(axis) { }

        protected override string LabelText(TickMark tick)
        {
            int major = ((EventAxis)theAxis).MajorTickCrossoverEvent;
            ChartCalendar t = tick.tickDate;
            if (major == ChartObj.HOUR_OF_DAY || major == ChartObj.MINUTE || major == ChartObj.SECOND || major == ChartObj.MILLISECOND)
                return string.Format("{0:00}:{1:00}:{2:00}", t.Get(ChartCalendar.HOUR_OF_DAY), t.Get(ChartCalendar.MINUTE), t.Get(ChartCalendar.SECOND));
            return t.ToString();
        }
    }
}
