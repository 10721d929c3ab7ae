/*
 * Bridges a native player to .NET events. The private Internal...Callback methods receive
 * native-typed arguments, convert pointers to IntPtr, timestamps to DateTime and SDK enums to
 * managed enums, and then invoke the matching public event with this Player as sender. The
 * protected raise_ methods let derived classes fire the same events directly. Both Dispose paths
 * end in Inner_Dispose.
 */
using System;
using System.Runtime.InteropServices;

using Spark.Protocol.cppWrapper.Client;

using PlayerStatusSDK = Spark.Protocol.Client.SDK.Player.Status;

namespace Spark.Protocol.Interop.Client
{
	public partial class Player : IDisposable
	{
		#region Class methods
		public delegate void OnRawMediaBufferHandler(object sender, IntPtr mediabuffer_data, UInt32 mediabuffer_size);
		public event OnRawMediaBufferHandler OnRawMediaBuffer;
			/// <summary>
			/// Lets derived code fire OnRawMediaBuffer with any sender; it does nothing when no
			/// handler is subscribed.
			/// </summary>
			protected void raise_OnRawMediaBuffer(object sender, IntPtr mediabuffer_data, UInt32 mediabuffer_size)
			{
			if (OnRawMediaBuffer != null)
				OnRawMediaBuffer(sender, mediabuffer_data, mediabuffer_size);
			}


		/// <summary>
		/// The frame arrives as a pointer with a byte size and a separate stride, so handlers
		/// should not assume rows are packed to decoded_size_width. The source_geometry values are
		/// passed on exactly as received.
		/// </summary>
		public delegate void OnVideoFrameHandler (
		object sender,
		DateTime frame_timestamp,
		IntPtr decoded_data,
		UInt32 decoded_size,
		UInt16 decoded_stride,
		UInt16 decoded_size_width,
		UInt16 decoded_size_height,
		UInt32 source_geometry_left,
		UInt32 source_geometry_top,
		UInt32 source_geometry_width,
		UInt32 source_geometry_height);

		public event OnVideoFrameHandler OnVideoFrame;

			protected void raise_OnVideoFrame(object sender, DateTime frame_timestamp, IntPtr decoded_data, UInt32 decoded_size, UInt16 decoded_stride, UInt16 decoded_size_width, UInt16 decoded_size_height, UInt32 source_geometry_left, UInt32 source_geometry_top, UInt32 source_geometry_width, UInt32 source_geometry_height)
			{
			if (OnVideoFrame != null)
				OnVideoFrame(sender, frame_timestamp, decoded_data, decoded_size, decoded_stride, decoded_size_width, decoded_size_height, source_geometry_left, source_geometry_top, source_geometry_width, source_geometry_height);
			}
		public delegate void OnTextFrameHandler(object sender, DateTime frame_timestamp, String text_frame);
		public event OnTextFrameHandler OnTextFrame;

			protected void raise_OnTextFrame(object sender, DateTime frame_timestamp, String text_frame)
			{
			if (OnTextFrame != null)
				OnTextFrame(sender, frame_timestamp, text_frame);
			}

		public delegate void OnDecodeErrorHandler(object sender, DateTime frame_timestamp, UInt32 decode_error);
		public event OnDecodeErrorHandler OnDecodeError;
			protected void raise_OnDecodeError(object sender, DateTime frame_timestamp, UInt32 decode_error)
			{
			if (OnDecodeError != null)
				OnDecodeError(sender, frame_timestamp, decode_error);
			}
		public delegate void OnStatusHandler(object sender, PlayerStatus oldstatus, PlayerStatus newstatus);
		public event OnStatusHandler OnStatus;
			protected void raise_OnStatus(object sender, PlayerStatus oldstatus, PlayerStatus newstatus)
			{
			if (OnStatus != null)
				OnStatus(sender, oldstatus, newstatus);
			}

		public delegate void OnStatisticsHandler(object sender, Statistics statistics);
		public event OnStatisticsHandler OnStatistics;
			protected void raise_OnStatistics(object sender, Statistics statistics)
			{
			if (OnStatistics != null)
				OnStatistics(sender, statistics);
			}

		public delegate void OnErrorHandler(object sender, ErrorCode error);
		public event OnErrorHandler OnError;

		protected void raise_OnError(object sender, ErrorCode error)
		{
			if (OnError != null)
				OnError(sender, error);
		}

		/// <summary>
		/// U1 marshals the bool as a single byte rather than the default four-byte Win32 BOOL,
		/// matching a one-byte native bool.
		/// </summary>
		public delegate void OnDecimationStatusHandler(object sender, [MarshalAs(UnmanagedType.U1)] bool status);
		public event OnDecimationStatusHandler OnDecimationStatus;
			protected void raise_OnDecimationStatus(object sender, [MarshalAs(UnmanagedType.U1)] bool status)
			{
			if (OnDecimationStatus != null)
				OnDecimationStatus(sender, status);
			}

		/// <summary>
		/// A raw pointer to the native player; it can only be used inside unsafe code.
		/// </summary>
		internal unsafe Spark.Protocol.cppWrapper.Client.Player* m_player;
		internal Client m_client;

		/// <summary>
		/// Each delegate sits in a field, so it stays reachable for as long as this Player does.
		/// </summary>
		OnPlayerRawMediaBufferCallback m_onrawmediabuffer_callback;
		OnPlayerVideoFrameCallback m_onvideoframe_callback;
		OnPlayerTextFrameCallback m_ontextframe_callback;
		OnPlayerDecodeErrorCallback m_ondecodeerror_callback;
		OnPlayerStatusCallback m_onstatus_callback;
		OnPlayerStatisticsCallback m_onstatistics_callback;
		OnPlayerErrorCallback m_onerror_callback;
		OnPlayerDecimationStatusCallback m_ondecimationstatus_callback;

		/// <summary>
		/// Each GCHandle is paired with the delegate field of the same name above. An allocated
		/// GCHandle keeps its target from being collected until it is freed.
		/// </summary>
		GCHandle m_onrawmediabuffer_callback_handle;
		GCHandle m_onvideoframe_callback_handle;
		GCHandle m_ontextframe_callback_handle;
		GCHandle m_ondecodeerror_callback_handle;
		GCHandle m_onstatus_callback_handle;
		GCHandle m_onstatistics_callback_handle;
		GCHandle m_onerror_callback_handle;
		GCHandle m_ondecimationstatus_callback_handle;

		/// <summary>
		/// Only forwards to Inner_Dispose, so the disposing and non-disposing paths share one
		/// cleanup routine.
		/// </summary>
		private void Destruct()
		{
			Inner_Dispose();
		}

		/// <summary>
		/// Always returns true, whether or not any handler is subscribed. The native size is cast
		/// from UInt64 to UInt32 to fit the event signature.
		/// </summary>
		[return : MarshalAs(UnmanagedType.U1)]
		unsafe private bool InternalOnRawMediaBufferCallback (void* buffer,UInt64 size)	{
			IntPtr buffer_var = (IntPtr)buffer;
		   UInt32 size_var = (UInt32)size;
			// The local copy makes the null check and the call use the same delegate, even if a
			// handler unsubscribes in between.
			OnRawMediaBufferHandler handler = OnRawMediaBuffer;
			if (handler != null)
				handler(this, buffer_var, size_var);
			return true;
			}

		[return : MarshalAs(UnmanagedType.U1)]
		unsafe private bool InternalOnVideoFrameCallback (UInt64 frame_timestamp,byte* decoded_data,UInt32 decoded_size,UInt16 decoded_stride,UInt16 decoded_width,UInt16 decoded_height,UInt32 source_geometry_x,UInt32 source_geometry_y,UInt32 source_geometry_width,UInt32 source_geometry_height)	{
			IntPtr decoded_data_var = (IntPtr)decoded_data;
		 	DateTime frame_timestamp_var = Convert.ToDateTime(frame_timestamp);
		  	OnVideoFrameHandler handler = OnVideoFrame;
		   if (handler != null)
				handler(this, frame_timestamp_var, decoded_data_var, decoded_size, decoded_stride, decoded_width,decoded_height,
						source_geometry_x,source_geometry_y,source_geometry_width,source_geometry_height);
			return true;
		}

		/// <summary>
		/// Like the other callbacks, it returns true even when OnDecodeError has no subscribers.
		/// </summary>
		[return : MarshalAs(UnmanagedType.U1)]
		private bool InternalOnDecodeErrorCallback (UInt64 frame_timestamp,UInt32 decode_error)	{
		 DateTime frame_timestamp_var = Convert.ToDateTime(frame_timestamp);
			OnDecodeErrorHandler handler = OnDecodeError;
			if (handler != null)
				handler(this, frame_timestamp_var, decode_error);
			return true;
		}

		[return : MarshalAs(UnmanagedType.U1)]
		private bool InternalOnStatusCallback (PlayerStatusSDK oldstatus,PlayerStatusSDK newstatus)	{
			OnStatusHandler handler = OnStatus;
			if (handler != null)
				handler(this, (PlayerStatus)oldstatus, (PlayerStatus)newstatus);
			return true;
		}

		[return : MarshalAs(UnmanagedType.U1)]
		private bool InternalOnErrorCallback(Spark.Protocol.Client.SDK.Player.ErrorCode error)
		{
			OnErrorHandler handler = OnError;
			if (handler != null)
				handler(this, (ErrorCode)error);
			return true;
		}

		[return : MarshalAs(UnmanagedType.U1)]
		private bool InternalOnDecimationStatusCallback ([MarshalAs(UnmanagedType.U1)] bool status)	{
			OnDecimationStatusHandler handler = OnDecimationStatus;
			if (handler != null)
				handler(this, status);
			return true;
		}

      
      /// <summary>
      /// When disposing is true, the call comes from Dispose() and goes through Destruct. When it
      /// is false, it calls Inner_Dispose directly. Both paths reach the same cleanup.
      /// </summary>
      [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
                Destruct();
            else
                Inner_Dispose();
        }
        public void Dispose()
        {
            Dispose(true);
            // Called only after cleanup, so the runtime does not finalize this object and repeat
            // the release of the native resources.
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
