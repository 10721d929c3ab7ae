/*
 * Disposes a client-side resource by running managed or unmanaged cleanup, chosen by the disposing
 * flag. The base class Dispose runs afterwards in either branch, even if the cleanup throws.
 */
using System.Runtime.ExceptionServices;
using Spark.Protocol.Interop.Common;

namespace Spark.Protocol.Interop.Client.Common
{
    public partial class Resource : Spark.Protocol.Interop.Common.Resource
    {

        internal Client m_client;


        [HandleProcessCorruptedStateExceptions]
        protected override void Dispose(bool disposing)
        {
            // True means managed cleanup runs; false means only unmanaged cleanup runs.
            if (disposing)
            {
                try
                {
                    DisposeManaged();
                }
                finally
                {
                    base.Dispose(disposing);
                }
            }
            else
            {
                try
                {
                    DisposeUnmanaged();
                }
                finally
                {
                    // Placed in finally so that base disposal still happens when DisposeUnmanaged
                    // throws.
                    base.Dispose(disposing);
                }
            }

        }
    }
}
