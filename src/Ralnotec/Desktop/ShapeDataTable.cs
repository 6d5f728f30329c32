/*
 * Shows the displacement samples of the selected recordings in a WinForms DataGridView, with one
 * row per distinct position and one column per recording. ReloadTable flattens every sample into
 * an arrayEntry and converts its position to the current display units. It then collects the
 * distinct positions in sorted order and fills each cell by looking up the entry for that position
 * and recording. Filled cells keep their arrayEntry in Tag, which SelectedSamples uses to fetch
 * the matching RecordingData. The CellStateChanged handler remembers a selected cell and refuses
 * selections in the first row, the Position column and cell (1,1).
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.InteropServices;      // Needed for clipboard exception handling.
using System.Linq;
using Ralnotec.Desktop.DAL.Compact;
using Ralnotec.Profiler.ErrorLogger;

namespace Ralnotec.Desktop
{
    public class ShapeDataTable : PlotBase
    {
        /// <summary>
        /// The grid is supplied by the caller; this class styles it, handles its events and
        /// rebuilds its rows and columns on each Redraw.
        /// </summary>
        private DataGridView _dgv;
        /// <summary>
        /// Last selection accepted by dgvRecordingData_CellStateChanged, restored when a refused
        /// cell is selected; ReloadTable resets it to row 0, column 1.
        /// </summary>
        private int selectedCellRow;
        private int selectedCellColumn;

         /// <summary>
         /// One sample together with its recording. Position is already in display units, and
         /// recordingDataID identifies the database row behind a grid cell.
         /// </summary>
         private class arrayEntry
        {
            public double position;
            public double displacement;
            public string recordingName;
            public int recordingID;
            public int recordingDataID;
        }

        /// <summary>
        /// Makes the column headers navy with bold white text and attaches the selection and
        /// double-click handlers; the grid stays empty until Redraw.
        /// </summary>
        public ShapeDataTable(RalnotecCompact LINQcontext, DataGridView dataGridView, StatusMessageDisplayerDelegate statusMessageDisplayerDelegateDisplay) : 
            base(LINQcontext, null, statusMessageDisplayerDelegateDisplay)
        {
            _dgv = dataGridView;
            DataGridViewCellStyle columnHeaderStyle = _dgv.ColumnHeadersDefaultCellStyle;
            columnHeaderStyle.BackColor = Color.Navy;
            columnHeaderStyle.ForeColor = Color.White;
            columnHeaderStyle.Font = new Font(_dgv.Font, FontStyle.Bold);

            _dgv.CellStateChanged += dgvRecordingData_CellStateChanged;
            _dgv.CellDoubleClick += dgvRecordingData_CellDoubleClick;
        }

        public override PlotManager.ePlotType PlotType
        {
            get
            {
                return PlotManager.ePlotType.ShapeDataTable;
            }
        }

        public override void Redraw()
        {
            // Rows and columns are cleared first, so an empty recording list leaves a blank grid.
            _dgv.Rows.Clear();
            _dgv.Columns.Clear();
            if (_plotRecordingList.Count == 0)
            {
                // Nothing to do.
            }
            else
            {
                ReloadTable(_plotRecordingList);
            }
        }

        private void ReloadTable(List<PlotRecording> plotRecordingList)
        {
            selectedCellRow = 0;
            selectedCellColumn = 1;
            // For example, 25.4 mm × 0.0393701 ≈ 1.00 inch.
            const double millimetresToInches = 0.0393701; // Convert millimetres to inches
            if (plotRecordingList.Count == 0)
            {
                return; //Nothing to do.
            }

            List<arrayEntry> arrayEntries = new List<arrayEntry>();
            foreach (PlotRecording plotRecording in plotRecordingList)
            {
                // Used only by the angular branch below to scale positions into degrees.
                double recordingMaxPositionValue = plotRecording.Recording.GetMaxPosition(_LINQcontext);      // What is the max position value (for either time or clock data types)?
                foreach(RecordingData recordingData in plotRecording.RecordingDataList)
                {
                    arrayEntry ae = new arrayEntry();
                    ae.recordingName = plotRecording.Recording.ToString();
                    ae.recordingID = plotRecording.Recording.RecordingID;
                    ae.recordingDataID = recordingData.RecordingDataID;
                    switch (DisplayPositionUnits)
                    {
                        case EPositionUnits.Seconds:
                            ae.position = recordingData.Position;
                            break;
                        case EPositionUnits.Inches:
                            ae.position = recordingData.Position * millimetresToInches;
                            break;
                        default:
                            // Scales the position into 0–360 relative to the maximum, so 50 of 200
                            // gives 90. Out-of-range values shift by a single turn: -72 of 200 is
                            // -129.6 and becomes 230.4, while a value more than one turn outside
                            // stays outside.
                            double angle = recordingData.Position/recordingMaxPositionValue * 360.0;
                            if (angle < 0.0)
                            {
                                angle = 360.0 + angle;
                            }
                            else if (angle > 360.0)
                            {
                                angle = angle - 360.0;
                            }
                            ae.position = angle;
                            break;
                    }
                    ae.displacement = recordingData.NominalDisplacement;
                      arrayEntries.Add(ae);
                }
            }
            if (arrayEntries.Count > 0)
            {
                // Order the data from the lowest to the highest position.

                arrayEntries.Sort(new Comparison<arrayEntry>((p1, p2) =>       // compare p1 to p2
                {
                    int compareResult = p1.position.CompareTo(p2.position);
                    if (compareResult == 0)
                    {
                        return p2.recordingID.CompareTo(p1.recordingID);
                    }
                    return compareResult;
                }));
                // The dictionary we are building here is simply so that later we can produce a list of (sorted, removing duplicates) positions to use in building the data grid.
                SortedDictionary<double, bool> sortedPositionList = new SortedDictionary<double, bool>();
                foreach (arrayEntry ae in arrayEntries)
                {
                    sortedPositionList[ae.position] = true;
                }

                // Column 0 holds positions, and column n holds recording n-1 in list order,
                // matching the cell loop below.
                _dgv.ColumnCount = plotRecordingList.Count + 1;
                _dgv.Columns[0].Name = "Position";
                int columnIndex = 1;
                foreach (PlotRecording plotRecording in plotRecordingList)
                {
                    _dgv.Columns[columnIndex++].Name = plotRecording.ToString(false, false, true, true, false);
                }

                foreach (KeyValuePair<double, bool> kvp in sortedPositionList)
                {
                    double pos = kvp.Key;
                    DataGridViewRow newRow = new DataGridViewRow();
                    DataGridViewCell newCell = new DataGridViewTextBoxCell();
                    // For example, 3.14159 is shown as 3.14.
                    newCell.Value = pos.ToString("#0.00");
                    newRow.Cells.Add(newCell);

                    foreach (PlotRecording plotRecording in plotRecordingList)
                    {
                        newCell = new DataGridViewTextBoxCell();

                        // Matches the converted position exactly, so a cell is filled only if this
                        // recording has a sample at that very position.
                        arrayEntry item = arrayEntries.Find(x => x.position == pos && x.recordingID == plotRecording.Recording.RecordingID);
                        if (item == null)
                        {
                            newCell.Value = "";
                            // A null Tag marks an empty cell; SelectedSamples skips it, just as it
                            // skips Position cells, which are never tagged.
                            newCell.Tag = null;
                        }
                        else
                        {
                            newCell.Value = UnitHelpers.MillimetresToDisplacementStringNoUnits(item.displacement);
 
                            newCell.Tag = item;
                        }
                        newRow.Cells.Add(newCell);
                    }
                    _dgv.Rows.Add(newRow);
                }
            }
        }



        /// <summary>
        /// Overrides the version in PlotBase to copy the selected cells of the DataGridView to the clipboard.
        /// </summary>
        public override void CopyToClipboard()
        {
            // Copies only when something is selected. An ExternalException, raised when the
            // clipboard cannot be opened, is shown to the user and not rethrown.
            if (_dgv.GetCellCount(DataGridViewElementStates.Selected) > 0)
            {
                try
                {
                    // Add the selection to the clipboard.
                    Clipboard.SetDataObject(_dgv.GetClipboardContent());
                }
                catch (ExternalException)
                {
                    System.Windows.Forms.MessageBox.Show("The Clipboard could not be accessed. Please try again.", "Clipboard Error");
                }
            }
        }

        /// <summary>
        /// Derived from PlotBase; this method retrieves the Magnitude and Position datasets of the passed plotrecording.
        /// </summary>
        /// <param name="plotRecording"></param>
        /// <param name="Magnitude"></param>
        /// <param name="Position"></param>
        protected void GetRecordingDatasets(PlotRecording plotRecording, out double[] Magnitude, out double[] Position)
        {
            Magnitude = plotRecording.Recording.GetDisplacementArray(_LINQcontext);
            Position = plotRecording.Recording.GetPositionArray(_LINQcontext);
        }

        /// <summary>
        /// Returns the database samples behind the selected cells, in SelectedCells order, and each
        /// tagged cell costs one GetRecordingData lookup. A Tag that is not an arrayEntry ends the
        /// read with a message and a null result rather than a partial list.
        /// </summary>
        public List<RecordingData> SelectedSamples
        {
            get
            {
                List<RecordingData> selectedSamples = new List<RecordingData>();
                foreach (DataGridViewCell cell in _dgv.SelectedCells)
                {
                    if (cell.Tag != null)
                    {
                        arrayEntry entry;
                        try
                        {
                            entry = (arrayEntry)cell.Tag;
                        }
                        catch (Exception ex)
                        {
                            System.Windows.Forms.MessageBox.Show("No valid cell selected. Tag = " + cell.Tag.ToString() + ". Error: " + ex.Message, "Table Error");
                            return null;
                        }
                        DatabaseHelper dbh = new DatabaseHelper(_LINQcontext);
                        selectedSamples.Add(dbh.GetRecordingData(entry.recordingDataID));
                    }
                }
                return selectedSamples;
            }
        }

        /// <summary>
        /// Keeps the selection on an allowed cell by deselecting a refused one and reselecting the
        /// remembered cell. That reselect raises this event again, and the early return for the
        /// remembered cell stops a loop. The deselect also raises the event and exits at the
        /// Selected check.
        /// </summary>
        private void dgvRecordingData_CellStateChanged(object sender, DataGridViewCellStateChangedEventArgs e)
        {
            try
            {
                if (e.Cell == null || e.StateChanged != DataGridViewElementStates.Selected)
                {
                    return;
                }
                if (e.Cell.RowIndex == selectedCellRow && e.Cell.ColumnIndex == selectedCellColumn)
                {
                    return;
                }
                if (e.Cell.Selected == false)
                {
                    return;
                }

                // Row 0 is the first data row (lowest position) and column 0 is Position; cell
                // (1,1) is refused as well.
                if (e.Cell.RowIndex == 0 || e.Cell.ColumnIndex == 0 || (e.Cell.RowIndex == 1 && e.Cell.ColumnIndex == 1))
                {
                    e.Cell.Selected = false;
                    _dgv.Rows[selectedCellRow].Cells[selectedCellColumn].Selected = true;
                }
                else
                {
                    selectedCellRow = e.Cell.RowIndex;
                    selectedCellColumn = e.Cell.ColumnIndex;
                }
            }
            catch (Exception ex)
            {
                // Errors are logged rather than rethrown, so a failure here does not interrupt
                // grid selection.
                ErrorLogger.Instance.WriteLogEntry("dgvRecordingData_CellStateChanged(): " + ex.Message,ex);
            }
        }

        private void dgvRecordingData_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {

        }

    }

}
