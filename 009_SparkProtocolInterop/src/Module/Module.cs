/*
 * Holds the state behind the module: a raw pointer to the wrapped native module, plus one delegate
 * field and one GCHandle field for each native callback. The callbacks cover packet receipt, the
 * begin, create, change, delete and end of a change session, and licence status. Keeping each
 * delegate in a field, with a GCHandle beside it, keeps it reachable while native code may call
 * through a pointer made from it.
 */
using System;

using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

namespace Spark.Protocol.Interop.Module
{
    public partial class Module : IDisposable
	{
	    #region Fields

        /// <summary>
        /// A raw native pointer that the garbage collector neither tracks nor frees; it starts
        /// null.
        /// </summary>
        internal unsafe Spark.Protocol.cppWrapper.Module.Module* m_module;

	    protected ReceivePacketCallback m_receivepacket_callback;
		
		protected OnChangesBeginCallback m_onchangesbegin_callback;
		
		protected OnChangesCreateCallback m_onchangescreate_callback;
		
		protected OnChangesChangeCallback m_onchangeschange_callback;
		
		protected OnChangesDeleteCallback m_onchangesdelete_callback;
		
		protected OnChangesEndCallback m_onchangesend_callback;

        protected OnAcquireLicenseStatusChangeCallback m_onacquirelicensestatuschange_callback;

		protected System.Runtime.InteropServices.GCHandle m_receivepacket_callback_handle;
		
		protected System.Runtime.InteropServices.GCHandle m_onchangesbegin_callback_handle;
		
		protected System.Runtime.InteropServices.GCHandle m_onchangescreate_callback_handle;
		
		protected System.Runtime.InteropServices.GCHandle m_onchangeschange_callback_handle;
		
		protected System.Runtime.InteropServices.GCHandle m_onchangesdelete_callback_handle;
		
		protected System.Runtime.InteropServices.GCHandle m_onchangesend_callback_handle;

        protected System.Runtime.InteropServices.GCHandle m_onacquirelicensestatuschange_callback_handle;

		#endregion
	}
}
