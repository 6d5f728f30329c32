/*
 * Builds connection strings, test-opens databases, hands out LINQ contexts, and creates or alters
 * the schema of SQL Server Compact files. CreateNewDatabase builds the whole current schema in one
 * pass: the Control table, the core tables, the tables that older files gain through version
 * steps, the indexes, and last the version row. The version step methods change only tables; none
 * of them writes the Control version, which is left to SetDBControlVersion. Every statement goes
 * through Execute, which makes a fresh command on the caller's connection and binds parameters
 * given as name and value pairs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlServerCe;
using System.IO;

namespace Ralnotec.Desktop.DAL.Compact
{
    /// <summary>
    /// Opens, creates and upgrades the SQL Server Compact database files. Each schema step takes an
    /// open connection and runs its statements one per command, as SQL CE requires.
    /// </summary>
    public class DatabaseConnectionHelpers
    {
        private const string CreateFoldersTableSql =
            "CREATE TABLE [Folders] ([FolderID] int IDENTITY(1,1) NOT NULL PRIMARY KEY, " +
            "[FolderName] nvarchar(100) NOT NULL, [Description] nvarchar(255) NULL)";

        private const string CreateMachinesTableSql =
            "CREATE TABLE [Machines] ([MachineID] int IDENTITY(1,1) NOT NULL PRIMARY KEY, " +
            "[FKFolderID] int NOT NULL, [MachineName] nvarchar(100) NOT NULL, [BarCount] int NULL, " +
            "[Circumference] float NULL, [Description] nvarchar(255) NULL, [FKAlarmSchemeID] int NULL)";

        /// <summary>
        /// Already holds the columns that the version steps add (Comments, RecordedOneRevolution,
        /// UserCreatedBy and the two Autostop columns), so those ALTER steps must not be run on a
        /// new database.
        /// </summary>
        private const string CreateRecordingsTableSql =
            "CREATE TABLE [Recordings] ([RecordingID] int IDENTITY(1,1) NOT NULL PRIMARY KEY, " +
            "[FKMachineID] int NOT NULL, [DatetimeCreated] datetime NOT NULL, [DatetimeLastSaved] datetime NOT NULL, " +
            "[DatetimeStart] datetime NOT NULL, [DatetimeEnd] datetime NOT NULL, " +
            "[AutostopBarCount] int NULL, [AutostopCircumference] float NULL, [Notes] ntext NULL, [Comments] ntext NULL, " +
            "[RecordingType] int NOT NULL, [DeviceID] nvarchar(50) NULL, " +
            "[RecordedOneRevolution] bit NOT NULL DEFAULT 0, [UserCreatedBy] nvarchar(100) NULL)";

        /// <summary>
        /// Each sample is keyed by its recording and position, and the index created in
        /// CreateNewDatabase covers that pair.
        /// </summary>
        private const string CreateRecordingDataTableSql =
            "CREATE TABLE [RecordingData] ([RecordingDataID] int IDENTITY(1,1) NOT NULL PRIMARY KEY, " +
            "[FKRecordingID] int NOT NULL, [Position] float NOT NULL, " +
            "[MinDisplacement] float NOT NULL, [MaxDisplacement] float NOT NULL)";

        /// <summary>
        /// The password part is added only for a non-empty password; otherwise the result is just
        /// the Data Source part.
        /// </summary>
        public static string BuildConnectionString(string databaseFilename, string password)
        {
            string connectionString = "Data Source=" + databaseFilename;
            if (!string.IsNullOrEmpty(password))
            {
                connectionString += ";Password=" + password;
            }
            return connectionString;
        }

        // Test-opens the database; throws when it cannot be opened.
        public static void OpenDatabase(string connectionString)
        {
            using (var connection = new SqlCeConnection(connectionString))
            {
                // The using block closes the connection at once, so only whether Open throws
                // matters.
                connection.Open();
            }
        }

        public static RalnotecCompact GetLINQDataContext(string connectionString)
        {
            // The connection is neither opened nor disposed here; it is passed to the new context
            // as is.
            return new RalnotecCompact(new SqlCeConnection(connectionString));
        }

        // Creates the database file with the current schema, replacing any file of that name.
        public static void CreateNewDatabase(string connectionString)
        {
            var builder = new DbConnectionStringBuilder { ConnectionString = connectionString };
            // The file name is read back out of the connection string, and
            // DbConnectionStringBuilder matches the key without regard to case.
            string databaseFilename = (string)builder["Data Source"];
            if (File.Exists(databaseFilename))
            {
                // SqlCeEngine.CreateDatabase does not overwrite an existing file, so any old file
                // is removed first.
                File.Delete(databaseFilename);
            }

            using (var engine = new SqlCeEngine(connectionString))
            {
                engine.CreateDatabase();
            }

            using (var connection = new SqlCeConnection(connectionString))
            {
                connection.Open();
                // Tables are created before the indexes that refer to them.
                CreateControlTable(connection);
                Execute(connection, CreateFoldersTableSql);
                Execute(connection, CreateMachinesTableSql);
                Execute(connection, CreateRecordingsTableSql);
                Execute(connection, CreateRecordingDataTableSql);
                CreateBarDataTable(connection);
                CreateNotesTable(connection);
                CreateDeviceUsersTable(connection);
                CreateRecordingGroupsTable(connection);
                // The version 8 form of the items table is created directly, so there is no
                // version 7 table to convert.
                CreateRecordingGroupItemsV8(connection);
                Execute(connection, "CREATE INDEX [IX_Machines_FKFolderID] ON [Machines] ([FKFolderID])");
                Execute(connection, "CREATE INDEX [IX_Recordings_FKMachineID] ON [Recordings] ([FKMachineID], [DatetimeCreated])");
                // Matches the filter and order used when a recording's samples are read by
                // position.
                Execute(connection, "CREATE INDEX [IX_RecordingData_FKRecordingID] ON [RecordingData] ([FKRecordingID], [Position])");
                Execute(connection, "CREATE INDEX [IX_BarData_FKRecordingID] ON [BarData] ([FKRecordingID], [Sequence])");
                // Written only after every table and index exists, so a file whose build failed
                // part way has no version row.
                SetDBControlVersion(connection, DatabaseHelpers.Properties.Settings.Default.CurrentDBVersion);
            }
        }

        // Part of the version 0 repair: the table may already be there without a row.
        public static void CreateControlTable(SqlCeConnection connection)
        {
            if (!TableExists(connection, "Control"))
            {
                // Created only when missing; a Control table that already exists is left as it is,
                // rows included.
                Execute(connection, "CREATE TABLE [Control] ([DatabaseVersion] int NOT NULL)");
            }
        }

        // Part of the version 0 repair, so the table may already be there.
        public static void CreateBarDataTable(SqlCeConnection connection)
        {
            if (!TableExists(connection, "BarData"))
            {
                Execute(connection,
                    "CREATE TABLE [BarData] ([BarDataID] int IDENTITY(1,1) NOT NULL PRIMARY KEY, " +
                    "[FKRecordingID] int NOT NULL, [Sequence] int NOT NULL, " +
                    "[MinDisplacement] float NOT NULL, [MaxDisplacement] float NOT NULL)");
            }
        }

        // The Control table holds a single row.
        public static void SetDBControlVersion(SqlCeConnection connection, int version)
        {
            // Deleting first and then inserting leaves the table with exactly one row. The other
            // order would leave the old row beside the new one.
            Execute(connection, "DELETE FROM [Control]");
            // The version is bound as the @version parameter through Execute's name and value
            // pairs.
            Execute(connection, "INSERT INTO [Control] ([DatabaseVersion]) VALUES (@version)", "@version", version);
        }

        // Version 1 to 2
        public static void CreateNotesTable(SqlCeConnection connection)
        {
            Execute(connection,
                "CREATE TABLE [Notes] ([NoteID] int IDENTITY(1,1) NOT NULL PRIMARY KEY, " +
                "[Note] nvarchar(255) NOT NULL, [DisplaySequence] int NOT NULL)");
        }

        // Version 2 to 3
        public static void AddRecordingCommentsColumn(SqlCeConnection connection)
        {
            // ALTER TABLE ADD fails when the column is already there, as it is on a file built by
            // CreateNewDatabase.
            Execute(connection, "ALTER TABLE [Recordings] ADD [Comments] ntext NULL");
        }

        // Version 3 to 4: existing recordings are marked as not one exact revolution.
        public static void AddRecordingRecordedOneRevolutionColumn(SqlCeConnection connection)
        {
            Execute(connection, "ALTER TABLE [Recordings] ADD [RecordedOneRevolution] bit NOT NULL DEFAULT 0");
        }

        // Version 4 to 5
        public static void CreateDeviceUsersTable(SqlCeConnection connection)
        {
            Execute(connection,
                "CREATE TABLE [DeviceUsers] ([DeviceUserID] int IDENTITY(1,1) NOT NULL PRIMARY KEY, " +
                "[Name] nvarchar(100) NOT NULL, [DisplaySequence] int NOT NULL)");
        }

        // Version 5 to 6
        public static void AddRecordingUserCreatedByColumn(SqlCeConnection connection)
        {
            Execute(connection, "ALTER TABLE [Recordings] ADD [UserCreatedBy] nvarchar(100) NULL");
        }

        // Version 6 to 7 (with CreateRecordingGroupItemsTable)
        public static void CreateRecordingGroupsTable(SqlCeConnection connection)
        {
            Execute(connection,
                "CREATE TABLE [RecordingGroups] ([GroupID] int IDENTITY(1,1) NOT NULL PRIMARY KEY, " +
                "[RecordGroupGUID] uniqueidentifier NOT NULL, [RecordingGroupType] int NOT NULL)");
        }

        // Version 6 to 7: group membership without a key of its own
        public static void CreateRecordingGroupItemsTable(SqlCeConnection connection)
        {
            Execute(connection,
                "CREATE TABLE [RecordingGroupItems] ([FKGroupID] int NOT NULL, [FKRecordingID] int NOT NULL)");
        }

        // Version 7 to 8: the items get an identity key; their rows are kept.
        public static void CreateRecordingGroupItemsTableV8(SqlCeConnection connection)
        {
            // All rows are read into memory first, because the table is dropped before they are
            // written back.
            var items = new List<int[]>();
            using (IDbCommand command = connection.CreateCommand())
            {
                command.CommandText = "SELECT [FKGroupID], [FKRecordingID] FROM [RecordingGroupItems]";
                // The using block closes the reader before the DROP below runs on the same
                // connection.
                using (IDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        items.Add(new[] { reader.GetInt32(0), reader.GetInt32(1) });
                    }
                }
            }

            Execute(connection, "DROP TABLE [RecordingGroupItems]");
            // The shared builder gives the table the same shape as in a new database.
            CreateRecordingGroupItemsV8(connection);
            foreach (int[] item in items)
            {
                // ItemID is not supplied, so the identity numbers the rows 1, 2, 3 and onward in
                // the order they were read.
                Execute(connection, "INSERT INTO [RecordingGroupItems] ([FKGroupID], [FKRecordingID]) VALUES (@group, @recording)",
                    "@group", item[0], "@recording", item[1]);
            }
        }

        // Version 9 to 10: Recordings.BarCount and Circumference become AutostopBarCount and
        // AutostopCircumference. SQL CE cannot rename a column, so the values are copied over.
        public static void RenameBarcountAndCircumferenceColumns(SqlCeConnection connection)
        {
            // Order matters here: the new columns must exist before the copy, and the old ones are
            // dropped only after it, or their values would be lost.
            Execute(connection, "ALTER TABLE [Recordings] ADD [AutostopBarCount] int NULL");
            Execute(connection, "ALTER TABLE [Recordings] ADD [AutostopCircumference] float NULL");
            // One UPDATE copies both columns on every row, and NULLs stay NULL.
            Execute(connection, "UPDATE [Recordings] SET [AutostopBarCount] = [BarCount], [AutostopCircumference] = [Circumference]");
            Execute(connection, "ALTER TABLE [Recordings] DROP COLUMN [BarCount]");
            Execute(connection, "ALTER TABLE [Recordings] DROP COLUMN [Circumference]");
        }

        /// <summary>
        /// Used by both CreateNewDatabase and the version 8 step, so both produce the same table.
        /// </summary>
        private static void CreateRecordingGroupItemsV8(SqlCeConnection connection)
        {
            Execute(connection,
                "CREATE TABLE [RecordingGroupItems] ([ItemID] int IDENTITY(1,1) NOT NULL PRIMARY KEY, " +
                "[FKGroupID] int NOT NULL, [FKRecordingID] int NOT NULL)");
        }

        // A missing table makes the query fail.
        private static bool TableExists(SqlCeConnection connection, string tableName)
        {
            try
            {
                // The table name is spliced into the SQL inside brackets, and the callers here
                // pass fixed names. Any DbException from the probe is read as a missing table.
                Execute(connection, "SELECT COUNT(*) FROM [" + tableName + "]");
                return true;
            }
            catch (DbException)
            {
                return false;
            }
        }

        // Runs one statement; the rest of the arguments are parameter name and value pairs.
        private static void Execute(SqlCeConnection connection, string sql, params object[] parameters)
        {
            using (IDbCommand command = connection.CreateCommand())
            {
                command.CommandText = sql;
                // Parameters come in pairs: Execute(c, sql, "@group", 3, "@recording", 7) binds
                // two, at i = 0 and i = 2.
                for (int i = 0; i < parameters.Length; i += 2)
                {
                    AddParameter(command, (string)parameters[i], parameters[i + 1]);
                }
                // ExecuteNonQuery also runs the SELECT of TableExists. Its rows are ignored, and
                // only a failure counts.
                command.ExecuteNonQuery();
            }
        }

        private static void AddParameter(IDbCommand command, string name, object value)
        {
            // The command itself makes the parameter, so the parameter has the provider's own
            // type.
            IDbDataParameter parameter = command.CreateParameter();
            parameter.ParameterName = name;
            parameter.Value = value;
            command.Parameters.Add(parameter);
        }
    }
}
