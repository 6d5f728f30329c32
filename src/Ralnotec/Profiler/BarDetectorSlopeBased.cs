/*
 * Tracks bars and gaps in a stream of displacement samples as they arrive. It uses the slope from
 * each sample to the one before to cycle through three states: on a bar, down into a gap, up out
 * of it, and back onto a bar. Each time a bar ends, the samples from the recorded bar start up to
 * the new sample are copied into a Bar, and the first such bar is skipped as partial. A sample is
 * appended to the shared state list only after its transition is decided.
 */
using System;
using System.Linq;
using Ralnotec.Profiler;
using Ralnotec.Profiler.DAL;
using Ralnotec.Profiler.ErrorLogger;

namespace Ralnotec.Profiler
{
    /// <summary>
    /// A state-machine detector driven by the slope between consecutive samples: on a bar, down
    /// the gap, up the gap and back on a bar.
    /// </summary>
    public class BarDetectorSlopeBased : BarDetectorBase, IBarDetector
    {
        /// <summary>
        /// Slope magnitude below which the profile counts as flat, in displacement per unit
        /// position; for example, a fall of 0.03 over one position unit ends a bar.
        /// </summary>
        private const double KMaxBarSlope = 0.02;
        private IErrorLogger _errorLogger;
        public BarDetectorSlopeBased(IErrorLogger errorLogger)
        {
            _errorLogger = errorLogger;
            Reset();
        }
        public void FinaliseRecording()
        {
            // Detection runs only incrementally through AddSample, so calling this interface
            // member on this detector always fails.
            throw new NotSupportedException("Finalising a recording is not supported by the slope based bar detector.");
        }

        public override BarDetectorSampleState AddSample(Sample newSample)
        {
            try
            {
                // The first sample is compared with itself, giving no change and no slope.
                BarDetectorSampleState lastSample = _sampleStateList.LastOrDefault() ?? new BarDetectorSampleState(newSample);
                BarDetectorSampleState thisSample = new BarDetectorSampleState(newSample);
                // On the first sample lastSample wraps the same sample, so the change is zero.
                thisSample.DisplacementChange = newSample.Displacement - lastSample.Sample.Displacement;

                // calcualte slope (M)
                double Slope = 0.0f;
                // The first sample keeps slope 0, which counts as flat.
                if (_sampleStateList.Count > 0)
                {
                    Slope = (thisSample.Sample.Displacement - lastSample.Sample.Displacement) / (thisSample.Sample.Position - lastSample.Sample.Position);
                }
                thisSample.Slope = Slope;

                if (CurrentBarState == EBarState.OnABar)
                {
                    // Flat or rising stays on the bar; only a fall of KMaxBarSlope or steeper,
                    // meaning a slope of -0.02 or less, starts a gap.
                    if ((Math.Abs(Slope) < KMaxBarSlope) || (Slope > 0))
                    {
                        // no state change
                    }
                    else
                    {
                        // End Of Bar and start of a gap
                        CurrentBarState = EBarState.OnAGapDownslope;
                        Bar bar = new Bar() { ID = _barList.Count };
                        // Copies each sample from the bar start up to, but not including, this one
                        // into new Sample objects holding the same position and displacement.
                        foreach(BarDetectorSampleState thisBarDetectionState in _sampleStateList.Where(p => (p.Sample.Position >= _barStartPosition) && (p.Sample.Position < thisSample.Sample.Position)))
                        {
                            DAL.Sample newBarSample = new DAL.Sample();
                            newBarSample.Position = thisBarDetectionState.Sample.Position;
                            newBarSample.Displacement = thisBarDetectionState.Sample.Displacement;
                            bar.SampleList.Add(newBarSample);
                        }
                        // The first bar reached is treated as partial, so it is not added and only
                        // the flag is set.
                        if (reachedEndOfFirstPartialBar)
                        {
                            BarList.Add(bar);
                        }
                        else
                        {
                            reachedEndOfFirstPartialBar = true;
                        }
                    }
                }
                else if (CurrentBarState == EBarState.OnAGapDownslope)
                {
                    // Only a rise steeper than KMaxBarSlope marks the bottom of the gap; flat or
                    // falling stretches keep the down-slope state.
                    if ((Math.Abs(Slope) > KMaxBarSlope) && (Slope > 0))
                    {
                        // Down slope of gap is complete - and now begginning upslope
                        CurrentBarState = EBarState.OnAGapUpslope;
                    }
                    else
                    {
                        // state does not change
                    }
                }
                else if (CurrentBarState == EBarState.OnAGapUpslope)
                {
                    if (Math.Abs(Slope) < KMaxBarSlope)
                    {
                        // The previous sample is the last point of the rise, so the next bar's
                        // samples start from its position.
                        _barStartPosition = lastSample.Sample.Position;
                        CurrentBarState = EBarState.OnABar;
                    }
                }
                else
                {
                    // Reached for any other state value, such as MaxStateCount.
                    throw new ApplicationException("Unknown Bar Detection State: " + CurrentBarState.ToString());
                }
                // Appended after the checks, so the bar filter above sees only earlier samples.
                _sampleStateList.Add(thisSample);

                return thisSample;
            }
            catch (Exception e)
            {
                _errorLogger.WriteLogEntry("BarDetectorSlopeBased.AddSample", e);
                // Logs the original exception, then rethrows with the sample's position,
                // displacement and current bar count.
                throw new ApplicationException("An internal error occurred when processing the recording.\r\n" + e.Message 
                    + "\r\nSample Position = " + newSample.Position + ", new displacement = " + newSample.Displacement + ", Curr Bar Count = " + BarList.Count);
            }
        }
    }
}
