// Stand-in for System.Data.SqlServerCe (SQL Server Compact): runs the command on SQLite after
// SqlCeDialect has rewritten the SQL CE constructs SQLite does not accept.
using System.Data.Common;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public sealed class SqlCeCommand : DbCommand
    {
        private string _commandText = "";
        private readonly SqlCeParameterCollection _parameters = new SqlCeParameterCollection();

        public SqlCeCommand() { }

        public SqlCeCommand(string commandText) : this(commandText, null) { }

        public SqlCeCommand(string commandText, SqlCeConnection connection)
        {
            CommandText = commandText;
            Connection = connection;
        }

        public override string CommandText { get { return _commandText; } set { _commandText = value ?? ""; } }
        public override int CommandTimeout { get; set; }
        public override CommandType CommandType { get; set; } = CommandType.Text;
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get; set; }

        public new SqlCeConnection Connection { get; set; }
        public new SqlCeParameterCollection Parameters { get { return _parameters; } }
        public new SqlCeTransaction Transaction { get; set; }

        protected override DbConnection DbConnection
        {
            get { return Connection; }
            set { Connection = (SqlCeConnection)value; }
        }

        protected override DbParameterCollection DbParameterCollection { get { return _parameters; } }

        protected override DbTransaction DbTransaction
        {
            get { return Transaction; }
            set { Transaction = (SqlCeTransaction)value; }
        }

        public new SqlCeParameter CreateParameter() { return new SqlCeParameter(); }

        protected override DbParameter CreateDbParameter() { return CreateParameter(); }

        public override void Cancel() { }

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

        public new SqlCeDataReader ExecuteReader()
        {
            return ExecuteReader(CommandBehavior.Default);
        }

        public new SqlCeDataReader ExecuteReader(CommandBehavior behavior)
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

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            return ExecuteReader(behavior);
        }

        private SqliteCommand CreateInner()
        {
            if (Connection == null || Connection.State != ConnectionState.Open)
                throw new InvalidOperationException("The command needs an open connection.");
            if (CommandType != CommandType.Text)
                throw new NotSupportedException("Only text commands are supported.");
            var command = new SqliteCommand(SqlCeDialect.Rewrite(CommandText), Connection.Inner);
            if (Transaction != null)
                command.Transaction = Transaction.Inner;
            foreach (SqlCeParameter parameter in _parameters.Items)
            {
                string name = parameter.ParameterName.StartsWith("@") ? parameter.ParameterName : "@" + parameter.ParameterName;
                command.Parameters.Add(new SqliteParameter(name, SqlCeDialect.ToStorage(parameter.Value)));
            }
            return command;
        }
    }
}
