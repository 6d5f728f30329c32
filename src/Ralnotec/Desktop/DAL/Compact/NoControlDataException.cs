using System;

namespace Ralnotec.Desktop.DAL.Compact
{
    /// <summary>
    /// Raised when a database has no Control table or no row in it, so its version is unknown.
    /// </summary>
    public class NoControlDataException : Exception
    {
        public NoControlDataException(string message) : base(message) {}
    }
}
