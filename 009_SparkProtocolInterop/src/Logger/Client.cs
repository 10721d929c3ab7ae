/*
 * Holds string keys for session and host attributes, a Level severity enum, and the native client
 * pointer m_client; calling Dispose() runs the virtual Dispose(bool) with true and then suppresses
 * finalization.
 */
using System;
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;

namespace Spark.Protocol.Interop.Logger
{
	public partial class Client : IDisposable
    {
        /// <summary>
        /// Session keys start with $S and host keys with $H; as const values they are copied into
        /// calling assemblies, so changing one means rebuilding those callers.
        /// </summary>
        public const string SessionUid = "$S^";
        public const string SessionType = "$ST";
        public const string SessionName = "$SN";
        public const string SessionDescription = "$SD";
        public const string SessionUsername = "$SU";
        public const string SessionTimestamp = "$ST";

        public const string HostUid = "$H^";
        public const string HostName = "$HN";
        public const string HostAddress = "$HA";
        public const string HostPort = "$HP";
        public const string HostDescription = "$HD";

        /// <summary>
        /// Values run from Fatal = 0 to Success = 4 and are stored as ushort, so a lower number
        /// means a more severe level.
        /// </summary>
        public enum Level : ushort
        {
            Fatal,
            Error,
            Warning,
            Info,
            Success
        };

        /// <summary>
        /// Release the resources used by the object.
        /// </summary>
        /// <remarks>
        /// Call the <see cref="Dispose()"/> method if you are done using the instance to make sure that
        /// the resources are released in a timely fashion.
        /// </remarks>
        /// <param name="disposing">Determines whether this is called from <see cref="IDisposable.Dispose"/> or the finalizer.</param>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            // On the finalizer path disposing is false, so nothing is released here.
            if (disposing)
            {
                DestroyNative();
            }
        }

        /// <summary>
        /// Release the resources used by the object.
        /// </summary>
        /// <remarks>
        /// Using <see cref="Dispose()">Dispose()</see> is the default way to free the resource.
        /// The C++ unmanaged object is released as soon as possible.	
        /// </remarks>
        public void Dispose()
        {
            Dispose(true);
            // Dispose(true) has already run DestroyNative, so the finalizer is skipped.
            GC.SuppressFinalize(this);
        }

        internal unsafe Spark.Protocol.cppWrapper.Logger.Client* m_client;
    }
}
