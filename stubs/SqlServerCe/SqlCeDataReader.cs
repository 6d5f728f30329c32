// Stand-in for System.Data.SqlServerCe (SQL Server Compact): reads SQLite rows and gives each
// column the .NET type its declared SQL CE type has (SqlCeDialect.FieldType).
using System.Collections;
using System.Data.Common;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    public sealed class SqlCeDataReader : DbDataReader
    {
        private readonly SqliteCommand _command;
        private readonly SqliteDataReader _inner;

        internal SqlCeDataReader(SqliteCommand command, SqliteDataReader inner)
        {
            _command = command;
            _inner = inner;
        }

        public override int Depth { get { return 0; } }
        public override int FieldCount { get { return _inner.FieldCount; } }
        public override bool HasRows { get { return _inner.HasRows; } }
        public override bool IsClosed { get { return _inner.IsClosed; } }
        public override int RecordsAffected { get { return _inner.RecordsAffected; } }
        public override object this[int ordinal] { get { return GetValue(ordinal); } }
        public override object this[string name] { get { return GetValue(GetOrdinal(name)); } }

        public override bool Read()
        {
            try { return _inner.Read(); }
            catch (SqliteException ex) { throw new SqlCeException(ex.Message, ex); }
        }

        public override bool NextResult() { return _inner.NextResult(); }

        public override void Close()
        {
            _inner.Close();
            _command.Dispose();
        }

        public override string GetName(int ordinal) { return _inner.GetName(ordinal); }
        public override int GetOrdinal(string name) { return _inner.GetOrdinal(name); }
        public override string GetDataTypeName(int ordinal) { return _inner.GetDataTypeName(ordinal); }

        public override Type GetFieldType(int ordinal)
        {
            // A computed column has no declared type; SQL CE gives COUNT(*) and integer literals as int.
            Type type = SqlCeDialect.FieldType(_inner.GetDataTypeName(ordinal)) ?? _inner.GetFieldType(ordinal);
            // So an untyped integer expression, such as a SUM over bigint values, is read as int,
            // and Convert.ChangeType in GetValue throws OverflowException once the value passes
            // int's range; SQL CE would keep such a sum as bigint.
            return type == typeof(long) && _inner.GetDataTypeName(ordinal) == "" ? typeof(int) : type;
        }

        public override object GetValue(int ordinal)
        {
            object value = _inner.GetValue(ordinal);
            return value is DBNull ? value : SqlCeDialect.FromStorage(value, GetFieldType(ordinal));
        }

        public override int GetValues(object[] values)
        {
            int count = Math.Min(values.Length, FieldCount);
            for (int i = 0; i < count; i++)
                values[i] = GetValue(i);
            return count;
        }

        public override bool IsDBNull(int ordinal) { return _inner.IsDBNull(ordinal); }

        private T Get<T>(int ordinal)
        {
            return (T)SqlCeDialect.FromStorage(_inner.GetValue(ordinal), typeof(T));
        }

        public override bool GetBoolean(int ordinal) { return Get<bool>(ordinal); }
        public override byte GetByte(int ordinal) { return Get<byte>(ordinal); }
        public override char GetChar(int ordinal) { return Get<char>(ordinal); }
        public override DateTime GetDateTime(int ordinal) { return Get<DateTime>(ordinal); }
        public override decimal GetDecimal(int ordinal) { return Get<decimal>(ordinal); }
        public override double GetDouble(int ordinal) { return Get<double>(ordinal); }
        public override float GetFloat(int ordinal) { return Get<float>(ordinal); }
        public override Guid GetGuid(int ordinal) { return Get<Guid>(ordinal); }
        public override short GetInt16(int ordinal) { return Get<short>(ordinal); }
        public override int GetInt32(int ordinal) { return Get<int>(ordinal); }
        public override long GetInt64(int ordinal) { return Get<long>(ordinal); }
        public override string GetString(int ordinal) { return Get<string>(ordinal); }

        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length)
        {
            return Copy(Get<byte[]>(ordinal), dataOffset, buffer, bufferOffset, length);
        }

        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length)
        {
            return Copy(GetString(ordinal).ToCharArray(), dataOffset, buffer, bufferOffset, length);
        }

        private static long Copy<T>(T[] data, long dataOffset, T[] buffer, int bufferOffset, int length)
        {
            if (buffer == null)
                return data.Length;
            int count = (int)Math.Max(0, Math.Min(length, data.Length - dataOffset));
            Array.Copy(data, dataOffset, buffer, bufferOffset, count);
            return count;
        }

        public override IEnumerator GetEnumerator() { return new DbEnumerator(this); }

        // DataTable.Load (used by LINQ to SQL to buffer an open reader) builds its columns from this.
        public override DataTable GetSchemaTable()
        {
            var table = new DataTable("SchemaTable");
            table.Columns.Add(SchemaTableColumn.ColumnName, typeof(string));
            table.Columns.Add(SchemaTableColumn.ColumnOrdinal, typeof(int));
            table.Columns.Add(SchemaTableColumn.ColumnSize, typeof(int));
            table.Columns.Add(SchemaTableColumn.DataType, typeof(Type));
            table.Columns.Add(SchemaTableColumn.AllowDBNull, typeof(bool));
            table.Columns.Add(SchemaTableColumn.IsKey, typeof(bool));
            table.Columns.Add(SchemaTableColumn.IsUnique, typeof(bool));
            table.Columns.Add(SchemaTableOptionalColumn.IsAutoIncrement, typeof(bool));
            table.Columns.Add(SchemaTableOptionalColumn.IsReadOnly, typeof(bool));
            table.Columns.Add("DataTypeName", typeof(string));
            // Each column is reported as nullable, not a key, not unique, not auto-increment, not
            // read-only and with size -1, whatever the table declares, whereas SQL CE fills these
            // from the table's metadata.
            for (int i = 0; i < FieldCount; i++)
                table.Rows.Add(GetName(i), i, -1, GetFieldType(i), true, false, false, false, false, GetDataTypeName(i));
            return table;
        }
    }
}
