/*
 * Holds the ordered samples of one bar, each a position and a displacement, and derives from them
 * the bar's extent, neighbouring samples, slopes and displacement statistics. Each statistic is
 * cached in a nullable field or list, but the cache is only reused while SamplesFinalised is true.
 * While it is false, every getter recomputes and overwrites its cache on each call. The bar face
 * is worked out on copies of the samples: a low cut-off is taken from the height order, then both
 * ends are trimmed outward from the middle sample. The bar-face standard deviation and the ending
 * gap drop are both built on that trimmed list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ralnotec.Profiler
{
    public class Bar
    {
        /// <summary>
        /// Starts false. The constructor's assignment of false does not change it, so no caches are
        /// cleared there.
        /// </summary>
        private bool _samplesFinalised;
        public bool SamplesFinalised
        {
            get
            {
                return _samplesFinalised;
            }
            set
            {
                // Changing the flag drops every cache so values taken while the bar was still
                // growing are never returned after more samples arrive.
                if (value != _samplesFinalised)
                {
                    ClearCachedValues();
                }

                _samplesFinalised = value;
            }
        }

        public int ID;
        /// <summary>
        /// Kept in arrival order, which the position and slope members rely on. Adding samples does
        /// not clear the caches; only a change of SamplesFinalised does.
        /// </summary>
        public List<DAL.Sample> SampleList;

        private double? _minDisplacement;
        private double? _maxDisplacement;
        private double? _meanDisplacement;
        private double? _medianDisplacement;
        private double? _barFaceDisplacementStandardDeviation;
        private double? _endingGapDropDisplacement;
        private List<DAL.Sample> _barFaceSampleList;
        private List<double> _barFaceDisplacementsList;
        private List<double> _barDisplacementsValues;

        /// <summary>
        /// Resets all nine caches so the next getter call rebuilds its value from SampleList.
        /// </summary>
        public void ClearCachedValues()
        {
            _minDisplacement = null;
            _maxDisplacement = null;
            _meanDisplacement = null;
            _medianDisplacement = null;
            _barFaceDisplacementStandardDeviation = null;
            _barFaceSampleList = null;
            _barFaceDisplacementsList = null;
            _barDisplacementsValues = null;
            _endingGapDropDisplacement = null;
        }

        public Bar()
        {
            SampleList = new List<DAL.Sample>();
            SamplesFinalised = false;
        }

        /// <summary>
        /// Reads the first sample in list order, not the smallest position, and gives 0 for an
        /// empty bar.
        /// </summary>
        public double StartPosition
        {
            get
            {
                if (SampleList.Count <= 0)
                    return 0;
                return SampleList[0].Position;
            }
        }

        public double EndPosition
        {
            get
            {
                if (SampleList.Count <= 0)
                    return 0;
                return SampleList[SampleList.Count - 1].Position;
            }
        }

        /// <summary>
        /// Samples at 10, 10.5 and 12 give 12 - 10 = 2. An empty bar gives 0 - 0 = 0.
        /// </summary>
        public double Width
        {
            get
            {
                return EndPosition - StartPosition;
            }
        }

        public  DAL.Sample GetPreviousSample(DAL.Sample sample)
        {
            return GetPreviousSample(sample.Position);
        }

        /// <summary>
        /// Returns null both when the position is not in the bar (index -1) and when it belongs to
        /// the first sample (index 0).
        /// </summary>
        public  DAL.Sample GetPreviousSample(double position)
        {
            DAL.Sample previousSample = null;
            int currentSampleIndex = FindSampleIndex(position);
            if (currentSampleIndex > 0)
            {
                previousSample = SampleList[currentSampleIndex - 1];
            }
            return previousSample;
        }

        /// <summary>
        /// Matches on exact position equality, so any position not present gives -1.
        /// </summary>
        private int FindSampleIndex(double position)
        {
            // A linear scan where the first equal position wins, so a duplicated position always
            // resolves to its earliest sample.
            int currentSampleIndex = -1;
            for (int i = 0; i < SampleList.Count; i++)
            {
                if (SampleList[i].Position == position)
                {
                    currentSampleIndex = i;
                    break;
                }
            }
            return currentSampleIndex;
        }

        public DAL.Sample GetNextSample(DAL.Sample sample)
        {
            return GetNextSample(sample.Position);
        }

        public DAL.Sample GetNextSample(double position)
        {
            DAL.Sample nextSample = null;
            var currentSampleIndex = FindSampleIndex(position);
            // The last sample gets null as its next sample.
            if (currentSampleIndex >= 0 && currentSampleIndex < SampleList.Count - 1)
            {
                nextSample = SampleList[currentSampleIndex + 1];
            }
            return nextSample;
        }

       

        /// <summary>
        /// Returns the steepest rising slope and the sample where it starts
        /// </summary>
        /// <returns></returns>
        public double GetSteepestRisingSlopeStart(out DAL.Sample startingSample)
        {
            // The sentinel is lower than any real slope, so the first pair always replaces it.
            DAL.Sample steepestSlopeSample = null;
            double steepestSlope = double.MinValue;
            // With fewer than two samples the loop does not run, returning double.MinValue and a
            // null sample.
            for (int i = 0; i < SampleList.Count - 1; i++)
            {
                var slope = DAL.Sample.CalculateSlope(SampleList[i], SampleList[i + 1]);
                // The comparison is strict, so among tied slopes the earliest pair is kept.
                if (slope > steepestSlope)
                {
                    steepestSlope = slope;
                    steepestSlopeSample = SampleList[i];
                }
            }
            startingSample = steepestSlopeSample;
            return steepestSlope;
        }

        /// <summary>
        /// Same scan as the rising version but keeps the most negative slope; fewer than two
        /// samples return double.MaxValue and a null sample.
        /// </summary>
        public double GetSteepestFallingSlopeStart(out DAL.Sample startingSample)
        {
            DAL.Sample steepestSlopeSample = null;
            var steepestSlope = double.MaxValue;
            for (int i = 0; i < SampleList.Count - 1; i++)
            {
                // Displacement change over position change between neighbours; (10, 2.0) to (10.5,
                // 1.0) gives -1.0 / 0.5 = -2.
                var slope = ((SampleList[i + 1].Displacement - SampleList[i].Displacement) / (SampleList[i + 1].Position - SampleList[i].Position));
                if (slope < steepestSlope)
                {
                    steepestSlope = slope;
                    steepestSlopeSample = SampleList[i];
                }
            }
            startingSample = steepestSlopeSample;
            return steepestSlope;
        }

        public double MinDisplacement
        {
            get
            {
                // While not finalised, the scan runs on every call and refreshes the cache.
                if (!SamplesFinalised || !_minDisplacement.HasValue)
                {
                    // An empty SampleList leaves this sentinel as the returned minimum.
                    var min = double.MaxValue;
                    foreach (var sample in SampleList)
                    {
                        if (sample.Displacement < min)
                        {
                            min = sample.Displacement;
                        }
                    }
                    _minDisplacement = min;
                }

                return _minDisplacement.Value;

            }
        }

        public double MaxDisplacement
        {
            get
            {
                if (!SamplesFinalised || !_maxDisplacement.HasValue)
                {
                    // An empty SampleList leaves double.MinValue as the returned maximum.
                    var max = double.MinValue;
                    foreach (var sample in SampleList)
                    {
                        if (sample.Displacement > max)
                        {
                            max = sample.Displacement;
                        }
                    }
                    _maxDisplacement = max;
                }

                return _maxDisplacement.Value;
            }
        }

        public double MeanDisplacement
        {
            get
            {
                if (!SamplesFinalised || !_meanDisplacement.HasValue)
                {
                    // Copies the displacements into a fresh list, in sample order, before handing
                    // them to the helper.
                    List<double> displacements = new List<double>(SampleList.Count);

                    displacements.AddRange(from sample in SampleList select sample.Displacement);
                    _meanDisplacement = StatisticsHelpers.Mean(displacements);
                }

                return _meanDisplacement.Value;
            }
        }

        public double MedianDisplacement
        {
            get
            {
                if (!SamplesFinalised || !_medianDisplacement.HasValue)
                {
                    // Takes a fresh copy of the displacements in sample order for the median
                    // helper.
                    List<double> displacements = new List<double>(SampleList.Count);

                    displacements.AddRange(from sample in SampleList select sample.Displacement);
                    _medianDisplacement = StatisticsHelpers.Median(displacements);
                }
                return _medianDisplacement.Value;
            }
        }

        public double Displacement
        {
            get
            {
                // The bar's displacement is taken as its peak height, not its mean or median.
                return MaxDisplacement;
            }
        }

        public double BarFaceDisplacementStandardDeviation
        {
            get
            {
                if (!SamplesFinalised || !_barFaceDisplacementStandardDeviation.HasValue)
                {
                    // Uses only the trimmed bar-face displacements, so the low samples at each end
                    // of the bar do not widen the spread.
                    _barFaceDisplacementStandardDeviation = StatisticsHelpers.StandardDeviation(GetBarFaceDisplacementsList());
                }
                return _barFaceDisplacementStandardDeviation.Value;
            }
        }

        /// <summary>
        /// GetNextSample gives null for the bar's last sample, so the slope call receives null there.
        /// </summary>
        public double GetPointSlope(DAL.Sample startingSample)
        {
            // Uses the slope from the given sample to the one after it in SampleList order.
            return DAL.Sample.CalculateSlope(startingSample, GetNextSample(startingSample));
        }

        /// <summary>
        /// Builds one segment per adjacent pair, so n samples give n - 1 slopes and an empty list
        /// none; the list passed in is read in its given order.
        /// </summary>
        public List<SlopeSegments> GetSlopeSegmentList(List<DAL.Sample> sampleList, out double slopeMean, out double slopeStdDev)
        {
            // Clamping at 0 keeps the capacity from going negative for an empty list, since a
            // negative List capacity throws ArgumentOutOfRangeException.
            List<SlopeSegments> slopeSegments = new List<SlopeSegments>(Math.Max(sampleList.Count - 1, 0));
            var slopeValues = new List<double>(Math.Max(sampleList.Count - 1, 0));
            for (var i = 0; i < sampleList.Count - 1; i++)
            {
                // The segment holds references to the caller's own sample objects, not copies.
                var segment = new SlopeSegments() { Start = sampleList[i], End = sampleList[i + 1] };
                segment.Slope = DAL.Sample.CalculateSlope(segment.Start, segment.End);
                slopeSegments.Add(segment);
                slopeValues.Add(segment.Slope);
            }
            slopeMean = StatisticsHelpers.Mean(slopeValues);
            slopeStdDev = StatisticsHelpers.StandardDeviation(slopeValues);


            return slopeSegments;
        }

        public double BarFaceStartPosition
        {
            get {
                // The bar face keeps the position order, so First is its leftmost sample. An empty
                // bar-face list makes First throw InvalidOperationException.
                return GetBarFaceSampleList().First().Position;
            }
        }

        public double EndingGapDropDisplacement
        {
            get
            {
                if (!SamplesFinalised || !_endingGapDropDisplacement.HasValue)
                {
                    // Measures how far the bar's last sample lies below the bar-face mean. A face
                    // mean of 5.0 and a last displacement of 1.5 give 3.5.
                    _endingGapDropDisplacement = StatisticsHelpers.Mean(GetBarFaceDisplacementsList()) - SampleList.Last().Displacement;
                }
                return _endingGapDropDisplacement.Value;
            }
        }

        public List<DAL.Sample> GetBarFaceSampleList()
        {
            if (!SamplesFinalised || _barFaceSampleList == null)
            {
                // Works on copies, so the sorting and removals below never reorder or shrink
                // SampleList.
                var outputSampleList = GetBarDisplacementsSampleList();
                var cutOffDisplacement = 0.0;
                double midpointPosition = 0.0;
                var cuttingOffCount = 0;
                var foundSampleIndex = 0;

                // Lists of two or fewer samples skip all trimming and are cached as plain copies.
                if (outputSampleList.Count > 2)
                {
                    // WIDTH DISPLACEMENT CHECK
                    try
                    {
                        outputSampleList = (from sample in outputSampleList orderby sample.Displacement select sample).ToList();
                        // Height near the 10th percentile: with 30 samples the index is 3 + 1 = 4
                        // in height order. With few samples the +1 can run past the end, which
                        // lands in the catch with the cut-off still 0.
                        cutOffDisplacement = outputSampleList[((int)(outputSampleList.Count * 0.1)) + 1].Displacement;
                        // Re-sorts the list by position so that the trims run in positional order.
                        // With 30 samples the midpoint is the sample at index 15.
                        outputSampleList = (from sample in outputSampleList orderby sample.Position select sample).ToList();
                        midpointPosition = outputSampleList[outputSampleList.Count / 2].Position;
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e);
                    }

                    // The left-hand trim is skipped when the leftmost sample sits at position 0 or
                    // below.
                    if (outputSampleList.First().Position > 0)
                    {
                        try
                        {
                            // Walks left from the middle to the last sample at or below the cut-off
                            // and drops it with everything before it.
                            foundSampleIndex = outputSampleList.FindIndex(s => s.Position == midpointPosition);
                            while (foundSampleIndex >= 0 && outputSampleList[foundSampleIndex].Displacement > cutOffDisplacement)
                            {
                                foundSampleIndex--;
                            }

                            // If no sample at or below the cut-off lies left of the middle, the
                            // walk ends at -1 and nothing is removed. A stop at index 3 gives a
                            // count of 4, so indexes 0 to 3 are removed.
                            if (foundSampleIndex >= 0)
                            {
                                cuttingOffCount = foundSampleIndex + 1;
                                for (var i = 0; i < cuttingOffCount; i++)
                                {
                                    outputSampleList.RemoveAt(0);
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            Console.WriteLine(e);
                        }
                    }

                    try
                    {
                        // Looks the middle up again because the left-hand trim has shifted every
                        // index.
                        foundSampleIndex = outputSampleList.FindIndex(s => s.Position == midpointPosition);
                        // Walks right from the middle to the first sample at or below the cut-off
                        // and drops it with everything after it; if every sample to the right
                        // stays above, none is dropped.
                        while (foundSampleIndex >= 0 && foundSampleIndex < outputSampleList.Count - 1 && outputSampleList[foundSampleIndex].Displacement > cutOffDisplacement)
                        {
                            foundSampleIndex++;
                        }
                        // This check is needed because the loop can also stop on the last sample
                        // while that sample is still above the cut-off.
                        if (foundSampleIndex >= 0 && foundSampleIndex < outputSampleList.Count && outputSampleList[foundSampleIndex].Displacement <= cutOffDisplacement)
                        {
                            // With 26 samples and a stop at index 20, six samples are removed from
                            // the tail, indexes 20 to 25.
                            cuttingOffCount = outputSampleList.Count - foundSampleIndex;
                            for (var j = 0; j < cuttingOffCount; j++)
                            {
                                outputSampleList.RemoveAt(outputSampleList.Count - 1);
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e);
                    }
                }
                // Stored even when the samples are not finalised, but the next call rebuilds it
                // until SamplesFinalised is true.
                _barFaceSampleList =  outputSampleList;
            }
            return _barFaceSampleList;
        }

        public List<double> GetBarFaceDisplacementsList()
        {
            if (!SamplesFinalised || _barFaceDisplacementsList == null)
            {
                // Built from the bar-face list, so it is rebuilt whenever that list is.
                _barFaceDisplacementsList =  GetListOfDisplacementValues(GetBarFaceSampleList());
            }
            return _barFaceDisplacementsList;

        }

        public List<double> GetBarDisplacementsValues()
        {
            if (!SamplesFinalised || _barDisplacementsValues == null)
            {
                // Covers every sample in the bar, untrimmed, in SampleList order.
                _barDisplacementsValues =  GetListOfDisplacementValues(GetBarDisplacementsSampleList());
            }
            return _barDisplacementsValues;

        }

        /// <summary>
        /// Not cached: each call returns a new list of new Sample objects on which only
        /// Displacement and Position are set.
        /// </summary>
        public List<DAL.Sample> GetBarDisplacementsSampleList()
        {
            List<DAL.Sample> sampleList = new List<DAL.Sample>();
            foreach (DAL.Sample sample in SampleList)
            {
                var clone = new DAL.Sample { Displacement = sample.Displacement, Position = sample.Position };
                sampleList.Add(clone);
            }
            return sampleList;
        }

        /// <summary>
        /// Keeps the order of the list passed in.
        /// </summary>
        private static List<double> GetListOfDisplacementValues(List<DAL.Sample> sampleList)
        {
            var displacementList = new List<double>(sampleList.Count);
            displacementList.AddRange(from sample in sampleList select sample.Displacement);
            return displacementList;
        }

        /// <summary>
        /// One adjacent pair of samples, in the order they were read, together with the slope
        /// between them.
        /// </summary>
        public class SlopeSegments
        {
            public DAL.Sample Start;
            public DAL.Sample End;
            public double Slope;
        }
    }
}
