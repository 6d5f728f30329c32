// Stand-in for the chart library com.ixnerel.chart2dnet: event datasets. Compiled in the main
// project, next to the project's own EventArray, which holds their events.
using System;
using System.Linq;

namespace com.ixnerel.chart2dnet
{
    /// <summary>Events with one value each; x is the event's position, y its value.</summary>
    public class EventSimpleDataset : SimpleDataset
    {
        public EventArray chartEvents = new EventArray();
        private int eventMode = 1;
        private double startingValue;

        public EventSimpleDataset() { }

        public EventSimpleDataset(string name, ChartEvent[] events)
        {
            datasetName = name;
            chartEvents = new EventArray(events);
            UpdateDataArraysWithEventValues();
        }

        /// <summary>1 for time-stamped events.</summary>
        public int EventMode { get { return eventMode; } }
        public double StartingValue { set { startingValue = value; } }
        public Point2D this[int index] { get { return new Point2D { x = xData[index], y = yData[0, index] }; } }
        public ChartEvent GetEvent(int index) { return chartEvents[index]; }
        public double GetYDataValue(int group, int index) { return yData[group, index]; }

        public void AppendDataset(EventSimpleDataset source)
        {
            chartEvents.AddRange(source.chartEvents.GetElements());
            UpdateDataArraysWithEventValues();
        }

        /// <summary>Takes over source's events (the list is copied, the events are shared) and settings.</summary>
        public void Copy(EventSimpleDataset source)
        {
            base.Copy(source);
            datasetName = source.datasetName;
            chartEvents = (EventArray)source.chartEvents.Clone();
            eventMode = source.eventMode;
            startingValue = source.startingValue;
            UpdateDataArraysWithEventValues();
        }

        public override object Clone()
        {
            EventSimpleDataset d = new EventSimpleDataset();
            d.Copy(this);
            return d;
        }

        public void SortByTimeStamp(bool ascending)
        {
            var events = chartEvents.GetElements();
            var sorted = ascending ? events.OrderBy(e => e.TimeStamp.GetCalendarMsecs()) : events.OrderByDescending(e => e.TimeStamp.GetCalendarMsecs());
            chartEvents.SetElements(sorted.ToArray());
        }

        public void RepositionBasedOnTimeStamp(int resolution) { EventData.Reposition(chartEvents, startingValue, resolution); }
        public void UpdateDataArraysWithEventValues() { SetData(EventData.Positions(chartEvents), EventData.Values(chartEvents, 1)); }

        /// <summary>The time of the event at a scale position: round 1 takes the event at or before it, 2 the one at or after it, 0 the nearer.</summary>
        public ChartCalendar ConvertScaleToDate(double scale, int round)
        {
            ChartEvent[] ev = chartEvents.GetElements();
            if (ev.Length == 0) return new ChartCalendar();
            int lo = 0;
            while (lo + 1 < ev.Length && ev[lo + 1].position <= scale) lo++;
            int hi = lo < ev.Length - 1 && ev[lo].position < scale ? lo + 1 : lo;
            int k = round == 1 ? lo : round == 2 ? hi : (scale - ev[lo].position <= ev[hi].position - scale ? lo : hi);
            return (ChartCalendar)ev[k].TimeStamp.Clone();
        }

        /// <summary>The position of the event at or before the date (mode 1) or at or after it (mode 2).</summary>
        public double ConvertDateToScale(ChartCalendar date, int mode)
        {
            ChartEvent[] ev = chartEvents.GetElements();
            if (ev.Length == 0) return 0;
            long t = date.GetCalendarMsecs();
            int lo = 0;
            while (lo + 1 < ev.Length && ev[lo + 1].TimeStamp.GetCalendarMsecs() <= t) lo++;
            int hi = lo < ev.Length - 1 && ev[lo].TimeStamp.GetCalendarMsecs() < t ? lo + 1 : lo;
            return (mode == 2 ? ev[hi] : ev[lo]).position;
        }
    }

    /// <summary>Events with one value per group; y[group, point] holds the values.</summary>
    public class EventGroupDataset : GroupDataset
    {
        public EventArray chartEvents = new EventArray();
        private int eventMode = 1;

        public EventGroupDataset(string name, ChartEvent[] events, int numgroups)
        {
            datasetName = name;
            chartEvents = new EventArray(events);
            autoScaleNumberGroups = numgroups;
            UpdateDataArraysWithEventValues();
        }

        /// <summary>1 for time-stamped events.</summary>
        public int EventMode { get { return eventMode; } }
        public ChartEvent GetEvent(int index) { return chartEvents[index]; }

        /// <summary>The same events (shared) with their first value.</summary>
        public EventSimpleDataset ConvertToEventSimpleDataset() { return new EventSimpleDataset(datasetName, chartEvents.GetElements()); }

        public void RepositionBasedOnTimeStamp(int resolution) { EventData.Reposition(chartEvents, 0, resolution); }
        public void UpdateDataArraysWithEventValues() { SetData(EventData.Positions(chartEvents), EventData.Values(chartEvents, autoScaleNumberGroups)); }
    }

    internal static class EventData
    {
        /// <summary>
        /// Numbers the events in their order from start, one step for each new time at the
        /// resolution (a ChartCalendar field): events in the same second share a position at SECOND.
        /// </summary>
        internal static void Reposition(EventArray events, double start, int resolution)
        {
            long unit = resolution == ChartCalendar.MILLISECOND ? 1 : resolution == ChartCalendar.SECOND ? 1000
                : resolution == ChartCalendar.MINUTE ? 60000 : resolution == ChartCalendar.HOUR || resolution == ChartCalendar.HOUR_OF_DAY ? 3600000 : 86400000;
            double pos = start, prev = double.NaN;
            for (int i = 0; i < events.Length; i++)
            {
                double key = Math.Floor(events[i].TimeStamp.GetCalendarMsecs() / (double)unit);
                if (i > 0 && key != prev) pos++;
                events[i].position = pos;
                prev = key;
            }
        }

        internal static double[] Positions(EventArray events) { return events.GetElements().Select(e => e.position).ToArray(); }

        internal static double[,] Values(EventArray events, int groups)
        {
            double[,] y = new double[groups, events.Length];
            for (int i = 0; i < events.Length; i++)
                for (int g = 0; g < groups; g++) y[g, i] = events[i].numericValues.GetElement(g);
            return y;
        }
    }
}
