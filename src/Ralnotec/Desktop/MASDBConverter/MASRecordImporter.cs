/*
 * Writes one MAS record into the compact database through the LINQ data context, reusing rows that
 * already exist. ImportRecording asks DatabaseHelper for the folder, machine and recording. It
 * creates the recording only when none is found for that machine and timestamp, then adds samples
 * only if the recording has none. Slip ring records become RecordingData rows spaced half a step
 * apart, and commutator records become BarData rows numbered by sequence. Every displacement is
 * converted to millimetres from the record's Y units. Unsupported type or unit combinations raise
 * NotSupportedException or ApplicationException.
 */
using System;
using System.Linq;
using Ralnotec.Desktop.DAL.Compact;
using System.Diagnostics;


namespace Ralnotec.Desktop.MASDBConverter
{
    public class MASRecordImporter
    {
        RalnotecCompact _LINQDataContext;
        DatabaseHelper _dbHelper;

        /// <summary>
        /// The helper is given the same data context, so both work against one change set.
        /// </summary>
        public MASRecordImporter(RalnotecCompact LINQDataContext)
        {
            _LINQDataContext = LINQDataContext;
            _dbHelper = new DatabaseHelper(_LINQDataContext);
        }

        public Recordings ImportRecording(MASRecord MASrecord)
        {
            // Create folder if it doesn't already exist
            Folders f = _dbHelper.CreateFolder(MASrecord.FolderName);

            // Create machine if it doesn't already exist
            Machines m = _dbHelper.CreateMachine(f, MASrecord.MachineName);

            // Create recording if it doesn't already exist

            Recordings r;

            // The timestamp is read once and reused for the lookup and every date field.
            // RecordingDatetime returns the current time when TestTime is empty, so separate reads
            // could disagree.
            DateTime timestamp = MASrecord.RecordingDatetime;
            r = _dbHelper.GetRecording(m, timestamp);

            if (r == null)            
            {
                // A new recording's start, end, created and saved times all equal the MAS test
                // time, and it carries no device ID or circumference.
                r = new Recordings();
                r.FKMachineID = m.MachineID;
                r.DatetimeCreated = timestamp;
                r.DatetimeLastSaved = timestamp;

                r.AutostopBarCount = MASrecord.BarCount;
                r.Notes = MASrecord.Notes;
                r.RecordingType = (int) MASrecord.RecordingType;
                r.DeviceID = "";
                r.AutostopCircumference = null;
                r.DatetimeStart = timestamp;
                r.DatetimeEnd = timestamp;
                r.RecordingData = null;
                _LINQDataContext.Recordings.InsertOnSubmit(r);
                // Submitting here writes the recording before any sample rows are added, because
                // those rows take their foreign key from r.RecordingID.
                _LINQDataContext.SubmitChanges();
            }
            // populate recording-data table from waveform
            if (_dbHelper.GetSampleCount(r) == 0 && _LINQDataContext.BarData.Count(b => b.FKRecordingID == r.RecordingID) == 0)
            {
                // Samples are written only when the recording has none (nor bars), so a second
                // import of the same record adds no rows.
                switch (MASrecord.MASRecordingType)
                {
                    // Unknown types fall to the default case and throw, and CommutatorHR throws
                    // inside its handler.
                    case eMASRecordingType.Commutator:
                        ImportCommutatorData(r, MASrecord);
                        break;
                    case eMASRecordingType.CommutatorHR:
                        ImportCommutatorHRData(r, MASrecord);
                        break;
                    case eMASRecordingType.SlipRing:
                        ImportSlipRingData(r, MASrecord);
                        break;
                    case eMASRecordingType.SlipRingHR:
                        ImportSlipRingHRData(r, MASrecord);
                        break;
                    default:
                        throw new ApplicationException("Unexpected MAS Recording Type");
                }
            }

            return r;
        }

        private void ImportSlipRingHRData(Recordings r, MASRecord MASrecord)
        {
            // High-resolution slip ring data is stored exactly like standard slip ring data.
            ImportSlipRingData(r, MASrecord);
        }

        private void ImportSlipRingData(Recordings r, MASRecord MASrecord)
        {
            if (MASrecord.MASXUnits == eMASXUnits.Segments)
            {
                // Positions start at 0 and step by 0.5 per reading, so four readings land at 0,
                // 0.5, 1.0 and 1.5.
                Double position = 0;
                foreach (double displacement in MASrecord.RecordingData)
                {
                    RecordingData rd = new RecordingData();
                    rd.FKRecordingID = r.RecordingID;
                    rd.Position = position;
                    position += 0.5;


                    double displ = displacement;
                    // Converted to millimetres: 250 um gives 0.25 mm, and 10 mil gives 0.254 mm (1
                    // mil = 0.0254 mm). Unknown units are not supported.
                    if (MASrecord.MASYUnits == eMASYUnits.um)
                    {
                        displ = displacement / 1000;
                    }
                    else if (MASrecord.MASYUnits == eMASYUnits.mil)
                    {
                        displ = displacement * 0.0254;
                    }
                    else
                    {
                        throw new NotSupportedException();
                    }

                    // Each MAS reading is a single value, so it fills both the minimum and the
                    // maximum of its sample. Y units are checked per reading, so an empty
                    // RecordingData never throws for unknown units.
                    rd.MinDisplacement = displ;
                    rd.MaxDisplacement = displ;

                    _LINQDataContext.RecordingData.InsertOnSubmit(rd);
                }

                // All rows are queued first and submitted together once. If any reading throws,
                // this method leaves before submitting.
                _LINQDataContext.SubmitChanges();
            }
            else
            {
                throw new NotSupportedException();
            }
        }

        private void ImportCommutatorHRData(Recordings r, MASRecord MASrecord)
        {
            // Commutator H/R data has no storage path here, so importing it always throws.
            throw new NotSupportedException();
        }

        private void ImportCommutatorData(Recordings r, MASRecord MASrecord)
        {
            if (MASrecord.MASXUnits == eMASXUnits.Bars)
            {
                // Each reading becomes one bar, numbered 0, 1, 2 and so on in file order.
                // InsertBarSample only queues rows, and the single SubmitChanges below writes
                // them.
                int sequence = 0;
                foreach (double displacement in MASrecord.RecordingData)
                {
                    InsertBarSample(r, MASrecord, sequence, displacement);
                    sequence += 1;
                }

                _LINQDataContext.SubmitChanges();
            }
            else
            {
                throw new NotSupportedException();
            }

        }

        private void InsertSample(Recordings r, MASRecord MASrecord, Double pos, Double displ)
        {
            RecordingData rd = new RecordingData();
            rd.FKRecordingID = r.RecordingID;
            rd.Position = pos;


            double displacement = displ;
            if (MASrecord.MASYUnits == eMASYUnits.um)
            {
                displacement = displ / 1000;
            }
            else if (MASrecord.MASYUnits == eMASYUnits.mil)
            {
                displacement = displ * 0.0254;
            }
            else
            {
                throw new NotSupportedException();
            }

            rd.MinDisplacement = displacement;
            rd.MaxDisplacement = displacement;

            _LINQDataContext.RecordingData.InsertOnSubmit(rd);
        }

        private void InsertBarSample(Recordings r, MASRecord MASrecord, int sequence, Double displacement)
        {
            // Uses the same millimetre conversion as slip ring samples and stores the single value
            // as both minimum and maximum. Nothing is submitted here, so the caller must call
            // SubmitChanges.
            Ralnotec.Desktop.DAL.Compact.BarData bd = new Ralnotec.Desktop.DAL.Compact.BarData();
            bd.FKRecordingID = r.RecordingID;
            bd.Sequence = sequence;

            double displ = displacement;
            if (MASrecord.MASYUnits == eMASYUnits.um)
            {
                displ /= 1000;
            }
            else if (MASrecord.MASYUnits == eMASYUnits.mil)
            {
                displ = displ * 0.0254;
            }
            else
            {
                throw new NotSupportedException();
            }

            bd.MinDisplacement = displ;
            bd.MaxDisplacement = displ;

            _LINQDataContext.BarData.InsertOnSubmit(bd);
        }


    }
}
