// Stand-in for System.Data.SqlServerCe (SQL Server Compact): runs the command on SQLite after
// SqlCeDialect has rewritten the SQL CE constructs SQLite does not accept.
using System.Data.Common;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public sealed class SqlCeCommand : DbCommand
    {
        private string _commandText = "";
        private SqlCeConnection _connection;
        private SqlCeTransaction _transaction;
        private readonly SqlCeParameterCollection _parameters = new SqlCeParameterCollection();

        /// <summary>
        /// SQL Server Compact's SqlCeCommand has public constructors, one with no arguments; this
        /// stub can be built only inside its assembly, with a connection.
        /// </summary>
        internal SqlCeCommand(SqlCeConnection connection)
        {
            _connection = connection;
        }

        public override string CommandText { get { return _commandText; } set { _commandText = value ?? ""; } }
        public override int CommandTimeout { get; set; }
        public override CommandType CommandType { get; set; } = CommandType.Text;
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get; set; }

        protected override DbConnection DbConnection
        {
            get { return _connection; }
            set { _connection = (SqlCeConnection)value; }
        }

        protected override DbParameterCollection DbParameterCollection { get { return _parameters; } }

        protected override DbTransaction DbTransaction
        {
            get { return _transaction; }
            set { _transaction = (SqlCeTransaction)value; }
        }

        protected override DbParameter CreateDbParameter() { return new SqlCeParameter(); }

        public override void Cancel() { }

        /// <summary>
        /// Prepare does nothing in this stub; SQL Server Compact compiles the command on the data
        /// source.
        /// </summary>
        public override void Prepare() { }

        public override int ExecuteNonQuery()
        {
            using (var command = CreateInner())
            {
                try { return command.ExecuteNonQuery(); }
                catch (SqliteException ex) { throw new SqlCeException(ex.Message, ex); }
            }
        }

        public override object ExecuteScalar()
        {
            using (var reader = ExecuteReader())
                return reader.Read() ? reader.GetValue(0) : null;
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            var command = CreateInner();
            try
            {
                return new SqlCeDataReader(command, command.ExecuteReader(behavior));
            }
            catch (SqliteException ex)
            {
                command.Dispose();
                throw new SqlCeException(ex.Message, ex);
            }
        }

        private SqliteCommand CreateInner()
        {
            if (_connection == null || _connection.State != ConnectionState.Open)
                throw new InvalidOperationException("The command needs an open connection.");
            // SQL Server Compact also runs TableDirect commands; this stub refuses them.
            if (CommandType != CommandType.Text)
                throw new NotSupportedException("Only text commands are supported.");
            var command = new SqliteCommand(SqlCeDialect.Rewrite(CommandText), _connection.Inner);
            if (_transaction != null)
                command.Transaction = _transaction.Inner;
            foreach (SqlCeParameter parameter in _parameters.Items)
            {
                string name = parameter.ParameterName.StartsWith("@") ? parameter.ParameterName : "@" + parameter.ParameterName;
                command.Parameters.Add(new SqliteParameter(name, SqlCeDialect.ToStorage(parameter.Value)));
            }
            return command;
        }
    }
}
