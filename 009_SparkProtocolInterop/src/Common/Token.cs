/*
 * Wraps a native token and reads its node and guest ports. The public constructors create a
 * 24-byte native token through Module1.ConstructToken, either empty or from another token, while the
 * internal one adopts a pointer. The port getters go through Module1 and return 0 when no native
 * token is held.
 */
using System;

namespace Spark.Protocol.Interop.Common
{
    public partial class Token : System.IDisposable
    {
        internal unsafe Spark.Protocol.cppWrapper.Common.Token* m_token;

        public unsafe Token()
        {
            unsafe
            {
                Spark.Protocol.cppWrapper.Common.Token* allocated = (Spark.Protocol.cppWrapper.Common.Token*)Module1.@new(24);
                try
                {
                    m_token = (allocated != null ? Module1.ConstructToken(allocated) : null);
                }
                catch
                {
                    Module1.@delete(allocated, 24);
                    throw;
                }
            }
        }

        public unsafe Token(Token token)
        {
            unsafe
            {
                Spark.Protocol.cppWrapper.Common.Token* allocated = (Spark.Protocol.cppWrapper.Common.Token*)Module1.@new(24);
                try
                {
                    // token.m_token is read inside the try, so a null token throws after
                    // allocation and the block is freed before rethrowing.
                    m_token = (allocated != null ? Module1.ConstructToken(allocated, token.m_token) : null);
                }
                catch
                {
                    Module1.@delete(allocated, 24);
                    throw;
                }
            }
        }

        /// <summary>
        /// Adopts the pointer as it is, without allocating.
        /// </summary>
        internal unsafe Token(Spark.Protocol.cppWrapper.Common.Token* token)
        {
            this.m_token = token;
        }

        private void DisposeManaged()
        {
        }

        public virtual unsafe ushort NodePort
        {
            get
            {
                unsafe
                {
                    // A returned 0 can mean either that no native token is held or that the real
                    // port is 0.
                    if (m_token != null)
                        return Module1.GetTokenNodePort(m_token);
                    else
                        return 0;
                }
            }
        }

        public virtual unsafe ushort GuestPort
        {
            get
            {
                unsafe
                {
                    if (m_token != null)
                        return Module1.GetTokenGuestPort(m_token);
                    else
                        return 0;
                }
            }
        }
        /// <summary>
        /// Dispose passes true, which runs the empty DisposeManaged and then DestroyNative; when disposing
        /// is false only DestroyNative runs.
        /// </summary>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                DisposeManaged();
                DestroyNative();
            }
            else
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
