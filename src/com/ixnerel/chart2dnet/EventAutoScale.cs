/*
 * Computes axis scaling for event-based charts in one of three modes read from the event dataset.
 * In time mode the steps run in a fixed order. It finds the data range and rounds it to axis end
 * points with CalcRoundAxisValues. It then derives the visible start and stop dates from the event
 * coordinates with GetStartAndEndingDates, and CalcTimeBaseValues picks tick crossover units and
 * counts from the span of those refreshed dates. In elapsed-time and cycle modes it builds a
 * LinearAutoScale or an ElapsedTimeAutoScale and copies that scaler's result into this object.
 */
using System;

namespace com.ixnerel.chart2dnet
{
public class EventAutoScale: AutoScale
{

/// <summary>
/// The mode values are compared with the EventMode of event datasets. STACK_MODE_STACKED and AXIS_Y
/// select summed group ranges, and the DATE_ROUND values choose the rounding passed to
/// ConvertScaleToDate.
/// </summary>
private const int OBJECT_TYPE_EVENTAUTOSCALE = 201;
private const int EVENT_MODE_TIME = 1;
private const int EVENT_MODE_ELAPSED_TIME = 2;
private const int EVENT_MODE_CYCLE = 3;
private const int STACK_MODE_STACKED = 1;
private const int AXIS_Y = 1;
private const int DATE_ROUND_NONE = 0;
private const int DATE_ROUND_LOWER = 1;
private const int DATE_ROUND_UPPER = 2;

/// <summary>
/// Set by CalcRoundAxisValues in axis units; the default holds only until a calculation runs.
/// </summary>
internal double tickInterval = 1.0;
internal int nthTickMajor = 1;
internal int nthTickMinor = 15;
/// <summary>
/// By default, majors cross over by hour and the second line by day of month, with minors every 15
/// minutes. CalcTimeBaseValues overwrites these from the date span.
/// </summary>
internal int majorTickCrossoverEventSecondLine = ChartObj.DAY_OF_MONTH;
internal int majorTickCrossoverEvent = ChartObj.HOUR_OF_DAY;
internal int minorTickCrossoverEvent = ChartObj.MINUTE;
internal int eventMode = EVENT_MODE_TIME;
/// <summary>
/// Changed only when GetStartAndEndingDates reaches its conversion step, so its early returns keep
/// the earlier dates.
/// </summary>
private ChartCalendar dateStart = new ChartCalendar();
private ChartCalendar dateStop = new ChartCalendar();

private void InitDefaults()
{
    chartObjType = OBJECT_TYPE_EVENTAUTOSCALE;
}

public EventAutoScale()
{
    InitDefaults();
}

/// <summary>
/// Only theDataset is inspected, including for the multi-dataset path. A dataset of neither event
/// kind gives time mode.
/// </summary>
private int GetDatasetScaleMode()
{
    int mode = EVENT_MODE_TIME;
    if (ChartSupport.IsKindOf(theDataset, "EventSimpleDataset"))
        mode = ((EventSimpleDataset)theDataset).EventMode;
    else if (ChartSupport.IsKindOf(theDataset, "EventGroupDataset"))
        mode = ((EventGroupDataset)theDataset).EventMode;
    return mode;
}

/// <summary>
/// Elapsed-time mode takes the LinearAutoScale result and cycle mode takes the ElapsedTimeAutoScale
/// result, copied over this object's base scaling state. Time mode returns false and changes
/// nothing.
/// </summary>
private bool AltCalcAutoScale(ChartDataset dataset, int naxis, int nmode)
{
    bool converted = false;
    if (ChartSupport.IsKindOf(dataset, "EventSimpleDataset"))
    {
        switch (((EventSimpleDataset)dataset).EventMode)
        {
            case EVENT_MODE_ELAPSED_TIME:
                Copy(new LinearAutoScale(dataset, naxis, nmode));
                converted = true;
                break;
            case EVENT_MODE_CYCLE:
                Copy(new ElapsedTimeAutoScale(dataset, naxis, nmode));
                converted = true;
                break;
        }
    }
    else if (ChartSupport.IsKindOf(dataset, "EventGroupDataset"))
    {
        switch (((EventGroupDataset)dataset).EventMode)
        {
            case EVENT_MODE_ELAPSED_TIME:
                Copy(new LinearAutoScale(dataset, naxis, nmode));
                converted = true;
                break;
            case EVENT_MODE_CYCLE:
                Copy(new ElapsedTimeAutoScale(dataset, naxis, nmode));
                converted = true;
                break;
        }
    }
    return converted;
}

/// <summary>
/// The mode is decided by the first dataset alone; an empty array returns false at once.
/// </summary>
private bool AltCalcAutoScale(ChartDataset[] datasets, int naxis, int nmode)
{
    bool converted = false;
    if (datasets.Length == 0) return converted;
    if (ChartSupport.IsKindOf(datasets[0], "EventSimpleDataset"))
    {
        switch (((EventSimpleDataset)datasets[0]).EventMode)
        {
            case EVENT_MODE_ELAPSED_TIME:
                Copy(new LinearAutoScale(datasets, naxis, nmode));
                converted = true;
                break;
            case EVENT_MODE_CYCLE:
                Copy(new ElapsedTimeAutoScale(datasets, naxis, nmode));
                converted = true;
                break;
        }
    }
    else if (ChartSupport.IsKindOf(datasets[0], "EventGroupDataset"))
    {
        switch (((EventGroupDataset)datasets[0]).EventMode)
        {
            case EVENT_MODE_ELAPSED_TIME:
                Copy(new LinearAutoScale(datasets, naxis, nmode));
                converted = true;
                break;
            case EVENT_MODE_CYCLE:
                Copy(new ElapsedTimeAutoScale(datasets, naxis, nmode));
                converted = true;
                break;
        }
    }
    return converted;
}

/// <summary>
/// The coordinates are stored before setup and calculation because the date lookup reads the
/// megaDataset through them.
/// </summary>
public EventAutoScale(EventCoordinates transform, ChartDataset dataset, int naxis, int nmode)
{
    InitDefaults();
    theChartCoordinates = transform;
    SetChartAutoScale(dataset, naxis, nmode);
    CalcChartAutoScaleDataset();
}

public EventAutoScale(EventCoordinates transform, ChartDataset[] datasets, int naxis, int nmode)
{
    InitDefaults();
    theChartCoordinates = transform;
    SetChartAutoScale(datasets, naxis, nmode);
    CalcChartAutoScaleDatasets();
}

public EventAutoScale(EventCoordinates transform)
{
    InitDefaults();
    theChartCoordinates = transform;
    CalcChartAutoScaleTransform();
}

public EventAutoScale(EventCoordinates transform, int naxis, int nmode)
{
    InitDefaults();
    SetChartAutoScale(transform, naxis, nmode);
    CalcChartAutoScaleTransform();
}

public EventAutoScale(EventCoordinates transform, int naxis, int nmode, int eventmode)
{
    InitDefaults();
    this.eventMode = eventmode;
    SetChartAutoScale(transform, naxis, nmode);
    CalcChartAutoScaleTransform();
}

/// <summary>
/// Starts from the given rmin and rmax instead of a dataset or coordinate range, then runs the
/// rounding, date and tick steps.
/// </summary>
public EventAutoScale(EventCoordinates transform, double rmin, double rmax, int naxis, int nmode, int eventmode)
{
    InitDefaults();
    this.eventMode = eventmode;
    theChartCoordinates = transform;
    SetChartAutoScale(rmin, rmax, naxis, nmode);
    CalcChartAutoScaleInitialValues();
}

public override int ErrorCheck(int nerror)
{
    return base.ErrorCheck(nerror);
}

/// <summary>
/// Copies the base scaling state plus the tick interval and the crossover settings.
/// </summary>
public void Copy(EventAutoScale source)
{
    base.Copy(source);
    tickInterval = source.tickInterval;
    nthTickMajor = source.nthTickMajor;
    nthTickMinor = source.nthTickMinor;
    majorTickCrossoverEventSecondLine = source.majorTickCrossoverEventSecondLine;
    majorTickCrossoverEvent = source.majorTickCrossoverEvent;
    minorTickCrossoverEvent = source.minorTickCrossoverEvent;
}

public override object Clone()
{
    EventAutoScale tmp = new EventAutoScale();
    tmp.Copy(this);
    return tmp;
}

/// <summary>
/// Returns rmin unchanged, so labelsOrigin starts at the minimum as it stands in the branch's
/// scale.
/// </summary>
private double CalcLabelStart(double rmin, double rmax, double rtickinterval, int nthtick)
{
    return rmin;
}

/// <summary>
/// This form leaves majorTickCrossoverEventSecondLine as it was; the five-argument form also sets
/// it, and the week and longer bands pass 0.
/// </summary>
private void SetTickValues(int majortickcrossover, int nthtickmajor, int minortickcrossover, int nthtickminor)
{
    nthTickMajor = nthtickmajor;
    nthTickMinor = nthtickminor;
    majorTickCrossoverEvent = majortickcrossover;
    minorTickCrossoverEvent = minortickcrossover;
}

private void SetTickValues(int majortickcrossover, int nthtickmajor, int minortickcrossover, int nthtickminor, int majorticksecondlinecrossover)
{
    nthTickMajor = nthtickmajor;
    nthTickMinor = nthtickminor;
    majorTickCrossoverEvent = majortickcrossover;
    minorTickCrossoverEvent = minortickcrossover;
    majorTickCrossoverEventSecondLine = majorticksecondlinecrossover;
}

public void CalcTimeBaseValues(ChartCalendar dmin, ChartCalendar dmax)
{
    // The span is the absolute millisecond difference in seconds, so reversed dates give the same
    // band: dates 90 s apart give 90000 ms and 90.0.
    double naxisrange = Math.Abs(dmax.GetCalendarMsecs() - dmin.GetCalendarMsecs()) / 1000.0;
    CalcTimeBaseValues(naxisrange);
}

/// <summary>
/// naxisrange is in seconds. Each band has an exclusive upper bound; the first match wins, so bands
/// must stay in ascending order. For 90 s the band below 2 minutes gives major crossover SECOND,
/// nthTickMajor 15, minor crossover SECOND, nthTickMinor 1.
/// </summary>
public void CalcTimeBaseValues(double naxisrange)
{
    double MINUTE = 60.0;
    double HOUR = 3600.0;
    double DAY = 86400.0;
    // A year is a flat 365 days, so the 2.0 * YEAR edge is 730 days.
    double YEAR = (365.0 * DAY);
    // A 3-hour span (10800 s) falls below 4 hours and gives majors every 10 minutes and minors
    // every 2 minutes.
    if (naxisrange < 0.1)
        SetTickValues(ChartObj.MILLISECOND, 10, ChartObj.MILLISECOND, 1);
    else if (naxisrange < 1)
        SetTickValues(ChartObj.MILLISECOND, 100, ChartObj.MILLISECOND, 10);
    else if (naxisrange < 5)
        SetTickValues(ChartObj.MILLISECOND, 500, ChartObj.MILLISECOND, 10);
    else if (naxisrange < (10.0))
        SetTickValues(ChartObj.SECOND, 1, ChartObj.MILLISECOND, 20);
    else if (naxisrange < (15.0))
        SetTickValues(ChartObj.SECOND, 1, ChartObj.MILLISECOND, 50);
    else if (naxisrange < (30.0))
        SetTickValues(ChartObj.SECOND, 2, ChartObj.MILLISECOND, 100);
    else if (naxisrange < (MINUTE))
        SetTickValues(ChartObj.SECOND, 5, ChartObj.MILLISECOND, 200);
    else if (naxisrange < (2.0 * MINUTE))
        SetTickValues(ChartObj.SECOND, 15, ChartObj.SECOND, 1);
    else if (naxisrange < (4.0 * MINUTE))
        SetTickValues(ChartObj.SECOND, 30, ChartObj.SECOND, 2);
    else if (naxisrange < (7.0 * MINUTE))
        SetTickValues(ChartObj.MINUTE, 1, ChartObj.SECOND, 5);
    else if (naxisrange < (10.0 * MINUTE))
        SetTickValues(ChartObj.MINUTE, 1, ChartObj.SECOND, 10);
    else if (naxisrange < (15.0 * MINUTE))
        SetTickValues(ChartObj.MINUTE, 2, ChartObj.SECOND, 15);
    else if (naxisrange < (30.0 * MINUTE))
        SetTickValues(ChartObj.MINUTE, 2, ChartObj.SECOND, 15);
    else if (naxisrange < (HOUR))
        SetTickValues(ChartObj.MINUTE, 2, ChartObj.SECOND, 10);
    else if (naxisrange < (2.0 * HOUR))
        SetTickValues(ChartObj.MINUTE, 5, ChartObj.MINUTE, 1);
    else if (naxisrange < (4.0 * HOUR))
        SetTickValues(ChartObj.MINUTE, 10, ChartObj.MINUTE, 2);
    else if (naxisrange < (7.0 * HOUR))
        SetTickValues(ChartObj.HOUR_OF_DAY, 1, ChartObj.MINUTE, 5);
    else if (naxisrange < (10.0 * HOUR))
        SetTickValues(ChartObj.HOUR_OF_DAY, 1, ChartObj.MINUTE, 10);
    else if (naxisrange < (15.0 * HOUR))
        SetTickValues(ChartObj.HOUR_OF_DAY, 2, ChartObj.MINUTE, 15);
    else if (naxisrange < (30.0 * HOUR))
        SetTickValues(ChartObj.HOUR_OF_DAY, 2, ChartObj.MINUTE, 15);
    else if (naxisrange < (2.0 * DAY))
        SetTickValues(ChartObj.HOUR_OF_DAY, 4, ChartObj.MINUTE, 30);
    else if (naxisrange < (5 * DAY))
        SetTickValues(ChartObj.HOUR_OF_DAY, 8, ChartObj.HOUR_OF_DAY, 1);
    else if (naxisrange < (10.0 * DAY))
        SetTickValues(ChartObj.DAY_OF_MONTH, 1, ChartObj.HOUR_OF_DAY, 2);
    else if (naxisrange < (50.0 * DAY))
        SetTickValues(ChartObj.WEEK_OF_MONTH, 1, ChartObj.DAY_OF_MONTH, 1, 0);
    else if (naxisrange < (60.0 * DAY))
        SetTickValues(ChartObj.WEEK_OF_MONTH, 1, ChartObj.DAY_OF_MONTH, 1, 0);
    else if (naxisrange < (180.0 * DAY))
        SetTickValues(ChartObj.WEEK_OF_MONTH, 1, ChartObj.DAY_OF_MONTH, 1, 0);
    else if (naxisrange < (YEAR))
        SetTickValues(ChartObj.WEEK_OF_MONTH, 1, ChartObj.DAY_OF_MONTH, 2, 0);
    else if (naxisrange < (2.0 * YEAR))
        SetTickValues(ChartObj.MONTH, 1, ChartObj.MONTH, 1, 0);
    else if (naxisrange < (5.0 * YEAR))
        SetTickValues(ChartObj.MONTH, 1, ChartObj.MONTH, 1, 0);
    else if (naxisrange < (10.0 * YEAR))
        SetTickValues(ChartObj.MONTH, 3, ChartObj.MONTH, 3, 0);
    else if (naxisrange < (30.0 * YEAR))
        SetTickValues(ChartObj.YEAR, 2, ChartObj.YEAR, 1, 0);
    else if (naxisrange < (50.0 * YEAR))
        SetTickValues(ChartObj.YEAR, 5, ChartObj.YEAR, 1, 0);
    else if (naxisrange < (100 * YEAR))
        SetTickValues(ChartObj.YEAR, 10, ChartObj.YEAR, 5, 0);
    else
        SetTickValues(ChartObj.YEAR, 50, ChartObj.YEAR, 10, 0);
}

/// <summary>
/// Rounds raxmin and raxmax to axis end points by one of three methods, chosen by the span. Below
/// 10 it rescales by a power of ten taken from Log10Abs. From 10 up to 100 it works on the last two
/// digits with separate min and max offsets. Above that it rescales and then masks two digits.
/// Reversed input is swapped for the calculation and swapped back at the end, so finalMin and
/// finalMax keep the caller's order.
/// </summary>
public override void CalcRoundAxisValues(double raxmin, double raxmax, int nroundmode)
{
    int logshift;
    double diffdist;
    double maskedmin = 0;
    double maskedmax = 0;
    double minoffset = 0;
    double maxoffset = 0;
    bool flipflag = false;
    // minValue and initialMin are both reset to the inputs, so later steps work on the caller's
    // values and not on an earlier result.
    minValue = initialMin = raxmin;
    maxValue = initialMax = raxmax;
    /* widen to accommodate 0 min and max */
    AdjustForZeroEndpoints(initialMin, initialMax);
    if (minValue > maxValue)
    {
        double tmpr = minValue;
        minValue = maxValue;
        maxValue = tmpr;
        flipflag = true;
    }
    // diffdist is taken before the range adjusts are applied, so the choice of branch ignores
    // them.
    diffdist = maxValue - minValue;
    maxValue += maxRangeAdjust;
    minValue -= minRangeAdjust;
    double newmin, newmax, newdist;
    if (diffdist < 10.0)
    {
        // Small spans are shifted by logshift decimal places before rounding. Every result is
        // shifted back by the same logshift, and tickInterval is shifted last because the rounding
        // calls use it in the shifted scale.
        logshift = (int)(-ChartSupport.Log10Abs(diffdist)) + 2;
        minValue = ShiftDecimalLeft(minValue, logshift);
        maxValue = ShiftDecimalLeft(maxValue, logshift);
        // Only the min offset is removed, so min and max keep their distance while CalcFinalMin
        // and CalcFinalMax round them.
        minoffset = CalcOffset(minValue, 2);
        newmin = minValue - minoffset;
        newmax = maxValue - minoffset;
        newdist = newmax - newmin;
        tickInterval = CalcTickInterval(newdist);
        axisMinorTicksPerMajor = CalcNthTickMajor(newdist);
        labelsOrigin = CalcLabelStart(minValue, maxValue, tickInterval, axisMinorTicksPerMajor);
        labelsOrigin = ShiftDecimalRight(labelsOrigin, logshift);
        finalMin = CalcFinalMin(newmin, tickInterval, axisMinorTicksPerMajor, nroundmode);
        finalMin = ShiftDecimalRight(finalMin + minoffset, logshift);
        finalMax = CalcFinalMax(newmax, tickInterval, axisMinorTicksPerMajor, nroundmode);
        finalMax = ShiftDecimalRight(finalMax + minoffset, logshift);
        tickInterval = ShiftDecimalRight(tickInterval, logshift);
    }
    else if (diffdist < 100.0)
    {
        maskedmin = MaskDigits(minValue, 2);
        maskedmax = MaskDigits(maxValue, 2);
        minoffset = CalcOffset(minValue, 2);
        maxoffset = CalcOffset(maxValue, 2);
        // The max's last two digits wrapped past a hundred, for example 95 and 30. Adding 100 here
        // and removing it from the offset keeps maskedmax + maxoffset unchanged.
        if (maskedmax <= maskedmin)
        {
            maskedmax += 100.0;
            maxoffset -= 100.0;
        }
        newdist = maskedmax - maskedmin;
        tickInterval = CalcTickInterval(newdist);
        axisMinorTicksPerMajor = CalcNthTickMajor(newdist);
        labelsOrigin = CalcLabelStart(minValue, maxValue, tickInterval, axisMinorTicksPerMajor);
        finalMin = minoffset + CalcFinalMin(maskedmin, tickInterval, axisMinorTicksPerMajor, nroundmode);
        finalMax = maxoffset + CalcFinalMax(maskedmax, tickInterval, axisMinorTicksPerMajor, nroundmode);
    }
    else
    {
        // Large spans are shifted the other way before two digits are masked. labelsOrigin,
        // finalMin, finalMax and tickInterval are shifted back by the same logshift afterwards.
        logshift = (int)ChartSupport.Log10Abs(diffdist) - 1;
        minValue = ShiftDecimalRight(minValue, logshift);
        maxValue = ShiftDecimalRight(maxValue, logshift);
        maskedmin = MaskDigits(minValue, 2);
        maskedmax = MaskDigits(maxValue, 2);
        minoffset = CalcOffset(minValue, 2);
        maxoffset = CalcOffset(maxValue, 2);
        // This is the same wrap correction as in the middle branch, except that a max within 1 of
        // the min also counts as wrapped.
        if ((maskedmax - 1.0) <= maskedmin)
        {
            maskedmax += 100.0;
            maxoffset -= 100.0;
        }
        // The masked span is floored to a whole number before the tick interval and the minor-tick
        // count are chosen from it.
        newdist = Math.Floor(maskedmax - maskedmin);
        tickInterval = CalcTickInterval(newdist);
        axisMinorTicksPerMajor = CalcNthTickMajor(newdist);
        labelsOrigin = CalcLabelStart(minValue, maxValue, tickInterval, axisMinorTicksPerMajor);
        labelsOrigin = ShiftDecimalLeft(labelsOrigin, logshift);
        finalMin = minoffset + CalcFinalMin(maskedmin, tickInterval, axisMinorTicksPerMajor, nroundmode);
        finalMin = ShiftDecimalLeft(finalMin, logshift);
        finalMax = maxoffset + CalcFinalMax(maskedmax, tickInterval, axisMinorTicksPerMajor, nroundmode);
        finalMax = ShiftDecimalLeft(finalMax, logshift);
        tickInterval = ShiftDecimalLeft(tickInterval, logshift);
    }
    if (flipflag == true)
    {
        double tmpr = finalMin;
        finalMin = finalMax;
        finalMax = tmpr;
    }
}

/// <summary>
/// Returns tickInterval in axis units, after the decimal shift has been undone.
/// </summary>
public double GetTickInterval()
{
    return (tickInterval);
}

public int MajorTickCrossoverEvent
{
    set
    {
        majorTickCrossoverEvent = value;
    }
    get
    {
        return (majorTickCrossoverEvent);
    }
}

public int MinorTickCrossoverEvent
{
    set
    {
        minorTickCrossoverEvent = value;
    }
    get
    {
        return (minorTickCrossoverEvent);
    }
}

public int NthTickMajor
{
    set
    {
        nthTickMajor = value;
    }
    get
    {
        return (nthTickMajor);
    }
}

public int NthTickMinor
{
    set
    {
        nthTickMinor = value;
    }
    get
    {
        return (nthTickMinor);
    }
}

/// <summary>
/// Dates are refreshed first, and the 0 and 10 defaults are always replaced by dataset values.
/// Stacked Y axes use the summed group minimum and maximum.
/// </summary>
public void CalcDatasetRange()
{
    double rmin = 0.0;
    double rmax = 10.0;
    if (theDataset == null)
        ErrorCheck(ERROR_AUTOSCALE_DATASET);
    GetStartAndEndingDates();
    rmin = theDataset.GetDatasetMin(axisType);
    rmax = theDataset.GetDatasetMax(axisType);
    if ((theDataset.GetStackMode() == STACK_MODE_STACKED) && (axisType == AXIS_Y))
    {
        rmin = theDataset.GetGroupDatasetSumMin(axisType);
        rmax = theDataset.GetGroupDatasetSumMax(axisType);
    }
    initialMin = rmin;
    initialMax = rmax;
}

/// <summary>
/// Starts from the overall min and max that ChartSupport reports for the first numDatasets entries.
/// It then widens them per dataset, using summed group ranges for stacked datasets on the Y axis.
/// </summary>
private void CalcDatasetsRange()
{
    double rmin = 0.0;
    double rmax = 10.0;
    ChartDataset dataset = null;
    if (theDatasetsArray == null)
        ErrorCheck(ERROR_AUTOSCALE_DATASETSARRAY);
    initialMin = ChartSupport.GetDatasetsMin(theDatasetsArray, numDatasets, axisType);
    initialMax = ChartSupport.GetDatasetsMax(theDatasetsArray, numDatasets, axisType);
    for (int i = 0; i < numDatasets; i++)
    {
        dataset = theDatasetsArray[i];
        rmin = dataset.GetDatasetMin(axisType);
        rmax = dataset.GetDatasetMax(axisType);
        if ((dataset.GetStackMode() == STACK_MODE_STACKED) && (axisType == AXIS_Y))
        {
            rmin = dataset.GetGroupDatasetSumMin(axisType);
            rmax = dataset.GetGroupDatasetSumMax(axisType);
        }
        if (rmin < initialMin)
            initialMin = rmin;
        if (rmax > initialMax)
            initialMax = rmax;
    }
}

/// <summary>
/// Time mode runs range, rounding, dates and ticks in that order because CalcTimeBaseValues reads
/// the dateStart and dateStop set just before it. The other two modes hand off to AltCalcAutoScale,
/// and any other mode value leaves the scale unchanged.
/// </summary>
public override void CalcChartAutoScaleDataset()
{
    if (theDataset != null)
    {
        int scalemode = GetDatasetScaleMode();
        switch (scalemode)
        {
            case EVENT_MODE_TIME:
                CalcDatasetRange();
                CalcRoundAxisValues(initialMin, initialMax, roundMode);
                GetStartAndEndingDates();
                CalcTimeBaseValues(dateStart, dateStop);
                break;
            case EVENT_MODE_ELAPSED_TIME:
            case EVENT_MODE_CYCLE:
                AltCalcAutoScale(theDataset, axisType, roundMode);
                break;
        }
    }
}

/// <summary>
/// Follows the same order as the single-dataset path over the datasets array, while the mode still
/// comes from theDataset.
/// </summary>
public override void CalcChartAutoScaleDatasets()
{
    if (theDatasetsArray != null)
    {
        int scalemode = GetDatasetScaleMode();
        switch (scalemode)
        {
            case EVENT_MODE_TIME:
                CalcDatasetsRange();
                CalcRoundAxisValues(initialMin, initialMax, roundMode);
                GetStartAndEndingDates();
                CalcTimeBaseValues(dateStart, dateStop);
                break;
            case EVENT_MODE_ELAPSED_TIME:
            case EVENT_MODE_CYCLE:
                AltCalcAutoScale(theDatasetsArray, axisType, roundMode);
                break;
        }
    }
}

/// <summary>
/// Picks the dataset whose point count bounds the scale indices: theDataset when it is an
/// EventSimpleDataset, otherwise the coordinates' megaDataset when it has points. With no dataset
/// or no points, it returns and leaves the dates as they were.
/// </summary>
private void GetStartAndEndingDates()
{
    EventCoordinates eventcoordinates = null;
    EventSimpleDataset edataset = null;
    // need to get the scale start and end and convert the dates to 
    // do the scaling properly
    if (ChartSupport.IsKindOf(theDataset, "EventSimpleDataset"))
    {
        if (theDataset != null)
            edataset = (EventSimpleDataset)theDataset;
        else
        {
            if (theDatasetsArray != null)
            {
                edataset = (EventSimpleDataset)theDatasetsArray[0];
            }
        }
    }
    else
    {
        // This cast needs theChartCoordinates to be EventCoordinates.
        eventcoordinates = ((EventCoordinates)theChartCoordinates);
        if (eventcoordinates.megaDataset.NumberDatapoints > 0)
            edataset = eventcoordinates.megaDataset;
        else
            return;
    }
    if (edataset == null) return;
    if (edataset.NumberDatapoints == 0) return;
    // A single point puts the start at scale position 0 of the megaDataset and the stop one
    // calendar year later, so the span is never zero.
    if (edataset.NumberDatapoints == 1)
    {
        edataset = ((EventCoordinates)theChartCoordinates).megaDataset;
        dateStart = edataset.ConvertScaleToDate(0.0, DATE_ROUND_NONE);
        dateStop = (ChartCalendar)dateStart.Clone();
        dateStop.Add(ChartCalendar.YEAR, 1);
        return;
    }
    // Scale positions are truncated to indices and clamped: a ScaleStartX of -2.5 gives 0, and a
    // ScaleStopX of 120.7 with 100 points gives 99. Clamping uses the chosen dataset's count,
    // while the conversion below uses the megaDataset.
    int startindex = Math.Max(0, (int)(theChartCoordinates.ScaleStartX));
    int stopindex = (int)(theChartCoordinates.ScaleStopX);
    stopindex = Math.Min(stopindex, edataset.NumberDatapoints - 1);
    // need the calendars to be using the megadataset eph counts.

    edataset = ((EventCoordinates)theChartCoordinates).megaDataset;
    dateStart = edataset.ConvertScaleToDate(startindex, DATE_ROUND_LOWER);
    dateStop = edataset.ConvertScaleToDate(stopindex, DATE_ROUND_UPPER);
}

/// <summary>
/// Takes the raw range from the coordinates' start and stop on axisType, then runs the same
/// rounding, date and tick steps.
/// </summary>
public override void CalcChartAutoScaleTransform()
{
    if (theChartCoordinates != null)
    {
        initialMin = theChartCoordinates.GetStart(axisType);
        initialMax = theChartCoordinates.GetStop(axisType);
        CalcRoundAxisValues(initialMin, initialMax, roundMode);
        GetStartAndEndingDates();
        CalcTimeBaseValues(dateStart, dateStop);
    }
}

/// <summary>
/// Uses the initialMin and initialMax already stored and skips any range lookup.
/// </summary>
public override void CalcChartAutoScaleInitialValues()
{
    if (theChartCoordinates != null)
    {
        CalcRoundAxisValues(initialMin, initialMax, roundMode);
        GetStartAndEndingDates();
        CalcTimeBaseValues(dateStart, dateStop);
    }
}

/// <summary>
/// A value set here lasts only until the next calculation reaches the conversion step in
/// GetStartAndEndingDates.
/// </summary>
public ChartCalendar DateStart
{
    set
    {
        dateStart = value;
    }
    get
    {
        return (dateStart);
    }
}

public ChartCalendar DateStop
{
    set
    {
        dateStop = value;
    }
    get
    {
        return (dateStop);
    }
}

public int EventMode
{
    set
    {
        eventMode = value;
    }
    get
    {
        return (eventMode);
    }
}
}
}
