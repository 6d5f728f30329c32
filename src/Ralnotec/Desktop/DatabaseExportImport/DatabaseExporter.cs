/*
 * Copies recordings from one RalnotecCompact database into another, rebuilding the folder and
 * machine each recording sits under, and reports one outcome per recording. ExportRecording finds
 * or creates the target folder by name, then finds or creates the machine by folder and name. If
 * the target already holds a recording for that machine with the same creation time and type, the
 * recording is reported as Duplicate; otherwise the recording is inserted along with its
 * RecordingData and BarData rows. Each insert is submitted immediately, so every new parent key
 * exists before a child row refers to it. Exceptions are turned into a Failed result instead of
 * propagating, so ExportRecordings carries on with the next recording.
 */
using System;
using System.Collections.Generic;
using Ralnotec.Desktop.DAL.Compact;

namespace Ralnotec.Desktop.DatabaseExportImport
{
    public class DatabaseExporter
    {
        /// <summary>
        /// Used here only to look up the recording's source folder; every insert goes to
        /// _LINQContextTarget.
        /// </summary>
        private readonly RalnotecCompact _LINQContextSource;
        private readonly RalnotecCompact _LINQContextTarget;

        public DatabaseExporter(RalnotecCompact LINQContextSource, RalnotecCompact LINQContextTarget)
        {
            _LINQContextSource = LINQContextSource;
            _LINQContextTarget = LINQContextTarget;
        }

        /// <summary>
        /// Returns one result per input recording, in input order; an empty list gives an empty
        /// result. A failure in one recording does not stop the others, because ExportRecording
        /// catches its own exceptions.
        /// </summary>
        public List<DatabaseExporterResult> ExportRecordings(List<Recordings> recordingList)
        {
            var exportResultList = new List<DatabaseExporterResult>();
            foreach (Recordings recording in recordingList)
            {
                DatabaseExporterResult result = ExportRecording(recording);
                exportResultList.Add(result);
            }
            return exportResultList;
        }

        public DatabaseExporterResult ExportRecording(Recordings recording)
        {
            var exportResult = new DatabaseExporterResult();
            exportResult.Recording = recording;
            // Starts as Failed so that any exit before OK or Duplicate is set, including the
            // catch, reports failure.
            exportResult.Result = RecordExportResult.Failed;
            try
            {
                var dbTarget = new DatabaseHelper(_LINQContextTarget);
                Folders sourceFolder = recording.GetFolder(_LINQContextSource); // gets source folder, by relationship in recording
                // Folders are matched by FolderName alone, so a source folder whose name already
                // exists in the target is merged into that folder, and its Description is not
                // copied.
                Folders targetFolder = dbTarget.GetFolderByName(sourceFolder.FolderName); // check for folder by name
                
                // insert folder in target table
                if (targetFolder == null)
                {
                    targetFolder = new Folders
                                  {
                                      FolderName = sourceFolder.FolderName,
                                      Description = sourceFolder.Description
                                  };
                    _LINQContextTarget.Folders.InsertOnSubmit(targetFolder);
                    // Submitted right away so that the new folder's FolderID, if the database
                    // generates it, is filled in before the machine row uses it as FKFolderID.
                    _LINQContextTarget.SubmitChanges();
                }

                Machines sourceMachine = recording.Machines; // there's no "GetMachine" call because the relationship exist
                // Machines are matched by name within the target folder, so machines with the same
                // name in different folders stay separate.
                Machines targetMachine = dbTarget.GetMachine(targetFolder, sourceMachine.MachineName); // check for machine in target folder
               
                // insert machine in target table
                if (targetMachine == null)
                {
                    targetMachine = new Machines
                                    {
                                        FKFolderID = targetFolder.FolderID,
                                        MachineName = sourceMachine.MachineName,
                                        BarCount = sourceMachine.BarCount,
                                        Circumference = sourceMachine.Circumference,
                                        Description = sourceMachine.Description,
                                        FKAlarmSchemeID = sourceMachine.FKAlarmSchemeID
                                    };
                    _LINQContextTarget.Machines.InsertOnSubmit(targetMachine);
                    // Submitted at once for the same reason: targetMachine.MachineID becomes the
                    // recording's FKMachineID below.
                    _LINQContextTarget.SubmitChanges();
                }

                // check if recording already exists in database
                int? targetRecordingID = dbTarget.GetRecordingID(targetMachine.MachineID, recording.DatetimeCreated, recording.RecordingType);
                // A recording counts as a duplicate when the target machine already has one with
                // the same DatetimeCreated and RecordingType. Nothing is written in that case, so
                // exporting the same recording twice gives OK and then Duplicate.
                if (targetRecordingID != null)
                {
                    exportResult.Result = RecordExportResult.Duplicate;
                }
                else
                {
                    var targetRecording = new Recordings
                                          {
                                              DatetimeCreated = recording.DatetimeCreated,
                                              DatetimeLastSaved = recording.DatetimeLastSaved,
                                              AutostopBarCount = recording.AutostopBarCount,
                                              Notes = recording.Notes,
                                              RecordingType = recording.RecordingType,
                                              DeviceID = recording.DeviceID,
                                              AutostopCircumference = recording.AutostopCircumference,
                                              DatetimeStart = recording.DatetimeStart,
                                              RecordedOneRevolution = recording.RecordedOneRevolution,
                                              DatetimeEnd = recording.DatetimeEnd,
                                              FKMachineID = targetMachine.MachineID,
                                          };
                    _LINQContextTarget.Recordings.InsertOnSubmit(targetRecording);
                    // Submitted before the data loops so that targetRecording.RecordingID is set
                    // before each child row copies it into FKRecordingID.
                    _LINQContextTarget.SubmitChanges();

                    foreach (RecordingData recordingData in recording.RecordingData)
                    {
                        var targetRecordingData = new RecordingData
                                                  {
                                                      FKRecordingID = targetRecording.RecordingID,
                                                      Position = recordingData.Position,
                                                      MinDisplacement = recordingData.MinDisplacement,
                                                      MaxDisplacement = recordingData.MaxDisplacement
                                                  };
                        _LINQContextTarget.RecordingData.InsertOnSubmit(targetRecordingData);
                        // Each data row is submitted on its own, so if row 50 of 100 fails, rows 1
                        // to 49 are already in the target when the catch runs.
                        _LINQContextTarget.SubmitChanges();
                    }
                    foreach (BarData barData in recording.BarData)
                    {
                        var targetBarData = new BarData
                                            {
                                                FKRecordingID = targetRecording.RecordingID,
                                                Sequence = barData.Sequence,
                                                MaxDisplacement = barData.MaxDisplacement,
                                                MinDisplacement = barData.MinDisplacement
                                            };
                        _LINQContextTarget.BarData.InsertOnSubmit(targetBarData);
                        _LINQContextTarget.SubmitChanges();
                    }
                    exportResult.Result = RecordExportResult.OK;
                }
            }
            catch (Exception exception)
            {
                // Rows submitted before the exception, such as a new folder, machine or recording,
                // stay in the target; only inserts still pending are discarded below.
                exportResult.Result = RecordExportResult.Failed;
                exportResult.Message = exception.Message;
                // The inserts that failed are dropped, so the next recording's SubmitChanges does
                // not send them again.
                foreach (object pendingInsert in _LINQContextTarget.GetChangeSet().Inserts)
                {
                    _LINQContextTarget.GetTable(pendingInsert.GetType()).DeleteOnSubmit(pendingInsert);
                }
            }
            return exportResult;
        }
    }

    /// <summary>
    /// Pairs the source recording with its outcome; Message is set only when the outcome is Failed
    /// and otherwise stays null.
    /// </summary>
    public class DatabaseExporterResult
    {
        public Recordings Recording;
        public RecordExportResult Result;
        public string Message;

    }

    public class ExportProgressStatus
    {
        public string RecordName;
    }
}
