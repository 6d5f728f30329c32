/*
 * Wraps one stored recording for plotting and measurement. It loads the recording's
 * position-ordered RecordingData samples and, for bar recordings, its Sequence-ordered BarData
 * rows through a RalnotecCompact LINQ to SQL context. If no bar rows exist, it has bar rows
 * detected from the samples first. The X offset, Y offset and flip setters change the loaded
 * entity objects in place, so the arrays, angles, TIR and text that follow all read the shifted
 * values. Summary figures are computed on demand from the two lists, except the maximum bar-to-bar
 * result, which is cached until RefreshData runs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using Com.Windows.Forms;
using Ralnotec.Desktop.DAL.Compact;
using Ralnotec.Profiler.DAL;

namespace Ralnotec.Desktop
{

    public class PlotRecording
    {
        /// <summary>
        /// Width each bar is given when a recording has bars but no samples, so
        /// MaxRecordingPosition can still yield a length, for example 36 bars give 360.
        /// </summary>
        private const double DefaultBarWidthForImportedRecordings = 10;

        #region MemberVariables

        /// <summary>
        /// Context the samples and bars were loaded from; it is kept so the X offset reset can
        /// reload and refresh the same entity objects.
        /// </summary>
        private RalnotecCompact _LINQDataContext;

        /// <summary>
        /// The bar that was first in the list when the bars were loaded, compared by reference in
        /// GetMaxBarToBarDetails to find the pair that wraps past the start; null when there are no
        /// bars.
        /// </summary>
        private BarData originalStartBar = null;
        /// <summary>
        /// Net X shift in steps currently applied to the in-memory lists; 0 means the lists hold
        /// the stored order.
        /// </summary>
        private int _xAxisOffset = 0;
        /// <summary>
        /// Net Y shift currently added to every sample's or bar's min and max displacement; setters
        /// apply only the difference from this value.
        /// </summary>
        private double _yAxisOffset = 0;
        /// <summary>
        /// True while the in-memory order is mirrored; the setter uses it to ignore repeated
        /// requests.
        /// </summary>
        private bool _xAxisIsFlipped = false;

        private Recordings _recording;
        #endregion

        #region PublicVariables

        public Color PlotColor = Color.Black;
        /// <summary>
        /// Line style and width start from the user's saved defaults, cast from the stored numbers
        /// to the enum types.
        /// </summary>
        public DashStyle DashStyle = (DashStyle) Properties.Settings.Default.DefaultLineStyle;
        public PenWidths PenWidth = (PenWidths) Properties.Settings.Default.DefaultLineWidth;
        /// <summary>
        /// The PenWidths enum value is used directly as a pixel count.
        /// </summary>
        public int PenWidthPixels
        {
            get { return (int) PenWidth; }
        }

        public string FolderName
        {
            get { return _recording.Machines.Folders.FolderName; }
        }

        public string MachineName
        {
            get { return _recording.Machines.MachineName; }
        }

        public string RecordingTypeText
        {
            get
            {
                switch (RecordingType)
                {
                    case eRecordingType.Continuous:
                        return "Continuous";

                    case eRecordingType.Bars:
                        return "Bars";

                    default:
                        return "Unknown";
                }
            }
        }

        /// <summary>
        /// The recording stores its type as a byte, which is cast to the enum here and compared as
        /// a byte elsewhere.
        /// </summary>
        public eRecordingType RecordingType
        {
            get { return (eRecordingType) Recording.RecordingType; }
        }


        /// <summary>
        /// Value between -360 (to the left) and 360 (to the right), 0 is no offset
        /// </summary>
        public int XAxisOffset
        {
            get { return _xAxisOffset; }
            set
            {
                // No change
                if (value == _xAxisOffset) return;

                // Zero reloads the samples from the database instead of shifting back, which
                // throws away every in-memory shift; the Y offset and flip of a continuous
                // recording's samples are then applied again.
                if (value == 0)
                {
                    // The field is cleared before the reload so the Y and flip reapplication below
                    // runs against an unshifted list.
                    _xAxisOffset = 0;                    
                    LoadRecordingDataFromDB();
                    // The context hands back the samples it already holds, still shifted, so their
                    // stored values are read again.
                    _LINQDataContext.Refresh(System.Data.Linq.RefreshMode.OverwriteCurrentValues, _recordingDataList);
                    if (Recording.RecordingType != (byte)eRecordingType.Bars)
                    {
                        // The current Y offset and flip are saved and the fields reset, so the
                        // setters see a full change from zero and from unflipped rather than no
                        // change and return early.
                        double yAxisOffset = _yAxisOffset;
                        bool xAxisIsFlipped = _xAxisIsFlipped;
                        _yAxisOffset = 0;
                        _xAxisIsFlipped = false;
                        YAxisOffset = yAxisOffset;
                        XAxisIsFlipped = xAxisIsFlipped;
                    }
                    return;
                }

                // For example, moving from 3 to -2 gives a change of -5, so five single steps to
                // the left are applied below.
                int xAxisOffsetChange = value - _xAxisOffset;
                // No change?
                if (xAxisOffsetChange == 0) return;

                // Continuous shift
                if (Recording.RecordingType == (byte)eRecordingType.Bars)
                {
                    // A single bar or none cannot be rotated, and the offset field is then left
                    // unchanged.
                    if (_barDataList.Count <= 1) return;

                    // Copy of the bars in their pre-shift order, holding the same objects as the
                    // list, taken before any rotation.
                    BarData[] originalBarDataList = _barDataList.ToArray();
                    //Basically the number of steps to shift
                    for (int shiftCount = 0; shiftCount < Math.Abs(xAxisOffsetChange); shiftCount++)
                    {

                        //moving to the left requires us to move bars in the dataset toward
                        //the right as that basically is a shift to the left of the axis
                        //However, because our dataset is always zero based, we need to roll
                        //things around
                        if (xAxisOffsetChange < 0)
                        {
                            // A left step moves the last bar to the front and renumbers: sequences
                            // 0,1,2,3 holding bars A,B,C,D become D,A,B,C with sequences 0,1,2,3.
                            BarData lastBar = _barDataList.Last();
                            _barDataList.Remove(lastBar);
                            foreach (BarData barData in _barDataList)
                            {
                                barData.Sequence++;
                            }
                            lastBar.Sequence = 0;
                            _barDataList.Insert(0, lastBar);
                        }
                        else if (xAxisOffsetChange > 0)
                        {
                            // A right step moves the first bar to the end: A,B,C,D become B,C,D,A,
                            // with each remaining bar's sequence lowered by one and A given the
                            // last sequence plus one.
                            BarData firstBar = _barDataList[0];
                            _barDataList.Remove(firstBar);
                            foreach (BarData barData in _barDataList)
                            {
                                barData.Sequence--;
                            }
                            firstBar.Sequence = (_barDataList.Last()).Sequence + 1;
                            _barDataList.Add(firstBar);
                        }
                    }

                    // Sequence is then set from each bar's index in the pre-shift copy, and that
                    // copy becomes the list, so the list keeps its pre-shift order with Sequence
                    // equal to the index.
                    for (int barIndex = 0; barIndex < _barDataList.Count; barIndex++)
                    {
                        originalBarDataList[barIndex].Sequence = barIndex;
                    }

                    //Flip back to the original BarData list now that we have done a shift
                    _barDataList = new List<BarData>(originalBarDataList);
                }
                    // Totally flat shift
                else
                {
                    // Fewer than two samples leave no gap to measure, and the offset field is then
                    // left unchanged.
                    if (_recordingDataList.Count <= 1) return;
                    DumpRecordingDataList(_recordingDataList);
                    for (int xAxisOffsetCount = 0; xAxisOffsetCount < Math.Abs(xAxisOffsetChange); xAxisOffsetCount++)
                    {
                        if (xAxisOffsetChange < 0)
                        {
                            // A left step uses the spacing of the last two samples. With positions
                            // 0,10,20,30, the gap is 10, the rest move to 10,20,30, and the old
                            // last sample is put at 0 in front.
                            RecordingData recordingDataToShift = _recordingDataList.Last();
                            double gap = recordingDataToShift.Position - _recordingDataList[_recordingDataList.Count - 2].Position;
                            _recordingDataList.Remove(recordingDataToShift);

                            foreach (RecordingData recordingData in _recordingDataList)
                            {
                                recordingData.Position += gap;
                            }
                            recordingDataToShift.Position = 0;
                            _recordingDataList.Insert(0, recordingDataToShift);
                        }
                        else if (xAxisOffsetChange > 0)
                        {
                            // A right step takes the gap as the second sample's position, which
                            // equals the spacing when the first sample sits at 0. With positions
                            // 0,10,20,30, the rest move to 0,10,20, and the old first sample goes
                            // to 30.
                            RecordingData recordingDataToShift = _recordingDataList[0];
                            double gap = _recordingDataList[1].Position;
                            _recordingDataList.Remove(recordingDataToShift);
                            foreach (RecordingData recordingData in _recordingDataList)
                            {
                                recordingData.Position -= gap;
                            }
                            //Make a new position which is the position of the last recordingData + the gap
                            recordingDataToShift.Position = _recordingDataList.Last().Position + gap;
                            _recordingDataList.Add(recordingDataToShift);
                        }
                    }
                    DumpRecordingDataList(_recordingDataList);
                }
                // The new value is stored only after a shift has run, so the early returns above
                // leave the old offset in place.
                _xAxisOffset = value;
            }
        }

        private void DumpRecordingDataList(List<RecordingData> recordingDataList)
        {
        }

        public double YAxisOffset
        {
            get { return _yAxisOffset; }
            set
            {
                // Only the difference from the current offset is added, so setting 0.5 then 0.2
                // adds 0.5 and then -0.3, ending 0.2 above the stored values.
                double yAxisOffsetChange = value - _yAxisOffset;
                if (Recording.RecordingType == (byte)eRecordingType.Bars)
                {
                    // Continuous shift
                    foreach (BarData barData in _barDataList)
                    {
                        // Bars have only their min and max displacement moved;
                        // NominalDisplacement, which TIR and the bar arrays read, is not touched
                        // here.
                        barData.MinDisplacement = barData.MinDisplacement + yAxisOffsetChange;
                        barData.MaxDisplacement = barData.MaxDisplacement + yAxisOffsetChange;
                    }
                }
                else
                {
                    // Totally flat shift
                    foreach (RecordingData recordingData in _recordingDataList)
                    {
                        recordingData.MinDisplacement = recordingData.MinDisplacement + yAxisOffsetChange;
                        recordingData.MaxDisplacement = recordingData.MaxDisplacement + yAxisOffsetChange;
                    }
                }
                _yAxisOffset = value;
            }
        }
        
        /// <summary>
        /// Flag for displaying the X axis as normal or flipped, to flip the X axis will reverse all the recordingDatas and bars
        /// on the graphing engine, so to undo this function, simply flip it again, and so on.
        /// </summary>
        public bool XAxisIsFlipped
        {
            get { return _xAxisIsFlipped; }
            set
            {
                // No change
                if (_xAxisIsFlipped == value) return;

                // Bars are reversed and renumbered, so for 5 bars the bar that had Sequence 0 ends
                // with Sequence 4; flipping again restores the order.
                if (Recording.RecordingType == (byte)eRecordingType.Bars)
                {
                    _barDataList.Reverse();
                    for (int i = 0; i < _barDataList.Count; i++)
                    {
                        _barDataList[i].Sequence = i;
                    }
                }
                else
                {
                    // The maximum is read before the loop because MaxPosition scans the same list
                    // being rewritten.
                    double maxPosition = this.MaxPosition;
                    for (int i = 0; i < _recordingDataList.Count; i++)
                    {
                        _recordingDataList[i].Position = maxPosition - _recordingDataList[i].Position;
                    }
                    // Mirroring reverses the ascending order, so the list is sorted again.
                    // Positions 0,10,30 with maximum 30 become 30,20,0 and then 0,20,30. Callers
                    // such as MaxRecordingPosition rely on this order.
                    _recordingDataList.Sort(delegate(RecordingData p1, RecordingData p2)
                                            { return p1.Position.CompareTo(p2.Position); });
                }

                _xAxisIsFlipped = value;
            }
        }

        public Recordings Recording
        {
            get { return _recording; }
            set { _recording = value; }
        }


        public List<RecordingData> RecordingDataList
        {
            get { return _recordingDataList; }
        }

        public List<BarData> BarDataList
        {
            get { return _barDataList; }
        }

        public int BarCount
        {
            get { return _barDataList.Count; }
        }

        public int SampleCount
        {
            get { return _recordingDataList.Count; }
        }

        public BarData MinimumBar
        {
            get
            {
                // Returns null when there are no bars; on equal nominal displacements the earliest
                // bar in list order is kept because the comparison is strict.
                BarData minimumBar = null;

                foreach (BarData barData in _barDataList)
                {
                    if (minimumBar == null || barData.NominalDisplacement < minimumBar.NominalDisplacement)
                    {
                        minimumBar = barData;
                    }
                }
                return minimumBar;
            }
        }

        public BarData MaximumBar
        {
            get
            {
                BarData maximumBar = null;

                foreach (BarData barData in _barDataList)
                {
                    if (maximumBar == null || barData.NominalDisplacement > maximumBar.NominalDisplacement)
                    {
                        maximumBar = barData;
                    }
                }
                return maximumBar;
            }
        }

        public double MinRecordingPosition
        {
            // Relies on the list being ascending by position; an empty list makes the index throw
            // ArgumentOutOfRangeException.
            get { return _recordingDataList[0].Position; }
        }

        /// <summary>
        /// If no recording data exists (e.g. extra bars imported from MASDB), then
        /// the max position is calculated from the number of bars times the default bar width
        /// </summary>
        public double MaxRecordingPosition
        {
            get
            {
                if (_recordingDataList != null
                    && _recordingDataList.Count > 0)
                {
                    // The last sample holds the largest position because loading, shifting and
                    // flipping all leave the list ascending.
                    return _recordingDataList[_recordingDataList.Count - 1].Position;
                }
                else
                {
                    // With no samples and no bars this gives 0.
                    return _barDataList.Count*DefaultBarWidthForImportedRecordings;
                }
            }
        }

        public double MinBarDisplacement
        {
            get
            {
                // Starts at double.MaxValue, so with no bars that value is returned unchanged.
                double minimumDisplacement = double.MaxValue;

                foreach (BarData barData in _barDataList)
                {
                    if (barData.MinDisplacement < minimumDisplacement)
                    {
                        minimumDisplacement = barData.MinDisplacement;
                    }
                }
                return minimumDisplacement;
            }
        }

        public double MaxBarDisplacement
        {
            get
            {
                // Starts at double.MinValue, so with no bars that value is returned unchanged.
                double maximumDisplacement = double.MinValue;

                foreach (BarData barData in _barDataList)
                {
                    if (barData.MaxDisplacement > maximumDisplacement)
                    {
                        maximumDisplacement = barData.MaxDisplacement;
                    }
                }
                return maximumDisplacement;
            }
        }

        #endregion PublicVariables

        #region PrivateVariables

        /// <summary>
        /// Both lists start empty and are cleared and refilled in place by the loaders, so
        /// references handed out by RecordingDataList and BarDataList stay the same object.
        /// </summary>
        private List<RecordingData> _recordingDataList = new List<RecordingData>();
        private List<BarData> _barDataList = new List<BarData>();

        #endregion PrivateVariables

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public PlotRecording(RalnotecCompact LINQContext, Recordings recording)
        {
            Initialise(LINQContext, recording);
        }

        public PlotRecording(RalnotecCompact LINQContext, int recordingID)
        {
            // The query runs when First is called, which throws InvalidOperationException if no
            // recording has this ID.
            IQueryable<Recordings> recording =
                (from recordings in LINQContext.Recordings
                 where recordings.RecordingID == recordingID
                 select recordings);
            Initialise(LINQContext, recording.First());
        }

        void Initialise(RalnotecCompact LINQContext, Recordings recording)
        {
            _LINQDataContext = LINQContext;
            this._recording = recording;
            // Loading happens at construction, so every property can be read straight after.
            RefreshData();
        }

        public void RefreshData()
        {
            // Clearing the cache makes the next bar-to-bar request recompute from the reloaded
            // bars.
            _maxBarToBarDisplacement = null;
            LoadRecordingDataFromDB();
            if (_recording.RecordingType == (byte)eRecordingType.Bars)
            {
                // if no bar data exists, need to analyze the recordingData to retrieve the bar data
                int numberOfBars = LoadBarDataFromDB(_LINQDataContext, _recording.RecordingID);
                if (numberOfBars > 0)
                {
                    // Remembered right after loading, before any shift or flip, so it marks where
                    // the stored bar order begins.
                    originalStartBar = BarDataList[0];
                }
                else
                {
                    originalStartBar = null;
                }
            }
        }

        private void LoadRecordingDataFromDB()
        {
            // The list is cleared rather than replaced so that outside references to it see the
            // reloaded samples.
            RecordingDataList.Clear();

            IQueryable<RecordingData> recordingDataListFromDB =
                (from recordingData in _LINQDataContext.RecordingData
                 where recordingData.FKRecordingID == _recording.RecordingID
                 orderby recordingData.Position
                 select recordingData);
            foreach (RecordingData recordingData in recordingDataListFromDB)
            {
                RecordingDataList.Add(recordingData);
            }
        }

        /// <summary>
        /// Returns a count of the bars in the db w/ the given recordingID
        /// </summary>
        /// <param name="recordingID"></param>
        /// <returns></returns>
        private int LoadBarDataFromDB(RalnotecCompact LINQContext, int recordingID)
        {
            BarDataList.Clear();

            IOrderedQueryable<BarData> barDataListFromDB = 
                from barData in LINQContext.BarData
                where
                    barData.FKRecordingID == recordingID
                orderby barData.Sequence
                select barData;
            // When the recording has no stored bars, bars are detected from its samples and the
            // query is built again so the new rows are read.
            if (barDataListFromDB.Any() == false)
            {
                PopulateBarDataFromRecordingData();
                barDataListFromDB = 
                    from barData in LINQContext.BarData
                    where
                        barData.FKRecordingID == recordingID
                    orderby barData.Sequence
                    select barData;
            }
            // The count is what RefreshData uses to decide whether a start bar exists.
            int count = 0;
            foreach (BarData barData in barDataListFromDB)
            {
                BarDataList.Add(barData);
                count++;
            }
            return count;
        }

        #endregion


        #region Public Functions

        public string RecordingDatetime
        {
            // Short date in the current culture, then the time as hour, minutes and AM/PM, for
            // example "3:05 PM".
            get { return Recording.DatetimeCreated.ToShortDateString() + " " + Recording.DatetimeCreated.ToString("h:mm tt"); }
        }

        public string RecordedBy
        {
            get { return Recording.UserCreatedBy; }
        }

        public string DistanceText
        {
            get
            {
                // The total length uses MaxRecordingPosition, so a recording without samples shows
                // its bar count times the default bar width.
                return
                    UnitHelpers.MillimetresToPositionString(MaxRecordingPosition, 0, UnitHelpers.UsingMetricUnits
                                                                                         ? EPositionUnits.Millimetres
                                                                                         : EPositionUnits.Inches);
            }
        }

        public double TIR
        {
            get
            {
                switch (RecordingType)
                {
                    case eRecordingType.Continuous:
                        // For continuous recordings this is the spread of nominal sample
                        // displacements; Max and Min throw InvalidOperationException on an empty
                        // sample list.
                        return RecordingDataList.Select(i => i.NominalDisplacement).Max() - RecordingDataList.Select(i => i.NominalDisplacement).Min();
                    case eRecordingType.Bars:
                        // Bar recordings without bars report 0 instead of reading the null minimum
                        // and maximum bars.
                        return BarCount > 0 ? (MaximumBar.NominalDisplacement - MinimumBar.NominalDisplacement) : 0;
                    default:
                        return 0;
                }

            }
        }


        public string TIRText
        {
            get
            {
                switch (RecordingType)
                {
                    case eRecordingType.Continuous:
                        return UnitHelpers.MillimetresToDisplacementString(TIR);

                    case eRecordingType.Bars:
                        if (BarCount > 0)
                        {
                            BarData minBar = MinimumBar;
                            BarData maxBar = MaximumBar;

                            // Sequences are zero-based, so 1 is added to show bar numbers counted
                            // from 1.
                            return UnitHelpers.MillimetresToDisplacementString(TIR) +
                                   " @ Bars " + (minBar.Sequence + 1) + " - " +
                                   (maxBar.Sequence + 1);
                        }
                        else
                        {
                            return "<No Bars Found>";
                        }

                    default:
                        return "Unknown";
                }
            }
        }

        public string MaxBTBText
        {
            get
            {
                if (RecordingType != eRecordingType.Bars)
                    return "";

                int start, end;
                // Start and end come back as zero-based sequences, and the value is null when no
                // pair was found.
                double? maxBTB = GetMaxBarToBarDisplacement(out start, out end);
                if (!maxBTB.HasValue)
                {
                    return "";
                }
                else
                {
                    return UnitHelpers.MillimetresToDisplacementString(maxBTB.Value) +
                           " @ Bars " + (start + 1) + " - " + (end + 1);
                }
            }
        }

        public string MeanBTBText
        {
            get
            {
                if (RecordingType != eRecordingType.Bars)
                    return "";
                return UnitHelpers.MillimetresToDisplacementString(MeanBarToBarDisplacement);
            }
        }

        public string RecordingNotes
        {
            get { return Recording.Notes; }
        }

        public string Comments
        {
            get { return Recording.Comments; }
        }

        public override string ToString()
        {
            // By default only the comments or notes are appended; TIR, maximum and mean bar-to-bar
            // figures are left off.
            return ToString(true, true, false, false, false);
        }

        public string ToString(bool includeComments, bool includeRecordingNotes, bool includeTIR, bool includeMBTB, bool includeMeanBTB)
        {
            string s = "";

            // A missing recording gives a placeholder without the trailing full stop added below.
            if (Recording == null)
            {
                s = "<No Recording>";
            }
            else
            {
                // Haven't worked out if this could be null yet
                if (Recording.Machines == null)
                {
                    s = "<ID " + Recording.RecordingID + ">";
                }
                else
                {
                    // For example "Lathe 1 12/05/2020 3:05 PM (24 Bars)" for a bar recording with
                    // 24 bars.
                    s = Recording.Machines.MachineName + " " + RecordingDatetime;
                    if (Recording.RecordingType == (byte)eRecordingType.Bars)
                    {
                        s = s + " (" + BarCount + " Bars)";
                    }
                }

                //append comment OR (formerly) existing recordingNotes
                if (includeComments && !string.IsNullOrWhiteSpace(Recording.Comments))
                {
                    // Comments take priority: notes are appended only when comments are off or
                    // blank, never both.
                    s += ". " + Recording.Comments;
                }
                else if (includeRecordingNotes && !string.IsNullOrWhiteSpace(Recording.Notes))
                {
                    s = s + ". " + Recording.Notes;
                }

                //append TIR
                if (includeTIR)
                {
                    if (Recording.RecordingType == (byte)eRecordingType.Continuous)
                    {
                        s = s + ". TIR: " + UnitHelpers.MillimetresToDisplacementString(TotalIndicatedRunout);
                    }
                    else if (BarCount > 0)
                    {
                        // MinimumBar and MaximumBar are null when there are no bars, so a bar
                        // recording without bars shows no TIR.
                        s = s + ". TIR: " + UnitHelpers.MillimetresToDisplacementString(MaximumBar.NominalDisplacement - MinimumBar.NominalDisplacement) +
                            "@Bars " + (MinimumBar.Sequence + 1) + " - " + (MaximumBar.Sequence + 1);
                    }
                }
                // Added only when a maximum pair exists, so a recording whose bars are all equal
                // gets no MBTB text.
                if (includeMBTB && Recording.RecordingType == (byte)eRecordingType.Bars)
                {
                    int start;
                    int end;
                    double? maxBTB = GetMaxBarToBarDisplacement(out start, out end);
                    if (maxBTB.HasValue)
                    {
                        s = s + ". MBTB: " + UnitHelpers.MillimetresToDisplacementString(maxBTB.Value) +
                            "@Bars " + (start + 1) + " - " + (end + 1);
                    }
                }
                if (includeMeanBTB && Recording.RecordingType == (byte)eRecordingType.Bars)
                {
                    s += ". Mean BTB: " + UnitHelpers.MillimetresToDisplacementString(MeanBarToBarDisplacement);
                }

                s += ".";
            }

            return s;
        }

        public double PositionInMillimetresToDegrees(double Position)
        {
            // Figure out what angle
            double angle = Position / MaxRecordingPosition * 360d;
            // Wraps by one turn only. For example, with a maximum position of 400, position 500
            // gives 450 degrees and then 90, position -100 gives -90 and then 270, but 900 gives
            // 810 and only comes down to 450.
            if (angle < 0)
            {
                angle = 360 + angle;
            }
            else if (angle > 360)
            {
                angle = angle - 360;
            }
            return angle;
        }

        public double DegreesToPositionInMillimetres(double Degrees)
        {
            double angle = Degrees;
            if (angle < 0)
            {
                angle = 360 + angle;
            }
            else if (angle > 360)
            {
                angle = angle - 360;
            }
            // The reverse of the above over the same maximum position, for example 90 degrees with
            // a maximum of 400 gives 100.
            return angle / 360 * MaxRecordingPosition;
        }

        public double[]  PositionArray 
        {
            get
            {
                // Reads the list as it stands, so offsets and flips already applied show in the
                // returned positions.
                int count = RecordingDataList.Count;
                double[] d = new double[count];
                for (int i = 0; i < count; i++)
                {
                    d[i] = RecordingDataList[i].Position;
                }
                return d;
            }
        }

        public double[] AngleArray
        {
            get
            {
                double[] xdata = PositionArray;
                // Degrees are scaled by the span from the smallest to the largest position, not by
                // MaxRecordingPosition. With positions 0 to 400, position 200 gives 180.
                double distanceInMillimetres = this.TotalDistanceTravelled;
                for (int i = 0; i < xdata.Length; i++)
                {
                    xdata[i] = xdata[i] / distanceInMillimetres * 360;
                }
                return xdata;
            }
        }

        public double[] DisplacementArray
        {
            get
            {
                int count = RecordingDataList.Count;
                double[] d = new double[count];
                for (int i = 0; i < count; i++)
                {
                    d[i] = RecordingDataList[i].NominalDisplacement;
                }
                return d;
            }
        }



        /// <summary>
        /// Pairs each sample's position with its nominal displacement by index, as rows of
        /// [position, displacement].
        /// </summary>
        public double[,] PositionDisplacementArray
        {
            get
            {
                double[] dataX = PositionArray;
                double[] dataY = DisplacementArray;

                double[,] data = new double[dataX.Length, 2];
                for (int i = 0; i < dataX.Length; i++)
                {
                    data[i, 0] = dataX[i];
                    data[i, 1] = dataY[i];
                }
                return data;
            }
        }

        public double[,] AngleDisplacementArray
        {
            get
            {
                double[] dataX = AngleArray;
                double[] dataY = DisplacementArray;

                double[,] data = new double[dataX.Length, 2];
                for (int i = 0; i < dataX.Length; i++)
                {
                    data[i, 0] = dataX[i];
                    data[i, 1] = dataY[i];
                }
                return data;
            }
        }

        public double[] BarDisplacementArray
        {
            get
            {
                // Bar nominal displacements in current list order, so shifts and flips change
                // which bar comes first.
                int count = this.BarCount;
                double[] d = new double[count];
                for (int i = 0; i < count; i++)
                {
                    d[i] = _barDataList[i].NominalDisplacement;
                }
                return d;
            }
        }

        public double[] BarToBarDisplacementArray
        {
            get
            {
                List<double> barToBarDisplacements = new List<double>();

                // For every (complete) bar, work out the difference to the next bar (wrapped)
                int barCountMinusOne = this.BarCount - 1;
                // Each bar is paired with the next one, giving count minus one forward
                // differences. For nominal values 1,4,2 these are 3 and -2.
                for (int barIndex = 0; barIndex < barCountMinusOne; barIndex++)
                {
                    barToBarDisplacements.Add(_barDataList[(barIndex + 1) % this.BarCount].NominalDisplacement -
                                    _barDataList[barIndex].NominalDisplacement);
                }

                //Need to check if we actually did a revolution
                if (Recording.RecordedOneRevolution && this.BarCount > 0)
                {
                    // With a full revolution the last bar wraps to the first, so 1,4,2 adds 1 - 2
                    // = -1 and the array has one entry per bar.
                    barToBarDisplacements.Add(_barDataList[0].NominalDisplacement -
                                    _barDataList[this.BarCount - 1].NominalDisplacement);
                }
                else
                {
                    // Without a full revolution (or without bars) the last and first bars are not
                    // neighbours, so 0 stands in for the wrapped difference to keep the array
                    // aligned with the bars.
                    barToBarDisplacements.Add(0);
                }


                return barToBarDisplacements.ToArray<double>();
            }
        }

        public double DegreesPerMillimetre
        {
            get
            {
                double distance = TotalDistanceTravelled;
                // Degrees per millimetre over the recorded span; a span of 0 gives infinity under
                // double division.
                return 360 / distance;
            }
        }

        public double MillimetrePerDegree
        {
            get { return TotalDistanceTravelled / 360; }
        }

        public double TotalDistanceTravelled
        {
            // The absolute difference keeps the span positive even if the extremes were read in
            // either order.
            get { return Math.Abs(MaxPosition - MinPosition); }
        }

        public double MinPosition
        {
            get
            {
                // Scans every sample rather than taking the first, so it does not depend on the
                // list order.
                double min = double.MaxValue;
                foreach (RecordingData recordingData in RecordingDataList)
                {
                    if (recordingData.Position < min)
                    {
                        min = recordingData.Position;
                    }
                }
                return min;
            }
        }

        public double MaxPosition
        {
            get
            {
                double max = double.MinValue;
                foreach (RecordingData recordingData in RecordingDataList)
                {
                    if (recordingData.Position > max)
                    {
                        max = recordingData.Position;
                    }
                }
                return max;
            }
        }

        public double TotalIndicatedRunout
        {
            get
            {
                // Do simple version for continuous/older tests
                double minimumDisplacement = MinDisplacement;
                double maximumDisplacement = MaxDisplacement;

                // Bar recordings with bars use the spread of the bars' min and max displacement
                // fields, while TIR uses their nominal values, so the two can differ.
                if (Recording.RecordingType == (byte)eRecordingType.Bars && BarCount > 0)
                {
                    // Fine mode, use complete bar data
                    minimumDisplacement = MinBarDisplacement;
                    maximumDisplacement = MaxBarDisplacement;
                }
                else
                {
                    // Still old test data...
                    minimumDisplacement = MinDisplacement;
                    maximumDisplacement = MaxDisplacement;
                }

                // The absolute value keeps runout positive, for example min -0.02 and max 0.05
                // give 0.07.
                return Math.Abs(minimumDisplacement - maximumDisplacement);
            }
        }

        public double Roundness
        {
            get
            {
                //Roundness = ( (CirPerimeter - (Average - Minimum)) / (CirPerimeter + (Maximum - Average)) )
                double circPerimeter = TotalDistanceTravelled / (2 * Math.PI);
                double average = AverageDisplacement;
                double minimumRoundness = circPerimeter - Math.Abs(average - MinDisplacement);
                double maximumRoundness = circPerimeter + Math.Abs(MaxDisplacement - average);
                // Worked example: a span of 628.3 gives about 100; with average 0, minimum -1 and
                // maximum 2 the result is 99 / 102, about 0.97.
                return minimumRoundness / maximumRoundness;
            }
        }

        public double GetOvality()
        {
            return 100;
        }

        public double Diameter
        {
            // Treats the recorded span as a circumference, so a span of 314.16 gives a diameter of
            // 100.
            get { return TotalDistanceTravelled / Math.PI; }
        }

        public double AverageDisplacement
        {
            get
            {
                double average = 0;
                int count = 0;
                // Bar recordings average bar nominal values and continuous ones average sample
                // values; any other type, or an empty list, leaves count 0, and 0 / 0 gives NaN.
                if (_recording.RecordingType == (byte)eRecordingType.Bars)
                {
                    foreach (BarData barData in this.BarDataList)
                    {
                        average += barData.NominalDisplacement;
                        count++;
                    }
                }
                else if (_recording.RecordingType == (byte)eRecordingType.Continuous)
                {
                    foreach (RecordingData recordingData in this.RecordingDataList)
                    {
                        average += recordingData.NominalDisplacement;
                        count++;
                    }
                }
                return (average / count);
            }
        }

        public double MinDisplacement
        {
            get
            {
                // Min and max here read sample nominal displacements only, even for bar
                // recordings; with no samples the sentinel values are returned.
                double min = double.MaxValue;
                foreach (RecordingData recordingData in RecordingDataList)
                {
                    if (recordingData.NominalDisplacement < min)
                    {
                        min = recordingData.NominalDisplacement;
                    }
                }
                return min;
            }
        }

        public double MaxDisplacement
        {
            get
            {
                double max = double.MinValue;
                foreach (RecordingData recordingData in RecordingDataList)
                {
                    if (recordingData.NominalDisplacement > max)
                    {
                        max = recordingData.NominalDisplacement;
                    }
                }
                return max;
            }
        }

        public double GetAngleFromPosition(double position)
        {
            double maxDocumentedPosition = this.TotalDistanceTravelled;
            // No wrap is applied, so positions past the span give more than 360 degrees.
            return position / maxDocumentedPosition * 360;      // convert into degrees
        }

        public double GetPositionFromAngle(double angle, bool useClosestRecordedPosition)
        {
            double maxRecordedPosition = this.TotalDistanceTravelled;
            // The remainder keeps the sign of the angle in C#, so -90 gives a negative position.
            // For example, 450 degrees with a span of 400 gives 90 degrees and 100.
            double position = (angle % 360) / 360 * maxRecordedPosition;

            if (useClosestRecordedPosition)
            {
                double closestDistanceFromGivenPosition = double.MaxValue;
                double closestPosition = 0;
                foreach (RecordingData recordingData in this.RecordingDataList)
                {
                    // The strict comparison keeps the earliest sample when two are equally close;
                    // with no samples the position becomes 0.
                    if (Math.Abs(recordingData.Position - position) < closestDistanceFromGivenPosition)
                    {
                        closestDistanceFromGivenPosition = Math.Abs(recordingData.Position - position);
                        closestPosition = recordingData.Position;
                    }
                }
                // Snapping to a recorded position lets GetDisplacementFromAngle find an exact
                // match by equality.
                position = closestPosition;
            }
            return position;
        }

        public double GetDisplacementFromAngle(double angle)
        {
            // double.MinValue is returned when no sample has the snapped position, for example
            // when the list is empty.
            double dis = double.MinValue;
            double pos = this.GetPositionFromAngle(angle, true);
            double[,] displacementPosition = this.PositionDisplacementArray;
            for (int i = 0; i < displacementPosition.GetLength(0); i++)
            {
                // Exact equality is used because the position was copied from a sample. If two
                // samples share it, the later one's displacement wins.
                if (displacementPosition[i, 0] == pos)
                {
                    dis = displacementPosition[i, 1];
                }
            }
            return dis;
        }

        public double? GetMaxBarToBarDisplacement(out int StartBar, out int EndBar)
        {
            BarData startBar, endBar;
            double maxBarDisplacement = GetMaxBarToBarDetails(out startBar, out endBar);
            // No pair is recorded when there are fewer than two bars or every difference is 0,
            // since only a difference above 0 sets the bars; callers then get null and zero
            // sequences.
            if (startBar == null || endBar == null)
            {
                StartBar = 0;
                EndBar = 0;
                return null;
            }
            else
            {
                StartBar = startBar.Sequence;
                EndBar = endBar.Sequence;
                return maxBarDisplacement;
            }
        }

        public double MaxBarToBarDisplacement
        {
            get
            {
                BarData startBar, endBar;
                return GetMaxBarToBarDetails(out startBar, out endBar);
            }
        }

        /// <summary>
        /// Cache for GetMaxBarToBarDetails; null means not yet computed. RefreshData clears it.
        /// </summary>
        private double? _maxBarToBarDisplacement = null;
        private BarData _maxBarToBarStartBar;
        private BarData _maxBarToBarEndBar;
        
        /// <summary>
        /// Finds the largest absolute nominal difference between neighbouring bars. With a full
        /// revolution all pairs count, including last to first. Otherwise any pair whose second bar
        /// is the load-time first bar is skipped, so 4 bars give pairs 0-1, 1-2 and 2-3 only. The
        /// result and its bars are cached and returned through the out parameters, which are null
        /// when no pair beat 0.
        /// </summary>
        public double GetMaxBarToBarDetails(out BarData MaxBarToBarStartBar, out BarData MaxBarToBarEndBar)
        {
            // The result is worked out once per load and then reused. Later shifts or flips do
            // not recompute it; RefreshData does.
            if (_maxBarToBarDisplacement == null)
            {
                double maxBTB = 0;
                BarData startBar = null;
                BarData endBar = null;

                if (_recording.RecordingType == (byte)eRecordingType.Bars)
                {
                    // Every bar starts a pair, so the wrapped last-to-first pair is also
                    // checked.
                    int pairCount = this.BarCount;
                    if (this.BarCount > 1)
                    {
                        for (int barIndex = 0; barIndex < pairCount; barIndex++)
                        {
                            int nextBarIndex = (barIndex + 1) % this.BarCount;
                            // The check compares objects, so after a flip or shift it skips the
                            // pair ending at the load-time first bar wherever that bar now sits.
                            if (this.Recording.RecordedOneRevolution ||
                                BarDataList[nextBarIndex] != originalStartBar)
                            {
                                {
                                    double btb = Math.Abs(_barDataList[barIndex].NominalDisplacement -
                                                          _barDataList[nextBarIndex].NominalDisplacement);
                                    // A strict comparison keeps the first pair found when two
                                    // pairs tie.
                                    if (btb > maxBTB)
                                    {
                                        maxBTB = btb;
                                        startBar = _barDataList[barIndex];
                                        endBar = _barDataList[nextBarIndex];
                                    }
                                }
                            }
                        }
                    }
                }
                // The cache is filled even for non-bar recordings, which then always report 0.
                _maxBarToBarDisplacement = maxBTB;
                _maxBarToBarStartBar = startBar;
                _maxBarToBarEndBar = endBar;
            }
            MaxBarToBarStartBar = _maxBarToBarStartBar;
            MaxBarToBarEndBar = _maxBarToBarEndBar;
            return _maxBarToBarDisplacement.Value;
        }

        public double MeanBarToBarDisplacement
        {
            get
            {
                // Mean of absolute differences between neighbouring bars. For nominal values 1,4,2
                // without a full revolution, (3 + 2) / 2 = 2.5; with one, the wrap pair adds 1,
                // giving 6 / 3 = 2. Non-bar recordings give 0.
                double meanBTB = 0;
                if (_recording.RecordingType == (byte)eRecordingType.Bars)
                {
                    double totalBTB = 0;
                    int barCount = this.BarDataList.Count();
                    int barIndex = 0;
                    // There are barCount pairs for a full revolution and barCount - 1 otherwise.
                    // The sum is divided by the number of pairs.
                    while (barIndex < (this.Recording.RecordedOneRevolution ? barCount : barCount - 1))
                    {
                        double displacement1 = BarDataList[barIndex].NominalDisplacement;
                        double displacement2 = BarDataList[(barIndex + 1) % this.BarCount].NominalDisplacement;
                        double btb = Math.Abs(displacement1 - displacement2);
                        totalBTB += btb;
                        barIndex++;
                    }
                    // With no pairs the mean is 0 rather than a division by zero.
                    meanBTB = barIndex > 0 ? (totalBTB / barIndex) : 0;
                }
                return meanBTB;
            }
        }

        /// <summary>
        /// Same cached value as MaxBarToBarDisplacement, with the pair's bars discarded.
        /// </summary>
        public double MaxBarToBar
        {
            get
            {
                BarData startBar;
                BarData endBar;
                return GetMaxBarToBarDetails(out startBar, out endBar);
            }
        }
        #endregion

        void PopulateBarDataFromRecordingData()
        {
			DatabaseHelper databaseHelper = new DatabaseHelper(_LINQDataContext);
			// Hands the recording to DatabaseHelper.RedetectBars; LoadBarDataFromDB then queries
			// again, so any bar rows this stores for the recording are picked up.
			databaseHelper.RedetectBars(_recording);
        }
    }
}
