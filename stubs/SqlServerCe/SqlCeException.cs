// Stand-in for System.Data.SqlServerCe (SQL Server Compact): the provider's error type.
using System.Data.Common;

namespace System.Data.SqlServerCe
{
    [Serializable]
    public class SqlCeException : DbException
    {
        public SqlCeException(string message) : base(message) { }

        public SqlCeException(string message, Exception innerException) : base(message, innerException) { }
    }
}
