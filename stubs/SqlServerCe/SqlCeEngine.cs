// Stand-in for System.Data.SqlServerCe (SQL Server Compact): creates the database file (an
// empty SQLite file).
using System.IO;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public sealed class SqlCeEngine : IDisposable
    {
        private readonly string _connectionString;

        public SqlCeEngine(string connectionString)
        {
            _connectionString = connectionString;
        }

        public void CreateDatabase()
        {
            string path = new SqlCeConnection(_connectionString).DataSource;
            if (path == "")
                throw new SqlCeException("The data source is missing from the connection string.");
            if (File.Exists(path))
                throw new SqlCeException("The database file already exists. [ Data Source = " + path + " ]");
            try
            {
                // Only Data Source is used: a Password key creates no encrypted file, as SQL CE
                // would.
                SqliteConnection.CreateFile(path);
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is ArgumentException || ex is NotSupportedException)
            {
                throw new SqlCeException(ex.Message, ex);
            }
        }

        public void Dispose() { }
    }
}
