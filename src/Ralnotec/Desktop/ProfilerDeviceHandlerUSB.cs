/*
 * Detects a profiler attached as a removable drive by polling every drive for the launcher file on
 * a background worker, and reports the result through DeviceIsConnected. The sync entry points
 * keep the receive-then-send order and message-box error reporting of the RAPI handler. The
 * user-name receive merges device names into the database through DatabaseHelper, matching by
 * name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Linq;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Serialization;

using OpenNETCF.Desktop.Communication;
using Ralnotec.Desktop.DAL.Compact;
using Ralnotec.Profiler.DAL;
using Ralnotec.Desktop.Properties;

namespace Ralnotec.Desktop
{
    public class ProfilerDeviceHandlerUSB : IDeviceHandler
    {
        public event EventHandler<EventArgs> MMS7000DeviceConnected;
        public event EventHandler<EventArgs> MMS7000DeviceDisconnected;
        /// <summary>
        /// Written only by the polling worker, so it can trail the real state by up to one 3 second
        /// poll plus the drive scan; it starts false.
        /// </summary>
        public bool DeviceIsConnected { get; private set; }

        /// <summary>
        /// Cleared to empty at the start of every poll.
        /// </summary>
        public string DeviceID { get; private set; }
        public RalnotecCompact LINQContext { get; set; }

        /// <summary>
        /// Polling starts as soon as the handler is built, on a BackgroundWorker thread rather than
        /// the caller's.
        /// </summary>
        public ProfilerDeviceHandlerUSB(RalnotecCompact LINQContext)
        {
            DeviceIsConnected = false;
            DeviceID = "";
            this.LINQContext = LINQContext;

            var deviceConnectedBackgroundWorker = new BackgroundWorker();
            deviceConnectedBackgroundWorker.DoWork += deviceConnectedBackgroundWorker_DoWork;
            deviceConnectedBackgroundWorker.WorkerReportsProgress = true;
            deviceConnectedBackgroundWorker.RunWorkerAsync();

        }

        /// <summary>
        /// Checks first and sleeps afterwards, so DeviceIsConnected is set right after startup and
        /// then refreshed about every 3 seconds.
        /// </summary>
        private void deviceConnectedBackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            while (true)
            {
                DeviceIsConnected = ProfilerDeviceIsConnected();
                Thread.Sleep(3000);
            }
        }

        #region Device Access methods
        /// <summary>
        /// Returns true at the first removable drive whose root holds the launcher file. Drive E:,
        /// for example, is checked as E:\ joined with the launcher file name. Fixed, network and
        /// optical drives are skipped. Being public, it also clears DeviceID when called from
        /// outside the worker.
        /// </summary>
        public bool ProfilerDeviceIsConnected()
        {
            DeviceID = "";

            foreach (DriveInfo drive in DriveInfo.GetDrives())
            {
                if (drive.DriveType == DriveType.Removable)
                {
                    if (File.Exists(Path.Combine(drive.Name, Resources.PTLauncherFileName)))
                    {
                        FileInfo fileInfo = null;
                        try
                        {
                        }
                        finally
                        {
                            if (fileInfo != null && fileInfo.Exists)
                            {
                                fileInfo.Delete();
                            }
                        }

                        return true;
                    }
                }
            }
            return false;
        }
        #endregion
    
        #region File methods
        public FileInfo CopyDeviceFileToTempPCFile(string DevicePathAndFileName)
        {
            return null;
        }

        public void DeleteDeviceFile(FileInformation fileInfo)
        {
            return;
        }

        public List<DeviceFileInformation> GetRecordingFileListFromDevice()
        {
            return new List<DeviceFileInformation>();
        }


#endregion

        private void ReceiveDataFromDevice()
        {

        }

        public void SendMachineDataToDevice()
        {
            return;
        }

        /// <summary>
        /// Receive runs before send, as in the RAPI handler, and any exception from either step
        /// ends in a message box.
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

        private void ReceiveNotesFromDevice(string notesDBfile)
        {
        }

        private void SendNotesToDevice(string dBfile)
        {
            return;
        }


        /// <summary>
        /// A RalnotecDeviceCommsException from the receive step lands here, so the send step runs
        /// only after the received names have been merged.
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
        /// Device users are matched to database users by Name, and only names not yet present are
        /// created. The copy, missing-file, deserialize and database steps each throw
        /// RalnotecDeviceCommsException with their own message.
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
            // A null result from CopyDeviceFileToTempPCFile is treated the same as a copy that
            // left no file and raises the missing-file exception.
            if (fileInfo == null || !fileInfo.Exists)
            {
                throw new RalnotecDeviceCommsException("User Name data file on the " + Resources.DeviceName +
                                   " device is missing:\r\nFile " + deviceUsersDBfile + " not found on the device.");
            }
            try
            {
                var serializer = new XmlSerializer(typeof(DeviceUserNamesDatastore));
                var fs = new FileStream(fileInfo.FullName, FileMode.Open);
                deviceUserNamesDB = (DeviceUserNamesDatastore)serializer.Deserialize(fs);
                fs.Close();
            }
            catch (Exception ex)
            {
                throw new RalnotecDeviceCommsException("Unable to import User Name data from the " + Resources.DeviceName +
                                   " device:\r\n" + ex.Message);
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

        private void SendUserNamesToDevice(string dBfile)
        {
            return;
        }
    }
}
