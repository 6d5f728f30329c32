using System;
using System.Collections.Generic;
using System.Linq;
using Ralnotec.Profiler;
using Ralnotec.Profiler.DAL;
using Ralnotec.Profiler.ErrorLogger;

namespace Ralnotec.Profiler
{
    /// <summary>
    /// Class responsible for sampling the bw recording after it has been completed
    /// </summary>
    public class BarDetectorMovingAverageDrop : BarDetectorBase, IBarDetector
    {
        /// <summary>
        /// Half-width of the detection window; with 11 the target sits 5 samples behind the newest
        /// sample (11 / 2 = 5 in integer division).
        /// </summary>
        private readonly int _sampleWindow = 11;
        private int _endIndex;
        /// <summary>
        /// Until this many gaps are marked, the fixed depth tolerance is used instead of one scaled
        /// by average bar width.
        /// </summary>
        private readonly int _minBarsRequiredToUseAverageWidths = 3;
        /// <summary>
        /// Depth a candidate must sit below the minimum of the samples either side of it; this is
        /// scaled by the boost factor once enough bars exist.
        /// </summary>
        private readonly double _startingBarMinGapDepth = 0.01;   //should be really close to zero
        private int _targetIndex;

        private int _startIndex;

        private IErrorLogger _errorLogger;



        /// <summary>
        /// Constructior
        /// </summary>
        /// <param name="errorLogger"></param>
        public BarDetectorMovingAverageDrop(IErrorLogger errorLogger)
        {
            _errorLogger = errorLogger;
        }

        /// <summary>
        /// Constructor for algorithm parameter sensitivity analysis :
        /// - sampleWindow
        // This is the amount of data either side of the target used to calculate the mean
        // Typically, this will only be a small number of points (e.g. 5) but note you need this window to completely
        // cover the target gap and exclude any other minor gaps.
        // There are only a small number of samples in a bar (e.g. a 1 inch bar at 80km/h would only have 45 samples), so the measured
        // gap data is noisy.
        // e.g. Gap may be defined as 200, 198, 205, 208, 200, 202 (only 6 samples)

        // So sample window size is critical to success in the algorithm for doing this calculation on a bar-by-bar basis
        /// - startingBarMinGapDepth
        /// </summary>
        /// <param name="errorLogger"></param>
        /// <param name="sampleWindow"></param>
        /// <param name="startingBarMinGapDepth"></param>
        public BarDetectorMovingAverageDrop(IErrorLogger errorLogger, int sampleWindow, double startingBarMinGapDepth)
            : this(errorLogger)
        {
            _sampleWindow = sampleWindow;
            _startingBarMinGapDepth = startingBarMinGapDepth;
        }

        /// <summary>
        /// Get a count of the peaks in the sample list
        /// </summary>
        public override int BarCount
        {
            get
            {
                return _sampleStateList.Where(s => s.IsPeak).Count();
            }
        }
        /// <summary>
        /// N gap markers bound N - 1 whole bars, so 0 or 1 markers give no complete bar.
        /// </summary>
        public override int CompleteBarCount 
        {
            get {
                int barCount = BarCount;
                if (barCount <= 1)
                {
                    return 0;
                }
                else
                {
                    return barCount - 1; 
                }
            }
        }

        public override List<Bar> BarList
        {
            get
            {
                try 
                {
                  // Passing true keeps the partial bars before the first marker and after the last
                  // one.
                  return DeriveBarList(true);
                }
                catch (Exception e)
                {
                    _errorLogger.WriteLogEntry("BarDetectorMovingAverage.BarList.Get",e); 
                    throw new ApplicationException("An internal error occurred when processing the recording.\r\n" + e.Message + "\r\nSample Count = " + _sampleStateList.Count);
                }
            }
        }
        public override List<Bar> BarListCompletedOnly
        {
            get
            {
                try
                {
                    return DeriveBarList(false);
                }
                catch (Exception e)
                {
                    _errorLogger.WriteLogEntry("BarDetectorMovingAverage.BarList.Get", e);
                    throw new ApplicationException("An internal error occurred when processing the recording.\r\n" + e.Message + "\r\nSample Count = " + _sampleStateList.Count);
                }
            }
        }


        /// <summary>
        /// Builds one bar per pair of neighbouring markers. Both boundary samples are inclusive, so
        /// a marker sample appears in the bar on each side of it. The leading partial bar runs from
        /// position 0 to the first marker.
        /// </summary>
        private List<Bar> DeriveBarList(bool includePartialBars)
        {
            List<Bar> returnBarList = new List<Bar>();


            double lastPeakStartPosition = 0;
            List<BarDetectorSampleState> peakSampleStateList = new List<BarDetectorSampleState>(_sampleStateList.Where(s => s.IsPeak));
            int numBars = peakSampleStateList.Count();
            List<BarDetectorSampleState> sampleStateListWithinBarLimits;



            Bar returnBar;
            int barID = 1;
            foreach (BarDetectorSampleState barPeakPoint in peakSampleStateList)
            {
                double endPosition = barPeakPoint.Sample.Position;
                double startPosition = lastPeakStartPosition;
                // A start position of 0 means no earlier marker, so this is the leading partial
                // bar; it is skipped unless partial bars are wanted.
                if ((startPosition > 0) || includePartialBars)
                {
                    sampleStateListWithinBarLimits = SampleStateList.Where(s => (s.Sample.Position >= startPosition  && (s.Sample.Position <= endPosition))).ToList<BarDetectorSampleState>();
                    returnBar = new Bar();
                    // IDs are assigned only to bars that are emitted, so they stay consecutive
                    // from 1 whichever mode is used.
                    returnBar.ID = barID++;
                    foreach (BarDetectorSampleState sampleState in sampleStateListWithinBarLimits)
                    {
                        returnBar.SampleList.Add(sampleState.Sample);
                    }
                    returnBarList.Add(returnBar);
                }
                lastPeakStartPosition = endPosition;
            }
            sampleStateListWithinBarLimits = SampleStateList.Where(s => (s.Sample.Position >= lastPeakStartPosition)).ToList<BarDetectorSampleState>();
            // The trailing partial bar needs at least two samples, the last marker plus one more,
            // to count as a segment.
            if ((sampleStateListWithinBarLimits.Count > 1) && includePartialBars) {
                returnBar = new Bar();
                returnBar.ID = barID++;
                foreach (BarDetectorSampleState sampleState in sampleStateListWithinBarLimits)
                {
                    returnBar.SampleList.Add(sampleState.Sample);
                }
                returnBarList.Add(returnBar);
            }
            return returnBarList;
        }

        /// <summary>
        /// Called to finalise recording. This allows any end of recording calculations to be performed, filling any gaps in the "detection window"
        /// - which can't be for the final target points)
        /// </summary>
        public void FinaliseRecording()
        {
            int failingLocation = 0;
            try
            {
                _endIndex = _sampleStateList.Count - 1;
                // AddSample leaves the last window/2 samples unexamined as targets. This resumes
                // one past the last target it examined and then narrows the trailing window as it
                // reaches the end.
                _targetIndex = _endIndex - (_sampleWindow / 2) + 1;
                failingLocation = 1;
                // The final sample is never a target, because it has no following neighbour to
                // confirm a dip.
                while (_targetIndex < _endIndex)
                {
                    failingLocation = 2;
                    _startIndex = _targetIndex - (_sampleWindow / 2);
                    if (_startIndex < 0)
                    {
                        _startIndex = 0;
                    }
                    failingLocation = 3;
                    FindGap(_startIndex, _targetIndex, _endIndex);
                    _targetIndex++;
                }
            }
            catch (Exception e)
            {
                // failingLocation records how far the loop got, so the log shows which step failed.
                var description = "An internal error occurred when finalising the recording.\r\n" + e.Message + "\r\nStart Index = " + _startIndex + ", Target Index = " + _targetIndex + ", End Index = " + _endIndex + ", Sample Count = " + _sampleStateList.Count + ", Location = " + failingLocation;
                _errorLogger.WriteLogEntry("BarDetectorMovingAverage.FinaliseRecording: " + description, e);
                throw new ApplicationException(description);
            }
        }

        /// <summary>
        /// Adds a single sample, performing the required calculations, based on the new sample info, and the samples pertaining
        /// to the two of the recent bar gaps .i.e.
        /// - The samples from the start of the last gap, to the mid point of the current sample, 
        /// - The samples from the mid point of the current sample to the end of the next gap (i.e. the start of the end of the next bar)
        /// </summary>
        /// <param name="sample"></param>
        /// <returns></returns>
        public override BarDetectorSampleState AddSample(Sample sample)
        {
            // Calculate the mean proportion of samples in gaps for the defined target window. If this is exceeded AND
            // this is the mid the mid point gap, the we have detected a bar point.

            int failingLocation = 0;

            try
            {
                BarDetectorSampleState lastSample = new BarDetectorSampleState(sample);
                lastSample.IsPeak = false;

                failingLocation = 1;
                _sampleStateList.Add(lastSample);

                failingLocation = 2;
                _endIndex = _sampleStateList.Count - 1;
                // The target lags the newest sample by half a window, so window/2 trailing samples
                // already exist when it is judged. Example: with 20 samples and a window of 11,
                // end=19, target=14, start=9.
                _targetIndex = _endIndex - (_sampleWindow / 2);
                _startIndex = _targetIndex - (_sampleWindow / 2);
                // Near the start of the recording the leading window is clipped to index 0.
                if (_startIndex < 0)
                {
                    _startIndex = 0;
                }
                failingLocation = 3;
                FindGap(_startIndex, _targetIndex, _endIndex);

                return lastSample;
            }
            catch (Exception e)
            {
                var description = "An internal error occurred when processing the recording.\r\n" + e.Message + "\r\nSample Count = " + _sampleStateList.Count
                    + ", new position = " + sample.Position + ", new displacement = " + sample.Displacement + ", Curr Bar Count = " + BarList.Count + ", Location = " + failingLocation;
                _errorLogger.WriteLogEntry(
                    "BarDetectorMovingAverage.AddSample: " + description,
                e);
                throw new ApplicationException(description);
          }
        }



        //+++++++++++++++++++++++++ Detection Methods ++++++++++++++++++++++++++++++
        private void FindGap(int startIndex, int targetIndex, int endIndex)
        {
            // With a window of 11 this needs at least 7.5 samples, so 8. Below that the trailing
            // range would be empty or out of bounds.
            if (_sampleStateList.Count < (_sampleWindow / 2f) + 2 )
            {
                // Can't calculate in this case
                return;
            }

            double leadingSampleExclusionRangeWidth = 0;
            double trailingSampleExclusionRangeWidth = 0;
            double trailingSampleMin = 0;
            double leadSampleMinLessTolerance = Double.NaN;
            double trailSampleMinLessTolerance = 0;
            double leadingSampleStdDev;
            double trailingSampleStdDev;
            double leadingSampleMin = 0;
            double leadingSampleAverage;
            double trailingSampleAverage;

            try
            {
                // Defer the calculation unless we have at least have  a new peak candidate
                int prevSampleIndex = targetIndex > 0 ? targetIndex - 1 : 0;
                int nextSampleIndex = targetIndex < (_sampleStateList.Count - 1) ? targetIndex + 1 : targetIndex;

                // A candidate must be a local minimum: not above the previous sample and strictly
                // below the next one. In a flat-bottomed gap only the last sample of the flat run
                // qualifies.
                if ((_sampleStateList[prevSampleIndex].Sample.Displacement >= _sampleStateList[targetIndex].Sample.Displacement)
                    && (_sampleStateList[nextSampleIndex].Sample.Displacement > _sampleStateList[targetIndex].Sample.Displacement))
                {
                    try
                    {
                        // possible candidate .... but need to do more investigation
                        int leadingSampleCount = GetSampleRangeStats(startIndex, prevSampleIndex, out leadingSampleAverage, out leadingSampleStdDev, out leadingSampleMin);
                        int trailingSampleCount = GetSampleRangeStats(nextSampleIndex + 1, endIndex + 1, out trailingSampleAverage, out trailingSampleStdDev, out trailingSampleMin);
                        // An empty range does not block the candidate. This lets early and late
                        // targets with clipped windows still qualify.
                        if (((leadingSampleCount == 0) || (leadingSampleMin >= _sampleStateList[targetIndex].Sample.Displacement))
                     &&     ((trailingSampleCount == 0) || (trailingSampleMin >= _sampleStateList[targetIndex].Sample.Displacement)))
                        {
                            double minGapDepth = _startingBarMinGapDepth;
                            int currBarCount = BarCount;
                            bool thisIsPotentiallyMissingBar = false;
                            double proportionAverageBarWidth = 0;

                            if (currBarCount < _minBarsRequiredToUseAverageWidths)
                            {
                                // Do not have enough previous bar points to use average stats, so just define a tolerance
                                leadingSampleExclusionRangeWidth = minGapDepth;
                                trailingSampleExclusionRangeWidth = minGapDepth;
                            }
                            else
                            {
                                // This is the distance from the previous marker, as a multiple of
                                // the average spacing between markers.
                                proportionAverageBarWidth = GetProportionOfAverageBarWidth(targetIndex);

                                double boostFactor = 1.0;
                                // More than 1.2 average bar widths since the last marker points to
                                // a skipped gap. The depth requirement is cut to 10% so that this
                                // dip can be accepted.
                                if (proportionAverageBarWidth > 1.2)
                                {
                                    thisIsPotentiallyMissingBar = true;   // the difference between this bar and its preceeding bar is greater than 20% the average bar width
                                    boostFactor = 0.1;
                                }
                                else if ((proportionAverageBarWidth >= 0.8) && (proportionAverageBarWidth <= 1.2))
                                {
                                    // linear interpolation of boost factor
                                    double xLow = 0.8;
                                    double xHigh = 1.2;
                                    // Example: a ratio of 1.0 gives a proportion of 0.5 and a
                                    // boost of 0.1 + 0.5 * 0.4 = 0.3. So 0.8 maps to 0.1 and 1.2
                                    // maps to 0.5.
                                    double xDelta = proportionAverageBarWidth - xLow;
                                    double xFactorDelta = xHigh - xLow;
                                    double xProportion = xDelta / xFactorDelta;

                                    double yLow = 0.1;
                                    double yHigh = 0.5;
                                    double yFactor = xProportion * (yHigh - yLow);

                                    boostFactor = yLow + yFactor;
                                }
                                else
                                {
                                    // A ratio below 0.8 means the dip comes too soon after the
                                    // last marker, so a deeper dip is needed (1.5 times the
                                    // tolerance).
                                    boostFactor = 1.5f;
                                }

                                leadingSampleExclusionRangeWidth = minGapDepth * boostFactor;
                                trailingSampleExclusionRangeWidth = minGapDepth * boostFactor;
                            }

                            // NaN stands for an empty range, and it is treated as passing in the
                            // checks below.
                            leadSampleMinLessTolerance = leadingSampleCount > 0 ? (leadingSampleMin - leadingSampleExclusionRangeWidth) : Double.NaN;
                            trailSampleMinLessTolerance = trailingSampleCount > 0 ? (trailingSampleMin - trailingSampleExclusionRangeWidth) : Double.NaN;

                            if ((Double.IsNaN(leadSampleMinLessTolerance)) || (_sampleStateList[targetIndex].Sample.Displacement < leadSampleMinLessTolerance))
                            {
                                if ((Double.IsNaN(trailSampleMinLessTolerance)) || (_sampleStateList[targetIndex].Sample.Displacement < trailSampleMinLessTolerance))
                                {
                                    _sampleStateList[targetIndex].IsPeak = true;
                                    _sampleStateList[targetIndex].Explanation = "Gap Found: Leading Samples " + leadSampleMinLessTolerance + ", Trailing Samples " + trailSampleMinLessTolerance;
                                }
                                else
                                {
                                    _sampleStateList[targetIndex].IsPeak = false;
                                    _sampleStateList[targetIndex].Explanation = "Minor Peak";
                                }
                            }
                            else
                            {
                                // insufficient depth of gap to be considered a peak
                                _sampleStateList[targetIndex].IsPeak = false;
                                _sampleStateList[targetIndex].Explanation = "Minor Peak";
                            }
                            // This runs whether or not the target was just marked;
                            // FindMissingBarGap handles each case differently.
                            if (thisIsPotentiallyMissingBar)
                            {
                                FindMissingBarGap(targetIndex);
                            }
                        }
                        else
                        {
                            // leading or trailing sample window includes the exact same position we were analysing at
                            _sampleStateList[targetIndex].IsPeak = false;
                            _sampleStateList[targetIndex].Explanation = "Leading or trailing samples include lower point";
                        }
                    }
                    catch (Exception)
                    {
                        throw;
                    }
                }
                else
                {
                    //+++++++++++++++++++ Just a minor gap ++++++++++++++++++++++
                    _sampleStateList[targetIndex].Explanation = "Not a Peak at Index: " + targetIndex + ", Position: " + _sampleStateList[targetIndex].Sample.Position;
                }
            }
            catch (Exception e)
            {
                _errorLogger.WriteLogEntry("BarDetectorMovingAverage.FindGap", e);
                throw new ApplicationException("An internal error occurred when processing the recording.\r\n" + e.Message + "\r\nSample Count = " + _sampleStateList.Count
                    + ", new position = " + _sampleStateList.Last().Sample.Position + ", new displacement = "
                    + _sampleStateList.Last().Sample.Displacement + ", Curr Bar Count = " + BarList.Count);
            }
        }

        /// <summary>
        /// This is called when the spacing since the last marker is over 1.2 average widths. If the
        /// target is a marker, intermediate markers are inserted. If it is not, one marker is
        /// placed roughly one average width after the previous marker and the target is cleared.
        /// </summary>
        private void FindMissingBarGap(int thisSampleIndex)
        {
            double standardDeviation;
            try
            {
                // The additional bar assumes the bar width was double for the bar that was missed.
                // The most accurate bar to measure was the previous bar, so we use that for an accurate measurement, and
                // take it from thatUses the 'closestPeakIndex' point
                if (_sampleStateList[thisSampleIndex].IsPeak == true)
                {
                    // add a missed previous peak (i.e. locate preceeding peak and fill in the points for a gap
                    double averageBarWidth = GetAverageBarWidth(out standardDeviation, true);
                    double previousGapPosition = GetPreviousGapPosition(thisSampleIndex);

                    // Numbers of gaps is determined from number of bar widths between samples (strictly position of samples)
                    double currentBarWidth = _sampleStateList[thisSampleIndex].Sample.Position - previousGapPosition;
                    double numGaps = currentBarWidth / averageBarWidth;
                    double numGapsFraction = numGaps - Math.Floor(numGaps);
                    // Markers are inserted only when the span is close to a whole number of
                    // average widths. Example: 2.1 widths rounds to 2 and adds one marker at the
                    // halfway point, while 2.5 adds none.
                    if ((numGapsFraction < 0.15) || (numGapsFraction > 0.85))
                    {
                        double interpolateOnPosition = previousGapPosition;
                        int roundedNumGaps = (int)Math.Floor(numGaps + 0.5);
                        _sampleStateList[thisSampleIndex].Explanation = "Missed previous peak at ";
                        for (int thisGap = 1; thisGap < roundedNumGaps; thisGap++)
                        {
                            // Evenly spaced estimates are snapped to the lowest sample nearby, so
                            // markers land in real dips.
                            double targetPosition = interpolateOnPosition + ((double)thisGap / roundedNumGaps) * currentBarWidth;
                            double closestPeakPosition = GetClosestPeakPosition(targetPosition);
                            int positionIndex = GetPositionIndex(closestPeakPosition);
                            _sampleStateList[positionIndex].IsPeak = true;
                            _sampleStateList[thisSampleIndex].Explanation += closestPeakPosition +" ";
                        }
                    }
                }
                else
                {
                    // replace this non peak with the closest peak
                    double previousPeakPosition = GetPreviousGapPosition(thisSampleIndex);
                    double averageBarWidth = GetAverageBarWidth(out standardDeviation);
                    double targetPosition = previousPeakPosition + averageBarWidth;
                    double closestPeakPosition = GetClosestPeakPosition(targetPosition);
                    int positionIndex = GetPositionIndex(closestPeakPosition);
                    _sampleStateList[positionIndex].IsPeak = true;
                    _sampleStateList[thisSampleIndex].IsPeak = false;
                    _sampleStateList[thisSampleIndex].Explanation = "Missed previous peak at " + closestPeakPosition;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                throw;
            }
        }

        /// <summary>
        /// Returns the distance from the previous marker to this sample divided by the average
        /// marker spacing. It gives NaN if there is no earlier marker.
        /// </summary>
        private double GetProportionOfAverageBarWidth(int thisSampleIndex)
        {
            double standardDeviation = 0;
            double averageBarWidth = GetAverageBarWidth(out standardDeviation);

            double previousPeakPosition = GetPreviousGapPosition(thisSampleIndex);
            double thisBarWidth = _sampleStateList[thisSampleIndex].Sample.Position - previousPeakPosition;
            return thisBarWidth / averageBarWidth;
        }

        /// <summary>
        /// Determines statistic information about a range of samples speficied by a starting position in the bw recording
        /// </summary>
        /// <param name="startIndex"></param>
        /// <param name="endIndex"></param>
        /// <param name="rangeAverage"></param>
        /// <param name="rangeStdDev"></param>
        /// <param name="rangeMin"></param>
        /// <returns></returns>
        private int GetSampleRangeStats(int startIndex, int endIndex, out double rangeAverage, out double rangeStdDev, out double rangeMin)
        {
            List<double> sampleDisplacementList = new List<double>();
            // The end index is exclusive, so a range where start >= end returns a count of 0 and
            // NaN stats.
            for (int sampleIndex = startIndex; sampleIndex < endIndex; sampleIndex++)
            {
                sampleDisplacementList.Add(_sampleStateList[sampleIndex].Sample.Displacement);
            }
            if (sampleDisplacementList.Count > 0)
            {
                rangeAverage = StatisticsHelpers.Mean(sampleDisplacementList);
                rangeStdDev = StatisticsHelpers.StandardDeviation(sampleDisplacementList);
                rangeMin = sampleDisplacementList.Min();
            }
            else
            {
                rangeAverage = Double.NaN;
                rangeStdDev = Double.NaN;
                rangeMin = Double.NaN;
            }

            return sampleDisplacementList.Count;
        }


        /// <summary>
        /// Given a position, return the sample with matching position
        /// </summary>
        /// <param name="position"></param>
        /// <returns></returns>
        private int GetPositionIndex(double position)
        {
            int returnIndex = -1;
            int itemIndex = 0;
            foreach (BarDetectorSampleState thisSampleState in _sampleStateList)
            {
                // Matching uses exact double equality. That works here because the positions
                // passed in are always taken from samples in this list.
                if (_sampleStateList[itemIndex].Sample.Position == position)
                {
                    returnIndex = itemIndex;
                    break;
                }
                itemIndex++;
            }
            return returnIndex;
        }


        /// <summary>
        /// Find the preceeding peak, and returns its position
        /// </summary>
        /// <param name="sampleIndex"></param>
        /// <returns></returns>
        private double GetPreviousGapPosition(int sampleIndex)
        {
            int itemIndex = sampleIndex - 1;
            while ((itemIndex >= 0) && (_sampleStateList[itemIndex].IsPeak == false))
            {
                itemIndex--;
            }
            if (itemIndex >= 0)
            {
                return _sampleStateList[itemIndex].Sample.Position;
            }
            else
            {
                return double.NaN;
            }
        }

        /// <summary>
        /// Given a position, find the cloest 'peak' position. A peak is defined as the minimum value in an 'exclusion' window
        /// </summary>
        /// <param name="position"></param>
        /// <returns></returns>
        private double GetClosestPeakPosition(double position)
        {
            // estimate the index, based on position and start of bw recording.
            int estimateFromBegining = 0;
            // This is a linear scan to the first sample at or past the position. If the position
            // is beyond the last sample, it ends at Count, and the window below is clamped.
            while ((estimateFromBegining < _sampleStateList.Count) &&
                (_sampleStateList[estimateFromBegining].Sample.Position < position))
            {
                estimateFromBegining++;
            }

            if (estimateFromBegining >= _sampleStateList.Count)
            {
                _errorLogger.WriteLogEntry("BarDetectorMovingAverage.GetClosestPeakPosition(): Target Position = " + position.ToString() + " but last sample is position " + _sampleStateList[_sampleStateList.Count - 1].Sample.Position);
            }

            int returnClosestPeakIndex = -1;
            double returnClosestPeakValue = Double.MaxValue;

            int minIndex = estimateFromBegining - (_sampleWindow / 2);
            if (minIndex < 0)
            {
                minIndex = 0;
            }
            int maxIndex = estimateFromBegining + (_sampleWindow / 2);
            if (maxIndex > (_sampleStateList.Count - 1))
            {
                maxIndex = _sampleStateList.Count - 1;
            }

            // maxIndex is exclusive, so the window covers window/2 samples before the estimate and
            // window/2 - 1 samples after it.
            for (int itemIndex = minIndex; itemIndex < maxIndex; itemIndex++)
            {
                if ((_sampleStateList[itemIndex].Sample.Displacement < returnClosestPeakValue))
                {
                    returnClosestPeakValue = _sampleStateList[itemIndex].Sample.Displacement;
                    returnClosestPeakIndex = itemIndex;
                }
            }

            return _sampleStateList[returnClosestPeakIndex].Sample.Position;
        }


        /// <summary>
        /// Get a calculation of the average bar width, including the final bar. The standard deviation is calcualted as well, as an 'out' parameter
        /// </summary>
        /// <returns></returns>
        private double GetAverageBarWidth(out double standardDeviation)
        {
            return GetAverageBarWidth(out standardDeviation, false);
        }

        /// <summary>
        /// Get a calcualtion of the average bar width, excluding the final bar if requested.
        /// The standard deviation is calcualted as well, as an 'out' parameter
        /// </summary>
        /// <param name="standardDeviation"></param>
        /// <param name="excludeLastBar"></param>
        /// <returns></returns>
        private double GetAverageBarWidth(out double standardDeviation, bool excludeLastBar)
        {
            double averageBarWidth = double.NaN;
            standardDeviation = double.NaN;

            List<BarDetectorSampleState> peakList = new List<BarDetectorSampleState>();
            peakList.AddRange(_sampleStateList.Where<BarDetectorSampleState>(s => s.IsPeak));
            if (peakList.Count == 1)
            {
                averageBarWidth = peakList[0].Sample.Position * 2;
                standardDeviation = averageBarWidth / 5f; // guesstimate
            }
            else
            {
                List<double> barWidthList = new List<double>();
                for (int peakIndex = 0; peakIndex < (peakList.Count - 1); peakIndex++)
                {
                    barWidthList.Add(Math.Abs(peakList[peakIndex].Sample.Position - peakList[peakIndex + 1].Sample.Position));
                }
                // With excludeLastBar and only two markers, no widths remain, so the result is
                // NaN.
                if (excludeLastBar && (barWidthList.Count > 0))
                {
                    barWidthList.RemoveAt(barWidthList.Count - 1);
                }
                if (barWidthList.Count > 0)
                {
                    averageBarWidth = StatisticsHelpers.Mean(barWidthList);
                    standardDeviation = StatisticsHelpers.StandardDeviation(barWidthList);
                }
            }
            return averageBarWidth;
        }
    }
}
