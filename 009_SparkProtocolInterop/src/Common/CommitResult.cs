/*
 * Wraps a native commit result so managed code can read which operation it records. The
 * constructor reserves an 88-byte native block and fills it through Module1.ConstructCommitResult from the given
 * result. Operation reads from that block. Dispose tears the block down and nulls the pointer, and
 * after that Operation reports None.
 */
using System;

namespace Spark.Protocol.Interop.Common
{
    public class CommitResult : System.IDisposable
    {
        /// <summary>How the operation ended (the second field of the native result, after the operation).</summary>
        public CommitResult.OperationResult Result
        {
            get
            {
                unsafe
                {
                    return m_result != null ? (OperationResult)(*((int*)m_result + 1)) : OperationResult.None;
                }
            }
        }

        public enum OperationType
        {
            None = 0,
            Deletion = 1,
            Creation = 2,
            Update = 3,
        }

        public enum OperationResult
        {
            None = 0,
            Success = 1,
            Failure = 2,
            Rejected = 3,
            Rearranged = 4,
            NotEnoughPrivileges = 5,
            ResourceChangeSwap = 6,
        }

        public CommitResult.OperationType Operation
        {
            get
            {
                unsafe
                {
                    // The operation code is the first 4-byte int of the native block, so a stored
                    // 2 reads as Creation. If allocation returned null, or after Dispose, the
                    // pointer is null and None comes back.
                    if (m_result != null)
                        return (OperationType)(*(int*)m_result);
                    else
                        return OperationType.None;
                }
            }
        }

        internal unsafe CommitResult(commitresult_t* result)
        {
            unsafe
            {
                commitresult_t* allocated = (commitresult_t*)Module1.@new(88);
                try
                {
                    m_result = (allocated != null ? Module1.ConstructCommitResult(allocated, result) : null);
                }
                catch
                {
                    // If Module1.ConstructCommitResult throws, the fresh block is released before rethrowing, so a
                    // failed construction leaves nothing allocated.
                    Module1.@delete(allocated, 88);
                    throw;
                }
            }
        }

        internal unsafe commitresult_t* m_result;

        private unsafe void DestroyNative()
        {
            commitresult_t* result = m_result;
            if (result != null)
            {
                Module1.DestructCommitResult(result);
                Module1.@delete(result, 88);
            }
            m_result = null;
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                DestroyNative();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }
    }
}
