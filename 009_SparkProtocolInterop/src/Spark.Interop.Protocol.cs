/*
 * Wraps raw pointers to native certificate and status objects in disposable managed classes. A
 * Certificate holds one native pointer received through its internal constructor. Close, IsOpen
 * and Save pass that pointer to Module1 routines and throw InvalidOperationException once it is
 * null, while the two comparison methods return false instead. Releasing the certificate runs a
 * Module1 routine on the pointer, deletes it and nulls the field, so release happens at most once.
 * Status keeps its pointer in an internal field and exposes its levels and value kinds as
 * int-backed enums.
 */
namespace Spark.Protocol.Interop
{
    using global::Spark.Protocol.cppWrapper;
    using global::Spark.Protocol.Interop.Common;
    using global::System;
    using global::System.CodeDom;
    using global::System.CodeDom.Compiler;
    using global::System.Collections.Generic;
    using global::System.ComponentModel;
    using global::System.Data;
    using global::System.Diagnostics;
    using global::System.Diagnostics.CodeAnalysis;
    using global::System.IO;
    using global::System.Runtime.CompilerServices;
    using global::System.Runtime.ExceptionServices;
    using global::System.Runtime.InteropServices;
    using global::System.Runtime.Versioning;
    using global::System.Security;
    using global::System.Security.Cryptography;
    using global::System.Security.Cryptography.X509Certificates;
    using global::System.Text;
    
    
    public partial class Certificate : System.IDisposable
    {
        /// <summary>
        /// Delegates to ReleaseCertificate, so repeated calls do nothing after the first.
        /// </summary>
        private void DestroyCertificate()
        {
            this.ReleaseCertificate();
        }

        /// <summary>
        /// Returns at once if the pointer is already null. Otherwise it runs Module1.DestructCertificate on the
        /// native object, deletes it, then clears the field, so later members see null and no
        /// pointer is deleted twice.
        /// </summary>
        private unsafe void ReleaseCertificate()
        {
            if ((this._certificate == null))
            {
                return;
            }
            Spark.Protocol.cppWrapper.Certificate* certificate = this._certificate;
            Module1.DestructCertificate(certificate);
            Module1.delete(certificate, 16);
            this._certificate = null;
        }

        /// <summary>
        /// Owned by this instance from construction until ReleaseCertificate sets it to null; every
        /// public member reads it first.
        /// </summary>
        private unsafe Spark.Protocol.cppWrapper.Certificate* _certificate;

        /// <summary>
        /// Takes the pointer as given, with no null check. A null pointer makes Close, IsOpen and
        /// Save throw and both comparisons return false.
        /// </summary>
        internal unsafe Certificate(Spark.Protocol.cppWrapper.Certificate* certificate)
        {
            this._certificate = certificate;
        }

        /// <summary>
        /// Passes the native object to Module1.CloseCertificate but does not free it or clear the field, so the
        /// instance must still be disposed.
        /// </summary>
        public unsafe void Close()
        {
            Spark.Protocol.cppWrapper.Certificate* certificate = this._certificate;
            if ((certificate == null))
            {
                throw new InvalidOperationException("Inner unamanaged certificate objetc is null.");
            }
            Module1.CloseCertificate(certificate);
        }

        public unsafe bool IsOpen
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                Spark.Protocol.cppWrapper.Certificate* certificate = this._certificate;
                if ((certificate == null))
                {
                    throw new InvalidOperationException("Inner unamanaged certificate objetc is null.");
                }
                // The result comes straight from Module1.IsCertificateOpen. After disposal this getter throws
                // rather than returning false.
                return Module1.IsCertificateOpen(certificate);
            }
        }

        public unsafe void Save()
        {
            Spark.Protocol.cppWrapper.Certificate* certificate = this._certificate;
            if ((certificate == null))
            {
                throw new InvalidOperationException("Inner unamanaged certificate objetc is null.");
            }
            // Module1.SaveCertificate reports success as a bool. A false result becomes an exception naming
            // the Filename property.
            if ((!Module1.SaveCertificate(certificate)))
            {
                throw new InvalidOperationException(string.Format("Failed to save certificate file {0}.", this.Filename));
            }
        }

        /// <summary>
        /// Never throws. It returns false when the argument is null or either pointer is null, so a
        /// disposed certificate compared with itself gives false. Only when both pointers exist is
        /// Module1.AreCertificateKeysEqual consulted.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool AreKeysEqual(Certificate obj)
        {
            Spark.Protocol.cppWrapper.Certificate* certificate = this._certificate;
            if (((certificate != null) 
                        && (obj != null)))
            {
                Spark.Protocol.cppWrapper.Certificate* other = obj._certificate;
                if ((other == null))
                {
                    return false;
                }
                return Module1.AreCertificateKeysEqual(certificate, other);
            }
            return false;
        }

        /// <summary>
        /// Same null rules as AreKeysEqual, but the final answer comes from Module1.AreCertificatesEqual.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public unsafe bool AreEqual(Certificate obj)
        {
            Spark.Protocol.cppWrapper.Certificate* certificate = this._certificate;
            if (((certificate != null) 
                        && (obj != null)))
            {
                Spark.Protocol.cppWrapper.Certificate* other = obj._certificate;
                if ((other == null))
                {
                    return false;
                }
                return Module1.AreCertificatesEqual(certificate, other);
            }
            return false;
        }
        
        /// <summary>
        /// Both branches release the native certificate, so the disposing flag does not change what
        /// is freed.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                this.ReleaseCertificate();
                return;
            }
            this.ReleaseCertificate();
        }

        /// <summary>
        /// Finalization is suppressed after the release because the native object is already gone.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
    
    namespace Common
    {
        using global::Spark.Protocol.cppWrapper.Common;
        
        public partial class Status : System.IDisposable
        {
            /// <summary>
            /// Empty, so disposing a Status through Dispose() frees nothing here.
            /// </summary>
            private void ReleaseStatus()
            {
            }

            /// <summary>
            /// Internal, so code in this assembly can reach the native status directly. The shown
            /// code never sets it to null.
            /// </summary>
            internal unsafe Spark.Protocol.cppWrapper.Common.Status* m_status;

            internal unsafe Status(Spark.Protocol.cppWrapper.Common.Status* status)
            {
                this.m_status = status;
            }

            /// <summary>
            /// With disposing true, only the empty ReleaseStatus runs. With false, DestroyNative is called
            /// instead.
            /// </summary>
            [HandleProcessCorruptedStateExceptions]
            protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
            {
                if (disposing)
                {
                    this.ReleaseStatus();
                    return;
                }
                this.DestroyNative();
            }

            public void Dispose()
            {
                this.Dispose(true);
                GC.SuppressFinalize(this);
            }
            
            /// <summary>
            /// Values are set explicitly, so reordering members keeps the same integers.
            /// </summary>
            public enum StatusLevel : int
            {
                Basic = 0,
                Advanced = 1,
            }
            
            /// <summary>
            /// Explicit values keep each kind's integer fixed regardless of member order.
            /// </summary>
            public enum StatusType : int
            {
                None = 0,
                Deleted = 1,
                Undefined = 2,
                Signed = 3,
                Unsigned = 4,
                String = 5,
                Boolean = 6,
                Uid = 7,
            }
        }
    }
}
