/*
 * Detects bar boundaries in a stream of position and displacement samples by finding dips in
 * displacement, which the code flags with IsPeak. AddSample appends each sample to the shared
 * _sampleStateList, and FindGap then judges the sample half a window back against the samples on
 * either side and against the spacing of gaps already found. When a gap comes much later than the
 * average bar width, FindMissingBarGap flags extra gaps after the fact at evenly spaced low
 * points. BarList, BarCount and the related properties are rebuilt from the IsPeak flags on every
 * read, so bars can still change after later samples arrive.
 */
using System;
using System.Collections.Generic;
using Ralnotec.Profiler.DAL;
using System.Linq;
using Ralnotec.Profiler.ErrorLogger;


namespace Ralnotec.Profiler
{


    /// <summary>
    /// Holds no bar list of its own; every bar figure below is derived on demand from IsPeak in the
    /// inherited sample state list.
    /// </summary>
    public class BarDetectorMovingAverage : BarDetectorBase, IBarDetector
    {
        IErrorLogger _errorLogger;
        /// <summary>
        /// Number of samples the detector looks at. Half of it, by integer division (7 for 15), is
        /// how far the judged sample lags the newest one and how far GetClosestPeakPosition
        /// searches either way.
        /// </summary>
        private readonly int _sampleWindow = 15;
        /// <summary>
        /// Multiplies a side's standard deviation to give how far below that side's mean a dip must
        /// reach.
        /// </summary>
        private readonly double _defaultPeakStdDevThresholdFactor = 2;
        /// <summary>
        /// Flagged samples needed before bar-width spacing starts scaling the required depth.
        /// </summary>
        private readonly int _minBarsRequiredToUseAverageWidths = 3;
        /// <summary>
        /// Floor on the required dip depth, used when a side's deviation-based depth is smaller or
        /// cannot be computed.
        /// </summary>
        private readonly double _startingBarMinGapDepth = 0.005;

        /// <summary>
        /// Counts every sample flagged IsPeak, scanning the whole list on each read.
        /// </summary>
        public override int BarCount
        {
            get
            {
                return _sampleStateList.Where(s => s.IsPeak == true).Count();
            }
        }

        public override int CompleteBarCount
        {
            get
            {
                var barCount = BarCount;
                // Example: 5 flagged samples give 3; 2 or fewer give 0.
                if (barCount <= 2) { return 0; }
                return barCount - 2; // last two are in the incomplete stage
            }
        }



        /// <summary>
        /// Cuts the samples into bars at each flagged sample, in list order. A boundary sample
        /// belongs to both bars it separates, because the range test includes both ends. The first
        /// bar runs from position 0.0 to the first flag, and anything after the last flag becomes
        /// one more, partial bar.
        /// </summary>
        public override List<Bar> BarList
        {
            get
            {

                var newBarList = new List<Bar>();
                try

                {
                    var lastPeakStartPosition = 0.0;
                    var peakCount = 0;
                    foreach (var s in _sampleStateList.Where(s => s.IsPeak == true))
                    {
                        var endPosition = s.Sample.Position;
                        var startPosition = lastPeakStartPosition;
                        // Example: flags at positions 0.4 and 0.9 give bars [0.0, 0.4] and [0.4,
                        // 0.9], with the sample at 0.4 in each.
                        var sampleList = SampleStateList.Where(st => st.Sample.Position >= startPosition && st.Sample.Position <= endPosition).ToList();
                        // IDs run from 1 in position order, and the trailing partial bar takes the
                        // next number.
                        var bar = new Bar { ID = ++peakCount };
                        foreach (var sample in sampleList) { bar.SampleList.Add(sample.Sample); }
                        newBarList.Add(bar);
                        lastPeakStartPosition = endPosition;
                    }
                    var lastpartBarSamples = SampleStateList.Where(s => s.Sample.Position >= lastPeakStartPosition).ToList();
                    if (lastpartBarSamples.Count > 1) // if just 1 sample e.g. returned to zero
                    {
                        var lastPartBar = new Bar { ID = ++peakCount };
                        foreach (var sample in lastpartBarSamples) { lastPartBar.SampleList.Add(sample.Sample); }
                        newBarList.Add(lastPartBar);
                    }

                }
                catch (Exception ex)
                {
                    // The error is logged, then replaced with an ApplicationException whose
                    // message adds the sample and bar counts reached so far.
                    _errorLogger.WriteLogEntry("BarDetectorMovingAverage.BarList.Get", ex);
                    throw new ApplicationException($"An internal error occurred when processing the recording." +
            $"\r\n{ex.Message}\r\nSample Count = {_sampleStateList.Count}, Bar List Count = {newBarList.Count}");
                }
                return newBarList;
            }
        }

        /// <summary>
        /// The bars of BarList less the leading partial bar, as many as CompleteBarCount gives.
        /// </summary>
        public override List<Bar> BarListCompletedOnly
        {
            get
            {
                // Skip(1) drops the bar from position 0.0 to the first flag, and Take stops before
                // the trailing ones. Example: 5 flags plus a partial tail give 6 bars,
                // CompleteBarCount is 3, and bars with IDs 2 to 4 are kept.
                return BarList.Skip(1).Take(CompleteBarCount).ToList();
            }
        }

        /// <summary>
        /// Has no body; all detection is done inside AddSample as each sample arrives.
        /// </summary>
        public void FinaliseRecording() { }

        /// <summary>
        /// Uses the field defaults: a 15-sample window and a factor of 2.
        /// </summary>
        public BarDetectorMovingAverage(IErrorLogger errorLogger)
        {
            _errorLogger = errorLogger;
        }

        /// <summary>
        /// Lets callers set the window and factor; readonly fields can still be assigned here after
        /// the chained constructor runs.
        /// </summary>
        public BarDetectorMovingAverage(IErrorLogger errorLogger, int sampleWindow, double defaultPeakStdDevThresholdFactor)
            : this(errorLogger)
        {
            _sampleWindow = sampleWindow;
            _defaultPeakStdDevThresholdFactor = defaultPeakStdDevThresholdFactor;

        }



        /// <summary>
        /// The returned state is not final. FindGap judges a sample only once half a window of
        /// later samples exists, so with the default window the sample added at index k is decided
        /// when index k+7 arrives, and FindMissingBarGap may flag it later still.
        /// </summary>
        public override BarDetectorSampleState AddSample(Sample sample)
        {
            try
            {
                // Starts unflagged; only FindGap or FindMissingBarGap set IsPeak.
                var sampleState = new BarDetectorSampleState(sample) { IsPeak = false };
                _sampleStateList.Add(sampleState);
                FindGap();
                return sampleState;

            }
            catch (Exception ex)
            {
                _errorLogger.WriteLogEntry("BarDetectorMovingAverage.AddSample", ex);
                // The message reads BarList, which rebuilds the whole bar list to report its
                // count.
                throw new ApplicationException($"An internal error occurred when processing the recording." +
                    $"\r\n{ex.Message}\r\nSample Count = {_sampleStateList.Count}, new position = {sample.Position}, " +
                    $"new displacement = {sample.Displacement}, Curr Bar Count = {BarList.Count}");
            }
        }

        /// <summary>
        /// Judges one candidate per call, the sample half a window behind the newest. It must be a
        /// local low, no lower than any sample in the leading and trailing ranges, and below each
        /// range's mean by a required depth. That depth is the factor times the range's standard
        /// deviation, floored at _startingBarMinGapDepth. Once enough bars exist, it is also scaled
        /// by how far the candidate lies from the previous gap relative to the average bar width.
        /// </summary>
        private void FindGap()
        {
            // With the default window this needs 15/2.0 + 2 = 9.5, so nothing is judged before the
            // tenth sample.
            if (_sampleStateList.Count < (_sampleWindow / 2.0) + 2) { return; }
            var leadingSamplesMin = 0.0;
            var trailingSamplesMin = 0.0;
            var leadingSamplesThreshold = double.NaN;
            var trailingSamplesThreshold = double.NaN;
            var leadingSamplesStdDev = 0.0;
            var leadingSamplesAvg = 0.0;
            var trailingSamplesAvg = 0.0;
            var trailingSamplesStdDev = 0.0;
            var thisSampleIndex = _sampleStateList.Count - 1;
            // Example at 20 samples, window 15: newest index 19, candidate 19 - 7 = 12, leading
            // range indexes 5 to 10, trailing range 14 to 19.
            var testSampleIndex = thisSampleIndex - (_sampleWindow / 2);
            var firstLeadingIndex = _sampleStateList.Count - _sampleWindow;
            // Early on, the window reaches before the list start, so the leading range begins at
            // 0. At 10 samples it holds index 0 only, while the trailing range holds 4 to 9.
            if (firstLeadingIndex < 0) { firstLeadingIndex = 0; }

            try
            {
                var firstTrailingIndex = testSampleIndex > 0 ? testSampleIndex - 1 : 0;
                // These neighbours are clamped at the list ends. A flat bottom passes the test
                // below only at its last sample, since the left neighbour may be equal but the
                // right one must be strictly higher.
                var lastTrailingIndex = testSampleIndex < _sampleStateList.Count - 1 ? testSampleIndex + 1 : testSampleIndex;

                // Part 1 is essentially checking if _sampleStateList[testSampleIndex] is peak 
                if (_sampleStateList[firstTrailingIndex].Sample.Displacement >= _sampleStateList[testSampleIndex].Sample.Displacement &&
                    _sampleStateList[lastTrailingIndex].Sample.Displacement > _sampleStateList[testSampleIndex].Sample.Displacement)
                {
                    try
                    {
                        // GetSampleRangeStats excludes its end index. So the leading range ends
                        // two samples before the test point, and the trailing range takes in the
                        // newest sample.
                        var leadingSamplesCount = GetSampleRangeStats(firstLeadingIndex, firstTrailingIndex, out leadingSamplesAvg, out leadingSamplesStdDev, out leadingSamplesMin);
                        var trailingSamplesCount = GetSampleRangeStats(lastTrailingIndex + 1, thisSampleIndex + 1, out trailingSamplesAvg, out trailingSamplesStdDev, out trailingSamplesMin);
                        // An empty range passes, and so does a value equal to the candidate's, so
                        // a tie does not reject it.
                        if (leadingSamplesCount == 0 || leadingSamplesMin >= _sampleStateList[testSampleIndex].Sample.Displacement)
                        {
                            if (trailingSamplesCount == 0 || trailingSamplesMin >= _sampleStateList[testSampleIndex].Sample.Displacement)
                            {


                                // The two *Min variables are reused from here on to hold each
                                // side's required depth.
                                var stdDevFactor = _defaultPeakStdDevThresholdFactor;
                                leadingSamplesMin = leadingSamplesCount > 0 ? stdDevFactor * leadingSamplesStdDev : double.NaN;
                                trailingSamplesMin = trailingSamplesCount > 0 ? stdDevFactor * trailingSamplesStdDev : double.NaN;

                                // NaN arises when a range is empty; both NaN and any depth under
                                // the floor become 0.005.
                                if (double.IsNaN(leadingSamplesMin) || leadingSamplesMin < _startingBarMinGapDepth)
                                { leadingSamplesMin = _startingBarMinGapDepth; }
                                if (double.IsNaN(trailingSamplesMin) || trailingSamplesMin < _startingBarMinGapDepth)
                                { trailingSamplesMin = _startingBarMinGapDepth; }
                                var barCount = BarCount;
                                bool isMissingBar = false;
                                var proportion = 0.0;
                                // Scaling needs three flagged samples, so the first bars use the
                                // unscaled depth.
                                if (barCount >= _minBarsRequiredToUseAverageWidths)
                                {
                                    proportion = GetProportionOfAverageBarWidth(testSampleIndex);
                                    var multiplierFactor = 1.0;
                                    // More than 1.2 average widths since the previous gap suggests
                                    // a skipped bar. The depth drops to a tenth, and
                                    // FindMissingBarGap runs afterwards.
                                    if (proportion > 1.2)
                                    {
                                        isMissingBar = true;
                                        multiplierFactor = 0.1;
                                    }
                                    else if (proportion >= 0.8 && proportion <= 1.2)
                                    {
                                        // Between 0.8 and 1.2 the multiplier rises linearly from
                                        // 0.1 to 0.5. Example: proportion 1.0 gives 0.2 / 0.4 =
                                        // 0.5, then 0.1 + 0.2 = 0.3, so a depth of 0.02 becomes
                                        // 0.006.
                                        var leftEdge = proportion - 0.8;
                                        var windowSize = 1.2 - 0.8;
                                        var normalisedProportionInWindow = leftEdge / windowSize;
                                        multiplierFactor = 0.1 + (normalisedProportionInWindow * 0.4);
                                    }
                                    else
                                    {
                                        // Below 0.8 widths the gap is early, so a dip 1.5 times as
                                        // deep is demanded. A NaN proportion also lands here,
                                        // because every comparison above is false for it.
                                        multiplierFactor = 1.5;
                                    }

                                    leadingSamplesMin *= multiplierFactor;
                                    trailingSamplesMin *= multiplierFactor;
                                }

                                // The candidate must lie below each side's mean by at least the
                                // required depth.
                                leadingSamplesThreshold = leadingSamplesCount > 0 ? leadingSamplesAvg - leadingSamplesMin : double.NaN;
                                trailingSamplesThreshold = trailingSamplesCount > 0 ? trailingSamplesAvg - trailingSamplesMin : double.NaN;



                                // A side with no samples imposes no threshold; otherwise the
                                // candidate must be strictly below both.
                                if ((double.IsNaN(leadingSamplesThreshold) || (_sampleStateList[testSampleIndex].Sample.Displacement < leadingSamplesThreshold)) &&
                                    (double.IsNaN(trailingSamplesThreshold) || (_sampleStateList[testSampleIndex].Sample.Displacement < trailingSamplesThreshold)))
                                {
                                    _sampleStateList[testSampleIndex].IsPeak = true;
                                    _sampleStateList[testSampleIndex].Explanation = $"Gap Found: Leading Samples {leadingSamplesThreshold}, Trailing Samples {trailingSamplesThreshold}";
                                }
                                else
                                {
                                    _sampleStateList[testSampleIndex].IsPeak = false;
                                    _sampleStateList[testSampleIndex].Explanation = "Minor Peak";

                                }
                                // Runs whether or not the candidate was just flagged;
                                // FindMissingBarGap branches on that flag.
                                if (isMissingBar)
                                {
                                    FindMissingBarGap(testSampleIndex);
                                }
                            }
                            else
                            {
                                // Reached when the trailing range holds a sample lower than the
                                // candidate.
                                _sampleStateList[testSampleIndex].IsPeak = false;
                                _sampleStateList[testSampleIndex].Explanation = "Leading or trailing samples include lower point";
                            }
                        }
                        else
                        {
                            // Reached when the leading range holds a sample lower than the
                            // candidate.
                            _sampleStateList[testSampleIndex].IsPeak = false;
                            _sampleStateList[testSampleIndex].Explanation = "Leading or trailing samples include lower point";
                        }
                    }
                    catch (Exception)
                    {
                        // Rethrown unchanged to the outer handler, which logs and wraps it.
                        throw;
                    }

                }
                else
                {
                    // IsPeak is left as it was; only the explanation changes.
                    _sampleStateList[testSampleIndex].Explanation = $"Not a Peak at Index: {testSampleIndex}, Position: {_sampleStateList[testSampleIndex].Sample.Position}";
                }
            }
            catch (Exception ex)
            {
                _errorLogger.WriteLogEntry("BarDetectorMovingAverage.FindGap", ex);
                throw new ApplicationException($"An internal error occurred when processing the recording." +
                    $"\r\n{ex.Message}\r\nSample Count = {_sampleStateList.Count}, new position = {_sampleStateList.Last().Sample.Position}, " +
                    $"new displacement = {_sampleStateList.Last().Sample.Displacement}, Curr Bar Count = {BarList.Count}");
            }
        }

        /// <summary>
        /// Fills in gaps after a long bar. If the candidate was flagged, the span back to the
        /// previous gap is split into whole average widths, and a gap is flagged at the low point
        /// near each division. Otherwise, one gap is flagged near the previous gap plus one average
        /// width.
        /// </summary>
        private void FindMissingBarGap(int thisSampleIndex)
        {
            try
            {
                double standardDeviation, averageBarWidth;
                if (_sampleStateList[thisSampleIndex].IsPeak)
                {
                    // The last width ends at the candidate just flagged, so it is the long one and
                    // is left out of the average.
                    averageBarWidth = GetAverageBarWidth(out standardDeviation, true); // exclude last as we are recursive
                    var previousBarGapPosition = GetPreviousGapPosition(thisSampleIndex);
                    var distanceToOldMeasurePoint = _sampleStateList[thisSampleIndex].Sample.Position - previousBarGapPosition;
                    var division = distanceToOldMeasurePoint / averageBarWidth;
                    var remainder = division - Math.Floor(division);
                    // Splitting happens only when the span is within a tenth of a whole number of
                    // widths. Example: a span of 30 with width 10 gives 3.0, rounded to 3,
                    // flagging points near +10 and +20. A span of 25 gives remainder 0.5, and
                    // nothing is flagged.
                    if (remainder < 0.1 || remainder > 0.9)
                    {
                        var startOfIntervalPosition = previousBarGapPosition;
                        var intermediatePeakCount = (int)Math.Floor(division + 0.5); //rounded
                        _sampleStateList[thisSampleIndex].Explanation = $"Missed previous peak at ";
                        // Step runs from 1 to intermediatePeakCount - 1, so the candidate's own
                        // end is not flagged again.
                        for (int step = 1; step < intermediatePeakCount; step++)
                        {
                            var targetPosition = startOfIntervalPosition + ((double)step / intermediatePeakCount) * distanceToOldMeasurePoint;
                            // Snaps each evenly spaced target to the lowest displacement near it,
                            // then finds that sample's index by its position.
                            var barGapPositionClosestToTarget = GetClosestPeakPosition(targetPosition);
                            var indexOfClosestPositionSample = GetPositionIndex(barGapPositionClosestToTarget);
                            _sampleStateList[indexOfClosestPositionSample].IsPeak = true;
                            _sampleStateList[thisSampleIndex].Explanation += $"{barGapPositionClosestToTarget} ";
                        }

                    }
                }
                else
                {
                    var previousPeakPosition = GetPreviousGapPosition(thisSampleIndex);
                    averageBarWidth = GetAverageBarWidth(out standardDeviation);
                    // Here the average includes the last width.
                    var targetPosition = previousPeakPosition + averageBarWidth;
                    var closestPeakPosition = GetClosestPeakPosition(targetPosition);
                    var indexOfClosestPositionSample = GetPositionIndex(closestPeakPosition);
                    _sampleStateList[indexOfClosestPositionSample].IsPeak = true;
                    // Keeps the candidate unflagged, so only the snapped point counts as the gap.
                    _sampleStateList[thisSampleIndex].IsPeak = false;
                    _sampleStateList[thisSampleIndex].Explanation = $"Missed previous peak at {closestPeakPosition}";
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                throw;
            }
        }

        /// <summary>
        /// Example: previous gap at 100, candidate at 112 and average width 10 give 1.2. The result
        /// is NaN when no earlier gap exists.
        /// </summary>
        private double GetProportionOfAverageBarWidth(int thisSampleIndex)
        {
            double standardDeviation;
            var averageBarWidth = GetAverageBarWidth(out standardDeviation);
            var previousBarGapPosition = GetPreviousGapPosition(thisSampleIndex);
            var distanceToOldMeasurePoint = _sampleStateList[thisSampleIndex].Sample.Position - previousBarGapPosition;
            return distanceToOldMeasurePoint / averageBarWidth;

        }

        /// <summary>
        /// Reads displacements from startIndex up to but not including endIndex. An empty range
        /// yields NaN for all three outputs and a count of 0, which FindGap tests before using
        /// them.
        /// </summary>
        private int GetSampleRangeStats(int startIndex, int endIndex, out double rangeAverage, out double rangeStdDev, out double rangeMin)
        {
            var displacementList = new List<double>();
            for (int i = startIndex; i < endIndex; i++)
            {
                displacementList.Add(_sampleStateList[i].Sample.Displacement);
            }
            if (displacementList.Count > 0)
            {
                rangeAverage = StatisticsHelpers.Mean(displacementList);
                rangeStdDev = StatisticsHelpers.StandardDeviation(displacementList);
                rangeMin = displacementList.Min();
            }
            else
            {
                rangeAverage = double.NaN;
                rangeStdDev = double.NaN;
                rangeMin = double.NaN;
            }

            return displacementList.Count;
        }

        /// <summary>
        /// Returns the index of the first sample whose position equals the argument exactly, or -1.
        /// With repeated positions, the earliest sample wins.
        /// </summary>
        private int GetPositionIndex(double position)
        {
            var foundIndex = -1;
            var i = 0;
            foreach (var s in _sampleStateList)
            {
                if (_sampleStateList[i].Sample.Position == position)
                {
                    foundIndex = i;
                    break;
                }
                ++i;
            };
            return foundIndex;
        }

        /// <summary>
        /// Walks back from the sample before sampleIndex to the nearest flagged sample and returns
        /// its position, or NaN when none precedes it.
        /// </summary>
        private double GetPreviousGapPosition(int sampleIndex)
        {
            var i = sampleIndex - 1;
            while (i >= 0 && _sampleStateList[i].IsPeak == false)
            {
                --i;
            }
            if (i >= 0) { return _sampleStateList[i].Sample.Position; }
            else { return double.NaN; }
        }

        /// <summary>
        /// First finds the earliest sample at or past the target; if there is none, it logs and
        /// continues from the list end. It then returns the position of the lowest displacement
        /// from half a window before that sample to just under half a window after, keeping the
        /// earliest on ties. Example, window 15: a first match at 40 searches indexes 33 to 46.
        /// </summary>
        private double GetClosestPeakPosition(double position)
        {
            var closestSampleIndex = 0;
            // find the position >= position 
            for (; closestSampleIndex < _sampleStateList.Count && _sampleStateList[closestSampleIndex].Sample.Position < position; closestSampleIndex++)
            {
                ;
            }
            if (closestSampleIndex >= _sampleStateList.Count) { _errorLogger.WriteLogEntry($"BarDetectorMovingAverage.GetClosestPeakPosition(): Target Position = {position} but last sample is position {_sampleStateList[_sampleStateList.Count - 1].Sample.Position}"); }
            // we want to find the minimum point of displacement near to the position
            var closestPositionIndex = -1;
            double minDisplacement = double.MaxValue;
            var lowerIndex = closestSampleIndex - (_sampleWindow / 2);
            if (lowerIndex < 0) { lowerIndex = 0; }
            var upperIndex = closestSampleIndex + (_sampleWindow / 2);
            if (upperIndex > _sampleStateList.Count - 1) { upperIndex = _sampleStateList.Count - 1; }
            for (int i = lowerIndex; i < upperIndex; i++)
            {
                if (_sampleStateList[i].Sample.Displacement < minDisplacement)
                {
                    minDisplacement = _sampleStateList[i].Sample.Displacement;
                    closestPositionIndex = i;
                }
            }


            return _sampleStateList[closestPositionIndex].Sample.Position;
        }

        /// <summary>
        /// Averages all widths, the last one included.
        /// </summary>
        private double GetAverageBarWidth(out double standardDeviation)
        {
            return GetAverageBarWidth(out standardDeviation, false);
        }

        /// <summary>
        /// Widths are distances between consecutive flagged samples in list order. With one flag,
        /// the width is taken as twice its position and the deviation as a fifth of that. Example:
        /// flags at 10, 20 and 35 give widths 10 and 15, mean 12.5; excluding the last leaves 10.
        /// With no flags, or a single width that is then excluded, the result is NaN.
        /// </summary>
        private double GetAverageBarWidth(out double standardDeviation, bool excludeLastBar)
        {
            double averageBarWidth = double.NaN;
            standardDeviation = double.NaN;
            var peakList = new List<BarDetectorSampleState>();
            peakList.AddRange(_sampleStateList.Where(s => s.IsPeak == true));
            if (peakList.Count == 1)
            {
                averageBarWidth = peakList[0].Sample.Position * 2;
                standardDeviation = averageBarWidth / 5; // complete guess but at least something!
            }
            else if (peakList.Count > 1)
            {
                var barWidths = new List<double>();

                for (int i = 0; i < peakList.Count - 1; i++)
                {
                    barWidths.Add(Math.Abs(peakList[i].Sample.Position - peakList[i + 1].Sample.Position));
                }
                if (excludeLastBar && barWidths.Count > 0) { barWidths.RemoveAt(barWidths.Count - 1); }
                if (barWidths.Count > 0)
                {
                    averageBarWidth = StatisticsHelpers.Mean(barWidths);
                    standardDeviation = StatisticsHelpers.StandardDeviation(barWidths);
                }
            }

            return averageBarWidth;
        }

        /// <summary>
        /// Among the window's local lows, marks those below the window mean minus the factor times
        /// its standard deviation. Nothing is judged until a full window exists, and the newest
        /// sample is left out because the scan stops before its index.
        /// </summary>
        private void FindPeaksInMovingWindow_original()
        {
            if (_sampleStateList.Count < _sampleWindow) { return; } // ignore first few
            var thisSampleIndex = _sampleStateList.Count - 1;
            var firstSampleOfWindow = _sampleStateList.Count - _sampleWindow;
            if (firstSampleOfWindow < 0) { firstSampleOfWindow = 0; }
            try
            {
                var displacementList = new List<double>(_sampleWindow);
                // FindLocalPeakIndexes fills displacementList as it scans, so the statistics below
                // cover exactly the scanned samples.
                var localPeakIndexes = FindLocalPeakIndexes(displacementList, firstSampleOfWindow, thisSampleIndex);
                if (localPeakIndexes.Count >= 0)
                {
                    var ave = StatisticsHelpers.Mean(displacementList);
                    var stdDev = StatisticsHelpers.StandardDeviation(displacementList);
                    foreach (var index in localPeakIndexes)
                    {
                        var threshold = 0.0;
                        try
                        {

                            threshold = ave - (_defaultPeakStdDevThresholdFactor * stdDev);
                            if (_sampleStateList[index].Sample.Displacement < threshold) { _sampleStateList[index].IsPeak = true; }
                            else { _sampleStateList[index].IsPeak = false; }
                        }
                        catch (Exception)
                        {
                            throw;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                _errorLogger.WriteLogEntry("BarDetectorMovingAverage.FindGap", ex);
                throw new ApplicationException($"An internal error occurred when processing the recording." +
                    $"\r\n{ex.Message}\r\nSample Count = {_sampleStateList.Count}, new position = {_sampleStateList.Last().Sample.Position}, " +
                    $"new displacement = {_sampleStateList.Last().Sample.Displacement}, Curr Bar Count = {BarList.Count}");
            }
        }

        /// <summary>
        /// For each sample from startIndex up to but not including endIndex, records its
        /// displacement, clears IsPeak, and keeps its index if it is a local low. A local low
        /// follows the same rule as in FindGap: the left neighbour may be equal, the right one must
        /// be strictly higher.
        /// </summary>
        private List<int> FindLocalPeakIndexes(List<double> displacementList, int startIndex, int endIndex)
        {
            var peakIndexList = new List<int>();
            for (int i = startIndex; i < endIndex; i++)
            {
                displacementList.Add(_sampleStateList[i].Sample.Displacement);
                var prevIdx = i > 0 ? i - 1 : 0;
                var nextIdx = i < _sampleStateList.Count - 1 ? i + 1 : i;
                try
                {

                    if (_sampleStateList[prevIdx].Sample.Displacement >= _sampleStateList[i].Sample.Displacement &&
                        _sampleStateList[nextIdx].Sample.Displacement > _sampleStateList[i].Sample.Displacement
                        )
                    {

                        peakIndexList.Add(i);
                    }
                    _sampleStateList[i].IsPeak = false;
                }
                catch (Exception)
                {
                    throw;
                }
            }
            return peakIndexList;
        }
    }

}
