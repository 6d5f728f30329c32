using System;
using System.Collections.Generic;
using System.Linq;
using Ralnotec.Profiler;
using Ralnotec.Profiler.BarDetector;
using Ralnotec.Profiler.DAL;
using Ralnotec.Profiler.ErrorLogger;
using Ralnotec.Desktop.Tests.Support;
using Xunit;

namespace Ralnotec.Desktop.Tests
{
    /// <summary>
    /// Tests the bar detectors on the shared shape profile from TestData, then the Bar and
    /// StatisticsHelpers arithmetic they rely on.
    /// </summary>
    public class BarDetectionTests
    {
        /// <summary>
        /// Adds every sample in profile order but does not finalise, so each test decides whether
        /// FinaliseRecording is called before bars are read.
        /// </summary>
        private static IBarDetector Feed(IBarDetector detector)
        {
            foreach (var s in TestData.ShapeSamples()) detector.AddSample(s);
            return detector;
        }

        [Fact]
        public void FactoryDetectorFindsEachBarWithItsWidthAndHeight()
        {
            var detector = Feed(BarDetectorFactory.CreateBarDetector(ErrorLogger.Instance));
            // Finalised before reading, so the last bar is counted with the others.
            detector.FinaliseRecording();

            var bars = detector.BarListCompletedOnly;
            Assert.Equal(8, bars.Count);
            Assert.Equal(8, detector.CompleteBarCount);
            for (int i = 0; i < bars.Count; i++)
            {
                Assert.Equal(24, bars[i].Width, 6);
                // Bar heights step by 0.01 per bar, from 1.00 for bar 0 to 1.07 for bar 7, which
                // is the maximum checked below.
                Assert.Equal(1.0 + i * 0.01, bars[i].Displacement, 6);
            }
            Assert.Equal(24, detector.CompleteBarWidthMean, 6);
            Assert.Equal(1.07, detector.GetMaximumBarHeight(), 6);
        }

        [Fact]
        public void MovingAverageDetectorListsItsCompletedBars()
        {
            // Read without FinaliseRecording, so this test only checks that the completed list
            // agrees with the count and that the bars have the right width.
            var detector = Feed(new BarDetectorMovingAverage(ErrorLogger.Instance));

            var bars = detector.BarListCompletedOnly;
            Assert.Equal(detector.CompleteBarCount, bars.Count);
            Assert.NotEmpty(bars);
            Assert.All(bars, b => Assert.Equal(24, b.Width, 6));
            Assert.Equal(1.0, bars[0].Displacement, 6);
        }

        [Fact]
        public void GapBasedDetectorSplitsBarsAtTheGapBottoms()
        {
            var detector = new BarDetectorGapBased(ErrorLogger.Instance);
            Feed(detector);
            detector.FinaliseRecording();

            Assert.Equal(8, detector.CompleteBarCount);
            Assert.Equal(24, detector.AllBarWidthAverage, 6);
            // BarList starts with an entry ahead of the first full bar, so Skip(1) is needed. The
            // next two bars start 24 apart, matching the bar width.
            Assert.Equal(new[] { 2.0, 26.0 }, detector.BarList.Skip(1).Take(2).Select(b => b.StartPosition));
        }

        /// <summary>
        /// The shape profile with the given samples in place of those at their positions, and the
        /// gaps the detector flags.
        /// </summary>
        private static List<double> GapsFound(IBarDetector detector, params Sample[] changed)
        {
            // A changed sample only takes effect where its Position equals a profile position
            // exactly. One at any other position is never added, and a DoesNotContain check on it
            // would pass without testing anything.
            foreach (var s in TestData.ShapeSamples()) detector.AddSample(changed.FirstOrDefault(c => c.Position == s.Position) ?? s);
            detector.FinaliseRecording();
            // The gaps are the positions of the sample states flagged IsPeak.
            return detector.SampleStateList.Where(s => s.IsPeak).Select(s => s.Sample.Position).ToList();
        }

        [Fact]
        public void MovingAverageDetectorsTakeNoDipWithALowerSampleInItsWindowForAGap()
        {
            // A dip at 11 two samples after a lower one at 10, and dips whose window's newest
            // sample is the gap bottom at 74.
            var lowerTwoBefore = new[] { new Sample(10, 0.5), new Sample(11, 0.6) };
            Assert.DoesNotContain(11.0, GapsFound(new BarDetectorMovingAverage(ErrorLogger.Instance), lowerTwoBefore));
            Assert.DoesNotContain(11.0, GapsFound(new BarDetectorMovingAverageDrop(ErrorLogger.Instance), lowerTwoBefore));
            Assert.DoesNotContain(70.5, GapsFound(new BarDetectorMovingAverage(ErrorLogger.Instance), new Sample(70.5, 0.3)));
            Assert.DoesNotContain(71.5, GapsFound(new BarDetectorMovingAverageDrop(ErrorLogger.Instance), new Sample(71.5, 0.3)));
        }

        [Fact]
        public void SlopeBasedDetectorTakesEachSampleOnceAndStartsEachBarAfterItsGap()
        {
            var detector = new BarDetectorSlopeBased(ErrorLogger.Instance);
            var profile = TestData.ShapeSamples();
            foreach (var s in profile) detector.AddSample(s);

            // Exactly one state per sample, so no sample is taken twice.
            Assert.Equal(profile.Count, detector.SampleStateList.Count);
            // The first sample has no predecessor, so its slope is 0.
            Assert.Equal(0, detector.SampleStateList[0].Slope);
            // Bars start at 4, 28, 52 … 172: 24 apart, each just past its gap.
            Assert.Equal(Enumerable.Range(0, 8).Select(i => 4.0 + 24 * i), detector.BarListCompletedOnly.Select(b => b.StartPosition));
            // This detector throws on FinaliseRecording, so its bars are read while still open.
            Assert.Throws<NotSupportedException>(() => detector.FinaliseRecording());
        }

        [Fact]
        public void BarStatisticsReadWhileOpenAreTakenAfreshWhenFinalised()
        {
            // Qualified because Profiler.DAL also has a Bar.
            var bar = new Profiler.Bar();
            bar.SampleList.Add(new Sample(0, 1.0));
            // This value is read while the bar is open. After the 0.2 sample is added and the
            // samples are finalised, the minimum must be recomputed rather than kept at 1.0.
            Assert.Equal(1.0, bar.MinDisplacement);
            bar.SampleList.Add(new Sample(0.5, 0.2));
            bar.SamplesFinalised = true;
            Assert.Equal(0.2, bar.MinDisplacement);
        }

        [Fact]
        public void BarNeighboursAndSteepestSlopesReachItsLastSample()
        {
            var bar = new Profiler.Bar();
            bar.SampleList.AddRange(new[] { new Sample(0, 1.0), new Sample(1, 1.0), new Sample(2, 3.0) });
            Sample start;
            Assert.Same(bar.SampleList[1], bar.GetPreviousSample(bar.SampleList[2]));
            // The slope at a sample runs to the next one: (3 − 1) / (2 − 1) = 2. The slope from
            // the previous sample would be 0.
            Assert.Equal(2.0, bar.GetPointSlope(bar.SampleList[1]));
            Assert.Equal(2.0, bar.GetSteepestRisingSlopeStart(out start));
            Assert.Same(bar.SampleList[1], start);
            // With the last sample at −1 the same pair falls by (−1 − 1) / 1 = −2.
            bar.SampleList[2].Displacement = -1.0;
            Assert.Equal(-2.0, bar.GetSteepestFallingSlopeStart(out start));
            Assert.Same(bar.SampleList[1], start);
        }

        [Fact]
        public void StatisticsHelpersComputeMeanMedianDeviationAndRange()
        {
            var values = new List<double> { 4, 1, 3, 2 };
            // Mean is 10 / 4 = 2.5. The median of an even count averages the middle pair of the
            // sorted values, 2 and 3.
            Assert.Equal(2.5, StatisticsHelpers.Mean(values));
            Assert.Equal(2.5, StatisticsHelpers.Median(values));
            // The input is unsorted, so the median must sort first: 1, 3, 5 gives 3.
            Assert.Equal(3, StatisticsHelpers.Median(new List<double> { 5, 3, 1 }));
            // Divides by n − 1: the squared deviations 2.25 + 0.25 + 0.25 + 2.25 = 5, over 3.
            Assert.Equal(Math.Sqrt(5.0 / 3.0), StatisticsHelpers.StandardDeviation(values), 9);
            // Range is 4 − 1.
            Assert.Equal(3, StatisticsHelpers.Range(values));
        }

        [Fact]
        public void StatisticsHelpersOnAnEmptyListGiveNaNExceptRangeWhichThrows()
        {
            var empty = new List<double>();
            Assert.True(double.IsNaN(StatisticsHelpers.Mean(empty)));
            Assert.True(double.IsNaN(StatisticsHelpers.Median(empty)));
            Assert.True(double.IsNaN(StatisticsHelpers.StandardDeviation(empty)));
            // Mean, median and deviation of nothing are NaN, but Range throws.
            Assert.Throws<InvalidOperationException>(() => StatisticsHelpers.Range(empty));
        }
    }
}
