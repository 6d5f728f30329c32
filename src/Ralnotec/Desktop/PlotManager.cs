/*
 * Builds the main window's tab pages, five chart pages and then three table pages, and maps each
 * page to the plot drawing on it. All plots share one recording list, and its order is the drawing
 * order. Each command changes that list, a recording's settings or the current plot's scale, then
 * redraws only the plot of the selected page. Other plots catch up when their page is selected,
 * which raises SelectedIndexChanged, or when RedrawAll is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using com.ixnerel.chart2dnet;
using Ralnotec.Desktop.DAL.Compact;
using Ralnotec.Profiler.BarDetector;
using Ralnotec.Profiler.DAL;
using Ralnotec.Profiler.ErrorLogger;

namespace Ralnotec.Desktop
{
    /// <summary>
    /// Makes one tab page per plot on the main window's TabControl and keeps the page to plot map.
    /// The plot of the selected page is the current one; it is redrawn from RecordingList when the
    /// page is selected and after every change the commands make.
    /// </summary>
    public class PlotManager : IPlotManager
    {
        public enum ePlotType
        {
            ShapePlot,
            RadialPlot,
            BarGroupStatsPlot,
            ShapeDataTable,
            BarDataTable,
            BarAnalysisTable,
            BarAnalysisPlot,
            BarHistogramPlot
        }

        private readonly RalnotecCompact _LINQContext;
        private readonly TabControl _tabControl;
        private readonly StatusMessageDisplayerDelegate _statusMessageDisplayerDelegate;
        /// <summary>
        /// Keyed by the page object. A selected page that was not added through AddPage has no
        /// entry, so CurrentPlot returns null for it.
        /// </summary>
        private readonly Dictionary<TabPage, PlotBase> _plots = new Dictionary<TabPage, PlotBase>();
        /// <summary>
        /// The same list instance is handed to every Redraw and exposed by RecordingList. Changes
        /// made through that property show only at the next redraw.
        /// </summary>
        private readonly List<PlotRecording> _recordingList = new List<PlotRecording>();

        /// <summary>
        /// Replaces the pages of tabControl with one page per plot over the given database.
        /// </summary>
        public PlotManager(RalnotecCompact LINQContext, TabControl tabControl, StatusMessageDisplayerDelegate statusMessageDisplayerDelegate)
        {
            _LINQContext = LINQContext;
            _tabControl = tabControl;
            _statusMessageDisplayerDelegate = statusMessageDisplayerDelegate;

            // The pages are copied to a list first because disposing a control removes it from its
            // parent. Enumerating TabPages directly would change the collection during the loop.
            foreach (TabPage page in _tabControl.TabPages.Cast<TabPage>().ToList())
            {
                page.Dispose();
            }
            // Tabs appear in the order of these calls.
            AddChartPage(view => new ShapePlot(_LINQContext, view, _statusMessageDisplayerDelegate));
            AddChartPage(view => new BarAnalysisPlotGapBased(_LINQContext, view, _statusMessageDisplayerDelegate, BarDetectorFactory.CreateBarDetector(ErrorLogger.Instance)));
            AddChartPage(view => new BarHistogramPlot(_LINQContext, view, _statusMessageDisplayerDelegate));
            AddChartPage(view => new RadialPlotMAS(_LINQContext, view, _statusMessageDisplayerDelegate));
            AddChartPage(view => new BarGroupStatsPlot(_LINQContext, view, _statusMessageDisplayerDelegate));
            AddTablePage(grid => new ShapeDataTable(_LINQContext, grid, _statusMessageDisplayerDelegate));
            AddTablePage(grid => new BarDataTable(_LINQContext, grid, _statusMessageDisplayerDelegate));
            AddTablePage(grid => new BarAnalysisDataTable(_LINQContext, grid, _statusMessageDisplayerDelegate, BarDetectorFactory.CreateBarDetector(ErrorLogger.Instance)));

            // Subscribing only after all pages exist means adding them in the constructor triggers
            // no redraw from this handler.
            _tabControl.SelectedIndexChanged += tabControl_SelectedIndexChanged;
        }

        /// <summary>
        /// Adds a page holding a ChartView for the chart createPlot makes on it.
        /// </summary>
        public PlotBase AddChartPage(Func<ChartView, PlotBase> createPlot)
        {
            ChartView chartView = new ChartView();
            // The plot is built on the view before the page exists. AddPage then reads the plot's
            // type and name to make the page.
            return AddPage(chartView, createPlot(chartView));
        }

        /// <summary>
        /// Adds a page holding a DataGridView for the table createTable makes on it.
        /// </summary>
        public PlotBase AddTablePage(Func<DataGridView, PlotBase> createTable)
        {
            // The grid is for display only: no editing and no blank row for new entries.
            DataGridView dataGridView = new DataGridView { ReadOnly = true, AllowUserToAddRows = false, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.DisplayedCells };
            return AddPage(dataGridView, createTable(dataGridView));
        }

        private PlotBase AddPage(System.Windows.Forms.Control view, PlotBase plot)
        {
            view.Dock = DockStyle.Fill;
            // The page title is the plot's display name, and the control name is "tab" plus its
            // ePlotType value, such as "tabRadialPlot".
            TabPage page = new TabPage(plot.PlotTypeName) { Name = "tab" + plot.PlotType };
            page.Controls.Add(view);
            _plots.Add(page, plot);
            _tabControl.TabPages.Add(page);
            return plot;
        }

        /// <summary>
        /// The plot of the selected page, or null when no page of this manager is selected.
        /// </summary>
        public PlotBase CurrentPlot
        {
            get
            {
                PlotBase plot = null;
                if (_tabControl.SelectedTab != null)
                {
                    // TryGetValue leaves plot null when the selected page has no entry in the map.
                    _plots.TryGetValue(_tabControl.SelectedTab, out plot);
                }
                return plot;
            }
        }

        private void tabControl_SelectedIndexChanged(object sender, EventArgs e)
        {
            RedrawCurrent();
        }

        private void RedrawCurrent()
        {
            PlotBase plot = CurrentPlot;
            if (plot != null)
            {
                plot.Redraw(_recordingList);
            }
        }

        public List<PlotRecording> RecordingList
        {
            get { return _recordingList; }
        }

        public void ShowRecording(PlotRecording recording)
        {
            // Replaces the whole list with this single recording.
            _recordingList.Clear();
            _recordingList.Add(recording);
            RedrawCurrent();
        }

        public void AddRecording(PlotRecording recording)
        {
            // Duplicates are skipped by List.Contains, which uses PlotRecording's equality, but
            // the plot is redrawn either way.
            if (!_recordingList.Contains(recording))
            {
                _recordingList.Add(recording);
            }
            RedrawCurrent();
        }

        public void RemoveRecording(PlotRecording recording)
        {
            // Removing a recording that is not in the list does nothing to it, yet the plot is
            // still redrawn.
            _recordingList.Remove(recording);
            RedrawCurrent();
        }

        public void ClearRecordings()
        {
            _recordingList.Clear();
            RedrawCurrent();
        }

        public void RedrawAll()
        {
            // Redraws plots on hidden pages too, unlike RedrawCurrent.
            foreach (PlotBase plot in _plots.Values)
            {
                plot.Redraw(_recordingList);
            }
        }

        public void SetOffset(PlotRecording recording, int offsetAbsolute)
        {
            // The offset is stored on the recording object itself, so every plot drawing that
            // recording uses it at its next redraw.
            recording.XAxisOffset = offsetAbsolute;
            RedrawCurrent();
        }

        public void ChangeOffset(PlotRecording recording, int offsetIncrement)
        {
            recording.XAxisOffset += offsetIncrement;
            RedrawCurrent();
        }

        public void CopyToClipboard()
        {
            if (CurrentPlot != null)
            {
                CurrentPlot.CopyToClipboard();
            }
        }

        public void ChangeYAxisScale(int percentChange)
        {
            if (CurrentPlot != null)
            {
                // The plot changes its own scale, and RedrawCurrent then redraws it with that
                // scale.
                CurrentPlot.ChangeYAxisScale(percentChange);
                RedrawCurrent();
            }
        }

        public void ResetCurrentChart()
        {
            if (CurrentPlot != null)
            {
                CurrentPlot.ResetYAxisScale();
                RedrawCurrent();
            }
        }

        public void ZoomOut()
        {
            if (CurrentPlot != null)
            {
                // No redraw follows here, unlike the scale commands above.
                CurrentPlot.ZoomOut();
            }
        }

        public eRecordingType CurrentRecordingType
        {
            // The first recording's type stands for the whole list. An empty list gives Unknown.
            get { return _recordingList.Count > 0 ? _recordingList[0].RecordingType : eRecordingType.Unknown; }
        }

        public void SetAverageLineVisible(bool showAverageLine)
        {
            // The setting reaches every plot, but only the current one is redrawn now. The rest
            // apply it when next redrawn.
            foreach (PlotBase plot in _plots.Values)
            {
                plot.SetAverageLineVisible(showAverageLine);
            }
            RedrawCurrent();
        }

        public void SetShowMBTBLine(bool visible)
        {
            foreach (PlotBase plot in _plots.Values)
            {
                plot.SetShowMBTBLine(visible);
            }
            RedrawCurrent();
        }

        public void FlipRecordingXAxis(PlotRecording recording)
        {
            // Each call toggles the flip, so two calls restore the original direction.
            recording.XAxisIsFlipped = !recording.XAxisIsFlipped;
            RedrawCurrent();
        }

        /// <summary>
        /// Moves every recording by offset samples (bars); null puts them all back at 0.
        /// </summary>
        public void ChangeXAxisPosition(int? offset)
        {
            foreach (PlotRecording recording in _recordingList)
            {
                // With offsets 3 and -2, offset 5 gives 8 and 3, and null gives 0 and 0.
                recording.XAxisOffset = offset.HasValue ? recording.XAxisOffset + offset.Value : 0;
            }
            RedrawCurrent();
        }

        /// <summary>
        /// Raises every recording by offset millimetres; null puts them all back at 0.
        /// </summary>
        public void ChangeYAxisPosition(double? offset)
        {
            foreach (PlotRecording recording in _recordingList)
            {
                recording.YAxisOffset = offset.HasValue ? recording.YAxisOffset + offset.Value : 0;
            }
            RedrawCurrent();
        }

        /// <summary>
        /// Draws the recording last, over the others.
        /// </summary>
        public void BringToFront(PlotRecording recording)
        {
            // Remove returns false for a recording not in the list, so this never adds a new
            // recording. It only moves an existing one to the end, where it is drawn last.
            if (_recordingList.Remove(recording))
            {
                _recordingList.Add(recording);
            }
            RedrawCurrent();
        }
    }
}
