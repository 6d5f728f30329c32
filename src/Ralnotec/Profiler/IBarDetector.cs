/*
 * Contract for detectors fed one sample at a time through AddSample, exposing sample states, bar
 * counts, bar lists and height limits; the slope-based detector's FinaliseRecording throws.
 */
using System.Collections.Generic;
using Ralnotec.Profiler.DAL;

namespace Ralnotec.Profiler
{
    public interface IBarDetector
    {
        void FinaliseRecording();
        BarDetectorSampleState AddSample(Sample sample);
        List<BarDetectorSampleState> SampleStateList { get; }
        double GetMinimumBarHeight();
        double GetMaximumBarHeight();
        int BarCount {get; }
        int CompleteBarCount { get; }
        double CompleteBarWidthMean {get; }
        void Reset();
        List<Bar> BarListCompletedOnly { get; }

    }

}
