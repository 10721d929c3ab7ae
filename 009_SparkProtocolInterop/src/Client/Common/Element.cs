/*
 * Disposes a client-side element by running managed or unmanaged cleanup, chosen by the disposing
 * flag. The base class Dispose runs afterwards in either branch, even if the cleanup throws.
 */
using System.Runtime.ExceptionServices;
using Spark.Protocol.Interop.Client;

namespace Spark.Protocol.Interop.Client.Common
{
    public partial class Element : Spark.Protocol.Interop.Common.Element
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
                    // Placed in finally so that base disposal still happens when DisposeManaged
                    // throws.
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
                    base.Dispose(disposing);
                }
            }

        }
    }
}
