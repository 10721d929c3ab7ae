/*
 * Holds a pointer to a native session info object and releases it through DestroyNative when disposed.
 */
using System;

namespace Spark.Protocol.Interop.Common
{
    public partial class SessionInfo : System.IDisposable
    {
        internal unsafe Spark.Protocol.cppWrapper.Common.SessionInfo* m_sessioninfo;

        /// <summary>
        /// Only the disposing path calls DestroyNative, and Dispose passes true.
        /// </summary>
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
