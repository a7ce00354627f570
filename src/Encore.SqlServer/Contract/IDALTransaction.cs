using System;

namespace Encore.SqlServer.Contract
{
    /// <summary>
    /// A database transaction shared by the DAL calls of the current thread.
    /// </summary>
    public interface IDALTransaction
    {
        void BeginTransaction();

        void CommitTransaction();

        /// <summary>
        /// Undoes every change the current thread's DAL calls made since BeginTransaction.
        /// </summary>
        void RollbackTransaction();

        /// <summary>
        /// The error code of the last database error.
        /// </summary>
        int SqlErrorCode { get; }
    }
}
