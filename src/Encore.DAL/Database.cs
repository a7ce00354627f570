using System;
using System.Collections.Generic;
using System.IO;
using Encore.Utilities;
using Microsoft.Data.Sqlite;

namespace Encore.DAL
{
    /// <summary>
    /// The Encore database (SQLite stands in for the original SQL Server). Each thread has one
    /// connection, opened on first use from the setting "EncoreDatabase"; the embedded schema
    /// (Encore.sql) is applied when the first connection to a database opens. Every call runs
    /// inside the thread's current transaction when one is open (see DALTransaction).
    /// Parameters are written @p0, @p1, ... in the order of the arguments.
    /// </summary>
    public static class Database
    {
        #region Member Variables

        /// <summary>
        /// Each thread gets its own connection and transaction.
        /// </summary>
        [ThreadStatic]
        private static SqliteConnection _connection;

        [ThreadStatic]
        private static SqliteTransaction _transaction;

        [ThreadStatic]
        private static int _lastErrorCode;

        /// <summary>
        /// Shared by all threads, so access to the applied set is locked.
        /// </summary>
        private static readonly object _schemaLock = new object();
        private static readonly HashSet<string> _schemaApplied = new HashSet<string>();

        #endregion

        #region Connection and Transaction

        internal static SqliteTransaction Transaction
        {
            get { return _transaction; }
            set { _transaction = value; }
        }

        internal static int LastErrorCode
        {
            get { return _lastErrorCode; }
        }

        internal static SqliteConnection Connection
        {
            get
            {
                if (_connection == null)
                {
                    string connectionString = Config.GetString("EncoreDatabase", "Data Source=Encore.db");
                    SqliteConnection connection = new SqliteConnection(connectionString);
                    try
                    {
                        connection.Open();
                        using (SqliteCommand pragma = connection.CreateCommand())
                        {
                            // busy_timeout makes a locked database wait up to 30000 ms (30 s)
                            // instead of failing at once. SQLite turns foreign keys off for each
                            // new connection, so they are enabled on every one.
                            pragma.CommandText = "PRAGMA busy_timeout = 30000; PRAGMA foreign_keys = ON;";
                            pragma.ExecuteNonQuery();
                        }
                        ApplySchema(connection, connectionString);
                    }
                    catch
                    {
                        // On any failure the connection is dropped and _connection stays null, so
                        // the next access tries again.
                        connection.Dispose();
                        throw;
                    }
                    _connection = connection;
                }
                return _connection;
            }
        }

        private static void ApplySchema(SqliteConnection connection, string connectionString)
        {
            lock (_schemaLock)
            {
                // Keyed by the exact connection string, so a differently written string for the
                // same file runs the script again.
                if (_schemaApplied.Contains(connectionString))
                {
                    return;
                }
                // The resource name is the assembly's default namespace plus the file name. For an
                // unknown name GetManifestResourceStream returns null and the StreamReader
                // constructor throws.
                using (Stream stream = typeof(Database).Assembly.GetManifestResourceStream("Encore.DAL.Encore.sql"))
                using (StreamReader reader = new StreamReader(stream))
                using (SqliteCommand command = connection.CreateCommand())
                {
                    command.CommandText = reader.ReadToEnd();
                    command.ExecuteNonQuery();
                }
                // Recorded only after the script ran, so a failed script is retried on the next
                // connection.
                _schemaApplied.Add(connectionString);
            }
        }

        #endregion

        #region Commands

        /// <summary>
        /// Runs a statement and returns the number of rows it changed.
        /// </summary>
        public static int Execute(string sql, params object[] args)
        {
            using (SqliteCommand command = CreateCommand(sql, args))
            {
                return Run(() => command.ExecuteNonQuery());
            }
        }

        /// <summary>
        /// Runs an INSERT and returns the id of the new row.
        /// </summary>
        public static int Insert(string sql, params object[] args)
        {
            // last_insert_rowid is per connection and runs in the same command, so it returns the
            // row just inserted. Convert.ToInt32 throws for ids above int.MaxValue.
            using (SqliteCommand command = CreateCommand(sql + "; SELECT last_insert_rowid();", args))
            {
                return Convert.ToInt32(Run(() => command.ExecuteScalar()));
            }
        }

        /// <summary>
        /// Returns the first column of the first row, or null when there is no row.
        /// </summary>
        public static object Scalar(string sql, params object[] args)
        {
            using (SqliteCommand command = CreateCommand(sql, args))
            {
                object value = Run(() => command.ExecuteScalar());
                // ExecuteScalar gives null for no row and DBNull for a NULL value; both come back
                // as null.
                return value == DBNull.Value ? null : value;
            }
        }

        /// <summary>
        /// Reads every row with the given reader function.
        /// </summary>
        public static List<T> Query<T>(string sql, Func<SqliteDataReader, T> read, params object[] args)
        {
            List<T> rows = new List<T>();
            using (SqliteCommand command = CreateCommand(sql, args))
            {
                Run(() =>
                {
                    using (SqliteDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            rows.Add(read(reader));
                        }
                    }
                    // The value is ignored; Run only needs some result type.
                    return 0;
                });
            }
            return rows;
        }

        private static SqliteCommand CreateCommand(string sql, object[] args)
        {
            SqliteCommand command = Connection.CreateCommand();
            // Null when no transaction is open; otherwise every command must join it.
            command.Transaction = _transaction;
            command.CommandText = sql;
            for (int i = 0; i < args.Length; i++)
            {
                object value = args[i];
                if (value == null)
                {
                    value = DBNull.Value;
                }
                else if (value is Guid)
                {
                    // A Guid is stored as its text and an enum as its int value.
                    value = value.ToString();
                }
                else if (value is Enum)
                {
                    value = Convert.ToInt32(value);
                }
                // Names follow argument positions: args[0] is @p0, args[1] is @p1.
                command.Parameters.AddWithValue("@p" + i, value);
            }
            return command;
        }

        private static T Run<T>(Func<T> action)
        {
            try
            {
                return action();
            }
            catch (SqliteException ex)
            {
                // Kept for DALTransaction.SqlErrorCode. Success never clears it, so it holds the
                // last failure's code.
                _lastErrorCode = ex.SqliteErrorCode;
                throw;
            }
        }

        #endregion
    }
}
