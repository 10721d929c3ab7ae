/*
 * Helpers for moving data between managed and unmanaged memory. marshal_context keeps a list of
 * objects and, when disposed, disposes each one that implements IDisposable. NativeBuffer releases
 * its pointer through msclr_free, and UnicodeStringMarshaler copies a string into unmanaged UTF-16
 * memory and frees it on disposal. Each public Dispose calls Dispose(true) and suppresses
 * finalization.
 */
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using static msclr.interop.Crt;

namespace msclr.interop
{
	internal class context_node_base
	{
		public context_node_base()
		{
		}

		public static bool _Needs_Context = true;
	}

	internal class marshal_context : IDisposable
	{
		internal readonly LinkedList<Object> _clean_up_list = new LinkedList<Object>();

		public marshal_context() {}

		private void clean_up_list_helper()
		{
			// Entries are disposed in list order; entries that do not implement IDisposable are
			// skipped.
			foreach( Object obj in _clean_up_list )
			{
				IDisposable d = obj as IDisposable;
				if( d != null )
					d.Dispose();
			}
		}

		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			// Without disposing nothing is released, so the list is cleaned only through an
			// explicit Dispose.
			if (!disposing)
			{
				return;
			}

			clean_up_list_helper();
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}



	
	internal unsafe class NativeBuffer : context_node_base, IDisposable
	{
		unsafe private sbyte* _ptr;

		unsafe void clean_up_helper_unmanaged()
		{
			msclr_free(_ptr);
		}

		unsafe void clean_up_helper_managed()
		{
			msclr_free(_ptr);
		}

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			// Both paths free the same pointer with msclr_free.
			if (disposing)
			{
				clean_up_helper_managed();
				return;
			}
			
			clean_up_helper_unmanaged();
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}

	internal class UnicodeStringMarshaler : context_node_base, IDisposable
	{
		IntPtr _ip;

		public unsafe UnicodeStringMarshaler(Char** _to_object, String _from_object)
		{
			// The copy is null-terminated UTF-16; the caller's pointer is valid only until Dispose
			// frees this block, and a null string yields a null pointer.
			_ip = Marshal.StringToHGlobalUni(_from_object);
			*_to_object = (Char*) _ip.ToPointer();
		}

		void clean_up_helper_unmanaged()
		{
			clean_up_helper_managed();
		}

		void clean_up_helper_managed()
		{
			// The zero check covers a null source string, for which nothing was allocated.
			if (_ip != IntPtr.Zero)
				Marshal.FreeHGlobal(_ip);
		}

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				clean_up_helper_managed();
				return;
			}

			clean_up_helper_unmanaged();
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
