/*
 * Provides lookups, find-or-create methods, counts, copies, moves, deletions and type conversions
 * over a LINQ to SQL context on a SQL Server Compact database. The database holds folders,
 * machines, recordings with their sample and bar rows, notes, device users and recording groups.
 * Every method works through the one context passed to the constructor, sharing its tracked
 * entities and pending changes with the caller. Create, copy, move, conversion and import methods
 * call SubmitChanges themselves, while the delete methods only queue deletions for the next
 * submit. Import merges a device recording read from a file into this hierarchy, and export
 * rebuilds such a recording from stored rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;
using System.Data.Linq;
using System.Linq;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using Ralnotec.Profiler;
using Ralnotec.Profiler.DAL;
using Ralnotec.Profiler.BarDetector;
using Ralnotec.Profiler.ErrorLogger;

namespace Ralnotec.Desktop.DAL.Compact
{
    /// <summary>
    /// Most single-row lookups run Any and then First, which is two round trips, and return null
    /// when nothing matches. With no ordering, if duplicate rows match, which one comes back is up
    /// to the database.
    /// </summary>
    public class DatabaseHelper
    {
        /// <summary>
        /// The one data context used by every method. Entities returned here stay tracked by it, so
        /// changing their properties and calling SubmitChanges on this context saves them.
        /// Deletions queued by one method are sent by the next SubmitChanges of any method here or
        /// of the caller.
        /// </summary>
        private RalnotecCompact _LINQRalnotecCompactDataContext;

        /// <summary>
        /// Takes the context from the caller, which keeps ownership of it; nothing here creates,
        /// disposes or replaces it.
        /// </summary>
        public DatabaseHelper(RalnotecCompact LINQDataContext)
        {
            _LINQRalnotecCompactDataContext = LINQDataContext;
        }

        /// <summary>
        /// Reads the version-control row and throws NoControlDataException rather than returning
        /// null. The message suffix tells a missing table apart from an empty one.
        /// </summary>
        public Control ControlData
        {
            get
            {
                Control control = null;
                var dbQuery =
                    from c in _LINQRalnotecCompactDataContext.Control
                    select c;

                try
                {
                    // The count itself is discarded; the call only forces the query to run now, so
                    // a failure to reach the table surfaces here rather than at the Any call
                    // below.
                    dbQuery.Count();
                }
                catch (Exception) 
                {
                    /*
                    LINQ to SQL does not throw an exception until it is actually accessed.
                    Here, we catch an exception and throw a more meaningful exception so
                    the user knows what is going on.
                    */
                    throw new NoControlDataException("Database does not contain any version control information [No Table]");
                }

                // Reaching this point means the table could be queried. With several rows, First
                // takes whichever row the database returns first, since the query has no ordering.
                if (dbQuery.Any())
                {
                    // This is good: the database has real version control data
                    control = dbQuery.First();
                }
                else
                {
                    throw new NoControlDataException("Database does not contain any version control information [No Row]");
                }



                return control;
            }
        }


        /// <summary>
        /// Matches the name exactly as the database compares strings and returns null when no
        /// folder has it. Names are not made unique here, so GetFolderID, CreateFolder and
        /// CopyFolder all treat the first match as the folder.
        /// </summary>
        public Folders GetFolderByName(string folderName)
        {
            Folders folder = null;

            var dbQuery =
                from f in _LINQRalnotecCompactDataContext.Folders
                where (f.FolderName == folderName)
                select f;

            if (dbQuery.Any())
            {
                folder = dbQuery.First();
            }

            return folder;
        }

        /// <summary>
        /// Returns null when no folder has the name; the is test below is false for a null
        /// reference, so a missing folder gives null rather than an exception.
        /// </summary>
        public int? GetFolderID(string folderName)
        {
            int? FolderID = null;

            Folders folder = GetFolderByName(folderName);
            if (folder is Folders)
            {
                FolderID = folder.FolderID;
            }

            return FolderID;

        }
         // Returns the name of the folder with the specified 'ID', or an empty string if there is none
        public string GetFolderName(int folderID)
        {
            string FolderName = "";

            Folders folder = GetFolderByID(folderID);
            if (folder is Folders)
            {
                FolderName = folder.FolderName;
            }

            return FolderName;
        }

        // Determines whether a specified 'ID' relates to an actual folder
        public Folders GetFolderByID(int folderID)
        {
            // Returns the folder row with this ID, or null when none exists; GetFolderName tests
            // the result for null before reading its name.
            var dbQuery =
                from f in _LINQRalnotecCompactDataContext.Folders
                where (f.FolderID == folderID)
                select f;

            Folders folder = null;
            if (dbQuery.Any())
            {
                folder = dbQuery.First();
            }

            return folder;
        }

        // Create a new folder if one with the specified name does not already exist
        public Folders CreateFolder(string folderName)
        {

            Folders folder = null;
            // First see if this folder already exists
            var dbQuery =
                from f in _LINQRalnotecCompactDataContext.Folders
                where (f.FolderName == folderName)
                select f;

            // Looks the name up first, so calling this twice with the same name returns the
            // existing row the second time and inserts nothing.
            if (dbQuery.Any())
            {
                folder = dbQuery.First();
            }

            if (folder == null)
            {
                folder = new Folders();
                folder.FolderName = folderName;
                // Submitted at once so the row exists in the database and its FolderID can be used
                // by callers, as CopyFolder does with its new folder.
                _LINQRalnotecCompactDataContext.Folders.InsertOnSubmit(folder);
                _LINQRalnotecCompactDataContext.SubmitChanges();
            }

            return folder;

        }

        /// <summary>
        /// Finds a machine by name within one folder only: the same machine name in two folders
        /// gives two different rows. The name checks in CreateMachine, CopyMachine and MoveMachine
        /// depend on this scoping. A null folder is rejected with DataException before any query
        /// runs.
        /// </summary>
        public Machines GetMachine(Folders folder, string machineName) {
            Machines machine = null;

            if (folder == null)
            {
                throw new DataException("Supplied Folder is null");
            }


            var dbQuery =
                from m in _LINQRalnotecCompactDataContext.Machines
                where ((m .MachineName  == machineName) && (m.FKFolderID == folder.FolderID) )
                select m;

            if (dbQuery.Any() )
            {
                machine = dbQuery.First();
            }

            return machine;
        }

        /// <summary>
        /// Unlike the folder lookup, this throws DataException when the folder name is unknown,
        /// because it goes through the string overload of GetMachine. Null is returned only when
        /// the folder exists but holds no machine of that name.
        /// </summary>
        public int? GetMachineID(string folderName, string machineName) {
            int? machineID = null;

            Machines machine = GetMachine(folderName, machineName);
            if (machine is Machines)
            {
                machineID = machine.MachineID;
            }

            return machineID;

        }

        public Machines GetMachine(string folderName, string machineName)
        {
            // The folder must exist before a machine can be looked up by folder name.
            // ImportRecordingFileToDatabase creates any missing folder before its GetMachineID
            // call, so that call does not throw here.
            Folders folder = GetFolderByName(folderName);

            if (folder == null)
            {
                throw new DataException("Folder '" + folderName + "' does not exist.");
            }

            return GetMachine(folder, machineName);
      
        }

        // Determines whether a specified 'ID' relates to an actual Machine
        public Machines GetMachine(int machineID)
        {
            Machines machine = null;

            // Only negative IDs are rejected; zero passes through and simply yields null when no
            // machine has that ID.
            if (machineID < 0)
            {
                throw new DataException("Supplied Machine ID '" + machineID + "' is invalid");
            }

            var dbQuery =
                from m in _LINQRalnotecCompactDataContext.Machines
                where (m.MachineID == machineID)
                select m;

            if (dbQuery.Any())
            {
                machine = dbQuery.First();
            }

            return machine;

        }

        /// <summary>
        /// Runs the query once and returns a materialised list, which is empty when the folder has
        /// no machines. CopyFolder iterates this list while it inserts machines into another
        /// folder.
        /// </summary>
        public List<Machines> GetMachinesByFolder(Folders folder)
        {
            List<Machines> machines = new List<Machines>();

            if (folder == null)
            {
                throw new DataException("Supplied Folder is null");
            }

            var dbQuery =
                from m in _LINQRalnotecCompactDataContext.Machines
                where (m.FKFolderID == folder.FolderID)
                select m;

            machines = dbQuery.ToList();

            return machines;

        }

        /// <summary>
        /// Checks for an existing machine through the folder's name, but links a new row by the
        /// folder's ID; an existing machine of that name is returned unchanged. A null folder
        /// throws NullReferenceException at the first line, and a folder name that cannot be found
        /// makes GetMachine throw DataException.
        /// </summary>
        public Machines CreateMachine(Folders folder, string machineName) {

            Machines machine = GetMachine(folder.FolderName, machineName);
            if (machine == null)
            {
                machine = new Machines();
                machine.MachineName = machineName;
                machine.FKFolderID = folder.FolderID;
                _LINQRalnotecCompactDataContext.Machines.InsertOnSubmit(machine);
                // Submitted immediately so the new machine row is stored and its MachineID can be
                // read by the caller.
                _LINQRalnotecCompactDataContext.SubmitChanges();
            }

            return machine;

        }



        /// <summary>
        /// Notes are matched on their full text as the database compares it; null is returned when
        /// no note matches.
        /// </summary>
        public Notes GetNote(string noteText)
        {

            Notes note = null;

            var dbQuery =
                from n in _LINQRalnotecCompactDataContext.Notes
                where (n.Note == noteText)
                select n;

            if (dbQuery.Any())
            {
                note = dbQuery.First();
            }

            return note;

        }

        public int? GetNoteID(string noteText)
        {
            int? NoteID = null;

            Notes note = GetNote(noteText);
            if (note is Notes)
            {
                NoteID = note.NoteID;
            }

            return NoteID;

        }


        /// <summary>
        /// Returns the highest DisplaySequence among all notes, or 0 when there are none, so
        /// CreateNote gives the first note 1. For stored sequences 1, 2 and 5 the result is 5 and
        /// the next note gets 6; existing gaps are left as they are.
        /// </summary>
        public int GetMaxNoteDisplaySequence()
        {
            int sequence = 0;

            var allQuery = from n in _LINQRalnotecCompactDataContext.Notes
                           orderby n.DisplaySequence descending
                           select n.DisplaySequence;

            if (allQuery.Any())
            {
                sequence = allQuery.First();
            }

            return sequence;

        }

        public Notes CreateNote(string noteText)
        {

            Notes note = GetNote(noteText);
            if (note == null)
            {
                note = new Notes();
                note.Note = noteText;
                // Places the new note after all existing notes in display order; the maximum is
                // read at this moment, before the insert is submitted.
                note.DisplaySequence = GetMaxNoteDisplaySequence() + 1;
                _LINQRalnotecCompactDataContext.Notes.InsertOnSubmit(note);
                _LINQRalnotecCompactDataContext.SubmitChanges();
            }

            return note;

        }

      

        /// <summary>
        /// Device users are matched on their exact Name; null when none matches.
        /// </summary>
        public DeviceUsers GetDeviceUser(string userName) 
        {
            DeviceUsers user = null;

            var dbQuery =
                from du in _LINQRalnotecCompactDataContext.DeviceUsers
                where (du.Name == userName)
                select du;

            if (dbQuery.Any())
            {
                user = dbQuery.First();
            }

            return user;
        }

        /// <summary>
        /// The result is null when the user name is unknown, the same contract as GetFolderID and
        /// GetNoteID.
        /// </summary>
        public int? GetDeviceUserID(string userName)
        {
            int? deviceUserID = null;

            DeviceUsers user = GetDeviceUser(userName);
            if (user != null)
            {
                deviceUserID = user.DeviceUserID;
            }

            return deviceUserID;
        }

        /// <summary>
        /// Same rule as the note sequence: the highest stored DisplaySequence, or 0 for an empty
        /// table, so the first device user gets 1.
        /// </summary>
        public int GetMaxDeviceUserDisplaySequence()
        {
            int sequence = 0;

            var allQuery = from n in _LINQRalnotecCompactDataContext.DeviceUsers
                           orderby n.DisplaySequence descending
                           select n.DisplaySequence;

            if (allQuery.Any())
            {
                sequence = allQuery.First();
            }

            return sequence;
        }

        /// <summary>
        /// Returns an existing user of that name unchanged. Otherwise it inserts a user placed
        /// after all others in display order and submits it at once.
        /// </summary>
        public DeviceUsers CreateDeviceUser(string name)
        {

            DeviceUsers user = GetDeviceUser(name);
            if (user == null)
            {
                user = new DeviceUsers();
                user.Name = name;
                user.DisplaySequence = GetMaxDeviceUserDisplaySequence() + 1;
                _LINQRalnotecCompactDataContext.DeviceUsers.InsertOnSubmit(user);
                _LINQRalnotecCompactDataContext.SubmitChanges();
            }

            return user;

        }

        // Retrieves the number of Records for the specified Machine
        public int GetRecordingCount(Machines machine)
        {
            // Counts in the database, so rows queued by InsertOnSubmit or DeleteOnSubmit but not
            // yet submitted are not reflected. A null machine throws NullReferenceException when
            // the query runs.
            var dbQuery =
                from r in _LINQRalnotecCompactDataContext.Recordings
                where r.FKMachineID == machine.MachineID
                select r;

            return dbQuery.Count();
        
        }

        // Retrieves the number of Records for the specified Folder
        public int GetRecordingCount(Folders folder)
        {
            // Reaches recordings through their machine; each recording has one machine, so it is
            // counted once when that machine's FKFolderID matches.
            var dbQuery =
                from r in _LINQRalnotecCompactDataContext.Recordings
                join m in _LINQRalnotecCompactDataContext.Machines on
                      r.FKMachineID equals m.MachineID
                where
                    m.FKFolderID == folder.FolderID
                select r;

            return dbQuery.Count();

        }

        // Retrieves the number of Machines in the specified folder
        public int GetMachineCount(Folders folder)
        {
            var dbQuery =
                from m in _LINQRalnotecCompactDataContext.Machines
                where m.FKFolderID == folder.FolderID
                select m;

            return dbQuery.Count();

        }


        // Retrieves the number of Samples for the specified Recording
        public int GetSampleCount(Recordings recording)
        {
            // Delegates to the ID overload; a null recording throws NullReferenceException here.
            return GetSampleCount(recording.RecordingID);
        }

        // Retrieves the number of Samples for the specified Recording
        public int GetSampleCount(int recordingID)
        {
            // Counts the RecordingData rows that point at this recording ID; an unknown ID gives 0
            // rather than an error.
            var dbQuery =
                from rd in _LINQRalnotecCompactDataContext.RecordingData
                where rd.FKRecordingID == recordingID
                select rd;

            return dbQuery.Count();
        }

        public Recordings GetRecording(int recordingID)
        {

            var dbQuery =
                from a in _LINQRalnotecCompactDataContext.Recordings
                where a.RecordingID == recordingID
                select a;

            // ConvertToBarRecording and ConvertToShapeRecording use this to reload a copy they
            // have just submitted, and treat null as an internal error.
            if (!dbQuery.Any())
            {
                return null;
            }
            else
            {
                return dbQuery.First();
            }

        }

        public Recordings GetRecording(Machines machine, DateTime datetimeCreated)
        {

            // Matches the creation time exactly. CopyRecording keeps DatetimeCreated, so a copy on
            // the same machine shares machine and time with its source, and either may be returned
            // here.
            var dbQuery =
                from a in _LINQRalnotecCompactDataContext.Recordings
                where ((a.FKMachineID == machine.MachineID) && (a.DatetimeCreated == datetimeCreated))
                select a;

            if (!dbQuery.Any())
            {
                return null;
            }
            else
            {
                return dbQuery.First();
            }

        }

        // Returns a list of Recordings for the specified Folder
        public List<Recordings> GetRecordingsForFolderID(int FolderID)
        {
            List<Recordings> recordings = new List<Recordings>();

            var dbQuery =
                from r in _LINQRalnotecCompactDataContext.Recordings
                join m in _LINQRalnotecCompactDataContext.Machines on
                      r.FKMachineID equals m.MachineID
                where
                    m.FKFolderID == FolderID
                select r;


    
            // Enumerating runs the query once. An unknown folder ID, or a folder whose machines
            // have no recordings, gives an empty list.
            foreach (Recordings rec in dbQuery)
            {
                recordings.Add(rec);
            }

            return recordings;
        }

        public List<Recordings> GetRecordingsForRecordingGroupID(int groupID)
        {
            List<Recordings> recordings = new List<Recordings>();

            // Joins through group items, so a recording appears once for each item linking it to
            // the group.
            var dbQuery =
                from r in _LINQRalnotecCompactDataContext.Recordings
                join g in _LINQRalnotecCompactDataContext.RecordingGroupItems on
                      r.RecordingID equals g.FKRecordingID
                where
                    g.FKGroupID == groupID
                select r;

            foreach (Recordings rec in dbQuery)
            {
                recordings.Add(rec);
            }

            return recordings;
        }

        /// <summary>
        /// Materialised before CopyMachine starts inserting copies, so the list holds only the
        /// source machine's recordings as they were at the time of the call.
        /// </summary>
        public List<Recordings> GetRecordingsForMachineID(int MachineID)
        {
            List<Recordings> recordings = new List<Recordings>();
            var records = from r in _LINQRalnotecCompactDataContext.Recordings
                                 where r.FKMachineID == MachineID
                                 select r;
            foreach (Recordings rec in records)
            {
                recordings.Add(rec);
            }
            return recordings;
        }

        // Determines whether a record with the specified 'DatetimeCreated' already exists in this Machine's collection
        public int? GetRecordingID(int machineID, DateTime datetimeCreated)
        {

            // Matches machine and creation time only, whatever the recording type; the
            // three-argument overload below adds the type.
            var dbQuery =
                from r in _LINQRalnotecCompactDataContext.Recordings
                where r.FKMachineID == machineID && r.DatetimeCreated == datetimeCreated
                select r;


            if (dbQuery.Any())
            {
                return dbQuery.First().RecordingID;
            }

            return null;

        }

        // Determines whether a record with the specified 'DatetimeCreated' already exists in this Machine's collection
        public int? GetRecordingID(int machineID, DateTime datetimeCreated, int recordingType)
        {

            // Used by ImportRecordingFileToDatabase to decide whether a file has been imported
            // before. A recording with the same machine and creation time but a different
            // RecordingType counts as a different recording.
            var dbQuery =
                from r in _LINQRalnotecCompactDataContext.Recordings
                where r.FKMachineID == machineID && 
                    r.DatetimeCreated == datetimeCreated &&
                    r.RecordingType == recordingType
                select r;


            if (dbQuery.Any())
            {
                return dbQuery.First().RecordingID;
            }

            return null;

        }

        // Returns the recording group with the specified GUID, or null if there is none
        public RecordingGroups GetRecordingGroupByGUID(Guid recordingGroupGuid)
        {
            RecordingGroups aGroup = null;
            // Guid.Empty is looked up like any other value; ImportRecordingFileToDatabase does not
            // call this with it.
            var dbQuery =
                from r in _LINQRalnotecCompactDataContext.RecordingGroups
                where r.RecordGroupGUID == recordingGroupGuid
                select r;

            if (dbQuery.Any())
            {
                aGroup= dbQuery.First();
            }

            return aGroup;
            
        }

        /// <summary>
        /// Looks up a group by its numeric GroupID, where the overload above uses the GUID carried
        /// in device files.
        /// </summary>
        public RecordingGroups GetRecordingGroup(int groupID)
        {
            RecordingGroups aGroup = null;
            var dbQuery =
                from r in _LINQRalnotecCompactDataContext.RecordingGroups
                where r.GroupID == groupID
                select r;

            if (dbQuery.Any())
            {
                aGroup = dbQuery.First();
            }

            return aGroup;

        }



        // Returns the ID of the recording group with the specified GUID, or null if there is none
        public int? GetRecordingGroupID(Guid recordingGroupGuid)
        {
            RecordingGroups group = GetRecordingGroupByGUID(recordingGroupGuid);
            if (group != null)
            {
                return group.GroupID;
            }

            return null;

        }


        /// <summary>
        /// Returns the ItemID linking this recording to this group, or null when the recording is
        /// not yet a member; the import uses the null case to add the membership only once.
        /// </summary>
        public int? GetRecordingGroupItemID(int recordingGroupID, int recordingID)
        {
            RecordingGroupItems groupItem = GetRecordingGroupItem(recordingGroupID, recordingID);
            if (groupItem != null)
            {
                return groupItem.ItemID;
            }

            return null;

        }

        /// <summary>
        /// Fetches a single sample row by its own ID; null when no row has it.
        /// </summary>
        public RecordingData GetRecordingData(int recordingDataID)
        {
            RecordingData aSample = null;

            var dbQuery =
                from r in _LINQRalnotecCompactDataContext.RecordingData
                where r.RecordingDataID == recordingDataID
                select r;

            if (dbQuery.Any())
            {
                aSample = dbQuery.First();
            }

            return aSample;

        }


        // Scans the recordings in a recording group to determine the recording type.  
        // All recordings must be the same type
        public eRecordingType GetRecordingGroupRecordingType(int recordingGroupID)
        {
            // A group with no items gives eRecordingType.TPIAndShape. Otherwise only the first
            // item from the unordered query is examined; the types of the other members are not
            // read.
            eRecordingType recordingType = eRecordingType.TPIAndShape;
            List<RecordingGroupItems> groupItems = GetRecordingGroupItems(recordingGroupID);
            if (groupItems.Count > 0)
            {
                RecordingGroupItems groupItem = groupItems[0];
                // If the first item refers to a recording that no longer exists, GetRecording
                // returns null and reading RecordingType throws NullReferenceException.
                recordingType = (eRecordingType) GetRecording(groupItem.FKRecordingID).RecordingType;

            }

            return recordingType;
        }

        /// <summary>
        /// Matches on both recording and group, so it finds the link between exactly those two;
        /// null when the recording is not in that group.
        /// </summary>
        public RecordingGroupItems GetRecordingGroupItem(int recordingGroupID, int recordingID)
        {
            RecordingGroupItems groupItem = null;

            var dbQuery =
                from rg in _LINQRalnotecCompactDataContext.RecordingGroupItems
                where rg.FKRecordingID == recordingID && rg.FKGroupID == recordingGroupID
                select rg;

            if (dbQuery.Any())
            {
                groupItem = dbQuery.First();
            }
            return groupItem;
        }

        /// <summary>
        /// Returns all memberships of one recording, across every group it belongs to;
        /// DeleteRecording walks this list.
        /// </summary>
        public List<RecordingGroupItems> GetRecordingGroupItems(Recordings recording)
        {
            List<RecordingGroupItems> recordingGroupItems;

            var dbQuery =
                from rg in _LINQRalnotecCompactDataContext.RecordingGroupItems
                where rg.FKRecordingID == recording.RecordingID
                select rg;

            recordingGroupItems = dbQuery.ToList();

            return recordingGroupItems;
        }

        /// <summary>
        /// Returns all items of one group; DeleteRecording uses the size of this list to decide
        /// whether the group survives.
        /// </summary>
        public List<RecordingGroupItems> GetRecordingGroupItems(int GroupID)
        {
            List<RecordingGroupItems> recordingGroupItems;

            var dbQuery =
                from rg in _LINQRalnotecCompactDataContext.RecordingGroupItems
                where rg.FKGroupID == GroupID
                select rg;

            recordingGroupItems = dbQuery.ToList();

            return recordingGroupItems;
        }

        /// <summary>
        /// Counts in the database, so items queued for deletion but not yet submitted are still
        /// counted.
        /// </summary>
        public int GetRecordingGroupItemCount(int recordingGroupID)
        {
            var dbQuery =
                from rg in _LINQRalnotecCompactDataContext.RecordingGroupItems
                where rg.FKGroupID == recordingGroupID
                select rg;
            return dbQuery.Count();
        }

        /// <summary>
        /// Only queues the deletions; they are sent by the next SubmitChanges on the shared
        /// context. An unknown group ID queues nothing.
        /// </summary>
        public void DeleteRecordingGroupItemsByGroupID(int recordingGroupID)
        {
            var dbQuery =
                from rg in _LINQRalnotecCompactDataContext.RecordingGroupItems
                where rg.FKGroupID == recordingGroupID
                select rg;

            foreach (RecordingGroupItems groupItem in dbQuery)
            {
                _LINQRalnotecCompactDataContext.RecordingGroupItems.DeleteOnSubmit(groupItem);
            }
        }

        /// <summary>
        /// Queues the items and then the group row, so both go out with the next submit; nothing
        /// here calls SubmitChanges.
        /// </summary>
        public void DeleteRecordingGroup(int recordingGroupID)
        {

            DeleteRecordingGroupItemsByGroupID(recordingGroupID);

            var dbQuery =
                    from rg in _LINQRalnotecCompactDataContext.RecordingGroups
                    where rg.GroupID == recordingGroupID
                    select rg;

            if(dbQuery.Any())
            {
                _LINQRalnotecCompactDataContext.RecordingGroups.DeleteOnSubmit(dbQuery.First());
                
           } 
        }


       
         // Deletes the specified folder and all machines and records it contains
        public void DeleteFolder(Folders folderToDelete) {
            // Cascades by hand: each machine is removed through DeleteMachine, which also queues
            // its recordings, sample rows, bar rows and group links, and the folder row is queued
            // last. Nothing is submitted here. Any exception is wrapped in DataException carrying
            // the folder name, with the original kept as the inner exception.
            try {
                // Make sure the folder actually exists
                var dbFolderQuery =
                    from folder in _LINQRalnotecCompactDataContext.Folders
                    where (folder.FolderID == folderToDelete.FolderID)
                    select folder;

                // A folder that is not in the database is skipped without any error.
                if (dbFolderQuery.Any()) {
                    Folders rFolder = dbFolderQuery.First();

                    // Delete all machines in this folder
                    var dbMachineQuery =
                        from machine in _LINQRalnotecCompactDataContext.Machines
                        where (machine.FKFolderID == rFolder.FolderID)
                        select machine;

                    foreach (Machines folderMachine in dbMachineQuery) {
                        DeleteMachine(folderMachine);
                    }

                    // Delete the folder
                    _LINQRalnotecCompactDataContext.Folders.DeleteOnSubmit(rFolder);
                }


            } catch (Exception e) {
                throw new DataException("Unable to delete Folder '" + folderToDelete.FolderName + "'\r\n" + e.Message, e);
            }
        }

        //  Returns the Machine in this folder that alphabetically follows the specified Machine
         public Machines GetNextMachine(Machines currentMachine) {
             Machines machine = null;
            // A null current machine gives null without running a query.
            if (currentMachine is Machines) {
               // String CompareTo is translated into a SQL comparison, so the database collation
               // decides which names follow, and ordering by name uses the same rules. For
               // machines A, B and C in one folder, current B yields C and current C yields null.
               var allQuery =
                        from m in _LINQRalnotecCompactDataContext.Machines
                        where ((m.MachineName.CompareTo(currentMachine.MachineName) > 0) && (m.FKFolderID == currentMachine.FKFolderID))
                        orderby (m.MachineName) 
                        select m;

                if(allQuery.Any()) 
                {
                   machine = allQuery.First();
                
                        
                }
               
            }

            return machine;
        
        }
        
        // Deletes the specified Machine and all of its records from the database
        public void DeleteMachine(Machines machineToDelete)
        {
             



                // Each recording goes through DeleteRecording, so its samples, bars and group
                // links are queued too. The machine row is queued afterwards, and only if it is
                // still found by ID. None of this is submitted here.
                var dbQuery =
                    from recording in _LINQRalnotecCompactDataContext.Recordings
                    where (recording.FKMachineID == machineToDelete.MachineID)
                    select recording;

                foreach (Recordings recording in dbQuery) {
                    DeleteRecording(recording);
                }

                var dbMachineQuery =
                    from machine in _LINQRalnotecCompactDataContext.Machines
                    where (machine.MachineID == machineToDelete.MachineID)
                    select machine;

                if(dbMachineQuery.Any())
                {
                    _LINQRalnotecCompactDataContext.Machines.DeleteOnSubmit(dbMachineQuery.First());

                }

            }

      
        // Copies the specified folder and all machines contained in it
        public Folders CopyFolder(Folders folder, bool copyRecordings)
        {
            Folders newFolder = null;

            if (folder == null)
            {
                throw new ApplicationException("No Folder to copy was specified.");
            }
            // Builds the new row with the Folders constructor that takes the source folder; its
            // name is overwritten below before the row is inserted.
            newFolder = new Folders(folder);


            // Find a name suitable for this folder
            bool newNameFound = false;
            string folderName = "";
            // Numbering starts at 2 and the bare source name is never tried. For folder Line with
            // Line (2) already taken, the loop tries Line (2), then Line (3), which is free and is
            // used. Each attempt is a separate query.
            int tryCount = 2;

            do
            {
                folderName = folder.FolderName + " (" + tryCount++ + ")";
                if (GetFolderByName(folderName) == null)
                {
                    // This name is unique
                    newNameFound = true;
                }

            } while (!newNameFound);

            newFolder.FolderName = folderName;
            _LINQRalnotecCompactDataContext.Folders.InsertOnSubmit(newFolder);

            // Submitted before the machines are copied, because CopyMachine links each copy by
            // newFolder.FolderID and GetMachine looks in the new folder by that ID.
            _LINQRalnotecCompactDataContext.SubmitChanges();


            // Now copy all the machines into this new folder

            foreach (Machines machine in GetMachinesByFolder(folder))
            {
                // Machines are read from the source folder, not the new one, and each is copied
                // with the same copyRecordings flag.
                CopyMachine(machine, newFolder, copyRecordings);
            }


            return newFolder;

        }

        // Copies the specified Machine (and optionally its Recordings) to the specified folder
        public Machines CopyMachine(Machines machine, Folders folder, bool copyRecordings)
        {
            if (machine == null)
            {
                throw new ApplicationException("No Machine to copy specified");
            }

            if (folder == null)
            {
                throw new ApplicationException("No target Folder specified");
            }


            // Find a name suitable for this machine in the target folder
            string machineName = machine.MachineName;

            // Unlike CopyFolder, the bare name is tried first and numbering then starts at 1.
            // Copying Pump into a folder already holding Pump and Pump (1) gives Pump (2), while
            // copying into a folder with no Pump keeps the name Pump.
            int tryCount = 0;

            Machines aMachine = GetMachine(folder, machineName);
            while (aMachine != null)
            {
                machineName = machine.MachineName + " (" + ++tryCount + ")";
                aMachine = GetMachine(folder, machineName);

            }


            // The Machines constructor that takes the source machine builds the new row; name and
            // folder are then overwritten, so only its other properties come from the source.
            Machines newMachine = new Machines(machine); 
            newMachine.MachineName = machineName;
            newMachine.FKFolderID = folder.FolderID;

            _LINQRalnotecCompactDataContext.Machines.InsertOnSubmit(newMachine);
            // Submitted before the recordings are copied so that the new MachineID exists for
            // CopyRecording to use as the foreign key.
            _LINQRalnotecCompactDataContext.SubmitChanges();

            if (copyRecordings)
            {
                // Copy all the Recordings
                List<Recordings> recordingsToCopy = GetRecordingsForMachineID(machine.MachineID);

                foreach (Recordings recordingToCopy in recordingsToCopy)
                {
                    CopyRecording(recordingToCopy, newMachine.MachineID);

                }
            }

            // CopyRecording submits after each recording; this final submit sends anything else
            // still pending on the shared context.
            _LINQRalnotecCompactDataContext.SubmitChanges();

            return newMachine;

        }

        // Moves the specified Machine to the specified folder
        public void MoveMachine(Machines machine, Folders folder)
        {
            if (machine == null)
            {
                throw new ApplicationException("No Machine to move was specified");
            }

            if (folder == null)
            {
                throw new ApplicationException("No target Folder specified");
            }


            // Check that the target folder doesn't already contain a machine with this name
            if (GetMachine(folder, machine.MachineName)!= null)
            {
                // Thrown for any name clash in the target, including when the machine is already
                // in that folder, since the lookup then finds the machine itself.
                throw new RalnotecDataException("Folder '" + folder.FolderName + "' already contains a Machine named '" + machine.MachineName + "'");
            }

            // Only the foreign key changes; recordings follow the machine because they point at
            // its MachineID. The submit also sends any other changes pending on the context.
            machine.FKFolderID = folder.FolderID;
            _LINQRalnotecCompactDataContext.SubmitChanges();
        }

        // Creates a copy of the specified Recording
        public Recordings CopyRecording(Recordings sourceRecording, int? NewMachineID)
        {

            try
            {
                Recordings newRecording = null;

                // RecordingID is not copied, so the new row gets its own ID. DatetimeCreated is
                // copied unchanged, so a copy shares its creation time with the source.
                if (sourceRecording != null)
                {
                    // Copy this record

                    // First copy the details about this Recording
                    newRecording = new Recordings
                        {
                            DatetimeCreated = sourceRecording.DatetimeCreated,
                            DatetimeLastSaved = sourceRecording.DatetimeLastSaved,
                            AutostopBarCount = sourceRecording.AutostopBarCount,
                            Notes = sourceRecording.Notes,
                            Comments = sourceRecording.Comments,
                            RecordingType = sourceRecording.RecordingType,
                            DeviceID = sourceRecording.DeviceID,
                            AutostopCircumference = sourceRecording.AutostopCircumference,
                            DatetimeStart = sourceRecording.DatetimeStart,
                            DatetimeEnd = sourceRecording.DatetimeEnd,
                            FKMachineID = sourceRecording.FKMachineID,
                            RecordedOneRevolution = sourceRecording.RecordedOneRevolution,
                            UserCreatedBy = sourceRecording.UserCreatedBy
                        };

                    // A null NewMachineID keeps the source's machine, which is how the conversion
                    // methods call this; a value places the copy on another machine, as
                    // CopyMachine does.
                    if (NewMachineID != null)
                    {
                        newRecording.FKMachineID = NewMachineID.Value;
                    }


                    _LINQRalnotecCompactDataContext.Recordings.InsertOnSubmit(newRecording);

                    // Submitted before the samples are copied so newRecording.RecordingID holds
                    // the new row's ID that each copied sample and bar points at.
                    _LINQRalnotecCompactDataContext.SubmitChanges();
                    // Copy all the sample data for this recording

                    var dbSampleQuery =
                        from recordingdata in _LINQRalnotecCompactDataContext.RecordingData
                        where recordingdata.FKRecordingID == sourceRecording.RecordingID
                        select recordingdata;

                    // Each copied sample gets only FKRecordingID, Position, MinDisplacement and
                    // MaxDisplacement; all the sample copies go out in the one submit below.
                    foreach (RecordingData rData in dbSampleQuery)
                    {
                        RecordingData copy = new RecordingData()
                        {
                            FKRecordingID = newRecording.RecordingID,
                            Position = rData.Position,
                            MinDisplacement = rData.MinDisplacement,
                            MaxDisplacement = rData.MaxDisplacement
                        };
                        _LINQRalnotecCompactDataContext.RecordingData.InsertOnSubmit(copy);
                    }

                    _LINQRalnotecCompactDataContext.SubmitChanges();

                    var dbBarQuery =
                        from bardata in _LINQRalnotecCompactDataContext.BarData
                        where bardata.FKRecordingID == sourceRecording.RecordingID
                        select bardata;
                    // Bars are copied with their original Sequence values, so their order matches
                    // the source recording.
                    foreach (BarData bData in dbBarQuery)
                    {
                        BarData copy = new BarData()
                        {
                            FKRecordingID = newRecording.RecordingID,
                            Sequence = bData.Sequence,
                            MaxDisplacement = bData.MaxDisplacement,
                            MinDisplacement = bData.MinDisplacement
                        };
                        _LINQRalnotecCompactDataContext.BarData.InsertOnSubmit(copy);
                    }
                    _LINQRalnotecCompactDataContext.SubmitChanges();
                    // Group memberships of the source are not copied, so the new recording belongs
                    // to no recording group.
                    return newRecording;

                }
                else
                {
                    throw new ApplicationException("Internal error when copying targetRecording: supplied targetRecording is null.");
                }
            }
            catch (Exception e)
            {
                // Reached also for a null source, where sourceRecording.RecordingID itself throws a
                // NullReferenceException out of this handler.
                throw new ApplicationException("Internal error when copying Recording " + sourceRecording.RecordingID + "\r\n" + e.Message);
            }


        }

        // Moves the specified Recording to the target Machine (must already exist)
        public void MoveRecording(Recordings recording, Machines machine) {

            if (recording == null) {
                throw new ApplicationException("No recording to move was specified");
            }

            if (machine == null) {
                throw new ApplicationException("No Machine was specified");
            }


            // Only the foreign key is changed and submitted; samples, bars and group memberships
            // stay attached to the recording.
            recording.FKMachineID = machine.MachineID;
            _LINQRalnotecCompactDataContext.SubmitChanges();

        }

        // Deletes the specified recording and all detail data for it
        public void DeleteRecording(Recordings recording)
        {
            // Delete the recording data and the bar data
            DeleteRecordingAndBarData(recording);


            // Find out if there was a recording group for this recording
            foreach (RecordingGroupItems recordingGroupItem in GetRecordingGroupItems(recording))
            {
                // Get all the members of that group
                List<RecordingGroupItems> groupMembers = GetRecordingGroupItems(recordingGroupItem.FKGroupID);

                // If there were 2 group members, then deleting this one means the existing member would no longer belong to a group
                // We therefore must delete all group members

                if (groupMembers.Count <= 2) {
                    // With three members, the else branch removes only this item and two stay
                    // grouped. With two or fewer, every item and the group row are removed, which
                    // also covers a group with a single member.
                    foreach (RecordingGroupItems groupMember in groupMembers)
                    {
                        _LINQRalnotecCompactDataContext.RecordingGroupItems.DeleteOnSubmit(groupMember);
                    }

                    // The group row is queued after its items; a group row that cannot be found is
                    // simply skipped.
                    RecordingGroups group = GetRecordingGroup(recordingGroupItem.FKGroupID);
                    if (group != null)
                    {
                        _LINQRalnotecCompactDataContext.RecordingGroups.DeleteOnSubmit(group);
                    }
                }
                else
                {
                    _LINQRalnotecCompactDataContext.RecordingGroupItems.DeleteOnSubmit(recordingGroupItem);
                }
            }

            // Queued after its samples, bars and group items. Nothing is submitted here, so
            // callers need a later SubmitChanges, as the conversion methods make at their end.
            _LINQRalnotecCompactDataContext.Recordings.DeleteOnSubmit(recording);

        }

        // Deletes the sample data and bar data of a Recording
        private void DeleteRecordingAndBarData(Recordings recording)
        {

            // Delete all detail data for this recording


            var data =
                from recordingDetail in _LINQRalnotecCompactDataContext.RecordingData
                where (recordingDetail.FKRecordingID == recording.RecordingID)
                select recordingDetail;

            // Both loops only queue deletions; ImportRecordingFileToDatabase sends them in the
            // same submit as the replacement samples it inserts.
            foreach (RecordingData detail in data)
            {
                _LINQRalnotecCompactDataContext.RecordingData.DeleteOnSubmit(detail);
            }


            var bData =
                from barDetail in _LINQRalnotecCompactDataContext.BarData
                where (barDetail.FKRecordingID == recording.RecordingID)
                select barDetail;

            foreach (BarData bDetail in bData)
            {
                _LINQRalnotecCompactDataContext.BarData.DeleteOnSubmit(bDetail);
            }


        }

        // Returns the sample that follows the specified one in its recording, or null if there is none
        private RecordingData GetNextSample(RecordingData sample)
        {
            RecordingData sampleData = null;
            // Null input gives null without a query. Otherwise this returns the sample in the same
            // recording with the smallest Position greater than this one, or null at the end.
            if (sample is RecordingData)
            {
                var allQuery =
                    from recordingData in _LINQRalnotecCompactDataContext.RecordingData
                    where (recordingData.FKRecordingID == sample.FKRecordingID && recordingData.Position > sample.Position)
                    orderby recordingData.Position ascending
                    select recordingData;

                if (allQuery.Any())
                {
                    sampleData = allQuery.First();
                }

            }


            return sampleData;
        }

        // Returns the sample that precedes the specified one in its recording, or null if there is none
        private RecordingData GetPreviousSample(RecordingData sample)
        {
            RecordingData sampleData = null;
            if (sample is RecordingData)
            {
                // Mirror of GetNextSample: returns the sample with the largest Position below this
                // one, or null for the first sample.
                var allQuery =
                    from recordingData in _LINQRalnotecCompactDataContext.RecordingData
                    where (recordingData.FKRecordingID == sample.FKRecordingID && recordingData.Position < sample.Position)
                    orderby recordingData.Position descending 
                    select recordingData;

                if (allQuery.Any())
                {
                    sampleData = allQuery.First();
                }

            }


            return sampleData;
        }

        // Removes the specified samples from the database and renumbering subsequent samples
        public void DeleteRecordingDataSamples(List<RecordingData> recordingDataList)
        {
            // Each sample is handled and submitted before the next, so later entries are queried
            // against positions already shifted. If the list holds entities tracked by this
            // context, their own Position values have been shifted too.
            foreach (RecordingData recordingData in recordingDataList)
            {
                // Deleting the first item in a recording is a special case
                double positionGap;

                RecordingData neighbourSample;
                // A sample at exactly position 0 has no predecessor, so its gap is measured to the
                // following sample; every other sample measures back to the preceding one. The gap
                // is 0 when the recording has no other sample.
                if (recordingData.Position == 0.0D)
                {
                    neighbourSample = GetNextSample(recordingData);

                }
                else
                {
                    neighbourSample = GetPreviousSample(recordingData);
                }


                if (neighbourSample == null)
                {
                    positionGap = 0D;
                }
                else
                {
                    positionGap = Math.Abs(recordingData.Position - neighbourSample.Position);

                }


                var dbQuery =
                    from tRecordingDetail in _LINQRalnotecCompactDataContext.RecordingData
                    where (tRecordingDetail.FKRecordingID == recordingData.FKRecordingID &&
                        tRecordingDetail.Position > recordingData.Position)
                    select tRecordingDetail;

                // Closes the gap by moving every later sample back. For positions 0, 2, 4, 6,
                // deleting 4 gives a gap of 2 (back to 2), so 6 becomes 4. Deleting 0 gives a gap
                // of 2 (up to 2), so 2, 4 and 6 become 0, 2 and 4.
                foreach (RecordingData detail in dbQuery)
                {
                    detail.Position = detail.Position - positionGap;
                }



                // Re-reads the row by its ID so the entity deleted is the one tracked by this
                // context; First throws InvalidOperationException if the row is already gone.
                var removeSample =
                    (from rd in _LINQRalnotecCompactDataContext.RecordingData
                     where rd.RecordingDataID == recordingData.RecordingDataID
                     select rd).First();

                _LINQRalnotecCompactDataContext.RecordingData.DeleteOnSubmit(removeSample);

                _LINQRalnotecCompactDataContext.SubmitChanges();

            }
        }

        // This procedure converts a given recording to a BAR mode recording, storing the detected bars.  
        // Recording type will be 'Bar only'
        // If 'MakeACopyFirst' is TRUE then the original version of the recording will be preserved 
        // and a copy will be created with revised version.

        // This procedure will return the new Recording object

        public Recordings ConvertToBarRecording(Recordings targetRecording, bool MakeACopyFirst)
        {
            Recordings newRecording = null;

            try
            {
                if (targetRecording.RecordingType == (int)eRecordingType.BarOnly)
                {
                    // Error - this is already a Bar-Only recording
                    throw new ApplicationException("Recording " + targetRecording.RecordingID + " is already a Bar Recording.");
                }

                // Detect the bars
                IBarDetector barDetector = BarDetectorFactory.CreateBarDetector(ErrorLogger.Instance);

                // Samples go to the detector in ascending Position order, using each row's
                // NominalDisplacement. FinaliseRecording is called after the last sample and
                // before the bar count is read.
                var dbQuery =
                    from recordingDetail in _LINQRalnotecCompactDataContext.RecordingData
                    where (recordingDetail.FKRecordingID == targetRecording.RecordingID)
                    orderby recordingDetail.Position
                    select recordingDetail;

                foreach (RecordingData recordingData in dbQuery)
                {
                    barDetector.AddSample(new Sample(recordingData.Position, recordingData.NominalDisplacement));
                }
                barDetector.FinaliseRecording();

                // The check counts completed bars only, matching what is stored below.
                if (barDetector.CompleteBarCount == 0)
                {
                    // Did not detect any bars - raise an exception
                    throw new ApplicationException("No Bars were detected.");
                }

                // Copy the current recording and re-load the newly created copy
                Recordings copiedRecording = CopyRecording(targetRecording, null);
                // Detection runs before any write, so a recording with no bars leaves the database
                // untouched. From here on the copy is already submitted and stays if a later step
                // throws. The copy is re-read by ID, and the instance changed below is the one
                // this context returns for that row.
                newRecording = GetRecording(copiedRecording.RecordingID);
                if (newRecording == null)
                {
                    throw new ApplicationException("Internal error - Cannot reload new Bar Recording ID " + copiedRecording.RecordingID);
                }

                // Unless the original is to be preserved, delete it
                if (!MakeACopyFirst)
                {
                    // Only queued; the original with its samples, bars and group links is removed
                    // by the submit at the end, together with the new bars.
                    DeleteRecording(targetRecording);
                }
                // Change the type of the recording to Bar
                newRecording.RecordingType = (int)eRecordingType.BarOnly;

                // Drop the Bar Data the copy took from the original
                _LINQRalnotecCompactDataContext.BarData.DeleteAllOnSubmit(_LINQRalnotecCompactDataContext.BarData.Where(b => b.FKRecordingID == newRecording.RecordingID));

                // Store the Bar Data
                int seq = 0;
                // Sequence numbers start at 0 and follow the detector's order of completed bars.
                foreach (Ralnotec.Profiler.Bar bar in barDetector.BarListCompletedOnly)
                {
                    BarData barData = new BarData()
                    {
                        FKRecordingID = newRecording.RecordingID,
                        Sequence = seq++,
                        MaxDisplacement = bar.MaxDisplacement,
                        MinDisplacement = bar.MinDisplacement
                    };

                    _LINQRalnotecCompactDataContext.BarData.InsertOnSubmit(barData);

                }

                // One submit sends the deletion of the original (when it is not preserved), the
                // type change, the removal of the bars copied from the original, and the newly
                // detected bars.
                _LINQRalnotecCompactDataContext.SubmitChanges();


                return newRecording;
            }
            catch (ApplicationException)
            {
                // ApplicationExceptions, including those thrown above for an existing bar
                // recording or for no bars, pass through unchanged. Any other exception is wrapped
                // with the recording ID and its message only.
                throw;

            }
            catch (Exception e)
            {
                throw new ApplicationException("An unexpected error occurred when converting Recording " + targetRecording.RecordingID + " to a Bar Recording:\r\n" + e.Message);
            }
        }


        // This procedure converts a given recording to a SHAPE mode recording, with no bar data.  
        // Recording type will be 'Shape only'
        // If 'MakeACopyFirst' is TRUE then the original version of the recording will be preserved 
        // and a copy will be created with revised version.

        // This procedure will return the new Recording object

        public Recordings ConvertToShapeRecording(Recordings targetRecording, bool MakeACopyFirst)
        {
            Recordings newRecording = null;

            try
            {
                if (targetRecording.RecordingType == (int)eRecordingType.ShapeOnly)
                {
                    // Error - this is already a Shape-Only recording
                    throw new ApplicationException("Recording " + targetRecording.RecordingID + " is already a Shape Recording.");
                }

                // Reading RecordingData loads the recording's sample rows through the entity
                // association; a recording with none is rejected before any write.
                if (targetRecording.RecordingData.Count <= 0)
                {
                    throw new ApplicationException("No high-resolution Shape data is stored for this Recording.");
                }


                // Copy the current recording and re-load the newly created copy
                Recordings copiedRecording = CopyRecording(targetRecording, null);
                newRecording = GetRecording(copiedRecording.RecordingID);
                if (newRecording == null)
                {
                    throw new ApplicationException("Internal error - Cannot reload new Shape Recording ID " + copiedRecording.RecordingID);
                }

                // Unless the original is to be preserved, delete it
                if (!MakeACopyFirst)
                {
                    DeleteRecording(targetRecording);
                }
                // Change the type of the recording to Shape only
                newRecording.RecordingType = (int)eRecordingType.ShapeOnly;

                // Drop the Bar Data of the copy
                _LINQRalnotecCompactDataContext.BarData.DeleteAllOnSubmit(_LINQRalnotecCompactDataContext.BarData.Where(b => b.FKRecordingID == newRecording.RecordingID));
                // This submit sends the deletion of the original if one was queued, the type
                // change and the removal of the copied bar rows; the copied samples are kept.
                _LINQRalnotecCompactDataContext.SubmitChanges();
                
                return newRecording;
            }
            catch (ApplicationException)
            {
                throw;

            }
            catch (Exception e)
            {
                throw new ApplicationException("An unexpected error occurred when converting Recording " + targetRecording.RecordingID + " to a Shape Recording:\r\n" + e.Message);
            }
        }



        // Imports a device recording file into the database and returns the new DatabaseID
        public int ImportRecordingFileToDatabase(FileInfo recordingFile)
        {
            // Records how far the import got, and the catch block writes this number into the log
            // entry. For example, an exception while adding a new machine is logged as stage 2.
            int stage = 0;

            try
            {
                DeviceRecording dRecording = null;

                // The extension is compared as an exact, case-sensitive string, so a file ending
                // in .XML does not pass this first test.
                if (recordingFile.Extension == ".xml")
                {
                    dRecording = LoadDeviceRecordingFromXMLFile(recordingFile);
                }
                else if (recordingFile.Extension == DatabaseHelpers.Properties.Resources.DeviceRecordingFileExtension)
                {
                    dRecording = LoadDeviceRecordingFromPTRFile(recordingFile);
                }
                else
                {
                    throw new ApplicationException("Unable to read files of type '" + recordingFile.Extension + "'");
                }

                stage = 1;

                // 1. Add any new folders

                int? FolderID = GetFolderID(dRecording.FolderName);
                // A new folder is inserted and submitted, then its ID is read back by name with a
                // second query.
                if (FolderID == null)
                {
                    // Folder name from device file not found, so insert it
                    Folders aFolder = new Folders();
                    aFolder.FolderName = dRecording.FolderName;
                    _LINQRalnotecCompactDataContext.Folders.InsertOnSubmit(aFolder);
                    _LINQRalnotecCompactDataContext.SubmitChanges();

                    // Get the new Folder ID
                    FolderID = GetFolderID(dRecording.FolderName);
                }
                stage = 2;

                // 2. Add any new machine
                int? machineID = GetMachineID(dRecording.FolderName, dRecording.MachineName);
                // A missing machine is created in the folder found or created above, and its ID is
                // then read from the entity after its submit.
                if (machineID == null)
                {
                    Machines aMachine = new Machines();
                    aMachine.MachineName = dRecording.MachineName;
                    aMachine.FKFolderID = FolderID.GetValueOrDefault();
                    _LINQRalnotecCompactDataContext.Machines.InsertOnSubmit(aMachine);
                    _LINQRalnotecCompactDataContext.SubmitChanges();

                    // Get the new Machine ID
                    machineID = aMachine.MachineID;
                }

                stage = 3;
                // 3. Add the new recording
                Recordings recording = new Recordings();
                stage = 4;

                // Find-or-create keyed on machine, creation time and type. Reimporting the same
                // file finds the existing recording and leaves its fields as they are; only its
                // samples, bars and group membership are refreshed below.
                int? recordingID = GetRecordingID((int)machineID, dRecording.RecordingDatetimeCreated, (int)dRecording.RecordingType);
                if (recordingID == null)
                {
                    stage=5;
                    recording.FKMachineID = machineID.GetValueOrDefault();
                    stage=6;
                    recording.DatetimeCreated = dRecording.RecordingDatetimeCreated;
                    recording.DatetimeLastSaved = dRecording.RecordingDatetimeLastSaved;
                    stage=7;
                    recording.AutostopBarCount = dRecording.AutostopBarCount;
                    recording.Notes = dRecording.RecordingNotes;
                    stage=8;
                    recording.UserCreatedBy = dRecording.UserCreatedBy;
                    recording.RecordingType = (int)dRecording.RecordingType;
                    recording.DeviceID = dRecording.DeviceID;
                    recording.AutostopCircumference = dRecording.AutostopCircumference;
                    recording.RecordedOneRevolution = dRecording.MeasuredExactlyOneRevolution;
                    stage=9;
                    // A start or end time left at DateTime.MinValue is replaced by the creation
                    // time.
                    if (dRecording.RecordingDatetimeStart == DateTime.MinValue)
                    {
                        recording.DatetimeStart = dRecording.RecordingDatetimeCreated;
                    }
                    else
                    {
                        recording.DatetimeStart = dRecording.RecordingDatetimeStart;
                    }
                    stage = 10;
                    if (dRecording.RecordingDatetimeEnd == DateTime.MinValue)
                    {
                        recording.DatetimeEnd = dRecording.RecordingDatetimeCreated;
                    }
                    else
                    {
                        recording.DatetimeEnd = dRecording.RecordingDatetimeEnd;
                    }

                    stage=11;
                    recording.RecordingData = null; 
                    _LINQRalnotecCompactDataContext.Recordings.InsertOnSubmit(recording);
                    _LINQRalnotecCompactDataContext.SubmitChanges();

                    recordingID = recording.RecordingID;
                }


                stage = 12;
                // It's easiest to delete any existing recording data and re-add the new data
                DeleteRecordingAndBarData(GetRecording((int)recordingID));

                // The deletions queued just above and the sample inserts below go to the database
                // in the same submit, so an existing recording ends up holding the file's samples.
                stage = 13;
                foreach (Sample sample in dRecording.RecordingSamples)
                {
                    stage=14;
                    // Each file sample holds one displacement, stored as both minimum and maximum;
                    // LoadDeviceRecordingFromDatabase reads MaxDisplacement back as the sample's
                    // displacement.
                    RecordingData rData = new RecordingData()
                    {
                        FKRecordingID = (int)recordingID,
                        Position = sample.Position,
                        MinDisplacement = sample.Displacement,
                        MaxDisplacement = sample.Displacement
                    };

                    _LINQRalnotecCompactDataContext.RecordingData.InsertOnSubmit(rData);

                }

                _LINQRalnotecCompactDataContext.SubmitChanges();

                stage = 15;
                foreach (Ralnotec.Profiler.DAL.Bar bar in dRecording.Bars)
                {
                    stage = 16;
                    // Bars keep the sequence numbers given in the file rather than being
                    // renumbered.
                    BarData barData = new BarData()
                    {
                        FKRecordingID = (int)recordingID,
                        Sequence = bar.Sequence,
                        MinDisplacement = bar.MinDispl,
                        MaxDisplacement = bar.MaxDispl
                    };
                    _LINQRalnotecCompactDataContext.BarData.InsertOnSubmit(barData);

                }
                
                stage = 17;
                _LINQRalnotecCompactDataContext.SubmitChanges();


     

                stage = 25;
                // Guid.Empty means the recording belongs to no group, and the group steps are
                // skipped.
                if(dRecording.RecordingGroupID != Guid.Empty)
                {
                    stage=26;
                    int? recordingGroupID = GetRecordingGroupID(dRecording.RecordingGroupID );
                    if (recordingGroupID == null)
                    {
                        stage=27;
                        // A group GUID seen for the first time creates a group with
                        // RecordingGroupType 0, submitted at once so its GroupID can be linked.
                        RecordingGroups newGroup = new RecordingGroups { RecordGroupGUID = dRecording.RecordingGroupID , RecordingGroupType = 0 };
                        
                        _LINQRalnotecCompactDataContext.RecordingGroups.InsertOnSubmit(newGroup);
                        _LINQRalnotecCompactDataContext.SubmitChanges();
                        recordingGroupID = newGroup.GroupID;
                    }

                    stage=28;
                    // Membership is added only when it is missing, so importing the same file
                    // twice leaves a single link.
                    int? groupItemID = GetRecordingGroupItemID((int) recordingGroupID, (int) recordingID);
                    if (groupItemID == null)
                    {
                        stage=29;
                        RecordingGroupItems groupItem = new RecordingGroupItems
                                                            {FKGroupID = (int) recordingGroupID, FKRecordingID = (int) recordingID};
                        _LINQRalnotecCompactDataContext.RecordingGroupItems.InsertOnSubmit(groupItem);
                        _LINQRalnotecCompactDataContext.SubmitChanges();
                    }
                }


                stage=30;
                return recordingID == null?0:(int)recordingID;
            }
            catch (Exception e)
            {
                string errHeader = "ImportRecordingFileToDatabase error at " + stage + ": " + e.Message;
                ErrorLogger.Instance.WriteLogEntry(errHeader, e);
                // The error is logged with its stage and then rethrown unchanged with its original
                // stack trace. Each SubmitChanges above has already been applied, so a failed
                // import can leave its folder, machine, recording and any submitted rows behind.
                throw;
            }

        }

        public DeviceRecording LoadDeviceRecordingFromXMLFile(FileInfo recordingFile)
        {
            // A new XmlSerializer is built on each call; FileMode.Open throws when the file does
            // not exist.
            XmlSerializer serializer = new XmlSerializer(typeof(DeviceRecording));
            FileStream fs = new FileStream(recordingFile.FullName, FileMode.Open);
            // DTDs are prohibited and no resolver is set, so the XML cannot pull in external
            // entities. The reader closes the stream when disposed, also if deserialization throws.
            XmlReaderSettings settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null, CloseInput = true };
            DeviceRecording dRecording;
            using (XmlReader reader = XmlReader.Create(fs, settings))
            {
                dRecording = (DeviceRecording)serializer.Deserialize(reader);
            }
            fs.Close();

            return dRecording;
        }

        public DeviceRecording LoadDeviceRecordingFromDatabase(Recordings recording)
        {
            // Builds the in-memory device recording from stored rows, the reverse of
            // ImportRecordingFileToDatabase. A fresh GUID is assigned on every call and the sensor
            // displacement limits are set to zero. Comments and group membership are not carried
            // over. Machine and folder names are read through the recording's associations.
            DeviceRecording dRecording = new DeviceRecording
                                             {
                                                 ID = Guid.NewGuid(),
                                                 DeviceID = recording.DeviceID,
                                                 MachineName = recording.Machines.MachineName,
                                                 FolderName = recording.Machines.Folders.FolderName,
                                                 RecordingDatetimeStart = recording.DatetimeStart,
                                                 RecordingDatetimeEnd = recording.DatetimeEnd,
                                                 RecordingDatetimeCreated = recording.DatetimeCreated,
                                                 RecordingDatetimeLastSaved = recording.DatetimeLastSaved,
                                                 RecordingNotes = recording.Notes,
                                                 RecordingType = (eRecordingType) recording.RecordingType,
                                                 AutostopBarCount = recording.AutostopBarCount,
                                                 AutostopCircumference = recording.AutostopCircumference,
                                                 MeasuredExactlyOneRevolution = recording.RecordedOneRevolution,
                                                 UserCreatedBy = recording.UserCreatedBy,
                                                 MinSensorDisplacement = 0D, 
                                                 MaxSensorDisplacement = 0D,
                                                 RecordingSamples = new List<Sample>(),
                                                 Bars = new List<Ralnotec.Profiler.DAL.Bar>()
                                             };

            var dbSampleQuery =
                from recordingData in _LINQRalnotecCompactDataContext.RecordingData
                where recordingData.FKRecordingID == recording.RecordingID
                orderby recordingData.Position ascending
                select recordingData;

            // Samples are exported in ascending Position order, with MaxDisplacement as their
            // single displacement; MinDisplacement is not exported.
            foreach (RecordingData rData in dbSampleQuery)
            {
                Sample sample = new Sample
                                    {
                                        Position = rData.Position,
                                        Displacement = rData.MaxDisplacement
                                    };

                dRecording.RecordingSamples.Add(sample);

            }

            // Bars are exported in ascending Sequence order, keeping both displacement limits.
            foreach (BarData barData in _LINQRalnotecCompactDataContext.BarData.Where(b => b.FKRecordingID == recording.RecordingID).OrderBy(b => b.Sequence))
            {
                dRecording.Bars.Add(new Ralnotec.Profiler.DAL.Bar { Sequence = barData.Sequence, MinDispl = barData.MinDisplacement, MaxDispl = barData.MaxDisplacement });
            }

            return dRecording;

        }

        public DeviceRecording LoadDeviceRecordingFromPTRFile(FileInfo recordingFile)
        {
            // The using block disposes the file stream once the device serializer has read it,
            // also when the serializer throws.
            DeviceRecordingSerializer drSerializer = new DeviceRecordingSerializer(ErrorLogger.Instance);

            DeviceRecording dRecording;
            using (FileStream fs = new FileStream(recordingFile.FullName, FileMode.Open))
            {
                dRecording = drSerializer.DeserializeFromFile(fs);
            }

            return dRecording;

        }

        // Returns a list of the Bars in the specified recording sorted by sequence
        public List<BarData> GetBarsInSequence(Recordings recording)
        {
            // Sorts a new list, so the recording's BarData collection keeps its own order. Equal
            // sequences compare as 0 and List.Sort is not stable, so their relative order is not
            // fixed.
            List<BarData> bars = new List<BarData>(recording.BarData);
            bars.Sort(delegate(BarData x, BarData y) { if (x.Sequence < y.Sequence) return -1; else if (x.Sequence == y.Sequence) return 0; else return 1; });
            return bars;
        }

        public void RedetectBars(Recordings recording)
        {
            // Both checks run before detection: the recording must hold sample rows and already be
            // BarOnly. Other types go through ConvertToBarRecording.
            if (recording.RecordingData.Count == 0)
            {
                throw new ApplicationException("Recording contains no sample data.");
            }

            if(recording.RecordingType != (int) eRecordingType.BarOnly)
            {
                throw new ApplicationException("Recording is not a Bar recording.");

            }

            IBarDetector barDetector = BarDetectorFactory.CreateBarDetector(ErrorLogger.Instance);

            // Detect the bars

            foreach( RecordingData recordingData in recording.RecordingData)
            {
                // Samples are fed in the order of the recording's RecordingData collection as it
                // was loaded; ConvertToBarRecording instead sorts them by Position.
                barDetector.AddSample(new Sample(recordingData.Position, recordingData.NominalDisplacement));
            }
            barDetector.FinaliseRecording();

            // As in the bar conversion, this check counts completed bars only, matching what is
            // stored.
            if(barDetector.CompleteBarCount  == 0)
            {
                // Did not detect any bars - raise an exception
                throw new ApplicationException("No Bars detected.");
            }


            // First delete any existing bars
            foreach (BarData bData in recording.BarData)
            {
                // Old bars are queued for deletion and cleared from the in-memory collection
                // before the new ones are inserted. When no bars are detected, the exception above
                // leaves the existing bars untouched.
                _LINQRalnotecCompactDataContext.BarData.DeleteOnSubmit(bData);
            }

            recording.BarData.Clear();
            int seq = 0;
            foreach(Ralnotec.Profiler.Bar bar in barDetector.BarListCompletedOnly )
            {
                BarData bData = new BarData();
                bData.FKRecordingID = recording.RecordingID;
                bData.Sequence = seq;
                bData.MinDisplacement = bar.MinDisplacement;
                bData.MaxDisplacement = bar.MaxDisplacement;

                _LINQRalnotecCompactDataContext.BarData.InsertOnSubmit(bData);
                // Sequence counts up from 0 in the detector's order, matching the numbering used
                // by ConvertToBarRecording.
                seq += 1;
            }

            // One submit removes the old bars and stores the newly detected ones.
            _LINQRalnotecCompactDataContext.SubmitChanges();
        }
    }

}
