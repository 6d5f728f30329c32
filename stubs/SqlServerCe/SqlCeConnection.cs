// Stand-in for System.Data.SqlServerCe (SQL Server Compact): the .sdf file is an SQLite file,
// opened through Mono.Data.Sqlite.
using System.Data.Common;
using System.IO;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public sealed class SqlCeConnection : DbConnection
    {
        private string _connectionString = "";
        private string _dataSource = "";
        private SqliteConnection _inner;

        public SqlCeConnection(string connectionString)
        {
            ConnectionString = connectionString;
        }

        internal SqliteConnection Inner
        {
            get
            {
                if (_inner == null)
                    throw new InvalidOperationException("The connection is not open.");
                return _inner;
            }
        }

        public override string ConnectionString
        {
            get { return _connectionString; }
            set
            {
                // Keys other than Data Source (Password, Max Database Size, Mode...) are accepted
                // and ignored: SQLite has no equivalent.
                var builder = new DbConnectionStringBuilder { ConnectionString = value ?? "" };
                object dataSource;
                _dataSource = builder.TryGetValue("Data Source", out dataSource) ? (string)dataSource : "";
                _connectionString = value ?? "";
            }
        }

        // SQL Server Compact reports the database file as the database name.
        public override string Database { get { return _dataSource; } }

        public override string DataSource { get { return _dataSource; } }

        /// <summary>
        /// Reports the SQLite library's version string, not a SQL Server Compact version number.
        /// </summary>
        public override string ServerVersion { get { return Inner.ServerVersion; } }

        public override ConnectionState State
        {
            get { return _inner == null ? ConnectionState.Closed : ConnectionState.Open; }
        }

        public override void Open()
        {
            if (_inner != null)
                throw new InvalidOperationException("The connection is already open.");
            if (_dataSource == "" || !File.Exists(_dataSource))
                throw new SqlCeException("The database file cannot be found. Check the path to the database. [ Data Source = " + _dataSource + " ]");
            var inner = new SqliteConnection("Data Source=" + _dataSource);
            try
            {
                inner.Open();
                // Reading the schema makes a file that is not a database fail here, as SQL CE does.
                using (var command = new SqliteCommand("PRAGMA foreign_keys = ON; SELECT COUNT(*) FROM sqlite_master", inner))
                    command.ExecuteScalar();
            }
            catch (SqliteException ex)
            {
                inner.Dispose();
                throw new SqlCeException(ex.Message, ex);
            }
            _inner = inner;
            OnStateChange(new StateChangeEventArgs(ConnectionState.Closed, ConnectionState.Open));
        }

        public override void Close()
        {
            if (_inner == null)
                return;
            _inner.Dispose();
            _inner = null;
            OnStateChange(new StateChangeEventArgs(ConnectionState.Open, ConnectionState.Closed));
        }

        public override void ChangeDatabase(string databaseName)
        {
            throw new NotSupportedException();
        }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            // SQLite transactions are serializable whatever level is asked for.
            return new SqlCeTransaction(this, Inner.BeginTransaction());
        }

        protected override DbCommand CreateDbCommand()
        {
            return new SqlCeCommand(this);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                Close();
            base.Dispose(disposing);
        }
    }
}
