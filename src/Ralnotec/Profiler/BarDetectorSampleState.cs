using Ralnotec.Profiler;
using System;

namespace Ralnotec.Profiler
{
    /// <summary>
    /// Object can be assigned to a backing list to hold state information for a sample
    /// </summary>
    public class BarDetectorSampleState
    {
        /// <summary>
        /// constructor requires a sample, so the object can hold a reference to it, creating the object.
        /// </summary>
        /// <param name="sample"></param>
        public BarDetectorSampleState(DAL.Sample sample)
        {
            // Keeps a reference to the sample passed in; this class makes no copy.
            Sample = sample;
        }
        public DAL.Sample Sample;
        public double DisplacementChange;
        public double Slope;
        public string Explanation;
        /// <summary>
        /// Set by the detector when this sample marks a gap between bars.
        /// </summary>
        public bool IsPeak;
    }
}
