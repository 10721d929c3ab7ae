using System;

namespace Spark.Protocol.Interop.Packets.Device
{
	public partial class FirmwareUpgrade : Spark.Protocol.Interop.Packet.Ipc.InterModulePacket
	{
	    public FirmwareUpgrade(System.Collections.Generic.List<System.Guid> devices, string filename, System.Guid src_module, System.Collections.Generic.List<System.Guid> dst_modules)
	        : base(WireIdOf(typeof(FirmwareUpgrade)), src_module, dst_modules != null && dst_modules.Count > 0 ? dst_modules[0] : System.Guid.Empty, System.Guid.Empty)
	    {
	        SetField("devices", devices);
	        SetField("filename", filename);
	        SetField("dst_modules", dst_modules);
	    }

	    /// <summary>Each device's answer to the upgrade request.</summary>
	    public System.Collections.Generic.Dictionary<System.Guid, FirmwareUpgradeAnswer.DeviceAnswer> Result
	    {
	        get { return GetFieldOr<System.Collections.Generic.Dictionary<System.Guid, FirmwareUpgradeAnswer.DeviceAnswer>>("result", null) ?? new System.Collections.Generic.Dictionary<System.Guid, FirmwareUpgradeAnswer.DeviceAnswer>(); }
	    }

        internal static unsafe Spark.Protocol.Interop.Packet.Ipc.Packet Create(global::Record093* packet) { return new FirmwareUpgrade((Spark.Protocol.cppWrapper.Packets.Device.FirmwareUpgrade*)packet); }

		public delegate void OnStartedHandler(System.Object sender);
		public delegate void OnProgressHandler(System.Object sender, System.Int32 progress);
		public delegate void OnCompletedHandler(System.Object sender);
		public delegate void OnAbortedHandler(System.Object sender);

		private OnStartedCallback m_onstarted_callback;
		private OnProgressCallback m_onprogress_callback;
		private OnCompletedCallback m_oncompleted_callback;
		private OnAbortedCallback m_onaborted_callback;

		private System.Runtime.InteropServices.GCHandle m_onstarted_callback_handle;
		private System.Runtime.InteropServices.GCHandle m_onprogress_callback_handle;
		private System.Runtime.InteropServices.GCHandle m_oncompleted_callback_handle;
		private System.Runtime.InteropServices.GCHandle m_onaborted_callback_handle;

		internal unsafe FirmwareUpgrade(Spark.Protocol.cppWrapper.Packets.Device.FirmwareUpgrade* packet) : base((Spark.Protocol.cppWrapper.Packet.Ipc.InterModulePacket*)packet)
		{
			bool installed = false;
			try
			{
				this.InstallCallbacks();
				installed = true;
			}
			finally
			{
				if (!installed)
				{
					base.Dispose(true);
				}
			}
		}
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		internal bool UninstallCallbacks()
		{
			if (this.m_onstarted_callback_handle.IsAllocated)
			{
				this.m_onstarted_callback_handle.Free();
			}
			if (this.m_onprogress_callback_handle.IsAllocated)
			{
				this.m_onprogress_callback_handle.Free();
			}
			if (this.m_oncompleted_callback_handle.IsAllocated)
			{
				this.m_oncompleted_callback_handle.Free();
			}
			if (this.m_onaborted_callback_handle.IsAllocated)
			{
				this.m_onaborted_callback_handle.Free();
			}
			return true;
		}
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		private bool InternalOnStartedCallback()
		{
			Spark.Protocol.Interop.Packets.Device.FirmwareUpgrade.OnStartedHandler onstarted = this.OnStarted;
			if (onstarted != null)
			{
				onstarted(this);
			}
			return true;
		}
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		private bool InternalOnProgressCallback(System.Int32 progress)
		{
			Spark.Protocol.Interop.Packets.Device.FirmwareUpgrade.OnProgressHandler onprogress = this.OnProgress;
			if (onprogress != null)
			{
				onprogress(this, progress);
			}
			return true;
		}
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		private bool InternalOnCompletedCallback()
		{
			Spark.Protocol.Interop.Packets.Device.FirmwareUpgrade.OnCompletedHandler oncompleted = this.OnCompleted;
			if (oncompleted != null)
			{
				oncompleted(this);
			}
			return true;
		}
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		private bool InternalOnAbortedCallback()
		{
			Spark.Protocol.Interop.Packets.Device.FirmwareUpgrade.OnAbortedHandler onaborted = this.OnAborted;
			if (onaborted != null)
			{
				onaborted(this);
			}
			return true;
		}
		public event Spark.Protocol.Interop.Packets.Device.FirmwareUpgrade.OnStartedHandler OnStarted;
		public event Spark.Protocol.Interop.Packets.Device.FirmwareUpgrade.OnProgressHandler OnProgress;
		public event Spark.Protocol.Interop.Packets.Device.FirmwareUpgrade.OnCompletedHandler OnCompleted;
		public event Spark.Protocol.Interop.Packets.Device.FirmwareUpgrade.OnAbortedHandler OnAborted;
		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions()]
		protected override void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] System.Boolean disposing)
		{
			if (disposing)
			{
				try
				{
					this.UninstallCallbacks();
				}
				finally
				{
					base.Dispose(true);
				}
			}
			else
			{
				try
				{
					this.UninstallCallbacks();
				}
				finally
				{
					base.Dispose(false);
				}
			}
		}
	}
}
