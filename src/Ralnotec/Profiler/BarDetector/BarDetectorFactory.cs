using Ralnotec.Profiler;
using Ralnotec.Profiler.ErrorLogger;
using Ralnotec.Profiler.DAL;

namespace Ralnotec.Profiler.BarDetector
{
    public static class BarDetectorFactory
    {

        /// <summary>
        /// Create an IBarDetector object with default parameters.
        /// </summary>
        /// <param name="errorLogger"></param>
        /// <returns></returns>
        public static IBarDetector CreateBarDetector(IErrorLogger errorLogger)
        {
            // Always returns the moving-average detector, since the slope-based one cannot
            // finalise a recording.
            return new BarDetectorMovingAverageDrop(errorLogger);
        }
    }
}
