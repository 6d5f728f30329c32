// Stand-in for OpenNETCF.Desktop.Communication (the desktop side of the RAPI link to a handheld
// device). The device is the folder named by the environment variable RALNOTEC_DEVICE_FOLDER: a
// device path such as "Archive\x.dat" or "\BADevicePersistedInfo.xml" is that path inside the
// folder. With the variable unset or the folder absent, no device is present.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace OpenNETCF.Desktop.Communication
{
    public class RAPI
    {
        private static string DeviceFolder
        {
            get
            {
                var folder = Environment.GetEnvironmentVariable("RALNOTEC_DEVICE_FOLDER");
                return string.IsNullOrEmpty(folder) || !Directory.Exists(folder) ? null : folder;
            }
        }

        public bool DevicePresent => DeviceFolder != null;

        public void Connect()
        {
            if (!DevicePresent)
                throw new IOException("No device is connected.");
        }

        public bool DeviceFileExists(string remoteFileName) => File.Exists(Map(remoteFileName));

        public IEnumerable<FileInformation> EnumerateFiles(string fileName)
        {
            var path = Map(fileName);
            var folder = Path.GetDirectoryName(path);
            if (!Directory.Exists(folder))
                return new List<FileInformation>();
            return Directory.GetFiles(folder, Path.GetFileName(path)).OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => new FileInformation(new FileInfo(f))).ToList();
        }

        public void CopyFileFromDevice(string localFileName, string remoteFileName) => File.Copy(Map(remoteFileName), localFileName);

        public void CopyFileToDevice(string localFileName, string remoteFileName, bool overwrite) => File.Copy(localFileName, Map(remoteFileName), overwrite);

        public void DeleteDeviceFile(string fileName) => File.Delete(Map(fileName));

        // Backslashes and slashes both separate, and a leading one means the device's root.
        private static string Map(string devicePath)
        {
            var folder = DeviceFolder ?? throw new IOException("No device is connected.");
            var parts = devicePath.Split(new[] { '\\', '/' }, StringSplitOptions.RemoveEmptyEntries);
            return Path.Combine(new[] { folder }.Concat(parts).ToArray());
        }
    }

    public class FileInformation
    {
        public FileInformation() { }

        internal FileInformation(FileInfo file)
        {
            FileName = file.Name;
            CreateTime = file.CreationTime;
        }

        public string FileName { get; protected set; }

        public DateTime CreateTime { get; }

        public override string ToString() => FileName;
    }
}
