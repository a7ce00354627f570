using System;
using Encore.SqlServer.Contract;
using Microsoft.Data.Sqlite;

namespace Encore.DAL
{
    /// <summary>
    /// A transaction on the current thread's connection. Nesting is counted: only the outermost
    /// commit commits, and a rollback at any depth rolls the whole transaction back.
    /// </summary>
    public class DALTransaction : IDALTransaction
    {
        [ThreadStatic]
        private static int _depth;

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
            _depth--;
            if (_depth == 0)
            {
                SqliteTransaction transaction = Database.Transaction;
                Database.Transaction = null;
                if (transaction != null)
                {
                    transaction.Commit();
                    transaction.Dispose();
                }
            }
        }

        public void RollbackTransaction()
        {
            _depth--;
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
