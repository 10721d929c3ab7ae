/*
 * Turns native callbacks that carry boost uuids into Guid-based virtual hooks. Each
 * Internal...Callback converts the session id with Convert.ToGuid, calls the matching overridable
 * hook and passes its bool back to native code. The base hooks accept nothing: the begin, end and
 * licence hooks return false, and the commit hooks and ReceivePacket return null. Only OnStopped
 * returns true. Dispose follows the standard disposable pattern, with the native release on both
 * the disposing and the finalizer path.
 */
using System;

using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.Reflection;
using System.Security;
using System.Security.Cryptography;
using System.Linq.Expressions;

namespace Spark.Protocol.Interop.Module
{
	public partial class Module
	{
	    #region Received Delegates

		/// <summary>
		/// U1 marshals the result as a single byte (0 or 1) rather than the default four-byte Win32
		/// BOOL, so native code expecting a C++ bool reads it correctly.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		protected bool InternalOnChangesBeginCallback(boost.uuids.uuid session_uid)
		{
			Guid session_uidguid = Spark.Protocol.Interop.Convert.ToGuid(session_uid);
			bool result = OnChangesBegin(session_uidguid);
			return result;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		protected bool InternalOnChangesEndCallback(boost.uuids.uuid session_uid)
		{
			Guid session_uidguid = Spark.Protocol.Interop.Convert.ToGuid(session_uid);
			bool result = OnChangesEnd(session_uidguid);
			return result;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		protected bool InternalOnAcquireLicenseStatusChangeCallback(boost.uuids.uuid session_uid, licensetype_t license_type, int count, int unavailable)
		{
			Guid session_uidguid = Spark.Protocol.Interop.Convert.ToGuid(session_uid);
			// The native licensetype_t is cast straight to LicenseType, so both enums must keep
			// the same underlying values; count and unavailable pass through unchanged.
			bool result = OnAcquireLicenseStatusChange(session_uidguid, (Spark.Protocol.Interop.Common.LicenseType)license_type, count, unavailable);
			return result;
		}

		#endregion

		#region Constructor

		/// <summary>
		/// The native pointer starts null; the constructor creates no native object itself.
		/// </summary>
		protected unsafe Module()
		{
		    m_module = null;
		}

		#endregion

	    #region Received Python Methods

		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool OnStopped()
		{
		    return true;
		}

		public virtual Spark.Protocol.Interop.Packet.Ipc.Packet ReceivePacket(Spark.Protocol.Interop.Packet.Ipc.Packet packet)
		{
		    return null;
		}
		
		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool OnChangesBegin(Guid session_uid)
		{
		    return false;
		}
		
		public virtual Spark.Protocol.Interop.Common.CommitResult OnChangesCreate(Guid session_uid, Guid parent_uid, Guid resource_uid, string type, string data)
		{
		    return null;
		}
		
		public virtual Spark.Protocol.Interop.Common.CommitResult OnChangesChange(Guid session_uid, Guid resource_uid, string change)
		{
		    return null;
		}
		
		public virtual Spark.Protocol.Interop.Common.CommitResult OnChangesDelete(Guid session_uid, Guid resource_uid)
		{
		    return null;
		}
		
		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool OnChangesEnd(Guid session_uid)
		{
		    return false;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool OnAcquireLicenseStatusChange(Guid session_uid, Spark.Protocol.Interop.Common.LicenseType license_type, int count, int unavailable)
		{
		    return false;
		}

		#endregion
		
		#region IDisposable Members

        [HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) 
		{
		    // DeallocModule runs on both paths: disposing is true from Dispose(), false from a
		    // finalizer-side call.
		    if (disposing) 
		    {
                // Dispose() DeallocModule
		        DeallocModule();
		    }
		    else
		    {
                // Finalizer DeallocModule
		        DeallocModule();
		    }
		}

		public void Dispose()
		{
		    Dispose(true);
		    // SuppressFinalize takes the object off the finalization queue, so a finalizer, if
		    // declared, does not run after an explicit Dispose.
		    GC.SuppressFinalize(this);
		}

		#endregion
	}
}
