/*
 * Helpers that own unmanaged memory for string marshaling: marshal_context disposes every
 * IDisposable in its list when it is disposed, and each buffer class frees its native memory on
 * Dispose, so a native pointer it hands out is valid only until then.
 */
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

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
        /// <summary>
        /// Entries may be of any type; only IDisposable ones are acted on at cleanup.
        /// </summary>
        internal readonly LinkedList<object> _clean_up_list = new LinkedList<object>();

        public marshal_context()
        {
        }

        /// <summary>
        /// Disposes entries in insertion order and leaves them in the list.
        /// </summary>
        private void _clean_up()
        {
            LinkedList<object>.Enumerator walker = _clean_up_list.GetEnumerator();
            while (walker.MoveNext())
            {
                IDisposable disposable = walker.Current as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
        }

        /// <summary>
        /// Only the disposing path cleans up; with no finalizer in this class, false does nothing.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                _clean_up();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    internal class NativeAnsiBuffer : context_node_base, IDisposable
    {
        private unsafe sbyte* _ptr;

        private unsafe void _free_data()
        {
            Module1.delete_array(_ptr);
        }

        private unsafe void _clean_up()
        {
            Module1.delete_array(_ptr);
        }

        /// <summary>
        /// Both paths release _ptr through Module1.delete_array.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected virtual unsafe void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                Module1.delete_array(_ptr);
            }
            else
            {
                _clean_up();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }

    internal class UnicodeStringBuffer : context_node_base, IDisposable
    {
        private IntPtr _ip;

        /// <summary>
        /// Copies the string into HGlobal memory as null-terminated UTF-16 and writes that address
        /// into the caller's slot as a 64-bit value; a null string gives IntPtr.Zero, which cleanup
        /// skips.
        /// </summary>
        public unsafe UnicodeStringBuffer(char** _to_object, string _from_object)
        {
            _ip = Marshal.StringToHGlobalUni(_from_object);
            *(long*)_to_object = (long)_ip;
        }

        private void _alloc_data()
        {
            _clean_up();
        }

        private void _clean_up()
        {
            if (_ip != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(_ip);
            }
        }

        /// <summary>
        /// Both paths free the buffer the same way, through _clean_up.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                _clean_up();
            }
            else
            {
                _clean_up();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
