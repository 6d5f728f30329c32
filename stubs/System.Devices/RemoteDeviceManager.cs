// Stand-in for System.Devices (the managed RAPI2 link to a handheld device). The device is the
// folder named by the environment variable RALNOTEC_DEVICE_FOLDER: a device path such as
// "Archive\x.dat" or "\BADevicePersistedInfo.xml" is that path inside the folder. With the
// variable unset or the folder absent, no device is connected.
using System.IO;
using System.Linq;
using System.Threading;

namespace System.Devices
{
    public class RemoteDeviceManager
    {
        private EventHandler _connected, _disconnected;
        private Timer _watch;
        private bool _wasConnected;

        public RemoteDeviceList Devices { get; } = new RemoteDeviceList();

        // The notices come from a pool thread. Watching starts with the first subscriber: the folder
        // is looked at every 2 s, the first time 2 s after subscribing, and a notice is raised when
        // the device comes or goes (a device present at the first look counts as coming).
        public event EventHandler UnsafeThreadDeviceConnectedNotice
        {
            add { _connected += value; Watch(); }
            remove { _connected -= value; }
        }

        public event EventHandler UnsafeThreadDeviceDisconnectedNotice
        {
            add { _disconnected += value; Watch(); }
            remove { _disconnected -= value; }
        }

        private void Watch()
        {
            if (_watch == null)
                _watch = new Timer(Look, null, 2000, Timeout.Infinite);
        }

        private void Look(object state)
        {
            var connected = Devices.FirstConnectedDevice != null;
            if (connected != _wasConnected)
            {
                _wasConnected = connected;
                try
                {
                    (connected ? _connected : _disconnected)?.Invoke(this, EventArgs.Empty);
                }
                catch (Exception)
                {
                    // A subscriber's fault ends that notice, not the process.
                }
            }
            _watch.Change(2000, Timeout.Infinite);
        }
    }

    public class RemoteDeviceList
    {
        public RemoteDevice FirstConnectedDevice
        {
            get
            {
                var folder = Environment.GetEnvironmentVariable("RALNOTEC_DEVICE_FOLDER");
                return string.IsNullOrEmpty(folder) || !Directory.Exists(folder) ? null : new RemoteDevice(folder);
            }
        }
    }

    public class RemoteDevice
    {
        private readonly string _folder;

        internal RemoteDevice(string folder)
        {
            _folder = folder;
        }

        // Backslashes and slashes both separate, and a leading one means the device's root.
        internal string Map(string devicePath)
        {
            var parts = devicePath.Split(new[] { '\\', '/' }, StringSplitOptions.RemoveEmptyEntries);
            return Path.Combine(new[] { _folder }.Concat(parts).ToArray());
        }
    }

    public static class RemoteFile
    {
        public static bool Exists(RemoteDevice device, string path) => File.Exists(device.Map(path));

        public static void CopyFileFromDevice(RemoteDevice device, string deviceFileName, string desktopFileName, bool overwrite)
            => File.Copy(device.Map(deviceFileName), desktopFileName, overwrite);

        public static void CopyFileToDevice(RemoteDevice device, string desktopFileName, string deviceFileName, bool overwrite)
            => File.Copy(desktopFileName, device.Map(deviceFileName), overwrite);

        public static void Delete(RemoteDevice device, string path) => File.Delete(device.Map(path));

        public static DateTime GetCreationTime(RemoteDevice device, string path) => File.GetCreationTime(device.Map(path));
    }

    public static class RemoteDirectory
    {
        // Gives device paths: the folder as passed, then the file name.
        public static string[] GetFiles(RemoteDevice device, string path, string searchPattern)
            => Directory.GetFiles(device.Map(path), searchPattern).Select(Path.GetFileName).OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => path.TrimEnd('\\', '/') + "\\" + f).ToArray();
    }

    public sealed class RemoteFileInfo
    {
        public RemoteFileInfo(RemoteDevice device, string fileName)
        {
            Name = fileName.Substring(fileName.LastIndexOfAny(new[] { '\\', '/' }) + 1);
        }

        public string Name { get; }
    }
}
