/*
 * Talks to a handheld profiler over the RAPI desktop link through OpenNETCF's RemoteDeviceManager.
 * It detects when a device carrying the launcher file connects and reads the device's ID from an
 * XML info file. It also lists and deletes recording files and exchanges notes, user names and
 * machine data with the local LINQ database. Incoming device files are copied to a uniquely named
 * PC temp file and deserialized with XmlSerializer, while outgoing data is serialized to a temp
 * file and copied onto the device. Every device operation looks up the first connected device
 * afresh rather than keeping one. The sync methods receive before they send, so records new on
 * either side end up on both.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Linq;
using System.Devices;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Serialization;

using OpenNETCF.Desktop.Communication;
using Ralnotec.Desktop.DAL.Compact;
using Ralnotec.Profiler.DAL;
using Ralnotec.Desktop.Properties;

namespace Ralnotec.Desktop
{
    /// <summary>
    /// Device handler for the RAPI connection, built around connect and disconnect notices from a
    /// RemoteDeviceManager plus per-call device lookups.
    /// </summary>
    public class ProfilerDeviceHandlerRAPI2 : IDeviceHandler
    {
        /// <summary>
        /// Database context that the sync methods query and into which new notes and device users
        /// are merged; set by the constructor.
        /// </summary>
        public RalnotecCompact LINQContext { get; set; }
        /// <summary>
        /// Raised from the RAPI connect notice only after the connected device is confirmed to
        /// carry the launcher file; sender is this handler and the args are null.
        /// </summary>
        public event EventHandler<EventArgs> MMS7000DeviceConnected;
        /// <summary>
        /// Raised on every RAPI disconnect notice, without checking which device left or whether it
        /// was a profiler.
        /// </summary>
        public event EventHandler<EventArgs> MMS7000DeviceDisconnected;
        /// <summary>
        /// Holds only the connect and disconnect subscriptions; the file and sync methods create
        /// their own RemoteDeviceManager for each call.
        /// </summary>
        private RemoteDeviceManager _RAPI2DeviceManager;

        /// <summary>
        /// Not cached: each read runs the full synchronized check, which queries the device,
        /// re-reads its info file and rewrites DeviceID as a side effect.
        /// </summary>
        public bool DeviceIsConnected 
        { 
            get 
            {
                return CheckIfProfilerDeviceIsConnected();
            } 
        } 

        /// <summary>
        /// Written only by the connection check: empty while no profiler is found, otherwise the ID
        /// from the device info file or a bracketed placeholder text.
        /// </summary>
        public string DeviceID { get; private set; }

        /// <summary>
        /// A missing RAPI native library shows up as DllNotFoundException and is rethrown as
        /// NoDeviceCommUtilityInstalled, keeping the original as the inner exception.
        /// </summary>
        public ProfilerDeviceHandlerRAPI2(RalnotecCompact LinqContext)
        {
            DeviceID = "";

            try
            {
                _RAPI2DeviceManager = new RemoteDeviceManager();
                _RAPI2DeviceManager.UnsafeThreadDeviceConnectedNotice += Rapi2DeviceManagerDeviceConnected;
                _RAPI2DeviceManager.UnsafeThreadDeviceDisconnectedNotice += Rapi2DeviceManagerDeviceDisconnected;

            }
            catch (DllNotFoundException e)
            {
                throw new NoDeviceCommUtilityInstalled(e.Message, e);
            }
            catch (Exception)
            {
            }

            LINQContext = LinqContext;
        }

        /// <summary>
        /// Detaches the two notice handlers; the field is still null when creating the manager
        /// threw, and then there is nothing to detach.
        /// </summary>
        ~ProfilerDeviceHandlerRAPI2()
        {
            if (_RAPI2DeviceManager == null) return;
            _RAPI2DeviceManager.UnsafeThreadDeviceConnectedNotice -= Rapi2DeviceManagerDeviceConnected;
            _RAPI2DeviceManager.UnsafeThreadDeviceDisconnectedNotice -= Rapi2DeviceManagerDeviceDisconnected;
        }

        private void deviceConnectedBackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            while (true)
            {
                System.Threading.Thread.Sleep(2000);
            }
        }

        #region Device Access methods
        /// <summary>
        /// Synchronized takes a lock on this instance, so the connect-notice handler and
        /// DeviceIsConnected reads cannot interleave their writes to DeviceID.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private bool CheckIfProfilerDeviceIsConnected()
        {
            // Reset first so that an absent or non-profiler device leaves DeviceID empty instead
            // of an earlier device's ID.
            DeviceID = "";
            var connected = false;
            var manager = new RemoteDeviceManager();

            // Only the first connected device is examined; any other attached devices are ignored.
            RemoteDevice device = manager.Devices.FirstConnectedDevice;
            if (device == null) return connected;

            // Find if it has a PT Launcher file on this device
            if (RemoteFile.Exists(device, Properties.Resources.PTLauncherFileName))
            {
                // The launcher file marks the device as a profiler; any other device is reported
                // as not connected and gets no DeviceID.
                connected = true;
                //Get the device ID
                GetDeviceID(device);
            }
            return connected;
        }

        /// <summary>
        /// Sets DeviceID from the DeviceID element of the info XML, or to a bracketed placeholder
        /// when the file is absent on the device, when the copy produced no local file, or when
        /// copying or deserializing throws. The finally block removes the temp copy in every case,
        /// including after a deserialize failure.
        /// </summary>
        private void GetDeviceID(RemoteDevice dev)
        {
            FileInfo fileInfo = null;
            try
            {
                if (RemoteFile.Exists(dev, Properties.Resources.DeviceInfoFilename))
                {
                    fileInfo = CopyDeviceFileToTempPCFile(Properties.Resources.DeviceInfoFilename);
                    if (fileInfo.Exists)
                    {
                        var serializer = new XmlSerializer(typeof (DeviceInfo));
                        DeviceInfo profilerInfo;
                        using (var fs = new FileStream(fileInfo.FullName, FileMode.Open))
                        {
                            profilerInfo = (DeviceInfo) serializer.Deserialize(fs);
                        }
                        DeviceID = profilerInfo.DeviceID;
                    }
                    else
                    {
                        DeviceID = "<No Device Info File>";
                    }
                }
                else
                {
                    DeviceID = "<No Device ID Set>";
                }
            }
            catch (Exception)
            {
                DeviceID = "<Error getting Device ID>";
            }
            finally
            {
                if (fileInfo != null && fileInfo.Exists)
                {
                    fileInfo.Delete();
                }
            }
        }

        private void CheckIfProfilerDeviceIsConnected_old()
        {
        }



        /// <summary>
        /// Tries the check up to three times, sleeping 2 seconds after each
        /// InvalidOperationException: retryCount runs 3, 2, 1, 0. A check that completes, true or
        /// false, ends the loop. After the third failure the handler returns without raising any
        /// event, and other exception types escape to whoever raised the notice.
        /// </summary>
        private void Rapi2DeviceManagerDeviceConnected(object sender, EventArgs e)
        {
            var retryCount = 3;
            while (retryCount > 0)
            {
                try
                {
                    if (CheckIfProfilerDeviceIsConnected() == true)
                    {
                        MMS7000DeviceConnected?.Invoke(this, null);
                    }
                    return;
                }
                catch (InvalidOperationException)
                {
                    Thread.Sleep(2000);
                    retryCount--;
                }
            }
        }

        /// <summary>
        /// DeviceID is not cleared here and keeps its last value until the next connection check.
        /// </summary>
        private void Rapi2DeviceManagerDeviceDisconnected(object sender, EventArgs e)
        {
            MMS7000DeviceDisconnected?.Invoke(this, null);
        }


        #endregion

        #region File methods

        /// <summary>
        /// Copies a device file to a new temp path made of the temp folder, a fresh GUID and an
        /// extension. The extension is .xml or the recording extension when the device name ends in
        /// one of them, and empty otherwise. The match is case-sensitive, so a name ending in .XML
        /// gets no extension. The copy overwrites, and callers in this class delete the returned
        /// file once it has been read. Throws ApplicationException when no device is connected.
        /// </summary>
        public FileInfo CopyDeviceFileToTempPCFile(string DevicePathAndFileName)
        {
            var manager = new RemoteDeviceManager();
            RemoteDevice device = manager.Devices.FirstConnectedDevice;
            if (device == null) throw new ApplicationException("MMS7000 Device not connected.");

            string localPathAndFileName;
            string ext = "";

            if (DevicePathAndFileName.EndsWith(".xml")) ext = ".xml";
            else if (DevicePathAndFileName.EndsWith(Resources.DeviceRecordingFileExtension)) ext = Resources.DeviceRecordingFileExtension;

            do
            {
                // GetTempPath ends with a directory separator, so plain concatenation yields a
                // valid file path; the loop draws a new GUID while that name already exists.
                localPathAndFileName = Path.GetTempPath() + Guid.NewGuid() + ext;
            }
            while (File.Exists(localPathAndFileName));
            
            RemoteFile.CopyFileFromDevice(device, DevicePathAndFileName, localPathAndFileName, true);
            
            return new FileInfo(localPathAndFileName);
        }

        /// <summary>
        /// The device path is the recording folder joined with fileInfo.FileName; a file that is
        /// not there is skipped without error.
        /// </summary>
        public void DeleteDeviceFile(FileInformation fileInfo)
        {
            string remFileName = Path.Combine(Resources.DeviceRecordingFoldername, fileInfo.FileName);
            var manager = new RemoteDeviceManager();

            RemoteDevice device = manager.Devices.FirstConnectedDevice;
            if (device == null) throw new ApplicationException("MMS7000 Device not connected.");

            if (RemoteFile.Exists(device, remFileName))
            {
                RemoteFile.Delete(device, remFileName);
            }
        }

        /// <summary>
        /// Collects the recording files first and then the XML files from the recording folder,
        /// each wrapped in DeviceFileInformation, with no further ordering. Throws when no device
        /// is attached, but returns an empty list when the device lacks the launcher file.
        /// </summary>
        public List<DeviceFileInformation> GetRecordingFileListFromDevice()
        {
            var manager = new RemoteDeviceManager();

            RemoteDevice device = manager.Devices.FirstConnectedDevice;
            if (device == null) throw new ApplicationException("MMS7000 Device not connected.");
            var list = new List<DeviceFileInformation>();
            var remdir = Resources.DeviceRecordingFoldername;
            // Re-runs the full synchronized check, which also re-reads the info file and refreshes
            // DeviceID.
            if (DeviceIsConnected)
            {

                var recordingPattern = "*" + Resources.DeviceRecordingFileExtension;
                string[] recordingFiles = RemoteDirectory.GetFiles(device, remdir, recordingPattern);
                foreach (string remfile in recordingFiles)
                {
                    var fileinfo = new DeviceFileInformation(new RemoteFileInfo(device, remfile));
                    list.Add(fileinfo);
                }

                var xmlPattern = "*.xml";
                string[] xmlFiles = RemoteDirectory.GetFiles(device, remdir, xmlPattern);
                foreach (string remfile in xmlFiles)
                {
                    var fileinfo = new DeviceFileInformation(new RemoteFileInfo(device, remfile));
                    list.Add(fileinfo);
                }
            }
            return list;
        }


#endregion

        private void ReceiveDataFromDevice()
        {

        }

        /// <summary>
        /// Builds a flat list with one entry per folder carrying a null MachineName, followed by
        /// one entry per machine paired with its folder's name. For example, folders A and B with
        /// machine M in A give (A,null), (B,null), (A,M). With no folders the machine table is not
        /// read, yet the empty datastore is still serialized and copied over the device file.
        /// Failures go to a message box and are not rethrown.
        /// </summary>
        public void SendMachineDataToDevice()
        {
            var manager = new RemoteDeviceManager();
            RemoteDevice device = manager.Devices.FirstConnectedDevice;
            if(device == null) throw new ApplicationException("MMS7000 Device not connected.");

            string deviceMachineDBfile = Resources.DeviceMachineDatastoreFilename;

            try
            {
                var deviceMachineDB = new DeviceMachineDatastore();
                var folders = from f in LINQContext.Folders select f;
                if (folders.Any())
                {              
                    foreach (var f in folders.ToList())
                    {
                        var dm = new DeviceMachine
                        {
                            FolderName  = f.FolderName,
                            MachineName = null
                        };
                        deviceMachineDB.Machines.Add(dm);
                    }

                    var machines = from m in LINQContext.Machines select m;
                    if (machines.Any())
                    {
                        foreach (var m in machines)
                        {
                            var dm = new DeviceMachine
                            {
                                FolderName  = m.Folders.FolderName,
                                MachineName = m.MachineName
                            };
                            deviceMachineDB.Machines.Add(dm);
                        }
                    }
                }
                // Write the resulting device Machines DB to temporary file
                string machinesTempFile = Path.GetTempFileName();
                var serializer = new XmlSerializer(typeof(DeviceMachineDatastore));
                using (var sw = new StreamWriter(machinesTempFile, false))
                {
                    serializer.Serialize(sw, deviceMachineDB);
                }

                RemoteFile.CopyFileToDevice(device, machinesTempFile, deviceMachineDBfile, true);
                File.Delete(machinesTempFile);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Unable to write Machine data to the device: " + ex.Message, "Data Transfer Failed");
            }
        }


        /// <summary>
        /// Receive runs before send, so notes created on the device are merged into the database
        /// and then included in the file written back. Any exception ends the sync with a message
        /// box, and a throwing receive skips the send.
        /// </summary>
        public void SynchroniseNotesWithDevice()
        {
            try
            {
                string deviceNotesDBfile = Resources.DeviceNotesDatastoreFilename;
                ReceiveNotesFromDevice(deviceNotesDBfile);
                SendNotesToDevice(deviceNotesDBfile);
            }
            catch (Exception ex)
            {
                MessageBox.Show("An error occurred when synchronizing Notes with the " + Resources.DeviceName +
                                   " device:\r\n" + ex.Message);
            }
        }

        /// <summary>
        /// Only adds records: a device note is skipped when its text already has an ID in the
        /// database, so matching is by text, not NoteID, and nothing is updated or deleted.
        /// Deserialize and database failures are rethrown as RalnotecDeviceCommsException. A
        /// missing local copy returns after a message box, so the caller still runs the send.
        /// </summary>
        private void ReceiveNotesFromDevice(string notesDBfile)
        {
            // Read table Notes from MMS7000 Note.db and add new records to Notes in main DB
            var deviceNotesDB = new DeviceNotesDatastore();
            FileInfo fileInfo = CopyDeviceFileToTempPCFile(notesDBfile);
            if (fileInfo == null || !fileInfo.Exists)
            {
                MessageBox.Show("Copying Notes data from the " + Resources.DeviceName + " device failed", "Data Transfer Failed");
                return;
            }
            try
            {
                var serializer = new XmlSerializer(typeof(DeviceNotesDatastore));
                using (var fs = new FileStream(fileInfo.FullName, FileMode.Open))
                {
                    deviceNotesDB = (DeviceNotesDatastore)serializer.Deserialize(fs);
                }
            }
            catch (Exception ex)
            {
                throw new RalnotecDeviceCommsException("Unable to read Notes data from the " + Resources.DeviceName +
                                   " device:\r\n" + ex.Message);
            }
            finally
            {
                // The temp copy is removed whether or not deserializing succeeded; on success
                // deviceNotesDB holds the parsed notes for the merge below.
                fileInfo.Delete();
            }
            try
            {
                var databaseHelper = new DatabaseHelper(LINQContext);

                foreach (var deviceNote in deviceNotesDB.DeviceNotes)
                {
                    if (!databaseHelper.GetNoteID(deviceNote.Note).HasValue)
                    {
                       databaseHelper.CreateNote(deviceNote.Note);
                    } 
                }
            }
            catch (Exception ex)
            {
                throw new RalnotecDeviceCommsException("Unable to read data copied from device:\r\n" + ex.Message); 
            }
           
        }

        /// <summary>
        /// Writes every Notes row (ID, text and display sequence) to the device, replacing its
        /// file. With an empty table nothing is written and the device keeps its old file. Only the
        /// no-device check throws; later errors are shown in a message box.
        /// </summary>
        private void SendNotesToDevice(string dBfile)
        {
            var manager = new RemoteDeviceManager();
            RemoteDevice device = manager.Devices.FirstConnectedDevice;
            if (device == null) throw new ApplicationException("MMS7000 Device not connected.");
            try
            {
                var notes = from notesTable in LINQContext.Notes
                            select notesTable;

                if (notes.Any())
                {
                    var deviceNotesDB = new DeviceNotesDatastore();
                    // Move records to device Notes DB
                    foreach (var note in notes.ToList())
                    {
                        var deviceNote = new DeviceNote
                        {
                            NoteID = note.NoteID,
                            Note = note.Note,
                            DisplaySequence = note.DisplaySequence
                        };
                        deviceNotesDB.DeviceNotes.Add(deviceNote);
                    }

                    // Write the resulting device Notes DB to temporary file
                    string deviceNotesTempFile = Path.GetTempFileName();
                    var serializer = new XmlSerializer(typeof (DeviceNotesDatastore));
                    using (var sw = new StreamWriter(deviceNotesTempFile, false))
                    {
                        serializer.Serialize(sw, deviceNotesDB);
                    }
               
                    // Copy Notes table from main DB to MMS7000 Note.db
                    RemoteFile.CopyFileToDevice(device, deviceNotesTempFile, dBfile, true);
                    File.Delete(deviceNotesTempFile);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Unable to write Notes data to the device: " + ex.Message, "Data Transfer Failed");
            }
        }


        /// <summary>
        /// Same receive-then-send order as the notes sync; a RalnotecDeviceCommsException from the
        /// receive step lands here and skips the send.
        /// </summary>
        public void SynchroniseUserNamesWithDevice()
        {
            try
            {
                string deviceUserNamesDBfile = Resources.DeviceUserNamesDatastoreFilename;
                ReceiveUserNamesFromDevice(deviceUserNamesDBfile);
                SendUserNamesToDevice(deviceUserNamesDBfile);
            }
            catch (Exception ex)
            {
                MessageBox.Show("An error occurred when synchronizing User Names with the " + Resources.DeviceName +
                                   " device:\r\n" + ex.Message);
            }
        }

        /// <summary>
        /// Unlike the notes receive, every failure here is thrown as RalnotecDeviceCommsException,
        /// including a copy that throws or a missing local copy. Device users are matched to
        /// database users by Name, and only names not yet present are created.
        /// </summary>
        private void ReceiveUserNamesFromDevice(string deviceUsersDBfile)
        {
            // Read table DeviceUsers from MMS7000 DeviceUsers.db and add new records to User in main DB
            var deviceUserNamesDB = new DeviceUserNamesDatastore();
            FileInfo fileInfo;
            try
            {
                fileInfo = CopyDeviceFileToTempPCFile(deviceUsersDBfile);
            }
            catch (Exception ex)
            {
                throw new RalnotecDeviceCommsException("Unable to find User Name data on the " + Resources.DeviceName +
                                   " device:\r\n" + ex.Message);
            }
            if (fileInfo == null || !fileInfo.Exists)
            {
                throw new RalnotecDeviceCommsException("User Name data file on the " + Resources.DeviceName +
                                   " device is missing:\r\nFile " + deviceUsersDBfile + " not found on the device.");
            }
            try
            {
                var serializer = new XmlSerializer(typeof(DeviceUserNamesDatastore));
                using (var fs = new FileStream(fileInfo.FullName, FileMode.Open))
                {
                    deviceUserNamesDB = (DeviceUserNamesDatastore)serializer.Deserialize(fs);
                }
            }
            catch (Exception ex)
            {
                throw new RalnotecDeviceCommsException("Unable to import User Name data from the " + Resources.DeviceName +
                                   " device:\r\n" + ex.Message);
            }
            finally
            {
                // The temp copy is deleted even when deserializing failed.
                fileInfo.Delete();
            }
            try
            {
                var databaseHelper = new DatabaseHelper(LINQContext);

                foreach (var deviceUser in deviceUserNamesDB.DeviceUserNames)
                {
                    if (!databaseHelper.GetDeviceUserID(deviceUser.Name).HasValue)
                    {
                        databaseHelper.CreateDeviceUser(deviceUser.Name);
                    }
                }
            }
            catch (Exception ex)
            {
                throw new RalnotecDeviceCommsException("Unable to read data copied from device:\r\n" + ex.Message);
            }
        }

        /// <summary>
        /// Same shape as SendNotesToDevice: every DeviceUsers row with ID, name and display
        /// sequence replaces the device file, and nothing is written when the table is empty.
        /// </summary>
        private void SendUserNamesToDevice(string dBfile)
        {
            var manager = new RemoteDeviceManager();
            RemoteDevice device = manager.Devices.FirstConnectedDevice;
            if (device == null) throw new ApplicationException("MMS7000 Device not connected.");


            try
            {
                var deviceUsers = from ud in LINQContext.DeviceUsers
                            select ud;

                if (deviceUsers.Any())
                {
                    var deviceUserNamesDB = new DeviceUserNamesDatastore();
                    // Move records to device User Name DB
                    foreach (var user in deviceUsers.ToList())
                    {
                        var deviceUserName = new DeviceUser
                        {
                            DeviceUserID   = user.DeviceUserID,
                            Name        = user.Name,
                            DisplaySequence = user.DisplaySequence
                        };
                        deviceUserNamesDB.DeviceUserNames.Add(deviceUserName);
                    }

                    // Write the resulting device User Name DB to temporary file
                    string deviceUserNamesTempFile = Path.GetTempFileName();
                    var serializer = new XmlSerializer(typeof(DeviceUserNamesDatastore));
                    using (var sw = new StreamWriter(deviceUserNamesTempFile, false))
                    {
                        serializer.Serialize(sw, deviceUserNamesDB);
                    }

                    // Copy Device User table from main DB to MMS7000 device .db file
                    RemoteFile.CopyFileToDevice(device, deviceUserNamesTempFile, dBfile, true);
                    File.Delete(deviceUserNamesTempFile);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Unable to write User Name data to the device:\r\n" + ex.Message, "Data Transfer Failed");
            }
        }
    }
}
