using System;
using System.Linq;
using OpenNETCF.Desktop.Communication;
using System.Devices;

namespace Ralnotec.Desktop
{
    /// <summary>
    /// When device filesystem files are enumerated there are 2 different places where files are enumerated  
    /// but they are aggregated up to one collection so we need a common format to discriminate between them
    /// FileInformation = file on desktop
    /// RemoteFileInfo = file on EVO_600
    /// we have to cast the incoming objects based on type, but for the outgoing object we can just wrap the FileInformation 
    /// to wrap the return value with the more generic class so the caller does not really need to know.
    /// </summary>
    public class DeviceFileInformation : FileInformation
    {
        /// <summary>
        /// Device file names are expected to look like "folder!machine!datetime"; any other number
        /// of '!' parts means the fields below come back empty.
        /// </summary>
        const char sepchar = '!';
        FileInformation _fileInformation;
        RemoteFileInfo _remoteFileInfo;

        public RemoteFileInfo RemoteFileInfo
        {
            get { return _remoteFileInfo; }
        }
        public FileInformation FileInformation
        {
            get { return _fileInformation; }
        }

        private int FolderNameColumnWidth = 18;
        private int MachineNameColumnWidth = 18;
        /// <summary>
        /// Exactly one of the two wrapped objects is set, depending on which constructor was used.
        /// </summary>
        public DeviceFileInformation(FileInformation fileInformation) : base()
        {
            _fileInformation = fileInformation;
            FileName = fileInformation.FileName;
        }
        public DeviceFileInformation(RemoteFileInfo remoteFileInfo)
        {
            _remoteFileInfo = remoteFileInfo;
            FileName = remoteFileInfo.Name;
        }

        public override string ToString()
        {
            return ToString(this.FolderNameColumnWidth, this.MachineNameColumnWidth);
        }

        //New API for displaying device filenames

        public string Filename
        {

            get
            {
                if (_fileInformation != null)
                {
                    return _fileInformation.ToString();
                }
                // A remote file is identified by its name alone.
                return _remoteFileInfo.Name;
            }
        }

        public DateTime CreateTime
        {
            get
            {
                if (_fileInformation != null)
                {
                    return _fileInformation.CreateTime;
                }
                // A remote creation time needs a live connection; when no device is connected, the
                // current time is returned in its place.
                var rdev = new RemoteDeviceManager().Devices.FirstConnectedDevice;
                if (rdev == null)
                    return DateTime.Now;

                return RemoteFile.GetCreationTime(rdev, System.IO.Path.Combine(Properties.Resources.DeviceRecordingFoldername, _remoteFileInfo.Name));
            }
        }

        public string ToString(int folderTabSize, int machineTabSize)
        {
            string result = "";
            string folderName = this.FolderName;
            string machineName = this.MachineName;
            // Only names made of three parts are shown in columns; anything else falls back to the
            // raw file name.
            if (folderName.Length > 0 && machineName.Length > 0)
            {
                result = PadTrimString(folderName, folderTabSize) + " " + PadTrimString(machineName, machineTabSize) + " " + this.CreateTime; 
            }
            else
            {
                result = this.Filename;
            }
            return result;
        }

        public string FolderName
        {
            get
            {
                string folder = "";
                string[] split = Filename.Split(sepchar);
                if (split.Count() == 3)
                {
                    folder = split.First();
                }
                return folder;
            }
        }

        public string MachineName
        {
            get
            {
                string machine = "";
                string[] split = Filename.Split(sepchar);
                if (split.Count() == 3)
                {
                    machine = split[1];
                }
                return machine;
            }
        }

        public string CreationDatetime
        {
            get
            {
                string creationDateTime = "";
                string[] split = Filename.Split(sepchar);
                if (split.Count() == 3)
                {
                    creationDateTime = split[2];
                }
                return creationDateTime;
            }
        }

        /// <summary>
        /// Fixes text to exactly maxLength characters. For example, with a width of 18, a
        /// 20-character name becomes its first 17 characters followed by an ellipsis.
        /// </summary>
        static string PadTrimString(string input, int maxLength)
        {
            String ret = input.Trim();
            if (ret.Length <= maxLength)
            {
                ret = ret.PadRight(maxLength);
            }
            else
            {
                ret = ret.Substring(0, maxLength - 1) + "…";
            }
            return ret;
        }

    }
}
