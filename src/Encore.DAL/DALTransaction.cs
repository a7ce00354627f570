using System;
using Encore.SqlServer.Contract;
using Microsoft.Data.Sqlite;

namespace Encore.DAL
{
    /// <summary>
    /// A transaction on the current thread's connection. Nesting is counted: only the outermost
    /// commit commits, and a rollback at any depth rolls the whole transaction back (an inner rollback
    /// marks it, and the outermost commit or rollback then rolls it back). A commit that fails leaves the
    /// transaction open for the caller's rollback.
    /// </summary>
    public class DALTransaction : IDALTransaction
    {
        /// <summary>
        /// Depth and the rollback mark are per thread, like the connection and transaction in
        /// Database.
        /// </summary>
        [ThreadStatic]
        private static int _depth;

        [ThreadStatic]
        private static bool _rolledBack;

        public int SqlErrorCode
        {
            get { return Database.LastErrorCode; }
        }

        public void BeginTransaction()
        {
            if (_depth == 0)
            {
                Database.Transaction = Database.Connection.BeginTransaction();
            }
            _depth++;
        }

        public void CommitTransaction()
        {
            // An inner rollback left the mark, so the outermost commit rolls back instead.
            if (_depth == 1 && _rolledBack)
            {
                RollbackTransaction();
                return;
            }
            if (_depth == 1 && Database.Transaction != null)
            {
                Database.Transaction.Commit();
                Database.Transaction.Dispose();
                Database.Transaction = null;
            }
            // Depth drops only after a successful commit. When Commit throws, the caller's
            // rollback still finds depth 1 and the open transaction.
            _depth--;
        }

        public void RollbackTransaction()
        {
            _depth--;
            // Example: depth 2, inner rollback gives depth 1 and sets the mark. The outer commit
            // then rolls back to depth 0, which clears the mark for the next transaction.
            _rolledBack = _depth > 0;
            if (_depth == 0)
            {
                SqliteTransaction transaction = Database.Transaction;
                Database.Transaction = null;
                if (transaction != null)
                {
                    transaction.Rollback();
                    transaction.Dispose();
                }
            }
        }
    }
}
