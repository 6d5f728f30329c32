/*
 * Holder pairing a device ID with its license string.
 */
namespace Ralnotec.Profiler.DAL
{
    public class DeviceInfo
    {
        public string DeviceID;
        public string License;
    }
}
