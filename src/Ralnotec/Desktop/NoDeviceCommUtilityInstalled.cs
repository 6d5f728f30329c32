using System;

namespace Ralnotec.Desktop
{
    /// <summary>
    /// Raised when the desktop library for talking to the device is not installed.
    /// </summary>
    public class NoDeviceCommUtilityInstalled : Exception
    {
        public NoDeviceCommUtilityInstalled(string message, Exception innerException) : base(message, innerException) {}
    }
}
