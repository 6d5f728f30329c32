using System;
using System.Collections;
namespace com.ixnerel.chart2dnet
{

	/// <summary>EventCoordinates class.</summary>
	public class EventCoordinates : CartesianCoordinates
	{
		/// <summary>
		/// A value of 0 places events on the X axis; any other value places them on the Y axis.
		/// </summary>
		internal int eventAxis = 0;

		// ArrayList of ChartDataset objects.
		internal ArrayList eventDatasets = new ArrayList();

		/// <summary>EventSimpleDataset object that holds all of the ChartDataset events in eventDatasets.</summary>
		internal EventSimpleDataset megaDataset = new EventSimpleDataset();

		/// <summary>
		/// This is passed to RepositionBasedOnTimeStamp whenever events are merged.
		/// </summary>
		internal int timeStampResolution = ChartCalendar.SECOND;

		/// <summary>
		/// When false, megaDataset keeps append order, StartingValue is not applied, and the source
		/// datasets' data arrays are not refreshed.
		/// </summary>
		internal bool autoSortEvents = true;

		/// <summary>Autoscaling roundup adjustment value.</summary>
		internal double autoScaleRoundUpAdjust = 1.0;

		/// <summary>Autoscaling rounddown adjustment value.</summary>
		internal double autoScaleRoundDownAdjust = 1.0;

		/// <summary>Minimum autoscaling range of axes.</summary>
		internal double minScaleRange = 4.0;

		/// <summary>Autoscaling starting value of scale.</summary>
		internal double autoScaleStartingValue = 1.0;

		/// <summary>
		/// InitDefaults must run after eventAxis is assigned. The constructors that take evaxis set
		/// it first so the event scale lands on the right axis.
		/// </summary>
		private void InitDefaults()
		{
			// The constant 5 falls into the "any other value" branch and becomes an EventScale.
			// The constant 0 gives a linear value axis.
			if (eventAxis == 0)
				SetEventScaleTransforms(5, 0);
			else
				SetEventScaleTransforms(0, 5);
			chartObjType = EVENT_COORDINATES;
		}

		/// <summary>Range checking of object parameters.</summary>
		/// <param name="nerror">on - 1 if object's data has an out-of-bounds error.</param>
		/// <returns>Returns the (on) number of out-of-bounds errors in the object's data.</returns>
		public override int ErrorCheck(int nerror)
		{
			return base.ErrorCheck(nerror);
		}


		/// <summary>Copies EventCoordinates object data members from source object to this object.</summary>
		/// <param name="source">Data source - An instance of EventCoordinates object.</param>
		public void Copy(EventCoordinates source)
		{
			if (source != null)
			{
				base.Copy(source);
				eventAxis = source.eventAxis;
				minScaleRange = source.minScaleRange;
				autoScaleRoundUpAdjust = source.autoScaleRoundUpAdjust;
				autoScaleRoundDownAdjust = source.autoScaleRoundDownAdjust;
				autoScaleStartingValue = source.autoScaleStartingValue;

				// The dataset list is copied by reference, so both objects share the same dataset
				// instances. megaDataset, by contrast, is cloned.
				eventDatasets.Clear();
				for (int i = 0; i < source.eventDatasets.Count; i++)
					eventDatasets.Add(source.eventDatasets[i]);
				megaDataset = (EventSimpleDataset)source.megaDataset.Clone();

				timeStampResolution = source.timeStampResolution;
				autoSortEvents = source.autoSortEvents;
			}

		}

		/// <summary>Copies Object data members from source object to this object.</summary>
		/// <param name="source">Data source. Must be same type as destination.</param>
		public override void Copy(Object source)
		{
			// A non-null source that is not an EventCoordinates throws InvalidCastException.
			if (source != null)
				Copy((EventCoordinates)source);
		}

		/// <summary>Produces a copy (a clone) of this object.</summary>
		/// <returns>Returns copy of object.</returns>

		public override Object Clone()
		{
			// The default constructor installs default scales, which Copy then overwrites from
			// this object.
			EventCoordinates temp = new EventCoordinates();

			temp.Copy(this);

			return (temp);
		}

		/// <summary>Constructor for new EventCoordinates object.</summary>
		public EventCoordinates()
		{
			InitDefaults();
		}

		/// <summary>Constructor for new EventCoordinates object.</summary>
		/// <param name="xscale">X axis scale constant - 0 for a linear scale, 1 for a log scale, any other value for an event scale.</param>
		/// <param name="yscale">Y axis scale constant - 0 for a linear scale, 1 for a log scale, any other value for an event scale.</param>
		public EventCoordinates(int xscale, int yscale)
		{
			// This constructor skips InitDefaults and takes the scale constants as given. Neither
			// axis needs to be an EventScale, and GetEventScale returns null for an axis without
			// one.
			SetEventScaleTransforms(xscale, yscale);
		}

		/// <summary>Constructor for new EventCoordinates object.</summary>
		/// <param name="rX1">Coordinates minimum X axis scale value.</param>
		/// <param name="rY1">Coordinates minimum Y axis scale value.</param>
		/// <param name="rX2">Coordinates maximum X axis scale value.</param>
		/// <param name="rY2">Coordinates maximum Y axis scale value.</param>
		public EventCoordinates(double rX1, double rY1, double rX2, double rY2)
		{
			InitDefaults();
			SetCoordinateBounds(rX1, rY1, rX2, rY2);
		}

		/// <summary>Constructor for EventCoordinates object.</summary>
		/// <param name="dataset">Constructs coordinate with X time scale.</param>
		public EventCoordinates(EventSimpleDataset dataset)
		{
			InitDefaults();

			SetEventScaleMode(dataset.EventMode);
			AutoScale(dataset);
		}

		/// <summary>Constructor for EventCoordinates object.</summary>
		/// <param name="dataset">EventSimpleDataset to use to base autoscaling.</param>
		/// <param name="evaxis">Axis that events lay on: 0 for the X axis, 1 for the Y axis.</param>
		public EventCoordinates(EventSimpleDataset dataset, int evaxis)
		{
			eventAxis = evaxis;
			InitDefaults();

			SetEventScaleMode(dataset.EventMode);
			AutoScale(dataset);
		}

		/// <summary>Constructor for EventCoordinates object.</summary>
		/// <param name="datasets">Array of EventSimpleDataset to use to base autoscaling.</param>
		public EventCoordinates(EventSimpleDataset[] datasets)
		{
			InitDefaults();

			// An empty array falls back to event scale mode 1. Otherwise the first dataset's mode
			// applies to the whole chart.
			if (datasets.Length > 0)
				SetEventScaleMode(datasets[0].EventMode);
			else
				SetEventScaleMode(1);

			AutoScale(datasets);

		}

		/// <summary>Constructor for EventCoordinates object.</summary>
		/// <param name="datasets">Array of EventSimpleDataset to use to base autoscaling.</param>
		/// <param name="evaxis">Axis that events lay on: 0 for the X axis, 1 for the Y axis.</param>
		public EventCoordinates(EventSimpleDataset[] datasets, int evaxis)
		{
			eventAxis = evaxis;
			InitDefaults();

			if (datasets.Length > 0)
				SetEventScaleMode(datasets[0].EventMode);
			else
				SetEventScaleMode(1);

			AutoScale(datasets);
		}

		/// <summary>Constructor for EventCoordinates object.</summary>
		/// <param name="dataset">Constructs coordinate with X time scale.</param>
		public EventCoordinates(EventGroupDataset dataset)
		{
			InitDefaults();
			SetEventScaleMode(dataset.EventMode);
			AutoScale(dataset);
		}

		/// <summary>Constructor for EventCoordinates object.</summary>
		/// <param name="dataset">EventGroupDataset to use to base autoscaling.</param>
		/// <param name="evaxis">Axis that events lay on: 0 for the X axis, 1 for the Y axis.</param>
		public EventCoordinates(EventGroupDataset dataset, int evaxis)
		{
			eventAxis = evaxis;
			InitDefaults();

			SetEventScaleMode(dataset.EventMode);
			AutoScale(dataset);
		}

		/// <summary>Constructor for EventCoordinates object.</summary>
		/// <param name="datasets">Array of EventGroupDataset to use to base autoscaling.</param>
		public EventCoordinates(EventGroupDataset[] datasets)
		{
			InitDefaults();
			if (datasets.Length > 0)
				SetEventScaleMode(datasets[0].EventMode);
			else
				SetEventScaleMode(1);

			AutoScale(datasets);
		}

		/// <summary>Constructor for EventCoordinates object.</summary>
		/// <param name="datasets">Array of EventGroupDataset to use to base autoscaling.</param>
		/// <param name="evaxis">Axis that events lay on: 0 for the X axis, 1 for the Y axis.</param>
		public EventCoordinates(EventGroupDataset[] datasets, int evaxis)
		{
			eventAxis = evaxis;
			InitDefaults();

			if (datasets.Length > 0)
				SetEventScaleMode(datasets[0].EventMode);
			else
				SetEventScaleMode(1);

			AutoScale(datasets);
		}

		/// <summary>Sets an X axis scale transform for this object.</summary>
		/// <param name="xscale">X axis scale constant - 0 for a linear scale, 1 for a log scale, any other value for an event scale.</param>
		public void SetEventXScaleTransform(int xscale)
		{

			// The log scale starts at 1.0 because a logarithmic range cannot include zero.
			if (xscale == 1)
				xScale = new LogScale(1.0, 100.0);
			else if (xscale == 0)
				xScale = new LinearScale(0.0, 100.0);
			else
				xScale = new EventScale();

			SetXScale(xScale);
		}

		/// <summary>Sets an Y axis scale transform for this object.</summary>
		/// <param name="yscale">Y axis scale constant - 0 for a linear scale, 1 for a log scale, any other value for an event scale.</param>
		public void SetEventYScaleTransform(int yscale)
		{
			if (yscale == 1)
				yScale = new LogScale(1.0, 100.0);
			else if (yscale == 0)
				yScale = new LinearScale(0.0, 100.0);
			else
				yScale = new EventScale();

			SetYScale(yScale);
		}

		/// <summary>Sets an X and a Y axis scale transform for this object.</summary>
		/// <param name="xscale">X axis scale constant - 0 for a linear scale, 1 for a log scale, any other value for an event scale.</param>
		/// <param name="yscale">Y axis scale constant - 0 for a linear scale, 1 for a log scale, any other value for an event scale.</param>
		public void SetEventScaleTransforms(int xscale, int yscale)
		{
			SetEventXScaleTransform(xscale);
			SetEventYScaleTransform(yscale);
		}

		/// <summary>Creates an Axis object that can be used with this object.</summary>
		/// <param name="axis">Axis index constant - 0 for X axis or 1 for Y axis.</param>
		/// <returns>Returns the Axis object that can be used with this object.</returns>
		public override Axis GetCompatibleAxis(int axis)
		{

			Axis tempAxis;

			if (axis == 0)
				tempAxis = this.xScale.GetCompatibleAxis();
			else
				tempAxis = this.yScale.GetCompatibleAxis();

			// The axis is linked back to these coordinates before its type is set.
			tempAxis.SetChartObjScale(this);

			tempAxis.SetAxisType(axis);
			return tempAxis;
		}


		/// <summary>Sets an event scale mode for this object.</summary>
		/// <param name="mode">Event scale mode constant - one of EventInterval.SHOW_EVENTS_ONLY, EventInterval.SHOW_INTERVALS_ONLY, or EventInterval.SHOW_EVENTS_AND_INTERVALS.</param>
		public void SetEventScaleMode(int mode)
		{
			// Only one scale receives the mode. When both axes are event scales, the X scale takes
			// it and the Y scale is left unchanged.
			if (ChartSupport.IsKindOf(xScale, "EventScale"))
			{
				((EventScale)xScale).scaleMode = mode;
			}
			else
				if (ChartSupport.IsKindOf(yScale, "EventScale"))
			{
				((EventScale)yScale).scaleMode = mode;
			}

		}

		/// <summary>Returns event mode value for this chartobject.</summary>
		/// <returns>Returns the event scale mode for this object.</returns>
		public int GetEventScaleMode()
		{
			// This is the value returned when neither axis uses an EventScale.
			int mode = 1;

			if (ChartSupport.IsKindOf(xScale, "EventScale"))
			{
				mode = ((EventScale)xScale).scaleMode;
			}
			else
				if (ChartSupport.IsKindOf(yScale, "EventScale"))
			{
				mode = ((EventScale)yScale).scaleMode;
			}

			return (mode);
		}

		/// <summary>Recalculates megaDataset based on the contents of eventDatasets.</summary>
		public void UpdateMegaDataset()
		{
			// The original megaDataset instance is kept and refilled at the end instead of being
			// replaced, so holders of that reference, such as the event scale's source dataset,
			// see the new events. The merge is built in a separate clone so the old contents stay
			// readable until the copy.
			EventSimpleDataset tempMegaDataset = megaDataset;

			for (int i = 0; i < eventDatasets.Count; i++)
			{
				if (i == 0)
				{
					if (ChartSupport.IsKindOf(eventDatasets[i], "EventSimpleDataset"))
					{
						// The first dataset is cloned so that appending, sorting and repositioning
						// never alter the caller's dataset. Later datasets are appended onto that
						// clone.
						megaDataset = (EventSimpleDataset)(((EventSimpleDataset)eventDatasets[i]).Clone());
					}
					else
						if (ChartSupport.IsKindOf(eventDatasets[i], "EventGroupDataset"))
					{
						EventSimpleDataset temp = ((EventGroupDataset)eventDatasets[i]).ConvertToEventSimpleDataset();
						megaDataset = (EventSimpleDataset)(temp.Clone());
					}
				}
				else
				{
					if (ChartSupport.IsKindOf(eventDatasets[i], "EventSimpleDataset"))
					{
						megaDataset.AppendDataset((EventSimpleDataset)(eventDatasets[i]));
					}
					else
						if (ChartSupport.IsKindOf(eventDatasets[i], "EventGroupDataset"))
					{
						EventSimpleDataset temp = ((EventGroupDataset)eventDatasets[i]).ConvertToEventSimpleDataset();
						megaDataset.AppendDataset(temp);
					}
				}
			}

			// This copies the merged result into the object saved at the start. With no entries in
			// eventDatasets, nothing was merged and the instance is copied onto itself.
			tempMegaDataset.Copy(megaDataset);
			megaDataset = tempMegaDataset;

			if (autoSortEvents == true)
			{
				// The order matters: StartingValue must be set before repositioning, events are
				// sorted by timestamp before they are repositioned, and the data arrays are
				// refreshed only after positions are final.
				megaDataset.StartingValue = AutoScaleStartingValue;
				megaDataset.SortByTimeStamp(true);
				megaDataset.RepositionBasedOnTimeStamp(timeStampResolution);
				megaDataset.UpdateDataArraysWithEventValues();
			}
			// The scale on eventAxis must be an EventScale. GetEventScale returns null otherwise,
			// and this assignment then throws.
			GetEventScale(eventAxis).sourceDataset = megaDataset;
		}

		/// <summary>Calculates values used for autoscaling the coordinate's x and y axis.</summary>
		/// <param name="nroundmodeX">Roundup constant that determines if and how 'nice' values are created when calculating minimum and maximum scale values.</param>
		/// <param name="nroundmodeY">Roundup constant that determines if and how 'nice' values are created when calculating minimum and maximum scale values.</param>
		/// <remarks>This method should only get called by the ChartXY object.</remarks>
		public override void AutoScale(int nroundmodeX, int nroundmodeY)
		{
			UpdateMegaDataset();

			AutoScale ax, ay;

			ax = xScale.GetCompatibleAutoScale();
			ay = yScale.GetCompatibleAutoScale();

			// The second argument selects the data index, 0 for x values and 1 for y values, that
			// each autoscale reads.
			ax.SetChartAutoScale(this, 0, nroundmodeX);
			ax.theChartCoordinates = this;
			ax.CalcChartAutoScaleTransform();
			ay.SetChartAutoScale(this, 1, nroundmodeY);
			ax.theChartCoordinates = this;
			ay.CalcChartAutoScaleTransform();

			SetPhysScale(ax.GetFinalMin(), ay.GetFinalMin(),
				ax.GetFinalMax(), ay.GetFinalMax());

			ax = null;
			ay = null;

		}


		/// <summary>Calculates scale bounds based on the data in the passed dataset.</summary>
		/// <param name="dataset">ChartDataset to use to base autoscaling.</param>
		/// <param name="nroundmodeX">Roundup constant that determines if and how 'nice' values are created when calculating minimum and maximum scale values.</param>
		/// <param name="nroundmodeY">Roundup constant that determines if and how 'nice' values are created when calculating minimum and maximum scale values.</param>
		/// <remarks>This method should only get called by the ChartXY object.</remarks>
		public override void AutoScale(ChartDataset dataset, int nroundmodeX, int nroundmodeY)
		{
			// The list is replaced with just this dataset, so later UpdateMegaDataset and
			// visible-data rescaling use only it.
			eventDatasets.Clear();
			eventDatasets.Add(dataset);

			if (ChartSupport.IsKindOf(dataset, "EventSimpleDataset"))
			{
				EventSimpleDataset tempdata = (EventSimpleDataset)dataset;
				// The dataset is cloned so sorting does not reorder the caller's events. The
				// caller's data arrays are still refreshed below.
				megaDataset = (EventSimpleDataset)(tempdata.Clone());
			}
			else
				if (ChartSupport.IsKindOf(dataset, "EventGroupDataset"))
			{
				EventSimpleDataset tempdata = ((EventGroupDataset)dataset).ConvertToEventSimpleDataset();
				megaDataset = (EventSimpleDataset)(tempdata.Clone());
			}

			if (autoSortEvents == true)
			{
				megaDataset.StartingValue = AutoScaleStartingValue;
				megaDataset.SortByTimeStamp(true);
				megaDataset.RepositionBasedOnTimeStamp(timeStampResolution);
				megaDataset.UpdateDataArraysWithEventValues();
				UpdateDataArrayWithEventValues(dataset);
			}

			// An empty dataset gets fixed bounds. With minScaleRange 4 and events on X, the result
			// is X 0..4 and Y 0..100.
			if (dataset.NumberDatapoints == 0)
			{
				if (eventAxis == 0)
					SetCoordinateBounds(0, 0, minScaleRange, 100);
				else
					SetCoordinateBounds(0, 0, 100, minScaleRange);
			}
			else
				if (dataset.NumberDatapoints == 1)
			{
				// A single event spans minScaleRange from its position, and the value axis spans 0
				// to twice its value. An event at 1 with value 50 gives 1..5 by 0..100. A value of
				// 0 gives a zero-height value range.
				if (eventAxis == 0)
					SetCoordinateBounds(megaDataset[0].x,
						0,
						megaDataset[0].x + minScaleRange,
						megaDataset.GetYDataValue(0, 0) * 2);
				else
					SetCoordinateBounds(0,
						megaDataset[0].x,
						megaDataset.GetYDataValue(0, 0) * 2,
						megaDataset[0].x + minScaleRange);
			}
			else
			{
				// Only the multi-event case applies the round adjustments and the minScaleRange
				// clamp in CalcAutoScale.
				CalcAutoScale(megaDataset, eventAxis, nroundmodeX, nroundmodeY);
			}

			GetEventScale(eventAxis).SourceDataset = megaDataset;
		}

		/// <summary>Method calculates values used for autoscaling the coordinate's x and y axes based on the passed datasets.</summary>
		/// <param name="dataset">EventGroupDataset to use to base autoscaling and creates EventSimpleDataset from this dataset.</param>
		public override void AutoScale(ChartDataset dataset)
		{
			eventDatasets.Clear();
			eventDatasets.Add(dataset);
			EventSimpleDataset tempdata = null;

			if (ChartSupport.IsKindOf(dataset, "EventSimpleDataset"))
			{
				tempdata = (EventSimpleDataset)dataset;
			}
			else
				if (ChartSupport.IsKindOf(dataset, "EventGroupDataset"))
			{
				tempdata = ((EventGroupDataset)dataset).ConvertToEventSimpleDataset();
			}
			else
			{
				// A dataset of neither event type returns here after eventDatasets has already
				// been replaced. megaDataset and the scale bounds stay unchanged.
				return;
			}

			// A single clone covers both branches, so sorting never reorders the caller's
			// EventSimpleDataset. UpdateDataArrayWithEventValues below still refreshes the
			// caller's own data arrays.
			megaDataset = (EventSimpleDataset)(tempdata.Clone());
			if (autoSortEvents == true)
			{
				megaDataset.StartingValue = AutoScaleStartingValue;
				megaDataset.SortByTimeStamp(true);
				megaDataset.RepositionBasedOnTimeStamp(timeStampResolution);
				megaDataset.UpdateDataArraysWithEventValues();
				UpdateDataArrayWithEventValues(dataset);
			}

			if (dataset.NumberDatapoints == 0)
			{
				if (eventAxis == 0)
					SetCoordinateBounds(0, 0, minScaleRange, 100);
				else
					SetCoordinateBounds(0, 0, 100, minScaleRange);
			}
			else
				if (dataset.NumberDatapoints == 1)
			{
				if (eventAxis == 0)
					SetCoordinateBounds(megaDataset[0].x,
						0,
						megaDataset[0].x + minScaleRange,
						megaDataset.GetYDataValue(0, 0) * 2);
				else
					SetCoordinateBounds(0,
						megaDataset[0].x,
						megaDataset.GetYDataValue(0, 0) * 2,
						megaDataset[0].x + minScaleRange);
			}

			else
			{
				// These are fixed round modes for this overload. The overload that takes round
				// modes passes the caller's instead.
				CalcAutoScale(megaDataset, eventAxis, 1, 2);
			}

			GetEventScale(eventAxis).SourceDataset = megaDataset;


			// If start and stop resolve to the same calendar time, the stop is advanced by one
			// second so the time axis is not zero-width. This needs an EventScale on eventAxis.
			if (GetTimeScaleStart().GetCalendarMsecs() == GetTimeScaleStop().GetCalendarMsecs())
			{
				ChartCalendar sd = GetTimeScaleStart();
				sd.Add(ChartCalendar.SECOND, 1);
				SetTimeScaleStop(sd);
			}
		}

		/// <summary>Recalculates the x and y values of ALL datasets passed to bring them in sychronization.</summary>
		/// <param name="datasets">A list of ChartDatasets. The XDataArray values of these datasets are determined based on the timestamps contained within each datasets.</param>
		public void UpdateDataArraysWithEventValues(ChartDataset[] datasets)
		{
			// Any element that is not an EventSimpleDataset is cast to EventGroupDataset. Elements
			// of any other type throw InvalidCastException.
			for (int i = 0; i < datasets.Length; i++)
			{
				if (ChartSupport.IsKindOf(datasets[i], "EventSimpleDataset"))
				{
					((EventSimpleDataset)datasets[i]).UpdateDataArraysWithEventValues();
				}
				else
				{
					((EventGroupDataset)datasets[i]).UpdateDataArraysWithEventValues();
				}
			}
		}

		/// <summary>Recalculates the x and y values of passed dataset based on the timestamp contained within that dataset.</summary>
		/// <param name="dataset">A ChartDataset. the XDataArray value of this dataset is determined based on the timestamps contained within this dataset.</param>
		public void UpdateDataArrayWithEventValues(ChartDataset dataset)
		{

			// Any dataset that is not an EventSimpleDataset is cast to EventGroupDataset, so other
			// types throw.
			if (ChartSupport.IsKindOf(dataset, "EventSimpleDataset"))
			{
				((EventSimpleDataset)dataset).UpdateDataArraysWithEventValues();
			}
			else
			{
				((EventGroupDataset)dataset).UpdateDataArraysWithEventValues();
			}
		}

		/// <summary>Calculates values used for autoscaling the coordinate's x and y axes based on the passed datasets.</summary>
		/// <param name="datasets">A list of ChartDataset objects to use to base autoscaling.</param>
		/// <param name="nroundmodeX">Roundup constant that determines if and how 'nice' values are created when calculating minimum and maximum scale values.</param>
		/// <param name="nroundmodeY">Roundup constant that determines if and how 'nice' values are created when calculating minimum and maximum scale values.</param>
		public override void AutoScale(ChartDataset[] datasets, int nroundmodeX, int nroundmodeY)
		{
			// The list is replaced, not extended. UpdateMegaDataset and
			// AutoScaleValuesToVisibleData later work from these entries. An empty array leaves
			// megaDataset as it was.
			eventDatasets.Clear();
			for (int i = 0; i < datasets.Length; i++)
			{
				eventDatasets.Add(datasets[i]);
				if (i == 0)
				{
					if (ChartSupport.IsKindOf(datasets[i], "EventSimpleDataset"))
					{
						megaDataset = (EventSimpleDataset)(datasets[i].Clone());
					}
					else
						if (ChartSupport.IsKindOf(datasets[i], "EventGroupDataset"))
					{
						EventSimpleDataset temp = ((EventGroupDataset)datasets[i]).ConvertToEventSimpleDataset();
						megaDataset = (EventSimpleDataset)(temp.Clone());
					}
				}
				else
				{
					if (ChartSupport.IsKindOf(datasets[i], "EventSimpleDataset"))
					{
						megaDataset.AppendDataset((EventSimpleDataset)datasets[i]);
					}
					else
						if (ChartSupport.IsKindOf(datasets[i], "EventGroupDataset"))
					{
						EventSimpleDataset temp = ((EventGroupDataset)datasets[i]).ConvertToEventSimpleDataset();
						megaDataset.AppendDataset(temp);
					}
				}
			}

			if (autoSortEvents == true)
			{
				megaDataset.StartingValue = AutoScaleStartingValue;
				megaDataset.SortByTimeStamp(true);
				megaDataset.RepositionBasedOnTimeStamp(timeStampResolution);
				megaDataset.UpdateDataArraysWithEventValues();
				UpdateDataArraysWithEventValues(datasets);
			}

			// The bounds come from the source datasets, which were refreshed above when
			// autoSortEvents is true. megaDataset only becomes the event scale's source.
			CalcAutoScale(datasets, eventAxis, nroundmodeX, nroundmodeY);
			GetEventScale(eventAxis).SourceDataset = megaDataset;
		}

		/// <summary>Merges the events of the passed datasets, sorts them by timestamp and repositions them at the given resolution.</summary>
		/// <param name="datasets">A list of ChartDatasets holding the events.</param>
		/// <param name="resolution">Timestamp resolution used to reposition the events.</param>
		public static void SynchronizeEventData(ChartDataset[] datasets, int resolution)
		{
			// datasets must hold at least one element, and the first must be an EventSimpleDataset
			// or an EventGroupDataset. Otherwise mergedDataset stays null and the sort call
			// throws.
			EventSimpleDataset mergedDataset = null;

			for (int i = 0; i < datasets.Length; i++)
			{
				if (i == 0)
				{
					if (ChartSupport.IsKindOf(datasets[i], "EventSimpleDataset"))
					{
						mergedDataset = (EventSimpleDataset)(((EventSimpleDataset)datasets[i]).Clone());
					}
					else
						if (ChartSupport.IsKindOf(datasets[i], "EventGroupDataset"))
					{
						EventSimpleDataset temp = ((EventGroupDataset)datasets[i]).ConvertToEventSimpleDataset();
						mergedDataset = (EventSimpleDataset)(temp.Clone());
					}
				}
				else
				{
					if (ChartSupport.IsKindOf(datasets[i], "EventSimpleDataset"))
					{
						mergedDataset.AppendDataset((EventSimpleDataset)datasets[i]);
					}
					else
						if (ChartSupport.IsKindOf(datasets[i], "EventGroupDataset"))
					{
						EventSimpleDataset temp = ((EventGroupDataset)datasets[i]).ConvertToEventSimpleDataset();
						mergedDataset.AppendDataset(temp);
					}
				}
			}

			mergedDataset.SortByTimeStamp(true);
			mergedDataset.RepositionBasedOnTimeStamp(resolution);
		}

		/// <summary>Sorts the events of the passed dataset by timestamp and repositions them at the given resolution.</summary>
		/// <param name="dataset">A ChartDataset holding the events.</param>
		/// <param name="resolution">Timestamp resolution used to reposition the events.</param>
		public static void SynchronizeEventData(ChartDataset dataset, int resolution)
		{
			EventSimpleDataset sortedDataset = null;

			if (ChartSupport.IsKindOf(dataset, "EventSimpleDataset"))
			{
				// Only the clone is sorted. The passed dataset itself is repositioned in its
				// existing order.
				sortedDataset = (EventSimpleDataset)(((EventSimpleDataset)dataset).Clone());
				sortedDataset.SortByTimeStamp(true);
				sortedDataset.RepositionBasedOnTimeStamp(resolution);
				((EventSimpleDataset)dataset).RepositionBasedOnTimeStamp(resolution);
			}
			else
				if (ChartSupport.IsKindOf(dataset, "EventGroupDataset"))
			{
				EventSimpleDataset temp = ((EventGroupDataset)dataset).ConvertToEventSimpleDataset();
				sortedDataset = (EventSimpleDataset)(temp.Clone());
				sortedDataset.SortByTimeStamp(true);
				sortedDataset.RepositionBasedOnTimeStamp(resolution);
				((EventGroupDataset)dataset).RepositionBasedOnTimeStamp(resolution);
			}
		}

		/// <summary>
		/// Only events whose position lies within the current X scale range, inclusive at both
		/// ends, are counted. If none qualify, miny and maxy keep the values the caller passed.
		/// </summary>
		private void GetYValueRangeInView(EventGroupDataset ds, ref double miny, ref double maxy)
		{
			ChartEvent chartEvent = null;
			double minValue = 0;
			double maxValue = 1;
			bool firstValue = true;

			for (int i = 0; i < ds.numberDatapoints; i++)
			{
				chartEvent = ds.GetEvent(i);
				if (chartEvent.position >= GetStartX() && chartEvent.position <= GetStopX())
				{
					// At least one value is read per event, so GetMaximum and GetMinimum never
					// receive an empty array. With 3 groups holding 3, 7 and 5, this event
					// contributes a minimum of 3 and a maximum of 7.
					int numGroups = Math.Max(1, ds.autoScaleNumberGroups);
					double[] values = new double[numGroups];
					for (int j = 0; j < numGroups; j++)
						values[j] = chartEvent.numericValues.GetElement(j);

					maxValue = ChartSupport.GetMaximum(values);
					minValue = ChartSupport.GetMinimum(values);
					if (firstValue)
					{
						maxy = maxValue;
						miny = minValue;
						firstValue = false;
					}
					else
					{
						if (maxValue > maxy)
							maxy = maxValue;
						if (minValue < miny)
							miny = minValue;
					}
				}
			}
		}

		/// <summary>
		/// This is the same in-view scan as the EventGroupDataset overload, applied to an
		/// EventSimpleDataset.
		/// </summary>
		private void GetYValueRangeInView(EventSimpleDataset ds, ref double miny, ref double maxy)
		{
			ChartEvent chartEvent = null;
			double minValue = 0;
			double maxValue = 1;
			bool firstValue = true;

			for (int i = 0; i < ds.numberDatapoints; i++)
			{
				chartEvent = ds.GetEvent(i);
				if (chartEvent.position >= GetStartX() && chartEvent.position <= GetStopX())
				{
					int numGroups = Math.Max(1, ds.autoScaleNumberGroups);
					double[] values = new double[numGroups];
					for (int j = 0; j < numGroups; j++)
						values[j] = chartEvent.numericValues.GetElement(j);

					maxValue = ChartSupport.GetMaximum(values);
					minValue = ChartSupport.GetMinimum(values);
					if (firstValue)
					{
						maxy = maxValue;
						miny = minValue;
						firstValue = false;
					}
					else
					{
						if (maxValue > maxy)
							maxy = maxValue;
						if (minValue < miny)
							miny = minValue;
					}
				}
			}
		}

		/// <summary>Autoscales the y axis to the values of the events that lie inside the current x scale range.</summary>
		/// <param name="roundmodeY">Roundup constant that determines if and how 'nice' values are created when calculating minimum and maximum scale values.</param>
		public void AutoScaleValuesToVisibleData(int roundmodeY)
		{
			// datasetMinY and datasetMaxY carry over between iterations. A dataset with no event
			// in view therefore repeats the previous dataset's range, or 0..1 for the first. An
			// empty eventDatasets yields 0..1.
			AutoScale ay = yScale.GetCompatibleAutoScale();
			double minY = 0;
			double maxY = 1;
			double datasetMinY = 0;
			double datasetMaxY = 1;

			for (int i = 0; i < eventDatasets.Count; i++)
			{
				if (ChartSupport.IsKindOf(eventDatasets[i], "EventSimpleDataset"))
				{
					EventSimpleDataset simpleDataset = (EventSimpleDataset)eventDatasets[i];
					GetYValueRangeInView(simpleDataset, ref datasetMinY, ref datasetMaxY);
				}
				else
					if (ChartSupport.IsKindOf(eventDatasets[i], "EventGroupDataset"))
				{
					EventGroupDataset groupDataset = (EventGroupDataset)eventDatasets[i];
					GetYValueRangeInView(groupDataset, ref datasetMinY, ref datasetMaxY);
				}

				if (i == 0)
				{
					minY = datasetMinY;
					maxY = datasetMaxY;
				}
				else
				{
					if (datasetMinY < minY)
						minY = datasetMinY;
					if (datasetMaxY > maxY)
						maxY = datasetMaxY;
				}
			}

			// Only the Y scale bounds change here, whichever axis holds the events. The X range
			// stays as it is.
			ay.SetChartAutoScale(minY, maxY, 1, roundmodeY);
			ay.CalcChartAutoScaleInitialValues();
			SetScaleStartY(ay.GetFinalMin());
			SetScaleStopY(ay.GetFinalMax());
			ay = null;
		}

		/// <summary>Method calculates values used for autoscaling the coordinate's x and y axes based on the passed datasets.</summary>
		/// <param name="datasets">A list of ChartDataset objects to use to base autoscaling.</param>
		public override void AutoScale(ChartDataset[] datasets)
		{
			eventDatasets.Clear();
			for (int i = 0; i < datasets.Length; i++)
			{
				eventDatasets.Add(datasets[i]);
				if (i == 0)
				{
					if (ChartSupport.IsKindOf(datasets[i], "EventSimpleDataset"))
					{
						megaDataset = (EventSimpleDataset)(datasets[i].Clone());
					}
					else
						if (ChartSupport.IsKindOf(datasets[i], "EventGroupDataset"))
					{
						EventSimpleDataset temp = ((EventGroupDataset)datasets[i]).ConvertToEventSimpleDataset();
						megaDataset = (EventSimpleDataset)(temp.Clone());
					}
				}
				else
				{
					if (ChartSupport.IsKindOf(datasets[i], "EventSimpleDataset"))
					{
						megaDataset.AppendDataset((EventSimpleDataset)datasets[i]);
					}
					else
						if (ChartSupport.IsKindOf(datasets[i], "EventGroupDataset"))
					{
						EventSimpleDataset temp = ((EventGroupDataset)datasets[i]).ConvertToEventSimpleDataset();
						megaDataset.AppendDataset(temp);
					}
				}

			}
			if (autoSortEvents == true)
			{
				megaDataset.StartingValue = AutoScaleStartingValue;
				megaDataset.SortByTimeStamp(true);
				megaDataset.RepositionBasedOnTimeStamp(timeStampResolution);
				megaDataset.UpdateDataArraysWithEventValues();
				UpdateDataArraysWithEventValues(datasets);
			}

			// These are fixed round modes, the same as in the single-dataset AutoScale.
			CalcAutoScale(datasets, eventAxis, 1, 2);
			GetEventScale(eventAxis).SourceDataset = megaDataset;
		}


		/// <summary>Calculates and applies scale values based on passed ChartDataset.</summary>
		/// <param name="dataset">ChartDataset to use to base autoscaling.</param>
		/// <param name="eventaxis">Axis events lie.</param>
		/// <param name="nroundmodeX">Roundup constant that determines if and how 'nice' values are created when calculating minimum and maximum scale values.</param>
		/// <param name="nroundmodeY">Roundup constant that determines if and how 'nice' values are created when calculating minimum and maximum scale values.</param>
		protected void CalcAutoScale(ChartDataset dataset, int eventaxis,
			int nroundmodeX, int nroundmodeY)
		{
			// ax autoscales data index 0 and ay autoscales data index 1. Which physical axis each
			// result lands on depends on eventaxis below.
			AutoScale ax, ay;

			ax = xScale.GetCompatibleAutoScale();
			ay = yScale.GetCompatibleAutoScale();

			ax.theChartCoordinates = this;
			ay.theChartCoordinates = this;

			ax.SetChartAutoScale(dataset, 0, nroundmodeX);
			ax.CalcChartAutoScaleDataset();
			ay.SetChartAutoScale(dataset, 1, nroundmodeY);
			ay.CalcChartAutoScaleDataset();

			if (eventaxis == 0)
			{
				// With events on X, the event range is padded by RoundDownAdjust below and
				// RoundUpAdjust above. With the default 1.0 pads, events spanning 3..10 give an X
				// scale of 2..11.
				SetPhysScale(ax.GetFinalMin() - autoScaleRoundDownAdjust, ay.GetFinalMin(),
					ax.GetFinalMax() + autoScaleRoundUpAdjust, ay.GetFinalMax());
				// This widens a range that is too narrow. Events all at 5 pad to 4..6, a width of
				// 2, which is under minScaleRange 4, so the stop moves to 4 + 4 = 8.
				if ((ScaleMaxX - ScaleMinX) < minScaleRange)
					ScaleStopX = ScaleMinX + minScaleRange;
			}
			else
			{
				// With events on Y, the results are swapped. ax, computed from the x data (index
				// 0), sets the Y bounds with padding, and ay sets the X bounds.
				SetPhysScale(ay.GetFinalMin(), ax.GetFinalMin() - autoScaleRoundDownAdjust,
					ay.GetFinalMax(), ax.GetFinalMax() + autoScaleRoundUpAdjust);
				if ((ScaleMaxY - ScaleMinY) < minScaleRange)
					ScaleStopY = ScaleMinY + minScaleRange;
			}
			ax = null;
			ay = null;

		}

		/// <summary>Calculates and applies scale values based on passed list of ChartDatasets.</summary>
		/// <param name="datasets">A list of ChartDatasets to use to base autoscaling.</param>
		/// <param name="eventaxis">Axis events lie.</param>
		/// <param name="nroundmodeX">Roundup constant that determines if and how 'nice' values are created when calculating minimum and maximum scale values.</param>
		/// <param name="nroundmodeY">Roundup constant that determines if and how 'nice' values are created when calculating minimum and maximum scale values.</param>
		protected void CalcAutoScale(ChartDataset[] datasets, int eventaxis,
			int nroundmodeX, int nroundmodeY)
		{
			// This is the same mapping as the single-dataset CalcAutoScale, but the bounds come
			// from the individual datasets, not from megaDataset.
			AutoScale ax, ay;

			ax = xScale.GetCompatibleAutoScale();
			ay = yScale.GetCompatibleAutoScale();

			ax.theChartCoordinates = this;
			ay.theChartCoordinates = this;

			ax.SetChartAutoScale(datasets, 0, nroundmodeX);
			ax.CalcChartAutoScaleDatasets();
			ay.SetChartAutoScale(datasets, 1, nroundmodeY);
			ay.CalcChartAutoScaleDatasets();

			if (eventaxis == 0)
			{
				SetPhysScale(ax.GetFinalMin() - autoScaleRoundDownAdjust, ay.GetFinalMin(),
					ax.GetFinalMax() + autoScaleRoundUpAdjust, ay.GetFinalMax());
				if ((ScaleMaxX - ScaleMinX) < minScaleRange)
					ScaleStopX = ScaleMinX + minScaleRange;
			}
			else
			{
				SetPhysScale(ay.GetFinalMin(), ax.GetFinalMin() - autoScaleRoundDownAdjust,
					ay.GetFinalMax(), ax.GetFinalMax() + autoScaleRoundUpAdjust);
				if ((ScaleMaxY - ScaleMinY) < minScaleRange)
					ScaleStopY = ScaleMinY + minScaleRange;
			}
			ax = null;
			ay = null;

		}

		/// <summary>Returns the EventScale object.</summary>
		/// <param name="axis">Axis index constant - 0 for X axis or 1 for Y axis.</param>
		/// <returns>Returns this object's EventScale object for the X or Y scale.</returns>
		public EventScale GetEventScale(int axis)
		{
			// This returns null when the requested axis's scale is not an EventScale. The
			// time-scale getters dereference the result without checking.
			EventScale tempEvent = null;

			if (axis == 0)
			{
				Scale tempScale = GetXScale();
				if (ChartSupport.IsKindOf(tempScale, "EventScale"))
					tempEvent = (EventScale)GetXScale();
			}
			else
			{
				Scale tempScale = GetYScale();
				if (ChartSupport.IsKindOf(tempScale, "EventScale"))
					tempEvent = (EventScale)GetYScale();
			}

			return (tempEvent);
		}

		/// <summary>Gets the last ChartEvent in the coordinate.</summary>
		public ChartEvent LastEvent
		{
			get
			{
				// This throws when megaDataset holds no events. After a sorted autoscale it is the
				// latest event; with autoSortEvents false it is the last one appended.
				return (megaDataset.chartEvents[megaDataset.chartEvents.Length - 1]);
			}
		}

		/// <summary>Gets the first ChartEvent in the coordinate.</summary>
		public ChartEvent FirstEvent
		{
			get
			{
				// This throws when megaDataset holds no events. It is the earliest event only if
				// the events were sorted.
				return (megaDataset.chartEvents[0]);
			}
		}

		/// <summary>Gets MegaDataset - the EventSimpleDataset object that holds all the events from all Datasets.</summary>
		public EventSimpleDataset MegaDataset
		{
			get
			{
				// This returns the live object. UpdateMegaDataset refills the same instance, but
				// the AutoScale overloads assign a new one, so a reference held across them can go
				// stale.
				return (megaDataset);
			}
		}

		/// <summary>Gets/Sets TimeStampResolution - Timestamp resolution used when repositioning events.</summary>

		public int TimeStampResolution
		{
			get
			{
				return timeStampResolution;
			}
			set
			{
				// A change takes effect only at the next AutoScale or UpdateMegaDataset, where
				// events are repositioned.
				timeStampResolution = value;
			}
		}

		/// <summary>Sets the starting scale bound for xscale or yscale date axis.</summary>
		/// <param name="start">Starting date for axis.</param>
		public virtual void SetTimeScaleStart(ChartCalendar start)
		{
			double tempstart;
			// Dates are converted through megaDataset, so the result depends on the most recently
			// merged events. The start setters pass mode 1 and the stop setters pass mode 2.
			tempstart = megaDataset.ConvertDateToScale(start, 1);

			// Only the start bound of the event axis changes. The other three bounds are passed
			// through unchanged.
			if (eventAxis == 0)
				SetPhysScale(tempstart, ScaleStartY, ScaleStopX, ScaleStopY);
			else
				SetPhysScale(ScaleStartX, tempstart, ScaleStopX, ScaleStopY);
		}

		/// <summary>Sets the starting scale bound for xscale or yscale date axis.</summary>
		/// <param name="axis">X or Y axis: 0 for the X axis, 1 for the Y axis.</param>
		/// <param name="start">Starting date for axis.</param>
		public virtual void SetTimeScaleStart(int axis, ChartCalendar start)
		{
			double tempstart;
			tempstart = megaDataset.ConvertDateToScale(start, 1);
			// Unlike the one-argument form, the axis is chosen explicitly here rather than taken
			// from eventAxis.
			if (axis == 0)
				SetPhysScale(tempstart, ScaleStartY, ScaleStopX, ScaleStopY);
			else
				SetPhysScale(ScaleStartX, tempstart, ScaleStopX, ScaleStopY);
		}

		/// <summary>Sets the stopping scale bound for xscale or yscale date axis.</summary>
		/// <param name="axis">X or Y axis: 0 for the X axis, 1 for the Y axis.</param>
		/// <param name="stop">Stopping date for axis.</param>
		public virtual void SetTimeScaleStop(int axis, ChartCalendar stop)
		{
			double tempstop;
			tempstop = megaDataset.ConvertDateToScale(stop, 2);

			// Only the stop bound of the chosen axis changes.
			if (axis == 0)
				SetPhysScale(ScaleStartX, ScaleStartY, tempstop, ScaleStopY);
			else
				SetPhysScale(ScaleStartX, ScaleStartY, ScaleStopX, tempstop);
		}

		/// <summary>Sets the stopping scale bound for xscale or yscale date axis.</summary>
		/// <param name="stop">Stopping date for axis.</param>
		public virtual void SetTimeScaleStop(ChartCalendar stop)
		{
			double tempstop;
			tempstop = megaDataset.ConvertDateToScale(stop, 2);

			if (eventAxis == 0)
				SetPhysScale(ScaleStartX, ScaleStartY, tempstop, ScaleStopY);
			else
				SetPhysScale(ScaleStartX, ScaleStartY, ScaleStopX, tempstop);
		}

		/// <summary> Method gets starting Time scale value for specified axis of this object.</summary>
		/// <param name="axis">Specifies x or y axis - 0 for the X axis, 1 for the Y axis.</param>
		/// <returns>Returns ChartCalendar corresponding to current value of scale's starting numerical value.</returns>
		public ChartCalendar GetTimeScaleStart(int axis)
		{
			EventScale tempScale = GetEventScale(axis);

			// The axis must hold an EventScale, or GetEventScale returns null and this call
			// throws.
			return tempScale.GetScaleDateStart();
		}

		/// <summary> Method gets ending Time scale value for specified axis of this object.</summary>
		/// <param name="axis">Specifies x or y axis - 0 for the X axis, 1 for the Y axis.</param>
		/// <returns>Returns ChartCalendar corresponding to current value of scale's ending numerical value.</returns>
		public ChartCalendar GetTimeScaleStop(int axis)
		{
			EventScale tempScale = GetEventScale(axis);

			return tempScale.GetScaleDateStop();
		}

		/// <summary> Method gets starting Time scale value for the event axis of this object.</summary>
		/// <returns>Returns ChartCalendar corresponding to current value of scale's starting numerical value.</returns>
		public ChartCalendar GetTimeScaleStart()
		{
			EventScale tempScale = GetEventScale(eventAxis);

			return tempScale.GetScaleDateStart();
		}

		/// <summary> Method gets ending Time scale value for the event axis of this object.</summary>
		/// <returns>Returns ChartCalendar corresponding to current value of scale's ending numerical value.</returns>
		public ChartCalendar GetTimeScaleStop()
		{
			EventScale tempScale = GetEventScale(eventAxis);

			return tempScale.GetScaleDateStop();
		}

		/// <summary>Gets or sets starting Time scale value for axis of this object based on the scale constraint of that axis.</summary>
		/// <value>As ChartCalendar value, corresponds to current value of scale's starting numerical value at 'autoscale' endpoints on axis.</value>

		public ChartCalendar TimeScaleStart
		{
			get
			{
				return (GetTimeScaleStart());
			}
			set
			{
				SetTimeScaleStart(value);
			}
		}

		/// <summary>Gets or sets ending Time scale value for axis of this object based on the scale constraint of that axis.</summary>
		/// <value>As ChartCalendar value, corresponds to current value of scale's ending numerical value at 'autoscale' endpoints on axis.</value>

		public ChartCalendar TimeScaleStop
		{
			get
			{
				return (GetTimeScaleStop());
			}
			set
			{
				SetTimeScaleStop(value);
			}
		}


		/// <summary>Gets or sets AutoScaleRoundUpAdjust - Autoscaling roundup adjustment value. Used to set scaling time scale range when time range is very small.</summary>
		public double AutoScaleRoundUpAdjust
		{
			get
			{
				return (autoScaleRoundUpAdjust);
			}
			set
			{
				// This pad is applied only by CalcAutoScale, not in the empty or single-event
				// branches.
				autoScaleRoundUpAdjust = value;
			}
		}

		/// <summary>Gets or sets AutoScaleRoundDownAdjust - Autoscaling RoundDown adjustment value. Used to set scaling time scale range when time range is very small.</summary>
		public double AutoScaleRoundDownAdjust
		{
			get
			{
				return (autoScaleRoundDownAdjust);
			}
			set
			{
				autoScaleRoundDownAdjust = value;
			}
		}

		/// <summary>Gets or sets AutoScaleStartingValue - Starting value used when auto-scaling in timescale mode.</summary>
		public double AutoScaleStartingValue
		{
			get
			{
				return (autoScaleStartingValue);
			}
			set
			{
				// This is copied into megaDataset.StartingValue only when autoSortEvents is true.
				autoScaleStartingValue = value;
			}
		}

	}
}
