using System;

namespace Ralnotec.Desktop
{
    /// <summary>
    /// Raised for a condition the user can correct (a missing folder, a bad choice), so callers
    /// can show its message as it is.
    /// </summary>
    public class RalnotecApplicationException : ApplicationException
    {
        public RalnotecApplicationException(string message) : base(message) {}
    }
}
