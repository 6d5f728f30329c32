using System;

namespace Ralnotec.Desktop.DAL.Compact
{
    /// <summary>
    /// Raised when a change would break a rule of the stored data, such as two machines of the
    /// same name in one folder.
    /// </summary>
    public class RalnotecDataException : Exception
    {
        public RalnotecDataException(string message) : base(message) {}
    }
}
