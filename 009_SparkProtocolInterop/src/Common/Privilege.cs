/*
 * Wraps a native privilege pointer it is given and allocates nothing of its own. Only the
 * non-disposing Dispose path calls DestroyNative.
 */
using System;

namespace Spark.Protocol.Interop.Common
{
    public partial class Privilege : System.IDisposable
    {
        internal unsafe Spark.Protocol.cppWrapper.Common.Privilege* m_privilege;

        internal unsafe Privilege(Spark.Protocol.cppWrapper.Common.Privilege* privilege)
        {
            this.m_privilege = privilege;
        }

        private void DisposeManaged()
        {
        }

        /// <summary>
        /// Dispose passes true, which runs the empty DisposeManaged and leaves the native privilege
        /// untouched.
        /// </summary>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                DisposeManaged();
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
