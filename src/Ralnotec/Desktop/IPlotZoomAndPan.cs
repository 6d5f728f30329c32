/*
 * Declares zoom, pan and axis-flip operations for one plot.
 */
namespace Ralnotec.Desktop
{
    public interface IPlotZoomAndPan
    {
        void ChangeYAxisScale(int percentChange);
        void ResetYAxisScale();
        void ChangeXAxisPosition(int? offset);
        /// <summary>
        /// A class implementing both this and IPlotManager needs two separate ChangeYAxisPosition
        /// methods.
        /// </summary>
        void ChangeYAxisPosition(int? offset);
        void FlipRecordingXAxis();
    }
}
