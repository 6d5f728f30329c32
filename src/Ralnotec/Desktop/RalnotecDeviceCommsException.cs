/*
 * Exception carrying a message about device communication failures.
 */
using System;

namespace Ralnotec.Desktop
{
    public class RalnotecDeviceCommsException : Exception
    {
        public RalnotecDeviceCommsException(string message) : base(message) {}
    }
}
