using System;
using System.Drawing;
using System.Collections;
using System.Drawing.Drawing2D;
#pragma warning disable 1591
namespace com.ixnerel.chart2dnet
{
/// <summary>
/// EventAxis encapsulates information used to define a generic axis, such as the axis scale (ticks
/// and limits), and the axis attributes - line color and line style.  In most cases, the
/// InitAxis( ) and CalcAutoAxis( ) methods are used to initialize and configure an axis.
/// <para>
/// The EventAxis class is used to create an event indicator axis that is associated with a lines chart
/// or a regulat axis (see XYPlot.eventAxis).
/// </para>
/// In lines charts, the SimpleDataset
/// class and DataPoint classes have a <i>XValueAsString</i> property that can be used to postion
/// the event indicator correctly in the chart.  Positioning in the x-axis is accomplished
/// by setting the events in the the EventDataset chartEvents array
/// and associating the indices in the
/// simpleDataset properties with the proper indices in the chartEvents array.
/// <para>
/// Alternatively, for regular axis charts (not lines charts), the EventAxis events array and the
/// data points array arguments must have the same size.
/// </para>
/// </summary>
/// <seealso cref="SimpleDataset"/>
/// <seealso cref="DataPoint"/>
/// <seealso cref="EventDataset"/>
/// <seealso cref="EventCoordinates"/>
/// <seealso cref="EventAxis"/>
/// <seealso cref="ChartEvent"/>
/// <seealso cref="Axis"/>
/// <seealso cref="ChartObj"/>
/// <seealso cref="ChartException"/>
/// <seealso cref="DataSeriesAttributes"/>
/// <seealso cref="Point2D"/>
/// <seealso cref="BeldaToEnums"/>

public class EventAxis : Axis
{
	internal EventArray tickEventArray = null;

	internal EventCoordinates eventCoords = null;

	internal ChartObj.TICK_RULE tickRule = ChartObj.TICK_RULE.MINORCROSSOVEREVENT_MAJORCROSSOVEREVENT;

	internal int majorTickCrossoverEventSecondLine = EventCoordinates.DAY_OF_MONTH; // secondary major event tick line

	internal int majorTickCrossoverEvent = EventCoordinates.HOUR_OF_DAY;

	internal int minorTickCrossoverEvent = EventCoordinates.MINUTE;

	internal double axisTickSpace = 1; // in Seconds

	/// <summary>Sets the minimum number of labeled major ticks, which is used with the CalcAutoAxis
	/// method to determine the axis labels and ticks. <i>Default value is 4.</i></summary>
	/// <remark>This value must be greater than 1.</remark>
	/// <seealso cref="CalcAutoAxis()"/>
	internal int axisMinMajorTicks = 4;

	/// <summary>Sets the maximum number of iterations performed by the CalcAutoAxis methods internal
	/// algorithm to determine the correct axis minimum, maximum, labels, and ticks.
	/// <i>Default vaule is 20.</i></summary>
	/// <seealso cref="CalcAutoAxis()"/>

	internal int axisMaxIterations = 20;

	/// <summary>Sets the minimum tick spacing, which is used with the CalcAutoAxis
	/// methods to determine the axis labels and ticks. <i>Default value is 0.5.</i> Defines the minimum time step
	/// when calculating the axis ticks. For seconds resolution files it is necessary to make this smaller than 1.0 sec.
	/// </summary>
	/// <remark>This value must be non-zero.</remark>
	/// <seealso cref="CalcAutoAxis()"/>
	internal double axisMinRange = .5;

	/// <summary>Minimum distance in screen coordinates between consecutive minor ticks.  Used to prevent adding ticks that
	/// will show up to close to each other on screen. <i>Default is 4.</i> </summary>
	/// <seealso cref="CalcAutoAxis()"/>
	internal double tickMarkCloseLimit = 4;

	//------------------------------------------------------------
	// Constructor

	/// <summary> Constructs an EventAxis object.  </summary>
	public EventAxis()
	{
		InitDefaults();
	}

	void	InitDefaults()
	{
		chartObjType	= EVENT_AXIS;
	}

	//------------------------------------------------------------------
	// InitAxis( )
	// This methods allows you to set the physical coordinates, the axis
	// type (X or Y), the minimum, and the maximum.
	//
	// tickmark values are calculated as follows -
	// tickvalue = axisTickOrigin + n * axisTickSpace
	// where axisTickOrigin and axisTickSpace are members of the
	// Axis class.
	//
	//------------------------------------------------------------------

    /// <summary> ErrorCheck method to make sure all EventAxis attributes are valid.  </summary>
    /// <param name="nerror">The current error number contained in ChartObj. If the ChartObj error number is different that 0,
    /// the current error number is returned. Otherwise, all EventAxis attributes are checked to make sure
    /// they are valid, and a new error number is set if errors are found. </param>
    /// <returns>The error number. </returns>
    public override int ErrorCheck(int nerror)
    {
        // If there is a major classification error, stop checking.

        // nerror is the current error the object knows about.

        FixAxisValues();

        // Only an earlier error takes precedence; a zero tick spacing is reported before the base
        // class checks run.
        if ((nerror == 0) && (axisTickSpace == 0))
        {
            nerror = ChartException.ERR_NULLTICKSPACE;
        }

        return base.ErrorCheck(nerror);
    }

	//------------------------------------------------------------
	// Copy( )

	/// <summary> Sets the parameters of this EventAxis instance to the parameters of the EventAxis argument. The EventAxis clone and Copy methods are similiar, except that clone is an instance method (it implements the <i>IClonable</i> interface), while Copy is a static method. </summary>
	/// <param name="source">The EventAxis used to set the parameters of this EventAxis instance. </param>

	public void Copy(EventAxis source)
	{
		if (source != null)
		{
			base.Copy(source);

			axisTickSpace             = source.axisTickSpace;
			tickRule                  = source.tickRule;
			majorTickCrossoverEvent   = source.majorTickCrossoverEvent;
			minorTickCrossoverEvent   = source.minorTickCrossoverEvent;
			majorTickCrossoverEventSecondLine   = source.majorTickCrossoverEventSecondLine;
			eventCoords               = source.eventCoords;
			// The event array is shared between the copies, not duplicated.
			tickEventArray            = source.tickEventArray;
		}
	}

	//------------------------------------------------------------
	// clone( )

    /// <summary> Makes a copy of this EventAxis instance. Since EventAxis implements IClonable interface, the returned object needs to be cast to an EventAxis before you can access its members and methods. Except for actual copies of the physical transform and the axis labels, copies of all other axis components are made. </summary>
    /// <returns> The clone of this EventAxis object instance. </returns>

    public override Object Clone()
	{
		EventAxis retval = new EventAxis();

		retval.Copy(this);

		return(retval);
	}

	/// <summary>Function to validate the given axis value and fix the value if invalid.</summary>
    /// <returns> axismin is assigned the smaller value of axismax and axismin, and axismax is assigned the greater
	/// value of axismax and axismin.</returns>
	void FixAxisValues()
	{
		double savemin;
		double savemax;

		savemin = axisMin;
		savemax = axisMax;

		axisMin = Math.Min(savemin,savemax);
		axisMax = Math.Max(savemin,savemax);
		// A zero-width range is widened so the scale never divides by zero. For example, 5..5
		// becomes 0..5, -3..-3 becomes -3..0, and 0..0 becomes 0..1.
		if (axisMin == axisMax)
		{
			if (axisMin == 0)
				axisMax = 1;
			else if (axisMin < 0)
				axisMax = 0;
			else
			if (axisMin > 0)
				axisMin = 0;
		}

		// The tick origin moves only if the range was actually changed, so a user-set origin
		// survives a valid range.
		if ((savemin != axisMin) || (savemax != axisMax))
			axisTickOrigin = axisMin;
	}

	//------------------------------------------------------------------
	// InitAxis( )
	// This methods allows you to set the physical coordinates, the
	// axis type (X or Y), as well as the the attributes - the
	// color and style.
	//
	// tickmark values are calculated as follows -
	// tickvalue = tickorigin + n * tickspace
	// where tickorigin and tickspace are members of the
	// Axis class.
	//
	// Use this form of InitAxis if you want to preset the axis range to
	// to something different than that from the chart.
	//------------------------------------------------------------------
    /// <summary>Defines the axis.
	/// </summary>
    /// <remarks>
    /// <para>
	/// The <i>tickrule</i> arguement tells the EventAxis how to set axis size when the axis scale is changed.  Valid tick rules are:
	/// </para>
	/// <blockquote>
	/// <i>MINORCROSSOVEREVENT_MAJORCROSSOVEREVENT<br></br>
	/// MAJORCROSSOVEREVENT<br></br>
	/// MAJOREVENT<br></br>
	/// MINOREVENT_MAJOREVENT     </i>
	/// </blockquote>
	/// </remarks>
	public void InitAxis(PhysicalCoordinates transform,ChartObj.TICK_RULE tickrule,int axtype,double minval,double maxval)
	{
		if (ChartSupport.IsKindOf(transform,"EventCoordinates"))
		{
			tickEventArray = ((EventCoordinates)transform).megaDataset.chartEvents;
			eventCoords = (EventCoordinates)transform;
		}
		tickRule = tickrule;
		SetChartObjScale(transform);
		axisType = axtype;
        axisMin = Math.Min(minval, maxval);
        axisMax = Math.Max(minval,maxval);
		axisTickOrigin = axisMin;
	}

	public void InitAxis(PhysicalCoordinates transform, ChartObj.TICK_RULE tickrule, int axtype)
	{
		// Get the axis range from the chart size for this coordinate.
        if (ChartSupport.IsKindOf(transform, "EventCoordinates"))
		{
			tickEventArray = ((EventCoordinates)transform).megaDataset.chartEvents;
			eventCoords = (EventCoordinates)transform;
		}
		InitAxis(transform,tickrule,axtype,transform.GetStart(axtype),transform.GetStop(axtype));
	}

	public override void InitAxis(PhysicalCoordinates transform,int axtype)
	{
		// Get the axis range from the chart size for this coordinate.
		if (ChartSupport.IsKindOf(transform,"EventCoordinates"))
		{
			tickEventArray = ((EventCoordinates)transform).megaDataset.chartEvents;
			eventCoords = (EventCoordinates)transform;
		}
		InitAxis(transform,tickRule,axtype,transform.GetStart(axtype),transform.GetStop(axtype));
	}

	//------------------------------------------------------------------
	// Constructor
	// Initializing axis by defining the range and physical transform.
	// Axis range and location are from the physical transform.
	// Axis attirbutes, labels, ticks are defined by preset values.
	//------------------------------------------------------------------
    /// <summary>
    /// EventAxis constructor.
    /// </summary>
    /// <param name="transform">
    /// An EventCoordinates containing the axis values.
    /// </param>
    /// <param name="tickrule">
    /// Tickrule to use for axis
    /// </param>
    /// <param name="axtype">
    /// EventAxis type, valid values are X_AXIS and Y_AXIS.
    /// </param>
    /// <remarks>
    /// <para>
    /// The <i>tickrule</i> arguement tells the EventAxis how to set axis size when the axis scale is changed.  Valid tick rules are:
    /// </para>
    /// <blockquote>
    /// <i>MINORCROSSOVEREVENT_MAJORCROSSOVEREVENT<br></br>
    /// MAJORCROSSOVEREVENT<br></br>
    /// MAJOREVENT<br></br>
    /// MINOREVENT_MAJOREVENT     </i>
    /// </blockquote>
    /// </remarks>
    ///
	public EventAxis(EventCoordinates transform,ChartObj.TICK_RULE tickrule,int axtype)
	{
        InitDefaults();

		// A null transform leaves only the defaults set. The tick array and scale stay null, and
		// CalcAutoAxis later returns early because chartObjScale is null.
		if (transform == null)
			return;
		tickEventArray = transform.megaDataset.chartEvents;
		eventCoords = transform;
		InitAxis (transform,tickrule,axtype,transform.GetStart(axtype),transform.GetStop(axtype));
		CalcAutoAxis();
	}

	//------------------------------------------------------------------
	// Constructor
	// Initializing axis by defining the range and physical transform.
	// Axis range and location are from the physical transform.
	// Axis attirbutes, labels, ticks are defined by preset values.
	//------------------------------------------------------------------
	/// <summary> EventAxis constructor. </summary>
	/// <param name="transform"> An EventCoordinates containing the axis values. </param>
	/// <param name="axtype"> EventAxis type, valid values are X_AXIS and Y_AXIS. </param>
	public EventAxis(EventCoordinates transform,int axtype)
	{
        InitDefaults();

		if (transform == null)
			return;
		tickEventArray = transform.megaDataset.chartEvents;
		eventCoords = transform;
		InitAxis (transform,tickRule,axtype,transform.GetStart(axtype),transform.GetStop(axtype));
		CalcAutoAxis();
	}

	//------------------------------------------------------------------
	// Constructor
	// Initializing axis by defining the range and physical transform.
	// This form of InitAxis allows you to set up the axis for a range
	// greater than the full range of the chart.
	//------------------------------------------------------------------
	/// <summary> EventAxis constructor. </summary>
    /// <param name="transform"> An EventCoordinates containing the axis values. </param>
    /// <param name="tickrule"> Tickrule to use for axis </param>
    /// <param name="axtype"> EventAxis type, valid values are X_AXIS and Y_AXIS. </param>
    /// <param name="minval"> Sets the axis scale minimum value. </param>
    /// <param name="maxval"> Sets the axis scale maximum value. </param>
    /// <remarks>
	/// <para>
	/// The <i>tickrule</i> arguement tells the EventAxis how to set axis size when the axis scale is changed.  Valid tick rules are:
	/// </para>
	/// <blockquote>
	/// <i>MINORCROSSOVEREVENT_MAJORCROSSOVEREVENT<br></br>
	/// MAJORCROSSOVEREVENT<br></br>
	/// MAJOREVENT<br></br>
	/// MINOREVENT_MAJOREVENT     </i>
	/// </blockquote>
	/// <para>
	/// Use this form of InitAxis if you want to preset the axis range to
	/// to something different than that from the chart.
	/// </para>
	/// </remarks>
	public EventAxis(EventCoordinates transform,ChartObj.TICK_RULE tickrule,int axtype,double minval,double maxval)
	{
        InitDefaults();
		if (transform == null)
			return;
		tickEventArray = transform.megaDataset.chartEvents;
		eventCoords = transform;
		InitAxis (transform,tickrule,axtype,minval,maxval);
		CalcAutoAxis(tickrule,minval,maxval);
	}

    /// <summary> EventAxis constructor. </summary>
    /// <param name="transform"> An EventCoordinates containing the axis values. </param>
    /// <param name="tickrule"> Tickrule to use for axis </param>
    /// <param name="minval"> Sets the axis scale minimum value. </param>
    /// <param name="maxval"> Sets the axis scale maximum value. </param>
    /// <remarks>
    /// <para>
    /// The <i>tickrule</i> arguement tells the EventAxis how to set axis size when the axis scale is changed.  Valid tick rules are:
    /// </para>
    /// <blockquote>
    /// <i>MINORCROSSOVEREVENT_MAJORCROSSOVEREVENT<br></br>
    /// MAJORCROSSOVEREVENT<br></br>
    /// MAJOREVENT<br></br>
    /// MINOREVENT_MAJOREVENT     </i>
    /// </blockquote>
    /// <para>
    /// Use this form of InitAxis if you want to preset the axis range to
    /// to something different than that from the chart.
    /// </para>
    /// </remarks>
    public EventAxis(EventCoordinates transform, ChartObj.TICK_RULE tickrule,double minval, double maxval)
	{
        InitDefaults();
        if (transform == null)
	        return;
	    tickEventArray = transform.megaDataset.chartEvents;
	    eventCoords = transform;
	    InitAxis (transform, tickrule, 0, minval, maxval);
	    CalcAutoAxis(tickrule, minval, maxval);
	}

    /// <summary> EventAxis constructor. </summary>
    /// <param name="transform"> An EventCoordinates containing the axis values. </param>
	public EventAxis(EventCoordinates transform)
	{
	    // Axis type 0 is passed to GetStart and GetStop, as in the four-argument constructor.
	    int axtype = 0;
        InitDefaults();

		if (transform == null)
			return;
		tickEventArray = transform.megaDataset.chartEvents;
		eventCoords = transform;
		InitAxis (transform,tickRule,axtype,transform.GetStart(axtype),transform.GetStop(axtype));
		CalcAutoAxis();
	}

	//-------------------------------------------------------
	// CalcNumberEventsWithinScale( )
	// Returns the number of events within the current eventscale of an event coordinates.
	//-------------------------------------------------------
	public int CalcNumEventsWithinScale()
	{
		int numEvents = 0;

		double position = 0;

		int eventDataset = 0;

		// Only the first event dataset is counted.
		for (eventDataset=0; eventDataset<1; eventDataset++)
		{
			EventSimpleDataset eventDS = (EventSimpleDataset)eventCoords.eventDatasets[eventDataset];

			for (int j=0; j<eventDS.NumberDatapoints; j++)
			{
				position = eventDS[j].x;

				if ((position >= eventCoords.ScaleMinX) && (position <= eventCoords.ScaleMaxX))
					numEvents++;
			}
		}

		return numEvents;
	}

	//------------------------------------------------------------
	// CalcAutoAxis( )

	/// <summary> Sets axis limits that are multiples of fixed intervals of the data set range. The <i>tickrule</i> arguement tells the EventAxis how to set axis size when the axis scale is changed.  Valid tick rules are:
	///	<para>
    /// <i>MINORCROSSOVEREVENT_MAJORCROSSOVEREVENT </i>- essentially picks the axis range to start at the beginning of the proceeding hour, day, month, or year.
	/// <i>MAJORCROSSOVEREVENT</i> - the same as MINORCROSSOVEREVENT_MAJORCROSSOVEREVENT, except there are no minor ticks.  Only major tick labels are displayed.
	/// <i>MAJOREVENT</i> - labels at the beginning of every hour, day, month, or year.
	/// <i>MINOREVENT_MAJOREVENT</i> - minor and major ticks at hour, day, month, or year boundaries
    /// </para>
	/// </summary>
    /// <remarks>
	/// <ul>
	/// <li>CalcAutoAxisMinorEventMajorCrossoverEvent - ticks at indivdiual events, labels at major events.</li>
	/// <li>CalcAutoAxisMajorCrossoverEvent - only major ticks, no minor ticks.</li>
	/// <li>CalcAutoAxisMajorEvent - every tick is major with labels, no minor ticks.</li>
	/// </ul>
	/// </remarks>
    /// <seealso cref="TICK_RULE"/>
    /// <seealso cref="ChartSupport.IsEnum"/>
    /// <seealso cref="ChartSupport.IsPowerTwo"/>
    /// <seealso cref="ChartSupport.Log10Ex"/>

    public override void CalcAutoAxis()
	{
		if (chartObjScale == null)
			return;

		// MINOREVENT_MAJOREVENT has no case here, so this overload leaves the ticks unchanged for
		// that rule.
		switch(tickRule)
		{
			case  ChartObj.TICK_RULE.MINORCROSSOVEREVENT_MAJORCROSSOVEREVENT:
				CalcAutoAxisMinorEventMajorCrossoverEvent();
				break;
			case  ChartObj.TICK_RULE.MAJORCROSSOVEREVENT:
				CalcAutoAxisMajorCrossoverEvent();
				break;
			case  ChartObj.TICK_RULE.MAJOREVENT:
				CalcAutoAxisMajorEvent();
				break;
		}
	}

	private void CalcAutoAxisMajorEvent()
	{
		if (chartObjScale == null)
			return;

		EventAutoScale autoaxis = new EventAutoScale((EventCoordinates)chartObjScale,axisType,EventCoordinates.EventScaleEnum.SCENARIOSCALE);

		InitAxis (chartObjScale,tickRule,axisType);

		// Set the axis locations to the start of the eventscale.
		if (axisType == X_AXIS)
			SetAxisIntercept(chartObjScale.GetStartY());
		else
			SetAxisIntercept(chartObjScale.GetStartX());

		// The EventAutoScale is built before InitAxis, so it reads the scale as it stood before
		// the axis range was reset from the transform.
		SetAxisTicks (autoaxis.GetLabelsOrigin(),autoaxis.GetTickInterval(),autoaxis.GetAxisMinorTicksPerMajor());

		// no minor ticks
		axisMinorNthTick = 1;
		// With both Nth values at 1, every in-range event becomes a major tick.
		axisMajorNthTick = 1;

		// INSTEAD OF CALLING DefineAxisTicks() here, call a different version that calculates position differently.
		DefineEventAxisTicks();
	}

	private void CalcAutoAxisMinorEventMajorCrossoverEvent()
	{
		if (chartObjScale == null)
			return;

		EventAutoScale autoaxis = new EventAutoScale((EventCoordinates)chartObjScale,axisType,EventCoordinates.EventScaleEnum.SCENARIOSCALE);

		InitAxis (chartObjScale,tickRule,axisType);
		// Set the axis locations to the start of the eventscale.
		if (axisType == X_AXIS)
			SetAxisIntercept(chartObjScale.GetStartY());
		else
			SetAxisIntercept(chartObjScale.GetStartX());

		SetAxisTicks (autoaxis.GetLabelsOrigin(),autoaxis.GetTickInterval(),autoaxis.GetAxisMinorTicksPerMajor());

		majorTickCrossoverEvent = autoaxis.MajorTickCrossoverEvent;
		minorTickCrossoverEvent = autoaxis.MinorTickCrossoverEvent;
		majorTickCrossoverEventSecondLine = autoaxis.majorTickCrossoverEventSecondLine;

		axisMinorNthTick = autoaxis.NthTickMinor;
		axisMajorNthTick = autoaxis.NthTickMajor;

		DefineEventAxisTicks();

		// The calendar difference is in milliseconds; dividing by 1000 gives seconds, the unit
		// axisMinRange is compared with.
		double timeRangeSeconds = Math.Abs(autoaxis.DateStart.GetCalendarMsecs()-autoaxis.DateStop.GetCalendarMsecs())/EventCoordinates.MSECS_PER_SEC;

		int	maxiterations = 0;
		if (GetNumMajorTicks(axisTicksArrayList) < this.axisMinMajorTicks)
		{
			do
			{
				// This loop leaves early when the total tick count, minor ticks included, is
				// already no greater than axisMinMajorTicks. In that case halving the time range
				// would not raise the major count.
				if (axisTicksArrayList.Count <= this.axisMinMajorTicks)
					break;

				// Each pass halves the assumed time range so that EventAutoScale picks finer
				// crossover fields. For example, 86400 s halves to 43200 and then to 21600, until
				// axisMinRange, axisMaxIterations or enough major ticks ends the loop.
				timeRangeSeconds /= 2;

				autoaxis.CalcTimeBaseValues(timeRangeSeconds);

				majorTickCrossoverEvent = autoaxis.MajorTickCrossoverEvent;
				minorTickCrossoverEvent = autoaxis.MinorTickCrossoverEvent;
				majorTickCrossoverEventSecondLine = autoaxis.majorTickCrossoverEventSecondLine;

				axisMinorNthTick = autoaxis.NthTickMinor;
				axisMajorNthTick = autoaxis.NthTickMajor;

				DefineEventAxisTicks();

				maxiterations = maxiterations + 1;
			} while ((timeRangeSeconds > axisMinRange) && (maxiterations < axisMaxIterations) && (GetNumMajorTicks(axisTicksArrayList)<this.axisMinMajorTicks));
		}

		// compute the axis tick labels.
		if (axisLabels != null)
			axisLabels.CalcAutoAxisLabels();
	}

	private int GetNumMajorTicks(ArrayList ticklist)
	{
		int numMajor = 0;

		for (int i=0; i<ticklist.Count; i++)
		{
			TickMark temptick = (TickMark)(ticklist[i]);
			if ((temptick.tickType == MAJOR_TICK) || (temptick.tickType == MAJOR_TICK_LINE))
				numMajor++;
		}

		return numMajor;
	}

	private int GetNumMinorTicks(ArrayList ticklist)
	{
		int numminor = 0;

		for (int i=0; i<ticklist.Count; i++)
		{
			TickMark temptick = (TickMark)(ticklist[i]);
			if (temptick.tickType == MINOR_TICK)
				numminor++;
		}

		return numminor;
	}


	private void CalcAutoAxisMajorCrossoverEvent()
	{
		if (chartObjScale == null)
			return;

		EventAutoScale autoaxis = new EventAutoScale((EventCoordinates)chartObjScale,axisType,EventCoordinates.EventScaleEnum.SCENARIOSCALE);

		InitAxis (chartObjScale,tickRule,axisType);
		// Set the axis locations to the start of the eventscale.
		if (axisType == X_AXIS)
			SetAxisIntercept(chartObjScale.GetStartY());
		else
			SetAxisIntercept(chartObjScale.GetStartX());

		SetAxisTicks (autoaxis.GetLabelsOrigin(),autoaxis.GetTickInterval(),autoaxis.GetAxisMinorTicksPerMajor());

		majorTickCrossoverEvent = autoaxis.MajorTickCrossoverEvent;
		majorTickCrossoverEventSecondLine = autoaxis.majorTickCrossoverEventSecondLine;
		axisMajorNthTick = autoaxis.NthTickMajor;

		DefineEventAxisTicks();

		double timeRangeSeconds = Math.Abs(autoaxis.DateStart.GetCalendarMsecs() - autoaxis.DateStop.GetCalendarMsecs()) /EventCoordinates.MSECS_PER_SEC;

		int	maxiterations = 0;

		// CalcAutoAxis calls this method only for MAJORCROSSOVEREVENT, so this refinement loop
		// runs only when TickRule has changed in between.
		if ((tickRule == ChartObj.TICK_RULE.MINORCROSSOVEREVENT_MAJORCROSSOVEREVENT) || (tickRule == ChartObj.TICK_RULE.MINOREVENT_MAJOREVENT))
		{
			if (this.GetNumMajorTicks(this.axisTicksArrayList) < this.axisMinMajorTicks)
			{
				do
				{
					// reduce the time range

					if (GetNumMajorTicks(this.axisTicksArrayList)<2)
						timeRangeSeconds /= 4;
					else
						timeRangeSeconds /= 2;

					autoaxis.CalcTimeBaseValues(timeRangeSeconds);

					majorTickCrossoverEvent = autoaxis.MajorTickCrossoverEvent;
					majorTickCrossoverEventSecondLine = autoaxis.majorTickCrossoverEventSecondLine;
					axisMajorNthTick = autoaxis.NthTickMajor;

					DefineEventAxisTicks();

					maxiterations = maxiterations + 1;
				} while ((timeRangeSeconds > axisMinRange) && (maxiterations < axisMaxIterations) && (GetNumMajorTicks(this.axisTicksArrayList)<this.axisMinMajorTicks));
			}
		}

		// compute the axis tick labels.
		if (axisLabels != null)
			axisLabels.CalcAutoAxisLabels();
	}

    /// <summary> Sets axis limits that are multiples of fixed intervals of the data set range. The <i>tickrule</i> arguement tells the EventAxis how to set axis size when the axis scale is changed.  Valid tick rules are:
	///	<para>
    /// <i>MINORCROSSOVEREVENT_MAJORCROSSOVEREVENT </i>- essentially picks the axis range to start at the beginning of the proceeding hour, day, month, or year.
	/// <i>MAJORCROSSOVEREVENT</i> - the same as MINORCROSSOVEREVENT_MAJORCROSSOVEREVENT, except there are no minor ticks.  Only major tick labels are displayed.
	/// <i>MAJOREVENT</i> - labels at the beginning of every hour, day, month, or year.
	/// <i>MINOREVENT_MAJOREVENT</i> - minor and major ticks at hour, day, month, or year boundaries</para></summary>
    /// <param name="tickrule"> Tickrule to use for axis </param>
    /// <param name="rmin"> Sets the data minimum value. </param>
    /// <param name="rmax"> Sets the data maximum value. </param>
    /// <seealso cref="TICK_RULE"/>
    /// <seealso cref="ChartSupport.IsEnum"/>
    /// <seealso cref="ChartSupport.IsPowerTwo"/>
    /// <seealso cref="ChartSupport.Log10Ex"/>
	public void CalcAutoAxis(ChartObj.TICK_RULE tickrule,double rmin,double rmax)
	{
		if (chartObjScale == null)
			return;

		int modeval = 1;

		tickRule = tickrule;

		// tell EventAutoScale which scale mode (tickmarks or scenario) is currently being shown.
		switch(tickRule)
		{
			case  ChartObj.TICK_RULE.MINOREVENT_MAJOREVENT:
				modeval = 2;
				break;
			case  ChartObj.TICK_RULE.MINORCROSSOVEREVENT_MAJORCROSSOVEREVENT:
				modeval = 1;
				break;
			case  ChartObj.TICK_RULE.MAJORCROSSOVEREVENT:
				modeval = 1;
				break;
			case  ChartObj.TICK_RULE.MAJOREVENT:
				modeval = 2;
				break;
		}

		// modeval is 2 for the rules that tick every event and 1 for the crossover rules. This
		// tells EventAutoScale which kind of spacing it is sizing.
		EventAutoScale autoaxis = new EventAutoScale((EventCoordinates)ChartObjScale,rmin,rmax,axisType,EventCoordinates.EventScaleEnum.SCENARIOSCALE,modeval);

		InitAxis (chartObjScale,tickrule,axisType);
		// Set the axis locations to the start of the eventscale.
		if (axisType == X_AXIS)
			SetAxisIntercept(chartObjScale.GetStartY());
		else
			SetAxisIntercept(chartObjScale.GetStartX());

		SetAxisTicks (autoaxis.GetLabelsOrigin(),autoaxis.GetTickInterval(),autoaxis.GetAxisMinorTicksPerMajor());

		majorTickCrossoverEvent = autoaxis.MajorTickCrossoverEvent;
		minorTickCrossoverEvent = autoaxis.MinorTickCrossoverEvent;
		majorTickCrossoverEventSecondLine = autoaxis.majorTickCrossoverEventSecondLine;

		axisMinorNthTick = autoaxis.NthTickMinor;
		axisMajorNthTick = autoaxis.NthTickMajor;

		DefineEventAxisTicks();

		double timeRangeSeconds = Math.Abs(autoaxis.DateStart.GetCalendarMsecs()- autoaxis.DateStop.GetCalendarMsecs())/EventCoordinates.MSECS_PER_SEC;

		int	maxiterations = 0;

		if (GetNumMajorTicks(this.axisTicksArrayList) < axisMinMajorTicks)
		{
			do
			{
				// reduce the time range
				if (GetNumMajorTicks(this.axisTicksArrayList)<2)
					timeRangeSeconds /= 4;
				else
					timeRangeSeconds /= 2;

				autoaxis.CalcTimeBaseValues(timeRangeSeconds);

				majorTickCrossoverEvent = autoaxis.MajorTickCrossoverEvent;
				minorTickCrossoverEvent = autoaxis.MinorTickCrossoverEvent;
				majorTickCrossoverEventSecondLine = autoaxis.majorTickCrossoverEventSecondLine;

				axisMinorNthTick = autoaxis.NthTickMinor;
				axisMajorNthTick = autoaxis.NthTickMajor;

				DefineEventAxisTicks();

				maxiterations = maxiterations + 1;
			} while ((timeRangeSeconds > axisMinRange) && (maxiterations < axisMaxIterations) && (GetNumMajorTicks(this.axisTicksArrayList)<this.axisMinMajorTicks));
		}

		// compute the axis tick labels.
		if (axisLabels != null)
			axisLabels.CalcAutoAxisLabels();
	}

	public void SetAxisTicks(double tickorigin, double tickspace,int ntickspermajor)
	{
		axisTickOrigin = tickorigin;
		axisTickSpace = tickspace;
		axisMinorTicksPerMajor = ntickspermajor;
		updateFlag = true;
	}

	public void SetAxisTicks(double tickorigin, double tickspace,int nminortickspermajor,double minorticklength,double majorticklength,int tickdir)
	{
		axisTickOrigin = tickorigin;
		axisTickSpace = tickspace;
		axisMinorTicksPerMajor = nminortickspermajor;
		axisMinorTickLength = minorticklength;
		axisMajorTickLength = majorticklength;
		axisTickDir = tickdir;
		updateFlag = true;
	}

	public override int CalcAxisLabelsDecimalPos()
	{
		double tickspacing = GetAxisMinorTicksPerMajor()*GetAxisTickSpace();

		// For example, 4 minor ticks per major times a spacing of 0.25 gives 1.0, whose log10 is
		// 0, so 0 decimals. A spacing of 0.5 gives log10 0.301, floor 0, so 0 decimals. A product
		// of 0.05 gives 2.
		return -(int)Math.Floor(ChartSupport.Log10Ex(tickspacing));
	}

	public void DrawLinearAxis(GraphicsPath path)
	{
		chartObjScale.SetCurrentAttributes(chartObjAttributes);

		// Calculate the ticks and labels.

		DefineEventAxisTicks();

		DrawAxis (path);
	}

	//---------------------------------------------------------
	//	AddAxisTick( )
	//
	//	This method adds an axis tick to the minor or major tick
	// list.
	//---------------------------------------------------------
    /// <summary> Creates an TickMark from the given arguments and then adds it to the specified Artraylist in the param.

    /// This method is called internally by DefineAxisTicks( ) and that is where the tick labels and axis gridlines are drawn.<seealso cref="TickMark"/> </summary>
    /// <param name="ev"> An event. </param>
    /// <param name="startp"> Specifies the coordinates for the starting position of the mark. </param>
    /// <param name="stopp"> Specifies the coordinates for the stopping position of the mark. </param>
    /// <param name="rtickvalue"> A real number specifying the position of the tick on the axis in real-world coordinates (as opposed to display coordinates, which is another method that specifies the position of the tick mark. </param>
    /// <param name="ticktype"> The type of the tick. It can be either MAJOR_TICK or MINOR_TICK </param>
    /// <returns> The return value is the number of major and minor tick marks currently in the axis. </returns>

	public int AddAxisTick(ChartEvent ev,Point2D startp,Point2D stopp,double rtickvalue,int ticktype)
	{
		maxNumTickMarks = CalcMaxNumTickMarks();

		// Once the list reaches CalcMaxNumTickMarks, further ticks are silently dropped. The count
		// is still returned, so callers can tell that the limit was hit.
		if (axisTicksArrayList.Count < maxNumTickMarks)
		{
		TickMark newtick = new TickMark(startp,stopp,rtickvalue,ticktype);

		newtick.tickEvent = ev;
		// Each tick keeps its event and timestamp so that the labels can be formatted from the
		// calendar time rather than from the axis position.
		newtick.tickDate = ev.TimeStamp;

		axisTicksArrayList.Add(newtick);
		}

		return (axisTicksArrayList.Count);
	}

	//------------------------------------------------------
	// GetCrossOverTimeBase()
	// Returns the calendar field that corresponds to the current event type.
	//------------------------------------------------------
	private int GetCrossOverTimeBase(int crossoverevent)
	{
		int timebase = ChartCalendar.DAY_OF_YEAR;

		switch(crossoverevent)
		{
			case EventCoordinates.DAY_OF_MONTH:
				timebase = ChartCalendar.DAY_OF_YEAR;
				break;
			case EventCoordinates.WEEK_OF_MONTH:
				timebase = ChartCalendar.WEEK_OF_YEAR;
				break;
			case EventCoordinates.MONTH:
				timebase = ChartCalendar.MONTH;
				break;
			case EventCoordinates.YEAR:
				timebase = ChartCalendar.YEAR;
				break;
			case EventCoordinates.HOUR_OF_DAY:
				timebase = ChartCalendar.HOUR;
				break;
			case EventCoordinates.MINUTE:
				timebase = ChartCalendar.MINUTE;
				break;
			case EventCoordinates.SECOND:
				timebase = ChartCalendar.SECOND;
				break;
			case EventCoordinates.MILLISECOND:
				timebase = ChartCalendar.MILLISECOND;
				break;
		}

		return timebase;
	}

	//------------------------------------------------------
	// CheckCrossOverEvent()
	// Returns true or false depending wheher the current time and the last time cross-over the
	// current timebase based event.  A cross-over occurs if last time is not equals to the
	// current time.
	//------------------------------------------------------
	private bool CheckCrossOverEvent(ChartCalendar curtime,ChartCalendar lasttime,int crossoverevent)
	{
		bool  alarm = false;

		switch(crossoverevent)
		{
			case EventCoordinates.DAY_OF_MONTH:
				if (curtime.Get(ChartCalendar.DAY_OF_YEAR) != lasttime.Get(ChartCalendar.DAY_OF_YEAR))
					alarm = true;

				break;
			case EventCoordinates.WEEK_OF_MONTH:
				if (curtime.Get(ChartCalendar.WEEK_OF_YEAR) != lasttime.Get(ChartCalendar.WEEK_OF_YEAR))
					alarm = true;

				break;
			case EventCoordinates.MONTH:
				if (curtime.Get(ChartCalendar.MONTH) != lasttime.Get(ChartCalendar.MONTH))
					alarm = true;

				break;
			case EventCoordinates.YEAR:
				if (curtime.Get(ChartCalendar.YEAR) !=lasttime.Get(ChartCalendar.YEAR))
				{
					alarm = true;
				}
				break;
			case EventCoordinates.HOUR_OF_DAY:
				if (curtime.Get(ChartCalendar.HOUR) != lasttime.Get(ChartCalendar.HOUR))
					alarm = true;

				break;
			case EventCoordinates.MINUTE:
				if (curtime.Get(ChartCalendar.MINUTE)!= lasttime.Get(ChartCalendar.MINUTE))
					alarm = true;

				break;
			case EventCoordinates.SECOND:
				if (curtime.Get(ChartCalendar.SECOND) != lasttime.Get(ChartCalendar.SECOND))
					alarm = true;

				break;
			case EventCoordinates.MILLISECOND:
				if (curtime.Get(ChartCalendar.MILLISECOND) != lasttime.Get(ChartCalendar.MILLISECOND))
					alarm = true;

				break;
		}

		return alarm;
	}

	private bool CheckCrossOverEventx(ChartCalendar curtime,ChartCalendar lasttime,int crossoverevent)
	{
		bool  alarm = false;

		switch(crossoverevent)
		{
			case EventCoordinates.DAY_OF_MONTH:
				if ((curtime.Get(ChartCalendar.DAY_OF_YEAR) != lasttime.Get(ChartCalendar.DAY_OF_YEAR)) || (CheckCrossOverEvent(curtime,lasttime,EventCoordinates.WEEK_OF_MONTH)))
					alarm = true;

				break;
			case EventCoordinates.WEEK_OF_MONTH:
				if ((curtime.Get(ChartCalendar.WEEK_OF_YEAR) != lasttime.Get(ChartCalendar.WEEK_OF_YEAR)) || (CheckCrossOverEvent(curtime,lasttime,EventCoordinates.MONTH)))
					alarm = true;

				break;
			case EventCoordinates.MONTH:
				if ((curtime.Get(ChartCalendar.MONTH)!= lasttime.Get(ChartCalendar.MONTH)) || (CheckCrossOverEvent(curtime,lasttime,EventCoordinates.YEAR)))
					alarm = true;

				break;
			case EventCoordinates.YEAR:
				if (curtime.Get(ChartCalendar.YEAR) !=lasttime.Get(ChartCalendar.YEAR))
				{
					alarm = true;
				}
				break;
			case EventCoordinates.HOUR_OF_DAY:
				if ((curtime.Get(ChartCalendar.HOUR) != lasttime.Get(ChartCalendar.HOUR)) || (CheckCrossOverEvent(curtime,lasttime,EventCoordinates.DAY_OF_MONTH)))
					alarm = true;

				break;
			case EventCoordinates.MINUTE:
				if ((curtime.Get(ChartCalendar.MINUTE) != lasttime.Get(ChartCalendar.MINUTE)) || (CheckCrossOverEvent(curtime,lasttime,EventCoordinates.HOUR_OF_DAY)))
					alarm = true;

				break;
			case EventCoordinates.SECOND:
				if ((curtime.Get(ChartCalendar.SECOND) != lasttime.Get(ChartCalendar.SECOND)) || (CheckCrossOverEvent(curtime,lasttime,EventCoordinates.MINUTE)))
					alarm = true;

				break;
			case EventCoordinates.MILLISECOND:
				if ((curtime.Get(ChartCalendar.MILLISECOND) != lasttime.Get(ChartCalendar.MILLISECOND)) || (CheckCrossOverEvent(curtime,lasttime,EventCoordinates.SECOND)))
					alarm = true;

				break;

		}

		return alarm;
	}

	//------------------------------------------------------
	// IncrementTickCounter()
	// Returns the timebase specific counter for the given time.
	// For the year timebase the counter is incremented.
	//------------------------------------------------------
	private int IncrementTickCounter(int counter,int timebase,ChartCalendar thistime)
	{
		switch(timebase)
		{
			case EventCoordinates.DAY_OF_MONTH:
				counter = thistime.Get(ChartCalendar.DAY_OF_YEAR);
				break;
			case EventCoordinates.WEEK_OF_MONTH:
				counter = thistime.Get(ChartCalendar.WEEK_OF_YEAR);
				break;
			case EventCoordinates.MONTH:
				counter = thistime.Get(ChartCalendar.MONTH);
				break;
			case EventCoordinates.YEAR:
				// YEAR uses a running count because the year number itself would not wrap in step
				// with the other counters.
				counter++;
				break;
			case EventCoordinates.HOUR_OF_DAY:
				// HOUR_OF_DAY is read here, while the crossover tests use HOUR.
				counter = thistime.Get(ChartCalendar.HOUR_OF_DAY);
				break;
			case EventCoordinates.MINUTE:
				counter = thistime.Get(ChartCalendar.MINUTE);
				break;
			case EventCoordinates.SECOND:
				counter = thistime.Get(ChartCalendar.SECOND);
				break;
			case EventCoordinates.MILLISECOND:
				counter = thistime.Get(ChartCalendar.MILLISECOND);
				break;
		}

		return counter;
	}

	//----------------------------------------------------
	// DefineEventAxisTicks( )
	//
	//	This routine fills in the axis tick list by
	// examining each event position to determine if
	// it is a major or minor tick based on the tick rule
	// and the timebase information of the events.
	//----------------------------------------------------
	public void DefineEventAxisTicks()
	{
		double atickvalue = 0;

		int timeValueCounter = 0;

		int prevminor = 0;

		int	prevmajor = 0;

		// This value is overwritten before use on every path that reads it.
		int ticktype = EventTicks.MAJOR_WITHLINE;

		Point2D startpt = new Point2D();
		Point2D stoppt = new Point2D();

		int tickstagger = 0;

		int firstEvent = 0;
		int lastEvent = 1;

		double lastMinorTickPosition = 0;

		// Mega Event Array
		EventArray evarray;

		// Reset the axis ticks marks array.
		ResetAxisTicks();

		// tickEventArray is set only when the transform is an EventCoordinates. Calling this
		// method without one dereferences null.
		evarray = tickEventArray;

		firstEvent = 0;
		lastEvent = evarray.Length;

		ChartEvent curEvent = null;

		if (tickRule == ChartObj.TICK_RULE.MINOREVENT_MAJOREVENT) // ALL EVENTS - simplified logic
		{
			for (int j=firstEvent; j<lastEvent; j++)
			{
				curEvent = evarray[j];

				// skip if.
				if (curEvent.Position < axisMin)
					continue;

				// break out if.
				if (curEvent.Position > axisMax)
					return;

				// timeValueCounter is reset to 0 after each major and then incremented, so every
				// axisMinorTicksPerMajor-th visible event is major. For example, with 5 the events
				// at counts 0,5,10 are major. A value of 0 would throw on the modulo.
				if ((timeValueCounter % axisMinorTicksPerMajor) == 0)
				{
					ticktype = EventTicks.MAJOR;
				}
				else
				{
					ticktype = EventTicks.MINOR;
				}

				// calc the tick stagger.  Number of major ticks between tick stagger updates.
				tickstagger = majorTickCntr % numTickStagger;

				atickvalue = curEvent.Position;

				// Minor events are thinned by axisMinorNthTick within a group. Major events are
				// thinned by the running majorTickCntr.
				if (((ticktype == EventTicks.MINOR) && ((timeValueCounter % axisMinorNthTick) == 0)) || ((ticktype == EventTicks.MAJOR) && ((majorTickCntr % axisMajorNthTick) == 0)))
				{
					CalcCartesianTickPoint (atickvalue,ticktype,startpt,stoppt,tickstagger);

					AddAxisTick(curEvent,startpt,stoppt,atickvalue,ticktype);
				}

				if (ticktype == EventTicks.MAJOR)
				{
					majorTickCntr++;
					timeValueCounter = 0;
				}
				timeValueCounter++;
			}

			return;
		}

		if (tickRule == ChartObj.TICK_RULE.MAJOREVENT)
		{
			for (int j=firstEvent; j<lastEvent; j++)
			{
				curEvent = evarray[j];

				// skip if.
				if (curEvent.Position < axisMin)
					continue;

				// break out if.
				if (curEvent.Position > axisMax)
					return;

				ticktype = EventTicks.MAJOR;

				// calc the tick stagger.  Number of major ticks between tick stagger updates.
				tickstagger = majorTickCntr % numTickStagger;

				atickvalue = curEvent.Position;

				// timeValueCounter advances with every visible event, so every axisMajorNthTick-th
				// event gets a tick.
				if ((timeValueCounter % axisMajorNthTick) == 0)
				{
					CalcCartesianTickPoint (atickvalue,ticktype,startpt,stoppt,tickstagger);

					AddAxisTick(curEvent,startpt,stoppt, atickvalue,ticktype);
				}
				timeValueCounter++;

				if (ticktype == EventTicks.MAJOR)
				{
					majorTickCntr++;
				}
			}
			return;
		}

		if (tickRule == ChartObj.TICK_RULE.MINORCROSSOVEREVENT_MAJORCROSSOVEREVENT)
		{
			// Minor and Major ticks.

			ChartEvent lastEv = null;
			ChartEvent lastMajorEv = null;

			bool majorTickCross = false;
			bool minorTickCross = false;
			bool	secondLineTickCross = false;

			#region For each data point...

			for (int j=firstEvent; j<lastEvent; j++)
			{
				curEvent = evarray[j];

				// Runs only on the first event in the array, even when that event lies before
				// axisMin; off-scale events then overwrite lastEv so crossovers are judged against
				// the last hidden event.
				if (lastEv == null)
				{
					lastEv = (ChartEvent)curEvent.Clone();
					ChartCalendar newTime = lastEv.TimeStamp;
					int timebase = GetCrossOverTimeBase(this.minorTickCrossoverEvent);
					// The seed copy is backed off one unit of the minor crossover field so the
					// first visible event always registers a minor crossover against it and
					// receives a tick.
					newTime.Add(timebase,-1);
					lastEv.TimeStamp = (ChartCalendar)newTime.Clone();

					lastMajorEv = (ChartEvent)lastEv.Clone();
					lastMajorEv.TimeStamp = (ChartCalendar)newTime.Clone();
				}

				if (curEvent.Position < axisMin)
				{
					// Events left of axisMin draw nothing but become the comparison point, so the
					// first visible event ticks only if its calendar field differs from the last
					// hidden one.
					lastEv = (ChartEvent)curEvent.Clone();
					continue;
				}
				else if (curEvent.Position > axisMax)
				{
					// Returning here assumes evarray is sorted by Position; every event after the
					// first one past axisMax is never examined.
					return;
				}

				#region Get the current and prior tick counter, and check if this point is a major crossover or a minor crossover...
				prevmajor = majorTickCntr;

				// IncrementTickCounter returns the calendar field value for most timebases, not a
				// running count, so majorTickCntr can go backwards when the field wraps. YEAR is
				// the only field that counts upward.
				majorTickCntr = IncrementTickCounter (majorTickCntr,majorTickCrossoverEvent,curEvent.TimeStamp);

				prevminor = timeValueCounter;

				timeValueCounter = IncrementTickCounter (timeValueCounter,minorTickCrossoverEvent,curEvent.TimeStamp);

				// Both crossover tests compare against the previous event, not against the
				// previous tick, so a thinned-out boundary still consumes the crossover.
				majorTickCross = this.CheckCrossOverEvent(curEvent.TimeStamp,lastEv.TimeStamp,majorTickCrossoverEvent);
				minorTickCross = this.CheckCrossOverEvent(curEvent.TimeStamp,lastEv.TimeStamp,minorTickCrossoverEvent);

				// The second-line check is made only in ALLDATASCALE mode. In any other mode
				// secondLineTickCross keeps its last value, which starts as false.
				if (eventCoords.GetEventScaleMode() == EventCoordinates.EventScaleEnum.ALLDATASCALE)
				{
					// check to see if it is also a major crossover event
					secondLineTickCross = this.CheckCrossOverEvent (curEvent.TimeStamp,lastMajorEv.TimeStamp,this.majorTickCrossoverEventSecondLine);
				}
				#endregion Get the current and prior tick counter, and check if this point is a major crossover or a minor crossover...

				if ((majorTickCross == true) || (minorTickCross == true))
				{

					if (majorTickCross == true)
					{

						// calc the tick stagger.  Number of major ticks between tick stagger updates.
						tickstagger = majorTickCntr % numTickStagger;

						// Calc the axis tickvalue from the active event position on the artificial axis points array.
						atickvalue = curEvent.Position;

						if (majorTickCross == true)
						{
							if ((majorTickCntr % axisMajorNthTick) == 0)
							{
								CalcCartesianTickPoint (atickvalue,EventTicks.MAJOR,startpt,stoppt,tickstagger);
								if (secondLineTickCross == false)
								{
									AddAxisTick(curEvent,startpt,stoppt, atickvalue,EventTicks.MAJOR);
								}
								else
								{
									// MAJOR_WITHLINE marks a major tick that also crosses the
									// second-line field. lastMajorEv is then reset so that the
									// next second-line crossover is measured from here.
									AddAxisTick(curEvent,startpt,stoppt, atickvalue,EventTicks.MAJOR_WITHLINE);
									lastMajorEv = (ChartEvent)curEvent.Clone();
								}
							}
							else
							{
								// The major counter can jump several steps between consecutive
								// events (for example 3 to 7 when hours are skipped). If any
								// skipped value is a multiple of axisMajorNthTick, one major tick
								// is placed at the current event, so a gap in the data never hides
								// an Nth boundary.
								for (int majorcounter = prevmajor+1; majorcounter<=majorTickCntr; majorcounter++)
								{
									if ((majorcounter % axisMajorNthTick) == 0)
									{
										CalcCartesianTickPoint (atickvalue,EventTicks.MAJOR,startpt,stoppt,tickstagger);
										if (secondLineTickCross == false)
										{
											AddAxisTick(curEvent,startpt,stoppt, atickvalue,EventTicks.MAJOR);
											break;
										}
										AddAxisTick(curEvent,startpt,stoppt, atickvalue,EventTicks.MAJOR_WITHLINE);
										lastMajorEv = (ChartEvent)curEvent.Clone();
										break;
									}
								}
							}
						}

						if (minorTickCross)
						{
							if ((timeValueCounter % axisMinorNthTick) == 0)
							{
								CalcCartesianTickPoint (atickvalue,EventTicks.MINOR,startpt,stoppt,tickstagger);

								// The closeness test compares screen coordinates along the axis
								// direction: x for an X axis, y otherwise.
								double tickvalue = (axisType == X_AXIS) ? startpt.x : startpt.y;

								// Minor ticks closer than tickMarkCloseLimit screen units to the
								// previous minor tick are dropped. lastMinorTickPosition holds
								// the screen position of the last accepted minor tick.
								if (Math.Abs(tickvalue - lastMinorTickPosition) > tickMarkCloseLimit)
								{
									AddAxisTick(curEvent,startpt,stoppt, atickvalue,EventTicks.MINOR);
									lastMinorTickPosition = tickvalue;
								}

							}
							else
							{
								int	newtimevalc = timeValueCounter;

								// The minor counter wraps at its field's modulus (for example
								// minute 58 to minute 2). Adding GetTimeModuloValue unwraps it:
								// with 60, 2 becomes 62, so the loop checks 59..62 for an Nth
								// multiple.
								if (prevminor+1 > timeValueCounter)
									newtimevalc = timeValueCounter +this.GetTimeModuloValue(minorTickCrossoverEvent);

								for (int i=prevminor+1; i<=newtimevalc; i++)
								{
									if ((i % axisMinorNthTick) == 0)
									{
										CalcCartesianTickPoint (atickvalue,EventTicks.MINOR,startpt,stoppt,tickstagger);
										double tickvalue = (axisType == X_AXIS) ? startpt.x : startpt.y;

										if (Math.Abs(tickvalue - lastMinorTickPosition) > tickMarkCloseLimit)
										{
											AddAxisTick(curEvent,startpt,stoppt, atickvalue,EventTicks.MINOR);
											lastMinorTickPosition = tickvalue;
										}
										break;
									}
								}
							}
						}
					} // end of check whether is major crossover
					else if (minorTickCross == true)
					{
						tickstagger = 0;
						// Calc the axis tickvalue from the active event position on the artificial axis points array.
						atickvalue = curEvent.Position;

						if (minorTickCross)
						{
							if ((timeValueCounter % axisMinorNthTick) == 0)
							{
								CalcCartesianTickPoint (atickvalue,EventTicks.MINOR,startpt,stoppt,tickstagger);

								double tickvalue = (axisType == X_AXIS) ? startpt.x : startpt.y;

								if (Math.Abs(tickvalue - lastMinorTickPosition) > tickMarkCloseLimit)
								{
									AddAxisTick(curEvent,startpt,stoppt, atickvalue,EventTicks.MINOR);
									lastMinorTickPosition = tickvalue;
								}
							}
							else
							{
								int	newtimevalc = timeValueCounter;

								if (prevminor+1 > timeValueCounter)
									newtimevalc = timeValueCounter +this.GetTimeModuloValue(minorTickCrossoverEvent);

								// This loop stops before newtimevalc, while the loop for the
								// major-crossover path includes it.
								for (int i=prevminor+1; i<newtimevalc; i++)
								{
									if ((i % axisMinorNthTick) == 0)
									{
										CalcCartesianTickPoint (atickvalue,EventTicks.MINOR,startpt,stoppt,tickstagger);

										double tickvalue = (axisType == X_AXIS) ? startpt.x : startpt.y;

										if (Math.Abs(tickvalue - lastMinorTickPosition) > tickMarkCloseLimit)
										{
											AddAxisTick(curEvent,startpt,stoppt, atickvalue,EventTicks.MINOR);
											lastMinorTickPosition = tickvalue;
										}

										break;
									}
								}
							}
						}
					} // end of check whether is minor crossover
				}
				lastEv = curEvent;
			}
			#endregion For each data point...
			return;
		}

		if (tickRule == ChartObj.TICK_RULE.MAJORCROSSOVEREVENT)
		{
			// Major only.
			ChartEvent lastEv = null;

			bool majorTickCross = false;
			bool	secondLineTickCross = false;

			#region For each data point...

			for (int j=firstEvent; j<lastEvent; j++)
			{
				curEvent = evarray[j];

				if (curEvent.Position < axisMin)
				{
					lastEv = curEvent;
					continue;
				}
				else if (curEvent.Position > axisMax)
				{
					return;
				}

				// For this rule the seed is set only when the very first array event is visible.
				// Otherwise lastEv is the last off-scale event, which is held by reference and not
				// cloned.
				if (j == firstEvent)
				{
					lastEv = (ChartEvent)curEvent.Clone();
					ChartCalendar newTime = lastEv.TimeStamp;
					int timebase = GetCrossOverTimeBase(minorTickCrossoverEvent);
					newTime.Add(timebase,-1);
					// The seed is backed off by the minor field even though only major crossovers
					// are tested here, so the first event ticks only if that step also changes the
					// major field.
					lastEv.TimeStamp = newTime;
				}

				majorTickCntr = IncrementTickCounter (majorTickCntr,majorTickCrossoverEvent,curEvent.TimeStamp);

				majorTickCross = this.CheckCrossOverEvent(curEvent.TimeStamp,lastEv.TimeStamp,majorTickCrossoverEvent);

				if (eventCoords.GetEventScaleMode() == EventCoordinates.EventScaleEnum.ALLDATASCALE)
				{
					// check to see if it is also a major crossover event
					secondLineTickCross = this.CheckCrossOverEvent (curEvent.TimeStamp,lastEv.TimeStamp,this.majorTickCrossoverEventSecondLine);
				}

				if (majorTickCross == true)
				{
					// calc the tick stagger.  Number of major ticks between tick stagger updates.
					tickstagger = majorTickCntr % numTickStagger;

					// Calc the axis tickvalue from the active event position on the artificial axis points array.
					atickvalue = curEvent.Position;

					if (majorTickCross == true)
					{
						if ((majorTickCntr % axisMajorNthTick) == 0)
						{
							CalcCartesianTickPoint (atickvalue,EventTicks.MAJOR,startpt,stoppt,tickstagger);
							AddAxisTick(curEvent,startpt,stoppt, atickvalue,EventTicks.MAJOR);
						}
					}
				}

				lastEv = curEvent;
			}
			#endregion For each data point...
		}
	}

	private int GetTimeModuloValue(int timebase)
	{
		// Unlisted timebases fall back to 60 so that the counter unwrap always adds a positive
		// span.
		int modval = EventCoordinates.SECOND_PER_MIN;

		switch(timebase)
		{
			case EventCoordinates.DAY_OF_MONTH:
				modval = EventCoordinates.DAYS_PER_YEAR;
				break;
			case EventCoordinates.WEEK_OF_MONTH:
				modval = EventCoordinates.WEEK_PER_YEAR;
				break;
			case EventCoordinates.MONTH:
				modval = EventCoordinates.MONTH_PER_YEAR;
				break;
			case EventCoordinates.YEAR:
				modval = EventCoordinates.YEAR_COUNTER_MOD;
				break;
			case EventCoordinates.HOUR_OF_DAY:
				modval = EventCoordinates.HOUR_PER_DAYS;
				break;
			case EventCoordinates.MINUTE:
				modval = EventCoordinates.MINUTES_PER_HOUR;
				break;
			case EventCoordinates.SECOND:
				modval = EventCoordinates.SECOND_PER_MIN;
				break;
			case EventCoordinates.MILLISECOND:
				modval = EventCoordinates.MSECS_PER_SEC;
				break;
		}

		return modval;
	}

	private long GetTimeBase(int timebase)
	{
		// As in GetTimeModuloValue, unknown timebases fall back to SECOND_PER_MIN. Here that is 60
		// read as milliseconds.
		long modval = EventCoordinates.SECOND_PER_MIN;

		switch(timebase)
		{
			case EventCoordinates.DAY_OF_MONTH:
				modval = EventCoordinates.MSECS_PER_DAY;
				break;
			case EventCoordinates.WEEK_OF_MONTH:
				modval = EventCoordinates.MSECS_PER_WEEK;
				break;
			case EventCoordinates.MONTH:
				modval = EventCoordinates.MSECS_PER_MONTH;
				break;
			case EventCoordinates.YEAR:
				modval = EventCoordinates.MSECS_PER_YEAR;
				break;
			case EventCoordinates.HOUR_OF_DAY:
				modval = EventCoordinates.MSECS_PER_HOUR;
				break;
			case EventCoordinates.MINUTE:
				modval = EventCoordinates.SECOND_PER_MIN*EventCoordinates.MSECS_PER_SEC;
				break;
			case EventCoordinates.SECOND:
				modval = EventCoordinates.MSECS_PER_SEC;
				break;
			case EventCoordinates.MILLISECOND:
				modval = EventCoordinates.MSECS_PER_MSEC;
				break;
		}

		return modval;
	}

	public override void Draw(Graphics g2)
	{
		FixAxisValues();
		// FixAxisValues is also called inside ErrorCheck. Any nonzero error skips drawing
		// entirely.
		if (ErrorCheck (0) != 0)
			return;

		PrePlot(g2);

        // Realize the axis line, tick (Major and/or Minor tick marks) marks
 		DrawLinearAxis (thePath);

		if (GetChartObjEnable() == 1)
			chartObjScale.DrawPath(g2,chartObjAttributes.GetCurrentPen(),thePath);

		// The path is cleared after drawing so that the next Draw builds its own path in PrePlot.
		thePath = null;
	}

    /// <summary> Checks if testpoint falls within the Axis's tickmark labels or axistitles.
    /// <para>
    /// If testpoint falls within the Axis's tickmark labels or axistitles,
    /// a ready-to-display message and corresponding data is returned via the np argument.
    /// </para>
    /// </summary>
    /// <param name="testpoint">The testpoint to check if it falls within the
    /// Axis's tickmark labels or axistitles.</param>
    /// <param name="np">Contains a message and corresponding data to display.</param>
    /// <returns>true or false.  true - the object contains the testpoint coordinates, and
    /// has a message and corresponding data to display via the np argument.</returns>
    /// <seealso cref="ChartObj.CheckIntersection(Point2D,NearestPointData)"/>
    /// <seealso cref="NearestPointData"/>
    /// <seealso cref="Point2D"/>

    public override bool CheckIntersection(Point2D testpoint, NearestPointData np)
	{
		return (DefaultCheckIntersection(testpoint,np));
	}

	//-------------------------------------------------------------
	// GetCompatibleAxisLabels( )
	//-------------------------------------------------------------

	public override AxisLabels GetCompatibleAxisLabels()
	{
		return(new EventAxisLabels(this));
	}

	//-------------------------------------------------------------
	// Property Accessor Methods
	//-------------------------------------------------------------

	public void SetAxisTickSpace(double tickspace){axisTickSpace = tickspace; updateFlag = true;}
	public double GetAxisTickSpace(){return axisTickSpace;}

	//-------------------------------------------------------------
	// Properties
	//-------------------------------------------------------------

    /// <summary>
    ///  The seperation between axis ticks, in seconds <i>default value is 1</i>
    /// </summary>
    /// <remarks>
    /// This methods sets the seperation in seconds to tick labels.
    /// This value is usually set in the class Constructor or CalcAutoAxis method.
    /// </remarks>

    public double AxisTickSpace
    {
        get
        {
            return axisTickSpace;
        }
        set
        {
            axisTickSpace = value;
        }
    }

    /// <summary>
    /// Used to set both the tickrule and the Major Tick crossover event type.
    /// </summary>
    /// <remarks>
    /// The <i>tickrule</i> arguement tells the EventAxis how to set axis size when the axis scale is changed.  Valid tick rules are:
    /// <blockquote>
    /// <i>MINORCROSSOVEREVENT_MAJORCROSSOVEREVENT <br></br>
    /// MAJORCROSSOVEREVENT<br></br>
    /// MAJOREVENT<br></br>
    /// MINOREVENT_MAJOREVENT     </i>
    /// </blockquote>
    /// </remarks>

    public ChartObj.TICK_RULE TickRule
    {
        get
        {
            return tickRule;
        }
        set
        {
            tickRule = value;
        }
    }

    /// <summary>
    /// Sets the crossover time interval that triggers a major tick mark, for event axis.
    /// <i>Default value is EventCoordinates.HOUR_OF_DAY.</i>
    /// </summary>
    /// <remarks>
    /// Used to set both the tickrule and the Major Tick crossover event type.
    /// MajorTickCrossoverEvent property sets the crossover time interval that triggers a major tick mark, for event axis.
    /// </remarks>
    /// <seealso cref="EventCoordinates.YEAR"/>
    /// <seealso cref="EventCoordinates.MONTH"/>
    /// <seealso cref="EventCoordinates.WEEK_OF_MONTH"/>
    /// <seealso cref="EventCoordinates.DAY_OF_MONTH"/>
    /// <seealso cref="EventCoordinates.HOUR_OF_DAY"/>
    /// <seealso cref="EventCoordinates.MINUTE"/>
    /// <seealso cref="EventCoordinates.FIELDS_COUNT"/>
    public int MajorTickCrossoverEvent
    {
        get
        {
            return majorTickCrossoverEvent;
        }
        set
        {
            majorTickCrossoverEvent = value;
        }
    }

    /// <summary>
    /// Sets the crossover time interval that triggers a minor tick mark, for event axis.
    /// <i>Default value is EventCoordinates.MINUTE.</i>
    /// </summary>
    /// <remarks>Used to set both the tickrule and the Minor Tick crossover event type.</remarks>
    /// <seealso cref="EventCoordinates.YEAR"/>
    /// <seealso cref="EventCoordinates.MONTH"/>
    /// <seealso cref="EventCoordinates.WEEK_OF_MONTH"/>
    /// <seealso cref="EventCoordinates.DAY_OF_MONTH"/>
    /// <seealso cref="EventCoordinates.HOUR_OF_DAY"/>
    /// <seealso cref="EventCoordinates.MINUTE"/>
    /// <seealso cref="EventCoordinates.FIELDS_COUNT"/>
    public int MinorTickCrossoverEvent
    {
        get
        {
            return minorTickCrossoverEvent;
        }
        set
        {
            minorTickCrossoverEvent = value;
        }
    }

	/// <summary> Sets the minimum distance in screen coordinates between consecutive minor ticks.  Used to prevent adding ticks that
	/// will show up to close to each other on screen. <i>Default is 4.</i> </summary>
	/// <seealso cref="CalcAutoAxis()"/>
	public double TickMarkCloseLimit
	{
		get
		{
			return tickMarkCloseLimit;
		}
		set
		{
			tickMarkCloseLimit = value;
		}
	}

    /// <summary> Sets the minimum number of labeled major ticks, which is used with the CalcAutoAxis
    /// method to determine the axis labels and ticks. <i>Default value is 4.</i></summary>
    /// <remark>This value must be greater than 1.</remark>
    /// <seealso cref="CalcAutoAxis()"/>
    public int AxisMinMajorTicks
    {
        get
        {
            return axisMinMajorTicks;
        }
        set
        {
            axisMinMajorTicks = value;
        }
    }
}
}
#pragma warning restore 1591
