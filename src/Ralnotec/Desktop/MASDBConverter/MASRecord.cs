/*
 * Wraps one MAS recording parsed from a database file: raw key/value details plus a list of
 * displacement readings. Computed properties turn the text details into typed values. Every
 * property reads its key through the dictionary indexer, so a missing key throws
 * KeyNotFoundException when the property is read, not when the record is built. Values are
 * compared exactly as stored, including case and any text that followed the colon. The importer
 * relies on MASRecordingType, MASXUnits and MASYUnits to choose a storage path, and CanBeMigrated
 * limits which records are offered for import.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ralnotec.Desktop.MASDBConverter
{
    public enum eMASRecordingType
    {
        Commutator,
        CommutatorHR,
        SlipRing,
        SlipRingHR,
        DataloggerRecording,
        Calculated,
        Unknown
    }

    public enum eMASXUnits
    {
        Segments,
        Bars,
        Unknown
    }

    public enum eMASYUnits
    {
        um,
        mil,
        Unknown
    }


    public class MASRecord
    {
        /// <summary>
        /// Starts as the configured default folder name. The file reader replaces it with the
        /// source file's name without extension, and FolderName then uses that value.
        /// </summary>
        public String MASDatabaseFilename = Ralnotec.Desktop.MASDBConverter.Properties.Settings.Default.ImportedMASDefaultFolderName;
 
        /// <summary>
        /// RecordingDetails is filled from one details block. RecordingData holds that record's
        /// readings in file order, in the units named by YUnits.
        /// </summary>
        public Dictionary<String, String> RecordingDetails = new Dictionary<string, string>();
        public List<double> RecordingData = new List<double>();

        public bool CanBeMigrated
        {
            get
            {
                // Only three type and unit pairs qualify: slip ring or slip ring H/R measured in
                // segments, and commutator measured in bars. Commutator H/R never qualifies, which
                // matches the importer rejecting that type.
                if ((MASRecordingType == eMASRecordingType.SlipRing && MASXUnits == eMASXUnits.Segments) ||
                    (MASRecordingType == eMASRecordingType.Commutator && MASXUnits == eMASXUnits.Bars) ||
                    (MASRecordingType == eMASRecordingType.SlipRingHR && MASXUnits == eMASXUnits.Segments))
                {
                    return true;
                }

                return false;
            }
        }

        public override String ToString()
        {
            // Because this reads RecordingDatetime, ToString throws if TestTime is missing or
            // cannot be parsed.
            return FolderName + " - " + RecordingName + " - " + RecordingDatetime;
        }


        public String FolderName
        {
            get
            {
                return "Imported from " + MASDatabaseFilename;
            }
        }
        
        public String MachineName
        {
            get 
            {
                return RecordingDetails["DatasetID"];
            }
        }

        public String RecordingName
        {
            get
            {
                return RecordingDetails["RecordingName"];
            }
        }


        public DateTime RecordingDatetime
        {
            get
            {
                // An empty TestTime yields the current time, so two reads can differ. Callers that
                // need one stable value should read it once.
                DateTime result = DateTime.Now;

                string testTime = RecordingDetails["TestTime"];

                if (testTime != "")
                {
                    try
                    {
                        // Format is "16 May 2013 ( 8:09:12 PM)"
                        testTime = testTime.Replace("( ", "(0");

                        // The preceding replace pads a single-digit hour so it fits the two-digit
                        // hh pattern: "( 8:09:12 PM)" becomes "(08:09:12 PM)". Any other mismatch
                        // is rethrown as a DataException that carries the text.
                        result = DateTime.ParseExact(testTime, "d MMM yyyy (hh:mm:ss tt)", System.Globalization.CultureInfo.InvariantCulture);
                    }
                    catch (Exception)
                    {
                        throw new System.Data.DataException("Invalid Recording Datetime: ;" + testTime + "'");
                    }
                }

                return result;
            }
        }

        public int? BarCount
        {
            get
            {
                int? result = null;
                // The lookup sits outside the try, so a missing key still throws. Only unparsable
                // text, such as an empty value, becomes null. int.Parse allows surrounding
                // whitespace, so " 120" gives 120.
                string actualNumBars = RecordingDetails["ActualNumBars"];

                try
                {
                    result = int.Parse(actualNumBars);
                }
                catch (Exception)
                {
                    result = null;
                }

                return result;
            }
        }

        public eMASRecordingType MASRecordingType
        {
            get
            {
                eMASRecordingType result = eMASRecordingType.Unknown;

                // Matching is exact and case-sensitive. Any other text, including a value with a
                // leading space, maps to Unknown.
                string recordType = RecordingDetails["RecordType"];

                if (recordType == "Commutator")
                {
                    result = eMASRecordingType.Commutator;
                }
                else if (recordType == "Commutator H/R")
                {
                    result = eMASRecordingType.CommutatorHR;
                }
                else if (recordType == "Slip ring")
                {
                    result = eMASRecordingType.SlipRing;
                }
                else if (recordType == "Slip ring H/R")
                {
                    result = eMASRecordingType.SlipRingHR;
                }
                else
                {
                    result = eMASRecordingType.Unknown;
                }

                return result;
            }
        }

        public eMASXUnits MASXUnits
        {
            get
            {
                eMASXUnits result = eMASXUnits.Unknown;
                // Only the lowercase names match, so "Bars" maps to Unknown and the record cannot
                // be migrated.
                string xUnits = RecordingDetails["XUnits"];

                if (xUnits == "segments")
                {
                    result = eMASXUnits.Segments;
                }
                else if (xUnits == "bars")
                {
                    result = eMASXUnits.Bars;
                }
                else
                {
                    result = eMASXUnits.Unknown;
                }

                return result;
            }
        }

        public eMASYUnits MASYUnits
        {
            get
            {
                eMASYUnits result = eMASYUnits.Unknown;
                // The Y units decide the importer's conversion to millimetres, and Unknown makes
                // that conversion throw.
                string yUnits = RecordingDetails["YUnits"];

                if (yUnits == "um")
                {
                    result = eMASYUnits.um;
                }
                else if (yUnits == "mil")
                {
                    result = eMASYUnits.mil;
                }
                else
                {
                    result = eMASYUnits.Unknown;
                }

                return result;
            }
        }

        public Ralnotec.Profiler.DAL.eRecordingType RecordingType
        {
            get
            {
                Ralnotec.Profiler.DAL.eRecordingType result = Ralnotec.Profiler.DAL.eRecordingType.Unknown;

                // Commutator types map to Offboard and slip ring types to Onboard, whether
                // high-resolution or not. The importer stores this value cast to int.
                switch (MASRecordingType)
                {
                    case eMASRecordingType.Commutator: 
                    case eMASRecordingType.CommutatorHR:
                        result = Ralnotec.Profiler.DAL.eRecordingType.Offboard;
                        break;
                    case eMASRecordingType.SlipRing:
                    case eMASRecordingType.SlipRingHR:
                        result = Ralnotec.Profiler.DAL.eRecordingType.Onboard;
                        break;
                    default:
                        result = Ralnotec.Profiler.DAL.eRecordingType.Unknown;
                        break;
                }

                return result;
            }
        }

        public String Notes
        {
            get
            {
                return RecordingDetails["Remark"];
            }
        }

    }
}
