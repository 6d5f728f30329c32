/*
 * Declares what a connected device handler offers: connect and disconnect events, listing
 * recording files, copying a device file to a temporary PC file, deleting device files, and
 * pushing machine data, notes and user names to the device through a settable data context.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Ralnotec.Desktop.DAL.Compact;

namespace Ralnotec.Desktop
{
    public interface IDeviceHandler
    {
        string DeviceID { get; }
        bool DeviceIsConnected { get; }

        List<DeviceFileInformation> GetRecordingFileListFromDevice();

        RalnotecCompact LINQContext { get; set; }

        event EventHandler<EventArgs> MMS7000DeviceConnected;
        event EventHandler<EventArgs> MMS7000DeviceDisconnected;
        /// <summary>
        /// Returns the local copy as a FileInfo, which the caller then works with in place of the
        /// device path.
        /// </summary>
        FileInfo CopyDeviceFileToTempPCFile(string DevicePathAndFileName);
        void DeleteDeviceFile(OpenNETCF.Desktop.Communication.FileInformation fileInfo);
        void SendMachineDataToDevice();
        void SynchroniseNotesWithDevice();
        void SynchroniseUserNamesWithDevice();
    }
}
