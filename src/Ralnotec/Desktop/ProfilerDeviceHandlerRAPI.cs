using OpenNETCF.Desktop.Communication;
using Ralnotec.Desktop.DAL.Compact;
using Ralnotec.Desktop.Properties;
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Serialization;
using DeviceInfo = Ralnotec.Profiler.DAL.DeviceInfo;

namespace Ralnotec.Desktop
{
    public class ProfilerDeviceHandlerRAPI : IDeviceHandler
    {
        private readonly RAPI _rapi;

        public event EventHandler<EventArgs> MMS7000DeviceConnected;
        public event EventHandler<EventArgs> MMS7000DeviceDisconnected;
        public RalnotecCompact LINQContext { get; set; }
        /// <summary>
        /// Each read of this property runs the full connection check, so it clears and re-reads
        /// DeviceID and copies the device info file every time.
        /// </summary>
        public bool DeviceIsConnected => ProfilerDeviceIsConnected();
        public string DeviceID { get; private set; }

        public ProfilerDeviceHandlerRAPI(RalnotecCompact LinqContext)
        {
            DeviceID = "";
            try
            {
                _rapi = new RAPI();
            }
            catch (DllNotFoundException ex)
            {
                string errText = $"{this.GetType().Name}.ctor():" + "\r\n" + ex.Message;
                Profiler.ErrorLogger.ErrorLogger.Instance.WriteLogEntry(errText, ex);
                // A missing RAPI library is logged and rethrown as its own exception type, so the
                // caller can tell that the desktop sync component is not installed, as opposed to
                // a device fault.
                throw new NoDeviceCommUtilityInstalled(ex.Message, ex);
            }
            
            LINQContext = LinqContext;

            //  setting off a background worker to check for connection on a timer intervals
            BackgroundWorker deviceConnectedBackgroundWorker = new BackgroundWorker();
            deviceConnectedBackgroundWorker.DoWork += new DoWorkEventHandler(deviceConnectedBackgroundWorker_DoWork);
            deviceConnectedBackgroundWorker.WorkerReportsProgress = true;
            deviceConnectedBackgroundWorker.ProgressChanged += DeviceConnectedBackgroundWorkerOnProgressChanged;

            // Polling starts as soon as the handler is built, so subscribers should attach to the
            // connect and disconnect events straight after construction.
            deviceConnectedBackgroundWorker.RunWorkerAsync();
        }

        private void DeviceConnectedBackgroundWorkerOnProgressChanged(object sender, ProgressChangedEventArgs progressChangedEventArgs)
        {
            // this will run in the UI thread
            if (progressChangedEventArgs.ProgressPercentage > 0)
                MMS7000DeviceConnected?.Invoke(this, new EventArgs());
            else
                MMS7000DeviceDisconnected?.Invoke(this, new EventArgs());
        }

        private void deviceConnectedBackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            while (true)
            {
                // The loop never ends, so the device is polled every 2000 ms for the life of the
                // process. The first check happens two seconds after construction.
                Thread.Sleep(2000);
                //  checking if device is connected
                //  the "sender" is the background worker passed in
                var worker = sender as BackgroundWorker;
                bool isDevConnected = ProfilerDeviceIsConnected();
                // ReportProgress hands the result to the ProgressChanged handler, which runs on
                // the thread that started the worker. The 1/0 value carries the connection state,
                // not a percentage.
                worker.ReportProgress(isDevConnected ? 1 : 0);
            }
        }

        //  Called by the periodic poll to see if device is connected; the UI thread runs it too, so one at a time
        [MethodImpl(MethodImplOptions.Synchronized)]
        public bool ProfilerDeviceIsConnected()
        {
            //  may as well do this here as we are polling the device all the time
            DeviceID = "";
            // DeviceID was cleared above, so it stays "" whenever no device is present or the
            // Profiler launcher is missing.
            if (IsDeviceConnected())
            {
                //  checking if Profiler program is on the device
                _rapi.Connect();
                // A device only counts as connected when the launcher file is on it. Any other
                // device that is present still makes this return false.
                if (_rapi.DeviceFileExists(Resources.PTLauncherFileName))
                {
                    //  as may as well get the Device ID while we are at it
                    FileInfo fiDeviceInfoFile = null;
                    try
                    {
                        var devList = _rapi.EnumerateFiles( Resources.DeviceInfoFilename );
                        // The cast avoids enumerating the RAPI result a second time when it is
                        // already a list.
                        if ((devList as IList<FileInformation> ?? devList.ToList()).Any())
                        {
                            fiDeviceInfoFile = CopyDeviceFileToTempPCFile( Resources.DeviceInfoFilename );
                            if (fiDeviceInfoFile.Exists)
                            {
                                XmlSerializer ser = new XmlSerializer( typeof(DeviceInfo) );
                                DeviceInfo devInfo;
                                using (FileStream fs = new FileStream( fiDeviceInfoFile.FullName, FileMode.Open ))
                                    devInfo = (DeviceInfo) ser.Deserialize( fs );
                                // On success DeviceID comes from the device's info file. On every
                                // other path it is set to one of the bracketed placeholder texts.
                                DeviceID = devInfo.DeviceID;
                            }
                            else
                                DeviceID = "<No Device Info File>";
                        }
                        else
                            DeviceID = "<No Device ID Set>";
                    }
                    catch (Exception ex)
                    {
                        string errText = $"{nameof(ProfilerDeviceIsConnected)} - getting DeviceID file: " + ex.Message;
                        Profiler.ErrorLogger.ErrorLogger.Instance.WriteLogEntry(errText, ex);

                        DeviceID = "<Error getting Device ID>";
                    }
                    finally
                    {
                        // cleaning up the tempfile
                        if (fiDeviceInfoFile != null && fiDeviceInfoFile.Exists)
                            fiDeviceInfoFile.Delete();
                    }

                    // This returns true even when the ID could not be read, so callers must not
                    // treat a non-empty DeviceID as a real ID.
                    return true;
                }
            }
            return false;
        }

        //  Is a device physically connected?
        //  RAPI check to see if a device is connected
        private bool IsDeviceConnected()
        {
            bool result = false;
            try
            {
                // If the presence check or the connection attempt throws, the error is logged and
                // shown, and result stays false, so the device is reported as not connected.
                if (_rapi.DevicePresent)
                {
                    _rapi.Connect();
                    result = true;
                }
                else
                    result = false;
            }
            catch (Exception ex)
            {
                string errText = "A problem occurred when communicating with your device: " + ex.Message;
                Profiler.ErrorLogger.ErrorLogger.Instance.WriteLogEntry(errText, ex);
                MessageBox.Show(errText, "Device communication error");
            }
            return result;
        }
       
        
        // copy a file from the mobile device to temp folder on the PC, returns full path & name of the copied file
        public FileInfo CopyDeviceFileToTempPCFile(string DevicePathAndFileName)
        {
            // NB: remember to delete this temporary file when finished with it
            string localFullPathName;
            string localFileExtension = "";

            // The temp copy keeps the .xml or recording extension. Any other name gets no
            // extension.
            if (DevicePathAndFileName.EndsWith(".xml"))
                localFileExtension = ".xml";
            else if (DevicePathAndFileName.EndsWith(Resources.DeviceRecordingFileExtension))
                localFileExtension = Resources.DeviceRecordingFileExtension;
            //  a unique tempfilename to copy the Recording file to (in this path there is automatic clean up)
            do {
                // A new GUID name is tried until it does not clash with an existing file in the
                // temp folder.
                localFullPathName = Path.GetTempPath() + Guid.NewGuid() + localFileExtension;

            } while (File.Exists(localFullPathName));

            _rapi.CopyFileFromDevice(localFullPathName, DevicePathAndFileName);

            return new FileInfo(localFullPathName);
        }

        // delete a file on the device
        public void DeleteDeviceFile(FileInformation fileInfo)
        {
            // Deletion only looks in the recording folder. A name that is not there is silently
            // ignored.
            var devFileName = Path.Combine(Resources.DeviceRecordingFoldername, fileInfo.FileName);
            if (_rapi.DeviceFileExists(devFileName))
            {
                _rapi.DeleteDeviceFile(devFileName);
            }
        }

        public List<DeviceFileInformation> GetRecordingFileListFromDevice()
        {
            // we will return the list with this list object,
            List<DeviceFileInformation> devFileList = new List<DeviceFileInformation>();

            var devRecordingDirList = Resources.DeviceRecordingFoldername;

            // When no Profiler device is connected the result is an empty list, never null.
            if (ProfilerDeviceIsConnected())
            {
                //  search for any recording files
                var searchPattern = "*" + Resources.DeviceRecordingFileExtension;
                // The recording-extension files are listed first, then the XML recordings, so the
                // returned list keeps that grouping.
                foreach (var fi in _rapi.EnumerateFiles(Path.Combine(devRecordingDirList, searchPattern)))
                {
                    DeviceFileInformation item = new DeviceFileInformation(fi);
                    devFileList.Add(item);
                }

                //  search for any XML recordings   (old pre v16 recording from Profiler or Xml recordings)
                searchPattern = "*.xml";
                foreach (var fi in _rapi.EnumerateFiles(Path.Combine(devRecordingDirList, searchPattern)))
                {
                    DeviceFileInformation item = new DeviceFileInformation(fi);
                    devFileList.Add(item);
                }
            }
            return devFileList;
        }

        private void ReceiveDataFromDevice()
        {
        }

        public void SendMachineDataToDevice()
        {
            var deviceMachineDatastoreFilename = Resources.DeviceMachineDatastoreFilename;

            //  create a DeviceMachine datastore
            try
            {
                var deviceMachinesDatastore = new Profiler.DAL.DeviceMachineDatastore();
                var dbFolders = from folder in LINQContext.Folders select folder;
                // With no folders in the database, no machines are added either, and an empty
                // datastore is still written over the device's machine file.
                if (dbFolders.Any())
                {
                    //  add all the folders
                    foreach (var folder in new List<Folders>(dbFolders))
                    {
                        var deviceMachine = new Profiler.DAL.DeviceMachine
                        {
                            FolderName = folder.FolderName,
                            MachineName = null
                        };
                        // Folder-only entries have a null MachineName, which keeps folders that
                        // contain no machines in the device's list.
                        deviceMachinesDatastore.Machines.Add(deviceMachine);
                    }
                    var dbMachines = from machine in LINQContext.Machines select machine;
                    if (dbMachines.Any())
                    {
                        //  add all the machines
                        foreach (var machine in dbMachines)
                        {
                            var deviceMachine = new Profiler.DAL.DeviceMachine
                            {
                                FolderName = machine.Folders.FolderName,
                                MachineName = machine.MachineName
                            };
                            deviceMachinesDatastore.Machines.Add(deviceMachine);
                        }
                    }
                }
                //  serialise the data to a TEMP file, which is the XML data that will be copied to the device
                //  getting a dedicated file name for a temp file the place to save the serialised object data
                var localDBfilename = Path.GetTempFileName();
                XmlSerializer serializerObj = new XmlSerializer(typeof(Profiler.DAL.DeviceMachineDatastore));
                //create a new file stream to start write(serialize) the object data to Txt file
                using (TextWriter textWriter = new StreamWriter(localDBfilename, false))
                    serializerObj.Serialize(textWriter, deviceMachinesDatastore);
                //  copy the Machine XML data to the device
                _rapi.CopyFileToDevice(localDBfilename, deviceMachineDatastoreFilename, true);
                File.Delete(localDBfilename);
            }
            catch (Exception ex)
            {
                //  log error
                string errText = "Unable to write Machine data to the device: " + ex.Message;
                Profiler.ErrorLogger.ErrorLogger.Instance.WriteLogEntry(errText, ex);

                //  and tell the user
                MessageBox.Show(errText, "Data Transfer Failed");
            }
        }

        public void SynchroniseNotesWithDevice()
        {
            try
            {
                //  device datastore
                var deviceNotesDBfilename = Resources.DeviceNotesDatastoreFilename;

                //  copy the device XML Notes data down to the PC and save it to the PC's LINQ datastore
                //  when we send this data back down to the device, it will overwrite the device datastore
                this.ReceiveNotesFromDevice(deviceNotesDBfilename);      //  from device

                //  copy from PC LINQ to the device
                this.SendNotesToDevice(deviceNotesDBfilename);
            }
            catch (Exception e)
            {
                string errText = $"An error occurred when synchronizing Notes with the {Resources.DeviceName} device:\r\n" + e.Message;
                Profiler.ErrorLogger.ErrorLogger.Instance.WriteLogEntry(errText, e);
                MessageBox.Show(errText);
            }
        }

        private void ReceiveNotesFromDevice(string notesDBfile)
        {
            var deviceNoteDatastore = new Profiler.DAL.DeviceNotesDatastore();

            //  Copy the device Notes XML file to the PC
            var deviceData = CopyDeviceFileToTempPCFile(notesDBfile);
            // A failed copy returns without throwing, so SendNotesToDevice still runs and
            // overwrites the device file with the PC notes.
            if (deviceData == null || deviceData.Exists == false)
            {
                MessageBox.Show("Copying Notes data from the " + Resources.DeviceName + " device failed", "Data Transfer Failed");
                return;
            }

            //  Deserialize the XML to an object, and store here on the PC LINQ DB
            try
            {
                XmlSerializer ser = new XmlSerializer(typeof(Profiler.DAL.DeviceNotesDatastore));
                using (FileStream fs = new FileStream(deviceData.FullName, FileMode.Open))
                    deviceNoteDatastore = (Profiler.DAL.DeviceNotesDatastore)ser.Deserialize(fs);
            }
            catch (Exception e)
            {
                var errText = "Unable to read Notes data from the " + Resources.DeviceName + " device:\r\n" + e.Message;
                Profiler.ErrorLogger.ErrorLogger.Instance.WriteLogEntry(errText, e);
                throw new RalnotecDeviceCommsException(errText);
            }
            finally
            {
                deviceData.Delete();
            }

            //  write the data to the datastore
            try
            {
                DatabaseHelper helper = new DatabaseHelper(LINQContext);

                foreach (var deviceNote in deviceNoteDatastore.DeviceNotes)
                {
                    // Notes are matched on their text. A device note whose text already exists is
                    // skipped, and the device's NoteID is not carried over.
                    if (helper.GetNoteID(deviceNote.Note) == null)
                    {
                        //  we don't have this Note, so add it to the PC's data store

                        helper.CreateNote(deviceNote.Note);
                    }
                }
            }
            catch (Exception e)
            {
                var errText = "Unable to read data copied from device:\r\n" + e.Message;
                Profiler.ErrorLogger.ErrorLogger.Instance.WriteLogEntry(errText, e);
                throw new RalnotecDeviceCommsException(errText);
            }
        }

        private void SendNotesToDevice(string dBfile)
        {
            //  create a DeviceNotesDataFile
            try
            {
                var notes = from note in LINQContext.Notes select note;
                // With no notes in the database, the device file is left untouched rather than
                // emptied.
                if (notes.Any())
                {
                    var deviceNoteDatastore = new Profiler.DAL.DeviceNotesDatastore();
                    // Each note keeps its PC NoteID and DisplaySequence, so the file written to
                    // the device reflects the PC's ordering.
                    foreach (var note in new List<Notes>(notes))
                    {
                        var deviceNote = new Profiler.DAL.DeviceNote()
                        {
                            NoteID = note.NoteID,
                            Note = note.Note,
                            DisplaySequence = note.DisplaySequence
                        };
                        deviceNoteDatastore.DeviceNotes.Add(deviceNote);
                    }
                    //  serialise the data to a TEMP file, which is the data that will be copied to the device

                    //  getting a dedicated file name for a temp file the place to save the serialised object data
                    var localDBfilename = Path.GetTempFileName();

                    XmlSerializer serializerObj = new XmlSerializer(typeof(Profiler.DAL.DeviceNotesDatastore));
                    //create a new file stream to start write(serialize) the object data to Txt file
                    using (TextWriter textWriter = new StreamWriter(localDBfilename, false))
                        serializerObj.Serialize(textWriter, deviceNoteDatastore);

                    // copy the updated Notes datastore to the device
                    _rapi.CopyFileToDevice(localDBfilename, dBfile, true);
                    File.Delete(localDBfilename);
                }
            }
            catch (Exception e)
            {
                //  log error
                string errText = "Unable to write Notes data to the device: " + e.Message;
                Profiler.ErrorLogger.ErrorLogger.Instance.WriteLogEntry(errText, e);

                //  and tell the user
                MessageBox.Show(errText, "Data Transfer Failed");
            }
        }

        
        public void SynchroniseUserNamesWithDevice()
        {
            try
            {
                //  device datastore
                var deviceUserNamesDBfilename = Resources.DeviceUserNamesDatastoreFilename;

                //  copy the device XML Users data down to the PC, and save it to the LINQ datastore
                //  when we send this data back down to the device, it will overwrite the device datastore
                this.ReceiveUserNamesFromDevice(deviceUserNamesDBfilename);      //  from device

                //  copy from PC LINQ to the device
                this.SendUserNamesToDevice(deviceUserNamesDBfilename);
            }
            catch (Exception e)
            {
                string errText = $"An error occurred when synchronizing User Names with the {Resources.DeviceName} device:\r\n" + e.Message;
                Profiler.ErrorLogger.ErrorLogger.Instance.WriteLogEntry(errText, e);
                MessageBox.Show(errText);
            }
        }

        private void ReceiveUserNamesFromDevice(string deviceUsersDBfile)
        {
            var deviceUsersDatastore = new Profiler.DAL.DeviceUserNamesDatastore();
            FileInfo deviceData;
            //  Copy the device Users XML file to the PC
            try
            {
                // A failed copy is raised as a comms exception. That stops the sync before the
                // send step, so the device file is not overwritten.
                deviceData = CopyDeviceFileToTempPCFile(deviceUsersDBfile);
            }
            catch (Exception e)
            {
                var errText = "Unable to find User Name data on the " + Resources.DeviceName + " device:\r\n" + e.Message;
                Profiler.ErrorLogger.ErrorLogger.Instance.WriteLogEntry(errText, e);
                throw new RalnotecDeviceCommsException(errText);
            }

            // Unlike Notes, a missing user-name file is an error that aborts the sync instead of
            // going on to the send.
            if (deviceData == null || deviceData.Exists == false)
            {
                var errText = "User Name data file on the " + Resources.DeviceName + " device is missing:\r\n" +
                    "File " + deviceUsersDBfile + " not found on the device.";
                Profiler.ErrorLogger.ErrorLogger.Instance.WriteLogEntry(errText);
                throw new RalnotecDeviceCommsException(errText);
            }

            //  Deserialize the XML to an object
            try
            {
                XmlSerializer ser = new XmlSerializer(typeof(Profiler.DAL.DeviceUserNamesDatastore));
                using (FileStream fs = new FileStream(deviceData.FullName, FileMode.Open))
                    deviceUsersDatastore = (Profiler.DAL.DeviceUserNamesDatastore)ser.Deserialize(fs);
            }
            catch (Exception e)
            {
                var errText = "Unable to import User Name data from the " + Resources.DeviceName + " device:\r\n" + e.Message;
                Profiler.ErrorLogger.ErrorLogger.Instance.WriteLogEntry(errText, e);
                throw new RalnotecDeviceCommsException(errText);
            }
            finally
            {
                deviceData.Delete();
            }

            //  write the new Device Users data to the PC LINQ datastore
            try
            {
                DatabaseHelper helper = new DatabaseHelper(LINQContext);

                foreach (Profiler.DAL.DeviceUser deviceUser in deviceUsersDatastore.DeviceUserNames)
                {
                    // Users are matched by name only. Names already in the database are not added
                    // again.
                    if (helper.GetDeviceUserID(deviceUser.Name) == null)
                    {
                        //  we don't have this in the local datastore, so add it to the PC's data store
                        helper.CreateDeviceUser(deviceUser.Name);
                    }
                }
            }
            catch (Exception e)
            {
                var errText = "An error occurred when processing User Names copied from device:\r\n" + e.Message;
                Profiler.ErrorLogger.ErrorLogger.Instance.WriteLogEntry(errText, e);
                throw new RalnotecDeviceCommsException(errText);
            }
        }

        private void SendUserNamesToDevice(string dBfile)
        {
            try
            {
                //  create a DeviceUsers datastore
                var deviceUserNames = from deviceUsers in LINQContext.DeviceUsers
                    select deviceUsers;
                // With no users in the database, nothing is sent and the device file is kept as it
                // is.
                if (deviceUserNames.Any())
                {
                    var deviceUsersDatastore = new Profiler.DAL.DeviceUserNamesDatastore();
                    foreach (var deviceUsers in new List<DeviceUsers>(deviceUserNames))
                    {
                        var deviceUser = new Profiler.DAL.DeviceUser()
                        {
                            DeviceUserID = deviceUsers.DeviceUserID,
                            Name = deviceUsers.Name,
                            DisplaySequence = deviceUsers.DisplaySequence
                        };
                        deviceUsersDatastore.DeviceUserNames.Add(deviceUser);
                    }
                    //  serialise the data to a TEMP file, which is the data that will be copied to the device

                    //  getting a dedicated file name for a temp file the place to save the serialised object data
                    var localDBfilename = Path.GetTempFileName();

                    XmlSerializer serializerObj = new XmlSerializer(typeof(Profiler.DAL.DeviceUserNamesDatastore));
                    //create a new file stream to start write(serialize) the object data to Txt file
                    using (TextWriter textWriter = new StreamWriter(localDBfilename, false))
                        serializerObj.Serialize(textWriter, deviceUsersDatastore);

                    // copy the updated Users data datastore to the device
                    _rapi.CopyFileToDevice(localDBfilename, dBfile, true);
                    File.Delete(localDBfilename);
                }
            }
            catch (Exception ex)
            {
                //  log error
                string errText = "Unable to write User Name data to the device:\r\n" + ex.Message;
                Profiler.ErrorLogger.ErrorLogger.Instance.WriteLogEntry(errText, ex);

                //  and tell the user
                MessageBox.Show(errText, "Data Transfer Failed");
            }
        }
    }
}
