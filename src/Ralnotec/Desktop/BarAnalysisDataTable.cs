/*
 * Shows a per-sample bar-detection analysis of the first plotted recording in a caller-supplied
 * DataGridView. Redraw clears the grid and, if any recordings are present, calls ReloadTable.
 * ReloadTable builds six named columns and resets the shared BarDetector. It feeds every sample of
 * the first recording to the detector and finalises it. It then turns each sample state into a
 * row, tagged with the ID of the completed bar holding that sample. The detector calls must run in
 * that order: Reset, then AddSample, then FinaliseRecording, and only then read the lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Ralnotec.Desktop.DAL.Compact;
using Ralnotec.Profiler;
using Ralnotec.Profiler.DAL;

namespace Ralnotec.Desktop
{
    public class BarAnalysisDataTable : PlotBase
    {
        /// <summary>
        /// Grid supplied by the caller; its rows and columns are rebuilt on every Redraw.
        /// </summary>
        private readonly DataGridView _dgv;

        public IBarDetector BarDetector { get; set; }
       
        public BarAnalysisDataTable(RalnotecCompact LINQcontext, DataGridView dataGridView, StatusMessageDisplayerDelegate statusMessageDisplayerDelegateDisplay, IBarDetector barDetector)
            :base(LINQcontext, null, statusMessageDisplayerDelegateDisplay)
        {
            _dgv = dataGridView;
            BarDetector = barDetector;
            // Header style lives on the grid itself, so Columns.Clear in Redraw does not undo it.
            var headerCellStyle = _dgv.ColumnHeadersDefaultCellStyle;
            headerCellStyle.BackColor = System.Drawing.Color.Navy;
            headerCellStyle.ForeColor = System.Drawing.Color.White;
            headerCellStyle.Font = new System.Drawing.Font(_dgv.Font, System.Drawing.FontStyle.Bold);
        }
       
        public override PlotManager.ePlotType PlotType
        {
            get { return PlotManager.ePlotType.BarAnalysisTable; }
        }

        public override void Redraw()
        {
            _dgv.Rows.Clear();   
            _dgv.Columns.Clear();
            // With no recordings the grid is left with no rows and no columns.
            if (_plotRecordingList.Count == 0)
            {
                return;
            }
            ReloadTable(_plotRecordingList);
        }

        /// <summary>
        /// Holds one row's values so the rows can be sorted by position before any are added to the
        /// grid.
        /// </summary>
        private class arrayEntry
        {
            public double position;
            public double displacement;
            public double displacementChange;
            public string Explanation;
            public double slope;
            public string barNumber;
        }

        private void ReloadTable(List<PlotRecording> plotRecordingList)
        {
            CreateColumns();
            BarDetector.Reset();
            if (plotRecordingList.Count == 0)
            {
                return;
            }
            List<arrayEntry> entries = new List<arrayEntry>();
        
            // Only the first recording is analysed; any further recordings in the list are
            // ignored.
            foreach(RecordingData rd in plotRecordingList[0].RecordingDataList)
            {
                BarDetector.AddSample(new Sample(rd.Position,rd.NominalDisplacement));
            }
            // Must run after the last AddSample and before BarListCompletedOnly and
            // SampleStateList are read.
            BarDetector.FinaliseRecording();
            List<Profiler.Bar> barList = BarDetector.BarListCompletedOnly;
            foreach(BarDetectorSampleState sampleState in BarDetector.SampleStateList)
            {
                arrayEntry entry = new arrayEntry();
                entry.position= sampleState.Sample.Position;
                entry.displacement = sampleState.Sample.Displacement;
                entry.displacementChange = sampleState.DisplacementChange;
                entry.Explanation = sampleState.Explanation;
                entry.slope = sampleState.Slope;
                // Linear search per sample across the completed bars; a sample in no completed bar
                // gets null and its cell stays blank.
                Profiler.Bar bar = barList.FirstOrDefault(b => b.SampleList.Contains(sampleState.Sample));
                entry.barNumber = bar == null ? null : bar.ID.ToString();
                entries.Add(entry);
            }
            if (entries.Count > 0)
            {
                
                // List.Sort is unstable, so samples with equal positions may appear in any order.
                entries.Sort((p1, p2) => p1.position.CompareTo(p2.position));
                foreach(arrayEntry entry in entries)
                {
                    DataGridViewRow row = new DataGridViewRow();
                    DataGridViewCell cell = new DataGridViewTextBoxCell();
                    cell.Value = entry.position;
                    row.Cells.Add(cell);
                    cell = new DataGridViewTextBoxCell();
                    cell.Value = entry.displacement;
                    row.Cells.Add(cell);
                    cell = new DataGridViewTextBoxCell();
                    // Four decimals with optional integer digits: 0.5 gives ".5000", 12.34567
                    // gives "12.3457".
                    cell.Value = entry.displacementChange.ToString("##.0000");
                    row.Cells.Add(cell);
                    cell = new DataGridViewTextBoxCell();
                    cell.Value = entry.slope.ToString("##.0000");
                    row.Cells.Add(cell);
                    cell = new DataGridViewTextBoxCell();
                    cell.Value = entry.Explanation;
                    row.Cells.Add(cell);
                    cell = new DataGridViewTextBoxCell();
                    cell.Value = entry.barNumber;
                    // Cells are added in the same order as the column names set in CreateColumns.
                    row.Cells.Add(cell);

                    _dgv.Rows.Add(row);
                }
            }
        }

        private void CreateColumns()
        {
            int column = 0;
            // Setting ColumnCount creates six text columns, and their order must match the cell
            // order in ReloadTable.
            _dgv.ColumnCount = 6;
            _dgv.Columns[column++].Name = "Position";
            _dgv.Columns[column++].Name = "Displacement";
            _dgv.Columns[column++].Name = "Change";
            _dgv.Columns[column++].Name = "Slope";
            _dgv.Columns[column++].Name = "Analysis";
            _dgv.Columns[column++].Name = "Bar Number";
        }

        public override void CopyToClipboard()
        {
            // Copies nothing unless at least one cell is selected.
            if (_dgv.GetCellCount(DataGridViewElementStates.Selected) > 0)
            {
                try
                {
                    Clipboard.SetDataObject(_dgv.GetClipboardContent());
                }
                catch (System.Runtime.InteropServices.ExternalException)
                {
                    MessageBox.Show("The Clipboard could not be accessed. Please try again.", "Clipboard Error");
                }
            }
        }

        /// <summary>
        /// Reads the displacement and position arrays through the data context; nothing in this
        /// class calls it.
        /// </summary>
        protected void GetRecordingDatasets(PlotRecording plotRecording, out double[] Magnitude, out double[] Position)
        {
            Magnitude = plotRecording.Recording.GetDisplacementArray(_LINQcontext);
            Position = plotRecording.Recording.GetPositionArray(_LINQcontext);
        }
    }
}
