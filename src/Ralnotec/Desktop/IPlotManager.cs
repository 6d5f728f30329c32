/*
 * Declares what a chart host can do with its list of PlotRecording objects. It can add, show,
 * remove, clear and reorder them, and shift each one by an offset. It can also change axis scale,
 * position and zoom, redraw, and copy the chart to the clipboard.
 */
using System.Collections.Generic;
using Ralnotec.Profiler.DAL;

namespace Ralnotec.Desktop
{
    public interface IPlotManager
    {
        void ShowRecording(PlotRecording recording);
        void AddRecording(PlotRecording recording);
        void RemoveRecording(PlotRecording recording);
        void ClearRecordings();
        void RedrawAll();
        /// <summary>
        /// Judging by their parameter names, SetOffset takes an absolute offset while ChangeOffset
        /// takes an increment.
        /// </summary>
        void SetOffset(PlotRecording recording, int offsetAbsolute);
        void ChangeOffset(PlotRecording recording, int offsetIncrement);

        List<PlotRecording> RecordingList { get; }

        void CopyToClipboard();
        /// <summary>
        /// Takes a percentage, like ChangeYAxisScale in IPlotZoomAndPan.
        /// </summary>
        void ChangeYAxisScale(int percentChange);
        void ResetCurrentChart();
        void ZoomOut();
        eRecordingType CurrentRecordingType { get; }
        void SetAverageLineVisible(bool showAverageLine);
        void FlipRecordingXAxis(PlotRecording recording);
        void ChangeXAxisPosition(int? offset);
        /// <summary>
        /// This takes a double?, while the IPlotZoomAndPan method of the same name takes an int?.
        /// </summary>
        void ChangeYAxisPosition(double? offset);
        void BringToFront(PlotRecording recording);
    }
}
