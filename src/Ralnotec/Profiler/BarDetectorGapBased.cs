/*
 * Splits a stream of samples into bars by watching the sign of the slope between consecutive
 * samples. Each AddSample works out the change and slope against the previous sample. When the
 * slope turns from negative to non-negative, the previous sample is a trough that may start a new
 * bar. For the first bar that choice is made with a fixed slope threshold. After that, the current
 * bar's drop below its face mean is compared with a threshold scaled from earlier bars' ending gap
 * drops and the bar's width ratio. During rising stretches, a bar that has grown too wide is split
 * at its lowest sample near the expected width. Every sample then goes into the current bar and
 * the state list, and failures are logged and rethrown with context.
 */
using System.Linq;
using Ralnotec.Profiler.DAL;
using Ralnotec.Profiler.ErrorLogger;
using System;
using System.Collections.Generic;

namespace Ralnotec.Profiler
{
    public class BarDetectorGapBased : BarDetectorBase, IBarDetector
    {
        private IErrorLogger _errorLogger;

        /// <summary>
        /// Returns a value in millemetres.
        /// </summary>
        public double AllBarWidthAverage
        {
            get
            {
                // Treats the first and last bars as partial. With more than 5 bars the first is
                // dropped, with 2 to 5 its width is replaced by the second's, and with 1 it is
                // doubled; the last is then dropped if more than one remains. Widths 4, 10, 12
                // become 10, 10, 12, then 10, 10, giving 10.
                var barWidths = (from bar in BarList select bar.Width).ToList();
                if (barWidths.Count > 5)
                {
                    barWidths.RemoveAt(0);
                }
                else if (barWidths.Count >= 2)
                {
                    barWidths[0] = barWidths[1];
                }
                else
                {
                    barWidths[0] = barWidths[0] * 2;
                }

                if (barWidths.Count > 1)
                {
                    barWidths.RemoveAt(barWidths.Count - 1);
                }

                if (barWidths.Count == 0)
                {
                    return double.NaN;
                }
                return StatisticsHelpers.Mean(barWidths);
            }
        }

        public double AllBarWidthStandardDeviation
        {
            get
            {
                var barWidths = (from bar in BarList select bar.Width).ToList();
                // Unlike the average, this includes the partial first and last bars.
                return StatisticsHelpers.StandardDeviation(barWidths);
            }
        }

        public double AllBarAverageBarFaceDisplacementStandardDeviation
        {
            get
            {
                var barFaceDisplacementStandardDeviations = (from bar in BarList select bar.BarFaceDisplacementStandardDeviation).ToList();
                // Averages each bar's own bar-face spread across every bar in the list.
                return StatisticsHelpers.Mean(barFaceDisplacementStandardDeviations);
            }
        }

        public void FinaliseRecording() { }

        public BarDetectorGapBased(IErrorLogger errorLogger)
        {
            _errorLogger = errorLogger;
            // Reset has already run once from the base constructor. This second run replaces the
            // lists, so exactly one bar with ID 0 remains.
            Reset();
        }

        public override void Reset()
        {
            base.Reset();

            // Always start off with a bar at index 0.
            _barList.Add(new Bar() { ID = 0 });
            reachedEndOfFirstPartialBar = false;
        }


        /// <summary>
        /// A falling slope below this value, such as -0.02, is steep enough to count as the edge of
        /// a gap.
        /// </summary>
        private const double KBarEndDownSlopeThreshold = -0.01;

        public override BarDetectorSampleState AddSample(Sample sample)
        {
            try
            {
                var newSample = new BarDetectorSampleState(sample);
                BarDetectorSampleState prevSample = null;

                // The first sample gets a change and a slope of 0. That counts as non-negative,
                // but with no previous sample it makes no bar decision.
                if (_sampleStateList.Count > 0)
                {
                    prevSample = _sampleStateList.Last();

                    newSample.DisplacementChange = newSample.Sample.Displacement - prevSample.Sample.Displacement;
                    newSample.Slope = Sample.CalculateSlope(prevSample.Sample, newSample.Sample);
                }
                else
                {
                    newSample.DisplacementChange = 0;
                    newSample.Slope = 0;
                }

                if (newSample.Slope >= 0)
                {
                    // The previous slope fell and this one does not, so the previous sample is a
                    // local minimum.
                    if (prevSample != null && prevSample.Slope < 0)
                    {
                        // Only the initial partial bar exists, so the first full bar is decided by
                        // slope alone.
                        if (BarList.Count == 1) 
                        {
                            // This is the first full bar. Find the intersect so we can make this the start of the bar.
                            double mean, stdDev;
                            // Sorted ascending, so First is the most negative segment. The
                            // previous slope was negative, so bar 0 already holds at least two
                            // samples and the list is not empty.
                            var steepestFallingSlopeSegment = (from s in CurrentBar.GetSlopeSegmentList(CurrentBar.SampleList, out mean, out stdDev) orderby s.Slope select s).ToList().First();


                            // Either trigger is enough: a previous slope of -0.005 with a steepest
                            // segment of -0.02 still starts the bar.
                            if (prevSample.Slope < KBarEndDownSlopeThreshold || steepestFallingSlopeSegment.Slope < KBarEndDownSlopeThreshold)
                            {
                                StartNewBar(prevSample.Sample);
                                newSample.Explanation = "Start of first full Bar (prev sample = " + prevSample.Sample.Displacement + ", Slope = " + prevSample.Slope + ", Steepest Falling Slope = " + steepestFallingSlopeSegment.Slope + ", start " + steepestFallingSlopeSegment.Start + ", end " + steepestFallingSlopeSegment.End + ", Slope Trigger point = " + KBarEndDownSlopeThreshold;
                            }
                            else
                            {
                                newSample.Explanation = "Slope not steep enough to be a gap (prev sample = " + prevSample.Sample.Displacement + ", Slope = " + prevSample.Slope + ", Steepest Falling Slope = " + steepestFallingSlopeSegment.Slope + ", start " + steepestFallingSlopeSegment.Start + ", end " + steepestFallingSlopeSegment.End + ", Slope Trigger point = " + KBarEndDownSlopeThreshold;
                            }
                        }
                        else
                        {
                            // Check the current bar width compared with the average bar width.
                            var averageBarWidth = AllBarWidthAverage;
                            var endingGapDropTriggerDisplacement = 0.0;
                                // With an average width of 50, this branch handles bars up to 10
                                // wide, where a trough moves the bar start instead of starting a
                                // new bar.
                                if (CurrentBar.Width <= averageBarWidth * 0.2) 
                                {
                                    // The start only moves for a bar after bar 0, a trough at or
                                    // past the bar-face start, and a trough lower than the bar's
                                    // first sample.
                                    if (CurrentBar.ID >= 1 && prevSample.Sample.Position >= CurrentBar.BarFaceStartPosition && prevSample.Sample.Displacement < CurrentBar.SampleList[0].Displacement)
                                    {
                                        MoveCurrentBarStart(prevSample.Sample);
                                        newSample.Explanation = "Deep drop early in bar, reset bar start (prev sample = " + prevSample.Sample.Displacement + ", Bar Start = " + CurrentBar.SampleList[0].Displacement;
                                    }

                                }
                            else
                            {
                                // get the average ending gap drop from all of the bars

                                var endingGapDropDisplacements = new List<double>();

                                // Collects earlier bars only, those ending at or before the
                                // current bar's start, in position order.
                                foreach (var bar in BarList.Where(b => b.EndPosition <= CurrentBar.StartPosition).OrderBy(b => b.StartPosition))
                                {
                                    endingGapDropDisplacements.Add(bar.EndingGapDropDisplacement);
                                }
                                var averageEndingGapDropDisplacement = StatisticsHelpers.Mean(endingGapDropDisplacements);

                                var currentBarFaceDisplacements = CurrentBar.GetBarFaceDisplacementsList();
                                // How far the trough lies below the current bar's face mean.
                                var currentEndingGapDropDisplacement = StatisticsHelpers.Mean(currentBarFaceDisplacements) - prevSample.Sample.Displacement;

                                // With an average ending drop of 4.0: up to 85% of the average
                                // width the threshold is 2.0; below 110% it is the smaller of 0.8
                                // and the face range; otherwise it is 0, so any trough not above
                                // the face mean starts a bar.
                                if (CurrentBar.Width <= averageBarWidth * 0.85)
                                {
                                    endingGapDropTriggerDisplacement = averageEndingGapDropDisplacement * 0.5;
                                }
                                else if (CurrentBar.Width < averageBarWidth * 1.1)
                                {
                                    // Bar is growing 
                                    var calcTriggerGapDisplacement = averageEndingGapDropDisplacement * 0.2;
                                    var calcMaxGapDisplacement = (currentBarFaceDisplacements.Max() - currentBarFaceDisplacements.Min());

                                    endingGapDropTriggerDisplacement = calcTriggerGapDisplacement < calcMaxGapDisplacement ? calcTriggerGapDisplacement : calcMaxGapDisplacement;

                                }
                                else
                                {
                                    endingGapDropTriggerDisplacement = 0.0;
                                }

                                // A drop equal to the threshold also starts a new bar.
                                if (currentEndingGapDropDisplacement >= endingGapDropTriggerDisplacement)
                                {
                                    StartNewBar(prevSample.Sample);
                                    newSample.Explanation = "Start of new Bar (prev sample = " + prevSample.Sample.Displacement + ", this drop  = " + currentEndingGapDropDisplacement + ", Curr Bar Width = " + CurrentBar.Width + ", Avg Bar Width = " + averageBarWidth + ", Width Ratio = " + (CurrentBar.Width / averageBarWidth) + ", All bar Avg Drop = " + averageEndingGapDropDisplacement + ": = Gap threshold = " + endingGapDropTriggerDisplacement;
                                }
                                else
                                {
                                    newSample.Explanation = "Slight drop only (prev sample = " + prevSample.Sample.Displacement + ", this drop  = " + currentEndingGapDropDisplacement + ", Curr Bar Width = " + CurrentBar.Width + ", Avg Bar Width = " + averageBarWidth + ", Width Ratio = " + (CurrentBar.Width / averageBarWidth) + ", All bar Avg Drop = " + averageEndingGapDropDisplacement + ": = Gap threshold = " + endingGapDropTriggerDisplacement;
                                }

                            }
                        }
                    }
                    else
                    {
                        // Reached when the previous slope was also non-negative or there is no
                        // previous sample.
                        newSample.Explanation = "Previous upwards Slope";
                        var averageBarWidth = AllBarWidthAverage;
                        var averageBarWidthEndVariancePercentage = 0.3;
 
                        // With an average width of 40 and a bar start of 100, the split happens
                        // once the width passes 52, searching positions 128 to 152.
                        if (CurrentBar.Width > averageBarWidth * (1 + averageBarWidthEndVariancePercentage))
                        {
                            var searchStart = CurrentBar.StartPosition + (averageBarWidth * (1 - averageBarWidthEndVariancePercentage));
                            var searchEnd = CurrentBar.StartPosition + (averageBarWidth * (1 + averageBarWidthEndVariancePercentage));

                            // Move the bar start to this lowest position
                            var searchSamples = from s in CurrentBar.SampleList where (s.Position >= searchStart && s.Position <= searchEnd) select s;

                            // A starting candidate that the first sample in the window replaces,
                            // since no displacement is above double.MaxValue.
                            var lowestDisplacementSample = new Sample { Displacement = double.MaxValue, Position = 0 };

                            foreach (var searchSample in searchSamples)
                            {
                                if (searchSample.Displacement < lowestDisplacementSample.Displacement)
                                {
                                    lowestDisplacementSample = searchSample;
                                }
                            }

                            var barToSplit = CurrentBar;
                            // Add a new bar with the lowestDisplacementSample as its first sample
                            _barList.Add(new Bar() { ID = _barList.Count });
                            // The lowest sample also stays in the old bar, because the loop below
                            // only moves samples at strictly later positions.
                            CurrentBar.SampleList.Add(lowestDisplacementSample);

                            // move the samples after this sample into the next bar
                            while (barToSplit.SampleList.Last().Position > lowestDisplacementSample.Position)
                            {
                                CurrentBar.SampleList.Add(barToSplit.SampleList.Last());
                                barToSplit.SampleList.RemoveAt(barToSplit.SampleList.Count - 1);
                            }

                            // Samples were moved from the tail backwards, so sorting restores
                            // ascending position order.
                            CurrentBar.SampleList.Sort((s1, s2) => s1.Position.CompareTo(s2.Position));
                        }


                    }

                }
                else
                {
                    // Slope < 0
                    newSample.Explanation = "Downwards Slope";
                }

                // Added after any bar change, so a new sample lands in the bar that was just
                // started or split off.
                CurrentBar.SampleList.Add(newSample.Sample);
                _sampleStateList.Add(newSample);

                return newSample;
            }
            catch (Exception e)
            {
                _errorLogger.WriteLogEntry("BarDetectorSlopeBasedExperimental.AddSample", e);

                // The original message is folded into the text, but the exception is not attached
                // as the inner exception.
                throw new ApplicationException("An internal error occurred when processing the recording.\r\n" + e.Message 
                    + "\r\nSample Count = " + _sampleStateList.Count     
                    + ", new position = " + sample.Position
                    + ", new displacement = " + sample.Displacement

                    + ", Curr Bar Count = " + BarList.Count);
            }
        }

        /// <summary>
        /// Moves the current bar's samples that lie before the new start onto the end of the
        /// previous bar, skipping one already there, then appends the start sample as well. The
        /// start sample stays first in the current bar, so the two bars share it.
        /// </summary>
        private void MoveCurrentBarStart(DAL.Sample barStartSample)
        {
            var prevBar = PreviousBar;

            if (prevBar != null)
            {
                while (CurrentBar.SampleList.First().Position < barStartSample.Position)
                {
                    if (prevBar.SampleList.LastOrDefault() != CurrentBar.SampleList.First())
                    {
                        prevBar.SampleList.Add(CurrentBar.SampleList.First());
                    }
                    CurrentBar.SampleList.RemoveAt(0);
                }
                prevBar.SampleList.Add(barStartSample);
            }
        }

        private void StartNewBar(DAL.Sample startingSample)
        {
            if (!reachedEndOfFirstPartialBar)
            {
                // Set on the first call only; later calls leave it true.
                reachedEndOfFirstPartialBar = true;
            }

            // Add new bar
            var newbar = new Bar() { ID = _barList.Count };
            _barList.Add(newbar);
            // The trough sample also remains the last sample of the previous bar, so neighbouring
            // bars share it.
            newbar.SampleList.Add(startingSample);
        }


        private void AddSampleToCurrentBar(BarDetectorSampleState newSample)
        {
            CurrentBar.SampleList.Add(newSample.Sample);
        }


    }
}
