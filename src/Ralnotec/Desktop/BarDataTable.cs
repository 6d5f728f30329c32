/*
 * Fills a DataGridView with bar displacements, with one row per bar index, a leading bar-number
 * column, and one column per recording. Redraw clears all rows and columns and rebuilds them
 * through ReloadTable. ReloadTable flattens each recording's BarDataList into entries tagged with
 * a zero-based bar index and the recording ID. It then collects the distinct indexes as rows and
 * looks up each recording's entry for every cell. CopyToClipboard copies the selected cells.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Ralnotec.Desktop;
using Ralnotec.Desktop.DAL.Compact;

namespace Ralnotec.Desktop
{
    public class BarDataTable : PlotBase
    {

        /// <summary>
        /// The base gets no chart view, and the grid's header style is set once here and kept
        /// across redraws.
        /// </summary>
        public BarDataTable(RalnotecCompact LINQcontext, DataGridView dataGridView, StatusMessageDisplayerDelegate statusMessageDisplayerDelegateDisplay) : base(LINQcontext, null, statusMessageDisplayerDelegateDisplay)
        {
            _dgv = dataGridView;
            
            var style = _dgv.ColumnHeadersDefaultCellStyle;
            style.BackColor = Color.Navy;
            style.ForeColor = Color.White;
            style.Font = new Font(_dgv.Font, FontStyle.Bold);            
        }

        public override PlotManager.ePlotType PlotType { get { return PlotManager.ePlotType.BarDataTable; } }

        public override void Redraw()
        {
            _dgv.Rows.Clear();
            _dgv.Columns.Clear();

            if (_plotRecordingList.Count == 0)
                return;

            ReloadTable(_plotRecordingList);
        }

        /// <summary>
        /// One entry per bar per recording; barNumber is the bar's zero-based position within that
        /// recording's BarDataList.
        /// </summary>
        private class arrayEntry
        {
            public int barNumber;
            public double displacement;
            public String recordingName;
            public int recordingID;
        }

        private void ReloadTable(List<PlotRecording> plotRecordingList)
        {
          
            

            if (plotRecordingList.Count == 0)
                return;
           
            
            List<arrayEntry> barList = new List<arrayEntry>();
            foreach (PlotRecording plotRecording in plotRecordingList)
            {
                plotRecording.Recording.GetMaxPosition(_LINQcontext);
                // Numbering restarts at zero for each recording, so bar n of every recording lands
                // in the same row.
                int barNumber = 0;
                foreach (BarData bd in plotRecording.BarDataList)
                {
                    arrayEntry entry = new arrayEntry();
                    entry.recordingName = plotRecording.Recording.ToString();
                    entry.recordingID = plotRecording.Recording.RecordingID;
                    entry.barNumber = barNumber;
                    entry.displacement = bd.NominalDisplacement;
                    barList.Add(entry);
                    ++barNumber;
                }
            }

            if (barList.Count > 0)
            {
                // Orders by bar number, with ties by recording ID descending; for example, bar 0
                // of recordings 7 and 3 comes out as 7 and then 3.
                barList.Sort(delegate(arrayEntry p1, arrayEntry p2)
                                 {
                                     int result = p1.barNumber.CompareTo(p2.barNumber);
                                     
                                     if (result == 0)
                                     {
                                         result = p2.recordingID.CompareTo(p1.recordingID);
                                     }

                                     return result;
                                 });

                // Used as a sorted set of the distinct bar numbers. Iterating it gives rows in
                // ascending order, up to the largest bar count of any recording.
                SortedDictionary<double,bool> barDictionary = new SortedDictionary<double, bool>();

                foreach (arrayEntry entry in barList)
                {
                    barDictionary[entry.barNumber] = true;
                }

                _dgv.ColumnCount = plotRecordingList.Count + 1; // plus one for bar number column
                _dgv.Columns[0].Name = "Bar";

                var col = 1;
                foreach (PlotRecording pr in plotRecordingList)
                {    
                    // Columns follow the order of plotRecordingList, the same order the row loop
                    // below uses for its cells.
                    _dgv.Columns[col++].Name = pr.ToString(false, false, true, true, false);
                }

                foreach (KeyValuePair<double,bool> kvp in barDictionary )

                {
                    double barNumber = kvp.Key;
                    DataGridViewRow row = new DataGridViewRow();
                    DataGridViewCell cell = new DataGridViewTextBoxCell();
                    // Shown one-based, so key 0 appears as bar 1.
                    cell.Value = barNumber + 1.0;
                    
                    row.Cells.Add(cell);
                    foreach (PlotRecording recording in plotRecordingList)
                    {
                        cell = new DataGridViewTextBoxCell();
                     
                        // Searches the whole list for each cell; a recording with fewer bars than
                        // the row's index has no match and gets an empty cell.
                        arrayEntry entry =
                            barList.Find((arrayEntry x) => x.barNumber == barNumber && x.recordingID == recording.Recording.RecordingID);
                        
                        if (entry == null)
                            cell.Value = "";
                        else
                        {
                            cell.Value = UnitHelpers.MillimetresToDisplacementStringNoUnits(entry.displacement);
                        }

                        row.Cells.Add(cell);
                    }

                    _dgv.Rows.Add(row);
                }
            }

            
        }

        public override void CopyToClipboard()
        {
            // Copies nothing when no cell is selected; ExternalException is caught because the
            // clipboard can be held by another process.
            if (_dgv.GetCellCount(DataGridViewElementStates.Selected) > 0)
            {
                try
                {
                    // Add the selection to the clipboard.
                    Clipboard.SetDataObject(_dgv.GetClipboardContent());
                }
                catch (System.Runtime.InteropServices.ExternalException)
                {
                    MessageBox.Show("The Clipboard could not be accessed. Please try again.","Clipboard Error");
                }
            }
        }

        private DataGridView _dgv;
    }
}
