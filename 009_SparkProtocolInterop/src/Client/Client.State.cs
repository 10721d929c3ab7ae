/*
 * Wraps a native client pointer in a managed class and turns its callbacks into .NET events.
 * Static methods convert Guids to native uuids and call the native store for saved clients and
 * keys; the only managed step is that unstore and cleanup also trim a shared static list of
 * instances. Instance members read m_client once, and when it is null they return false, zero or
 * Disconnected instead of calling native code. Native callbacks land in the private
 * Internal...Callback methods, which convert uuid, timestamp and enum arguments, resolve nodes
 * through GetNode and raise the matching event. Disposal runs in a fixed order: callback handles
 * are freed, the five mutex-guarded caches are emptied, the native client is finalized and
 * deleted, and only on the explicit path are the mutexes disposed.
 */
using System;

namespace Spark.Protocol.Interop.Client
{
	public partial class Client : System.IDisposable
	{
		/// <summary>
		/// Visibility tag stored beside each cached object; lookupModule hands out only VISIBLE
		/// entries, so a HIDDEN entry stays in its dictionary but reads as absent to callers.
		/// </summary>
		internal enum LOOKUP_OBJECT_STATUS
		{
			VISIBLE,
			HIDDEN
		}

		/// <summary>
		/// Shared by every instance; both it and the list may be null, and UnstoreClient and
		/// CleanupStoredClients then skip the managed bookkeeping and go straight to the native
		/// store.
		/// </summary>
		protected static System.Threading.Mutex s_clients_lookup_mtx = null;
		/// <summary>
		/// Managed Client instances matched by their Uid when a stored client is removed; guarded
		/// by s_clients_lookup_mtx.
		/// </summary>
		protected static System.Collections.Generic.List<Client> s_clients_lookup = null;

		// the native C++ client
		internal unsafe Spark.Protocol.cppWrapper.Client.Client* m_client;

		// the nodes lookup
		internal readonly System.Threading.Mutex m_nodes_lookup_mtx = new System.Threading.Mutex();
		/// <summary>
		/// Node cache keyed by Guid, each entry paired with its visibility; every read or write
		/// must hold m_nodes_lookup_mtx, and Internal_Dispose empties it under that lock.
		/// </summary>
		internal System.Collections.Generic.Dictionary<System.Guid, System.Tuple<Spark.Protocol.Interop.Client.Node, LOOKUP_OBJECT_STATUS>> m_nodes_lookup = new System.Collections.Generic.Dictionary<System.Guid, System.Tuple<Spark.Protocol.Interop.Client.Node, LOOKUP_OBJECT_STATUS>>();

		// the resources lookup
		internal readonly System.Threading.Mutex m_resources_lookup_mtx = new System.Threading.Mutex();
		/// <summary>
		/// Resource cache with the same Guid-to-(object, visibility) layout as the node cache,
		/// protected by its own mutex so resource access never waits on node access.
		/// </summary>
		internal System.Collections.Generic.Dictionary<System.Guid, System.Tuple<Spark.Protocol.Interop.Common.Resource, LOOKUP_OBJECT_STATUS>> m_resources_lookup = new System.Collections.Generic.Dictionary<System.Guid, System.Tuple<Spark.Protocol.Interop.Common.Resource, LOOKUP_OBJECT_STATUS>>();

		// the modules lookup
		internal readonly System.Threading.Mutex m_modules_lookup_mtx = new System.Threading.Mutex();
		/// <summary>
		/// Module cache read by lookupModule; only entries tagged VISIBLE are returned from it.
		/// </summary>
		internal System.Collections.Generic.Dictionary<System.Guid, System.Tuple<Spark.Protocol.Interop.Client.Module, LOOKUP_OBJECT_STATUS>> m_modules_lookup = new System.Collections.Generic.Dictionary<System.Guid, System.Tuple<Spark.Protocol.Interop.Client.Module, LOOKUP_OBJECT_STATUS>>();

		// the submodules lookup
		internal readonly System.Threading.Mutex m_submodules_lookup_mtx = new System.Threading.Mutex();
		/// <summary>
		/// Submodules are held as Module objects but in a dictionary apart from m_modules_lookup,
		/// with a separate mutex, so a Guid can be present in one cache and absent from the other.
		/// </summary>
		internal System.Collections.Generic.Dictionary<System.Guid, System.Tuple<Spark.Protocol.Interop.Client.Module, LOOKUP_OBJECT_STATUS>> m_submodules_lookup = new System.Collections.Generic.Dictionary<System.Guid, System.Tuple<Spark.Protocol.Interop.Client.Module, LOOKUP_OBJECT_STATUS>>();

		// the ipcpackets container
		internal readonly System.Threading.Mutex m_ipcpackets_mtx = new System.Threading.Mutex();
		/// <summary>
		/// IPC packets keyed by Guid, each paired with a DateTime; the whole map is emptied under
		/// m_ipcpackets_mtx during Internal_Dispose.
		/// </summary>
		internal System.Collections.Generic.Dictionary<System.Guid, System.Tuple<Spark.Protocol.Interop.Packet.Ipc.Packet, System.DateTime>> m_ipcpackets = new System.Collections.Generic.Dictionary<System.Guid, System.Tuple<Spark.Protocol.Interop.Packet.Ipc.Packet, System.DateTime>>();

		// the callbacks (imports)
		private OnAliveCallback m_onalive_callback = null;
		/// <summary>
		/// Each delegate field has a matching GCHandle below; UninstallCallbacks frees the handles
		/// but leaves these fields as they are.
		/// </summary>
		private OnDeadCallback m_ondead_callback = null;
		private OnConnectedCallback m_onconnected_callback = null;
		private OnDisconnectedCallback m_ondisconnected_callback = null;
		private OnSchemaCallback m_onschema_callback = null;
		private OnConfigCallback m_onconfig_callback = null;
		private OnPrivilegesCallback m_onprivileges_callback = null;
		private OnStatusesCallback m_onstatuses_callback = null;
		private OnAcquiredTokensCallback m_onacquiredtokens_callback = null;
		private OnAcquiredPrivilegesCallback m_onacquiredprivileges_callback = null;
		private OnNetworkEntitiesCallback m_onnetworkentities_callback = null;
		private OnCommitResultCallback m_oncommitresult_callback = null;
		private ReceiveIpcPacketCallback m_onreceivepacket_callback = null;
		private AuthenticateCallback m_onauthenticate_callback = null;
		private AuthenticateResultCallback m_onauthenticateresult_callback = null;
		private OnVideoFrameCallback m_onvideoframe_callback = null;
		private OnDecodeErrorCallback m_ondecodeerror_callback = null;
		private OnConnectionStatusCallback m_onconnectionstatus_callback = null;
		private OnResourcesUpdateCallback m_onresourcesupdate_callback = null;
		/// <summary>
		/// A GCHandle on a delegate keeps it from being collected while native code may still hold
		/// a pointer to it; UninstallCallbacks frees only handles whose IsAllocated is true, so a
		/// handle that was never allocated is skipped.
		/// </summary>
		private System.Runtime.InteropServices.GCHandle m_onalive_callback_handle;
		private System.Runtime.InteropServices.GCHandle m_ondead_callback_handle;
		private System.Runtime.InteropServices.GCHandle m_onconnected_callback_handle;
		private System.Runtime.InteropServices.GCHandle m_ondisconnected_callback_handle;
		private System.Runtime.InteropServices.GCHandle m_onschema_callback_handle;
		private System.Runtime.InteropServices.GCHandle m_onconfig_callback_handle;
		private System.Runtime.InteropServices.GCHandle m_onprivileges_callback_handle;
		private System.Runtime.InteropServices.GCHandle m_onstatuses_callback_handle;
		private System.Runtime.InteropServices.GCHandle m_onacquiredtokens_callback_handle;
		private System.Runtime.InteropServices.GCHandle m_onacquiredprivileges_callback_handle;
		private System.Runtime.InteropServices.GCHandle m_onnetworkentities_callback_handle;
		private System.Runtime.InteropServices.GCHandle m_oncommitresult_callback_handle;
		private System.Runtime.InteropServices.GCHandle m_onreceivepacket_callback_handle;
		private System.Runtime.InteropServices.GCHandle m_onauthenticate_callback_handle;
		private System.Runtime.InteropServices.GCHandle m_onauthenticateresult_callback_handle;
		private System.Runtime.InteropServices.GCHandle m_onvideoframe_callback_handle;
		private System.Runtime.InteropServices.GCHandle m_ondecodeerror_callback_handle;
		private System.Runtime.InteropServices.GCHandle m_onconnectionstatus_callback_handle;
		private System.Runtime.InteropServices.GCHandle m_onresourcesupdate_callback_handle;

		// the delegates
		public delegate void OnNodeAliveHandler(object sender, Spark.Protocol.Interop.Client.Node node);
		/// <summary>
		/// The node events are raised only when GetNode finds a node for the uid the native side
		/// reports; an unknown uid raises nothing.
		/// </summary>
		public event OnNodeAliveHandler OnNodeAlive;
		public delegate void OnNodeDeadHandler(object sender, Spark.Protocol.Interop.Client.Node node);
		public event OnNodeDeadHandler OnNodeDead;
		public delegate void OnNodeConnectedHandler(object sender, Spark.Protocol.Interop.Client.Node node);
		public event OnNodeConnectedHandler OnNodeConnected;
		public delegate void OnNodeDisconnectedHandler(object sender, Spark.Protocol.Interop.Client.Node node);
		public event OnNodeDisconnectedHandler OnNodeDisconnected;
		public delegate void OnNodeSchemaHandler(object sender, Spark.Protocol.Interop.Client.Node node);
		public event OnNodeSchemaHandler OnNodeSchema;
		/// <summary>
		/// Besides the node, the config event carries a list of Module objects for that node.
		/// </summary>
		public delegate void OnNodeConfigHandler(object sender, Spark.Protocol.Interop.Client.Node node, System.Collections.Generic.List<Spark.Protocol.Interop.Client.Module> modules);
		public event OnNodeConfigHandler OnNodeConfig;
		public delegate void OnNodePrivilegesHandler(object sender, Spark.Protocol.Interop.Client.Node node);
		public event OnNodePrivilegesHandler OnNodePrivileges;
		public delegate void OnNodeStatusesHandler(object sender, Spark.Protocol.Interop.Client.Node node);
		public event OnNodeStatusesHandler OnNodeStatuses;
		/// <summary>
		/// Token changes arrive as two lists, one of added and one of removed tokens, so handlers
		/// apply a delta rather than replace a full set.
		/// </summary>
		public delegate void OnAcquiredTokensHandler(object sender, System.Collections.Generic.List<Spark.Protocol.Interop.Common.Token> added, System.Collections.Generic.List<Spark.Protocol.Interop.Common.Token> removed);
		public event OnAcquiredTokensHandler OnAcquiredTokens;
		public delegate void OnAcquiredPrivilegesHandler(object sender, System.Collections.Generic.List<Spark.Protocol.Interop.Common.Privilege> added, System.Collections.Generic.List<Spark.Protocol.Interop.Common.Privilege> removed);
		public event OnAcquiredPrivilegesHandler OnAcquiredPrivileges;
		public delegate void OnNetworkEntitiesHandler(object sender, System.Collections.Generic.List<Spark.Protocol.Interop.Client.NetworkEntity> entities);
		public event OnNetworkEntitiesHandler OnNetworkEntities;
		public delegate void OnNodeCommitResultHandler(object sender, Spark.Protocol.Interop.Client.Node node, System.Collections.Generic.Dictionary<System.Guid, Spark.Protocol.Interop.Common.CommitResult> result);
		public event OnNodeCommitResultHandler OnNodeCommitResult;
		/// <summary>
		/// The only event handler here that returns a value, a Packet; if several handlers
		/// subscribe, invoking the event yields only the last handler's result.
		/// </summary>
		public delegate Spark.Protocol.Interop.Packet.Ipc.Packet OnReceivePacketHandler(object sender, Spark.Protocol.Interop.Packet.Ipc.Packet packet);
		public event OnReceivePacketHandler OnReceivePacket;
		/// <summary>
		/// U1 marshals the bool as a single byte rather than the four-byte Win32 BOOL, matching a
		/// one-byte C++ bool on the native side.
		/// </summary>
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		public delegate bool OnAuthenticateHandler(object sender, System.Guid node_uid);
		/// <summary>
		/// InternalOnAuthenticateCallback returns false when nobody subscribes, so with no handler
		/// every node is refused.
		/// </summary>
		public event OnAuthenticateHandler OnAuthenticate;
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		public delegate bool OnAuthenticateResultHandler(object sender, System.Guid node_uid, Spark.Protocol.Interop.Client.AuthenticateResult result);
		public event OnAuthenticateResultHandler OnAuthenticateResult;
		/// <summary>
		/// decoded_data arrives as a bare IntPtr with decoded_size bytes and decoded_stride per
		/// row; this class neither copies nor pins that memory, so handlers read it through the
		/// pointer during the call.
		/// </summary>
		public delegate void OnVideoFrameHandler(object sender, System.Guid player_uid, System.DateTime frame_timestamp, IntPtr decoded_data, uint decoded_size, ushort decoded_stride, ushort decoded_size_width, ushort decoded_size_height, uint source_geometry_left, uint source_geometry_top, uint source_geometry_width, uint source_geometry_height);
		public event OnVideoFrameHandler OnVideoFrame;
		/// <summary>
		/// decode_error is passed through as the raw unsigned value the native decoder reports,
		/// without translation.
		/// </summary>
		public delegate void OnDecodeErrorHandler(object sender, System.Guid player_uid, System.DateTime frame_timestamp, uint decode_error);
		public event OnDecodeErrorHandler OnDecodeError;
		/// <summary>
		/// Both statuses are native enum values cast numerically to the managed ConnectionStatus.
		/// </summary>
		public delegate void OnConnectionStatusHandler(object sender, Spark.Protocol.Interop.Client.ConnectionStatus oldstatus, Spark.Protocol.Interop.Client.ConnectionStatus newstatus);
		public event OnConnectionStatusHandler OnConnectionStatus;

		/// <summary>
		/// Converts the Guid to a native uuid and asks the native store alone; the managed
		/// s_clients_lookup list plays no part in the answer.
		/// </summary>
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		public static bool IsClientStored(System.Guid client_uid)
		{
			var uuid = Spark.Protocol.Interop.Convert.ToUid(client_uid);
			return Spark.Protocol.cppWrapper.NativeMethods.Spark_Protocol_Client_Stdlib_Client_IsStored(uuid);
		}
		/// <summary>
		/// Removes the managed instance from s_clients_lookup first, then the native entry; the
		/// return value comes from the native call only, so true or false says nothing about the
		/// managed list.
		/// </summary>
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		public static bool UnstoreClient(System.Guid client_uid)
		{
			// clear the client from the internal lookup
			if (s_clients_lookup_mtx != null)
			{
				// Blocks until the shared list is free; the same mutex guards
				// CleanupStoredClients, so the two never modify the list at once.
				s_clients_lookup_mtx.WaitOne();
				if (s_clients_lookup != null)
				{
					// Removing inside the foreach is followed at once by break, so the enumerator
					// never advances over the changed list; if two instances share the same Uid,
					// only the first found is removed.
					foreach (var client in s_clients_lookup)
					{
						if (client.Uid != client_uid)
							continue;
						s_clients_lookup.Remove(client);
						break;
					}
				}
				s_clients_lookup_mtx.ReleaseMutex();
			}

			// clear the client
			var uuid = Spark.Protocol.Interop.Convert.ToUid(client_uid);
			return Spark.Protocol.cppWrapper.NativeMethods.Spark_Protocol_Client_Stdlib_Client_Unstore(uuid);
		}
		/// <summary>
		/// Empties the whole managed list, then asks the native side to drop every stored client;
		/// as with UnstoreClient, only the native result is returned.
		/// </summary>
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		public static bool CleanupStoredClients()
		{
			// clear the clients from the internal lookup
			if (s_clients_lookup_mtx != null)
			{
				s_clients_lookup_mtx.WaitOne();
				if (s_clients_lookup != null)
				{
					s_clients_lookup.Clear();
				}
				s_clients_lookup_mtx.ReleaseMutex();
			}

			// clear the clients
			return Spark.Protocol.cppWrapper.NativeMethods.Spark_Protocol_Client_Stdlib_Client_Cleanup();
		}

		/// <summary>
		/// The key uid comes first and the client uid second, in both the public signature and the
		/// native call, so swapping the two arguments would file the key under a wrong client
		/// without any error.
		/// </summary>
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		public static bool SaveStoredClientKey(System.Guid key_uid, System.Guid client_uid)
		{
			var client_uid_ = Spark.Protocol.Interop.Convert.ToUid(client_uid);
			var key_uid_ = Spark.Protocol.Interop.Convert.ToUid(key_uid);
			return Spark.Protocol.cppWrapper.NativeMethods.Spark_Protocol_Client_Stdlib_Client_StoreKey(key_uid_, client_uid_);
		}
		/// <summary>
		/// Removes a single stored key by its own uid; the client it was saved under is not needed.
		/// </summary>
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		public static bool EraseStoredClientKey(System.Guid key_uid)
		{
			var uuid = Spark.Protocol.Interop.Convert.ToUid(key_uid);
			return Spark.Protocol.cppWrapper.NativeMethods.Spark_Protocol_Client_Stdlib_Client_UnstoreKey(uuid);
		}
		/// <summary>
		/// Removes every key stored for the given client; unlike the other store methods it returns
		/// nothing, so callers get no success flag.
		/// </summary>
		public static void EraseStoredClientKeys(System.Guid client_uid)
		{
			var client_uid_ = Spark.Protocol.Interop.Convert.ToUid(client_uid);
			Spark.Protocol.cppWrapper.NativeMethods.Spark_Protocol_Client_Stdlib_Client_UnstoreKeys(client_uid_);
		}

		/// <summary>
		/// Returns null both when the uid is missing and when it is tagged HIDDEN; ContainsKey and
		/// the indexer run under the same lock, so the entry cannot vanish between the check and
		/// the read.
		/// </summary>
		internal Spark.Protocol.Interop.Client.Module lookupModule(System.Guid module_uid)
		{
			Spark.Protocol.Interop.Client.Module moduleObj = null;
			m_modules_lookup_mtx.WaitOne();
			if (m_modules_lookup.ContainsKey(module_uid) && m_modules_lookup[module_uid].Item2 == LOOKUP_OBJECT_STATUS.VISIBLE)
				moduleObj = m_modules_lookup[module_uid].Item1;
			m_modules_lookup_mtx.ReleaseMutex();
			return moduleObj;
		}

		// the callback methods
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		private bool InternalOnAliveCallback(boost.uuids.uuid node_uid)
		{
			// Converts the native uuid to a Guid so it can key the managed node lookup.
			var nodeObject = this.GetNode(Spark.Protocol.Interop.Convert.ToGuid(node_uid));
			// When GetNode yields null the event is skipped, yet the native side still gets true;
			// this callback never returns false.
			if (nodeObject != null)
			{
				if (OnNodeAlive != null) OnNodeAlive(this, nodeObject);
			}
			return true;
		}
		/// <summary>
		/// Same steps as the alive callback: convert the uid, resolve the node, raise OnNodeDead if
		/// found, always return true.
		/// </summary>
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		private bool InternalOnDeadCallback(boost.uuids.uuid node_uid)
		{
			var nodeObject = this.GetNode(Spark.Protocol.Interop.Convert.ToGuid(node_uid));
			if (nodeObject != null)
			{
				if (OnNodeDead != null) OnNodeDead(this, nodeObject);
			}
			return true;
		}
		/// <summary>
		/// Follows the same resolve-then-raise steps for OnNodeConnected.
		/// </summary>
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		private bool InternalOnConnectedCallback(boost.uuids.uuid node_uid)
		{
			var nodeObject = this.GetNode(Spark.Protocol.Interop.Convert.ToGuid(node_uid));
			if (nodeObject != null)
			{
				if (OnNodeConnected != null) OnNodeConnected(this, nodeObject);
			}
			return true;
		}
		/// <summary>
		/// Follows the same resolve-then-raise steps for OnNodeDisconnected.
		/// </summary>
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		private bool InternalOnDisconnectedCallback(boost.uuids.uuid node_uid)
		{
			var nodeObject = this.GetNode(Spark.Protocol.Interop.Convert.ToGuid(node_uid));
			if (nodeObject != null)
			{
				if (OnNodeDisconnected != null) OnNodeDisconnected(this, nodeObject);
			}
			return true;
		}
		/// <summary>
		/// Follows the same resolve-then-raise steps for OnNodeSchema.
		/// </summary>
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		private bool InternalOnSchemaCallback(boost.uuids.uuid node_uid)
		{
			var nodeObject = this.GetNode(Spark.Protocol.Interop.Convert.ToGuid(node_uid));
			if (nodeObject != null)
			{
				if (OnNodeSchema != null) OnNodeSchema(this, nodeObject);
			}
			return true;
		}
		/// <summary>
		/// Follows the same resolve-then-raise steps for OnNodePrivileges.
		/// </summary>
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		private bool InternalOnPrivilegesCallback(boost.uuids.uuid node_uid)
		{
			var nodeObject = this.GetNode(Spark.Protocol.Interop.Convert.ToGuid(node_uid));
			if (nodeObject != null)
			{
				if (OnNodePrivileges != null) OnNodePrivileges(this, nodeObject);
			}
			return true;
		}
		/// <summary>
		/// Follows the same resolve-then-raise steps for OnNodeStatuses.
		/// </summary>
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		private bool InternalOnStatusesCallback(boost.uuids.uuid node_uid)
		{
			var nodeObject = this.GetNode(Spark.Protocol.Interop.Convert.ToGuid(node_uid));
			if (nodeObject != null)
			{
				if (OnNodeStatuses != null) OnNodeStatuses(this, nodeObject);
			}
			return true;
		}
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		private bool InternalOnAuthenticateCallback(boost.uuids.uuid node_uid)
		{
			// Default of false means a node is refused unless a handler answers true; unlike the
			// node callbacks, this one needs no lookup and passes only the uid.
			bool authenticated = false;
			var node_uid_ = Spark.Protocol.Interop.Convert.ToGuid(node_uid);
			if (OnAuthenticate != null) authenticated = OnAuthenticate(this, node_uid_);
			return authenticated;
		}
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		private bool InternalOnAuthenticateResultCallback(boost.uuids.uuid node_uid, Spark.Protocol.Client.authenticateresult_t result)
		{
			bool authenticated = false;
			var node_uid_ = Spark.Protocol.Interop.Convert.ToGuid(node_uid);
			// The cast keeps the numeric value of the native result; the managed
			// AuthenticateResult names line up only as far as both enums use the same values.
			if (OnAuthenticateResult != null) authenticated = OnAuthenticateResult(this, node_uid_, (Spark.Protocol.Interop.Client.AuthenticateResult)(result));
			return authenticated;
		}
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		private unsafe bool InternalOnVideoFrameCallback(boost.uuids.uuid player_uid, ulong frame_timestamp, byte* decoded_data, uint decoded_size, ushort decoded_stride, ushort decoded_width, ushort decoded_height, uint source_geometry_x, uint source_geometry_y, uint source_geometry_width, uint source_geometry_height)
		{
			// Turns the raw byte pointer into an IntPtr so handlers written without unsafe code
			// can receive it.
			var decoded_data_ptr = (IntPtr)(decoded_data);
			// The native timestamp is an unsigned 64-bit count; Convert.ToDateTime turns it into a
			// DateTime before it reaches handlers.
			var frame_timestamp_ = Spark.Protocol.Interop.Convert.ToDateTime(frame_timestamp);
			var player_uid_ = Spark.Protocol.Interop.Convert.ToGuid(player_uid);
			if (OnVideoFrame != null) OnVideoFrame(this, player_uid_, frame_timestamp_, decoded_data_ptr, decoded_size, decoded_stride, decoded_width, decoded_height, source_geometry_x, source_geometry_y, source_geometry_width, source_geometry_height);
			return true;
		}
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		private bool InternalOnDecodeErrorCallback(boost.uuids.uuid player_uid, ulong frame_timestamp, uint decode_error)
		{
			// Same conversions as the video frame callback, so both events report the player and
			// timestamp in one form.
			var frame_timestamp_ = Spark.Protocol.Interop.Convert.ToDateTime(frame_timestamp);
			var player_uid_ = Spark.Protocol.Interop.Convert.ToGuid(player_uid);
			if (OnDecodeError != null) OnDecodeError(this, player_uid_, frame_timestamp_, decode_error);
			return true;
		}
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		private bool InternalOnConnectionStatusCallback(Spark.Protocol.Client.Client.NetworkConnectionStatus oldstatus, Spark.Protocol.Client.Client.NetworkConnectionStatus newstatus)
		{
			// Always returns true whether or not anyone subscribes, so the native side never sees
			// a refusal from this callback.
			if (OnConnectionStatus != null) OnConnectionStatus(this, (Spark.Protocol.Interop.Client.ConnectionStatus)(oldstatus), (Spark.Protocol.Interop.Client.ConnectionStatus)(newstatus));
			return true;
		}

		// the client methods
		unsafe private void Internal_Dispose()
		{
			// m_disposed is set before any cleanup step, and the packet timeout flag is cleared.
			m_disposed = true;
			m_timeoutpackets_flag = false;

			// remove callback connections
			this.UninstallCallbacks();

			// free the lookups
			m_nodes_lookup_mtx.WaitOne();
			this.m_nodes_lookup.Clear();
			m_nodes_lookup_mtx.ReleaseMutex();

			// free the resources lookup
			m_resources_lookup_mtx.WaitOne();
			this.m_resources_lookup.Clear();
			m_resources_lookup_mtx.ReleaseMutex();

			// free the modules lookup
			m_modules_lookup_mtx.WaitOne();
			this.m_modules_lookup.Clear();
			m_modules_lookup_mtx.ReleaseMutex();

			// free the submodules lookup
			m_submodules_lookup_mtx.WaitOne();
			this.m_submodules_lookup.Clear();
			m_submodules_lookup_mtx.ReleaseMutex();

			// clear the ipcpackets
			m_ipcpackets_mtx.WaitOne();
			m_ipcpackets.Clear();
			m_ipcpackets_mtx.ReleaseMutex();

			// free the native resources
			var client = m_client;
			// The null check makes a second dispose harmless: the first run finalizes, deletes and
			// nulls the pointer, so a later run finds nothing to free.
			if (client != null)
			{
				// The native client is finalized before its memory is released with the wrapper's
				// delete.
				Spark.Protocol.cppWrapper.NativeMethods.Spark_Protocol_Client_Stdlib_Client__Finalize(client);
				Spark.Protocol.cppWrapper.NativeMethods.delete((void*)client, 176ul);
				client = null; }
			// Writing null back to m_client is what makes every property and method above fall
			// back to its default (false, 0 or Disconnected) after disposal.
			m_client = client;
		}
		/// <summary>
		/// Finalizer path: marks the object disposed and runs the same cleanup as the explicit
		/// path, but the mutexes are not disposed here.
		/// </summary>
		unsafe private void Internal_Finalize()
		{
			m_disposed = true;
			this.Internal_Dispose();
		}

		/// <summary>
		/// Returns true only on the first call after callbacks were installed;
		/// m_callbacks_installed is cleared before the handles are freed, so a repeat call returns
		/// false and frees nothing.
		/// </summary>
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		internal bool UninstallCallbacks()
		{
			if (this.m_callbacks_installed == true)
			{
				this.m_callbacks_installed = false;

				// release the callbacks
				if (m_onalive_callback_handle.IsAllocated == true) m_onalive_callback_handle.Free();
				if (m_ondead_callback_handle.IsAllocated == true) m_ondead_callback_handle.Free();
				if (m_onconnected_callback_handle.IsAllocated == true) m_onconnected_callback_handle.Free();
				if (m_ondisconnected_callback_handle.IsAllocated == true) m_ondisconnected_callback_handle.Free();
				if (m_onschema_callback_handle.IsAllocated == true) m_onschema_callback_handle.Free();
				if (m_onconfig_callback_handle.IsAllocated == true) m_onconfig_callback_handle.Free();
				if (m_onprivileges_callback_handle.IsAllocated == true) m_onprivileges_callback_handle.Free();
				if (m_onstatuses_callback_handle.IsAllocated == true) m_onstatuses_callback_handle.Free();
				if (m_onacquiredtokens_callback_handle.IsAllocated == true) m_onacquiredtokens_callback_handle.Free();
				if (m_onacquiredprivileges_callback_handle.IsAllocated == true) m_onacquiredprivileges_callback_handle.Free();
				if (m_onnetworkentities_callback_handle.IsAllocated == true) m_onnetworkentities_callback_handle.Free();
				if (m_oncommitresult_callback_handle.IsAllocated == true) m_oncommitresult_callback_handle.Free();
				if (m_onreceivepacket_callback_handle.IsAllocated == true) m_onreceivepacket_callback_handle.Free();
				if (m_onauthenticate_callback_handle.IsAllocated == true) m_onauthenticate_callback_handle.Free();
				if (m_onauthenticateresult_callback_handle.IsAllocated == true) m_onauthenticateresult_callback_handle.Free();
				if (m_onvideoframe_callback_handle.IsAllocated == true) m_onvideoframe_callback_handle.Free();
				if (m_ondecodeerror_callback_handle.IsAllocated == true) m_ondecodeerror_callback_handle.Free();
				if (m_onconnectionstatus_callback_handle.IsAllocated == true) m_onconnectionstatus_callback_handle.Free();
				if (m_onresourcesupdate_callback_handle.IsAllocated == true) m_onresourcesupdate_callback_handle.Free();
				return true;
			}
			return false;
		}

		/// <summary>
		/// False both when the native client reports not running and when there is no native client
		/// at all.
		/// </summary>
		public bool IsRunning
		{
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
			get { unsafe { var client = m_client; return (client != null) ? Spark.Protocol.cppWrapper.NativeMethods.Spark_Protocol_Client_Stdlib_Client_IsRunning(client) : false; } }
		}

		/// <summary>
		/// Reads return 0 and writes are silently dropped once the native client is gone.
		/// </summary>
		public unsafe ushort ServerPort
		{
			get { var client = m_client; return (client != null) ? Spark.Protocol.cppWrapper.NativeMethods.Spark_Protocol_Client_Stdlib_Client_GetPort(client) : (ushort)0; }
			set { var client = m_client; if (client != null) Spark.Protocol.cppWrapper.NativeMethods.Spark_Protocol_Client_Stdlib_Client_SetPort(client, value); }
		}

		/// <summary>
		/// Returns false and ignores writes when there is no native client, the same as Streaming
		/// below.
		/// </summary>
		public unsafe bool SignalLocalChanges
		{ 
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
			get { var client = m_client; return (client != null) ? Spark.Protocol.cppWrapper.NativeMethods.Spark_Protocol_Client_Stdlib_Client_GetNotifyChanges(client) : false; }
			[param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
			set { var client = m_client; if (client != null) Spark.Protocol.cppWrapper.NativeMethods.Spark_Protocol_Client_Stdlib_Client_SetNotifyChanges(client, value); }
		}

		/// <summary>
		/// Getter and setter go straight to the native client; there is no managed copy of the
		/// value.
		/// </summary>
		public unsafe bool Streaming
		{
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
			get { var client = m_client; return (client != null) ? Spark.Protocol.cppWrapper.NativeMethods.Spark_Protocol_Client_Stdlib_Client_GetStreaming(client) : false; }
			[param: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
			set { var client = m_client; if (client != null) Spark.Protocol.cppWrapper.NativeMethods.Spark_Protocol_Client_Stdlib_Client_SetStreaming(client, value); }
		}

		/// <summary>
		/// False can mean either that the player is not decoding or that the native client is gone.
		/// </summary>
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		public unsafe bool IsDecoding(System.Guid player_uid)
		{
			if (m_client != null)
			{
				var player_uid_ = Spark.Protocol.Interop.Convert.ToUid(player_uid);
				return Spark.Protocol.cppWrapper.NativeMethods.Spark_Protocol_Client_Stdlib_Client_IsDecoding(m_client, player_uid_);
			}
			return false;
		}
		/// <summary>
		/// Switches decoding for one player on or off; a no-op with no native client.
		/// </summary>
		public unsafe void Decode(System.Guid player_uid, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool value)
		{
			if (m_client != null)
			{
				var player_uid_ = Spark.Protocol.Interop.Convert.ToUid(player_uid);
				Spark.Protocol.cppWrapper.NativeMethods.Spark_Protocol_Client_Stdlib_Client_Decode(m_client, player_uid_, value);
			}
		}

		/// <summary>
		/// Created lazily on the first read of StatusesPreferences rather than at construction, so
		/// it stays null until then.
		/// </summary>
		internal System.Threading.Mutex m_statuses_preferences_mtx = null;
		internal System.Collections.Generic.List<Spark.Protocol.Interop.Common.StatusesPreference> m_statuses_preferences = new System.Collections.Generic.List<Spark.Protocol.Interop.Common.StatusesPreference>();
		public System.Collections.Generic.List<Spark.Protocol.Interop.Common.StatusesPreference> StatusesPreferences
		{
			get
			{
				if (m_statuses_preferences_mtx == null) m_statuses_preferences_mtx = new System.Threading.Mutex();
				m_statuses_preferences_mtx.WaitOne();
				// Returns a copy made under the lock, so callers can iterate or change the list
				// without holding the mutex or touching the stored one.
				var _return_value = new System.Collections.Generic.List<Spark.Protocol.Interop.Common.StatusesPreference>(this.m_statuses_preferences);
				m_statuses_preferences_mtx.ReleaseMutex();
				return _return_value;
			}
		}

		/// <summary>
		/// Returns the native count for the given player, or 0 when there is no native client.
		/// </summary>
		public unsafe int Ips(System.Guid player_uid)
		{
			if (m_client != null)
			{
				var player_uid_ = Spark.Protocol.Interop.Convert.ToUid(player_uid);
				return Spark.Protocol.cppWrapper.NativeMethods.Spark_Protocol_Client_Stdlib_Client_Ips(m_client, player_uid_);
			}
			return 0;
		}

		/// <summary>
		/// False when no native client exists, regardless of any resources held in
		/// m_resources_lookup.
		/// </summary>
		public unsafe bool HasResources
		{
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
			get { var client = m_client; return (client != null) ? Spark.Protocol.cppWrapper.NativeMethods.Spark_Protocol_Client_Stdlib_Client_HasResources(client) : false; }
		}

		/// <summary>
		/// Returns the native result of committing local changes, or false with no native client.
		/// </summary>
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		public unsafe bool CommitChanges()
		{
			var client = m_client;
			return (client != null) ? Spark.Protocol.cppWrapper.NativeMethods.Spark_Protocol_Client_Stdlib_Client_CommitChanges(client) : false;
		}
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		public unsafe bool DiscardChanges()
		{
			var client = m_client;
			return (client != null) ? Spark.Protocol.cppWrapper.NativeMethods.Spark_Protocol_Client_Stdlib_Client_DiscardChanges(client) : false;
		}

		/// <summary>
		/// Calls the native pending-local-changes query, a different native function from the one
		/// behind HasChanges.
		/// </summary>
		public unsafe bool HasPendingChanges
		{
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
			get { var client = m_client; return (client != null) ? Spark.Protocol.cppWrapper.NativeMethods.Spark_Protocol_Client_Stdlib_Client_HasPendingLocalChanges(client) : false; }
		}

		public unsafe bool HasChanges
		{
			[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
			get { var client = m_client; return (client != null) ? Spark.Protocol.cppWrapper.NativeMethods.Spark_Protocol_Client_Stdlib_Client_HasLocalChanges(client) : false; }
		}

		/// <summary>
		/// Starts every submodule in one native call; false with no native client.
		/// </summary>
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		public unsafe bool StartSubModules()
		{
			var client = m_client;
			return (client != null) ? Spark.Protocol.cppWrapper.NativeMethods.Spark_Protocol_Client_Stdlib_Client_StartSubModules(client) : false;
		}
		/// <summary>
		/// Starts one submodule by uid; false with no native client.
		/// </summary>
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		public unsafe bool StartSubModule(System.Guid submoduleuid)
		{
			if (m_client != null)
			{
				var submoduleuid_ = Spark.Protocol.Interop.Convert.ToUid(submoduleuid);
				return Spark.Protocol.cppWrapper.NativeMethods.Spark_Protocol_Client_Stdlib_Client_StartSubModule(m_client, submoduleuid_);
			}
			return false;
		}

		/// <summary>
		/// Stops every submodule in one native call; false with no native client.
		/// </summary>
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		public unsafe bool StopSubModules()
		{
			var client = m_client;
			return (client != null) ? Spark.Protocol.cppWrapper.NativeMethods.Spark_Protocol_Client_Stdlib_Client_StopSubModules(client) : false;
		}
		/// <summary>
		/// Stops one submodule by uid; false with no native client.
		/// </summary>
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		public unsafe bool StopSubModule(System.Guid submoduleuid)
		{
			if (m_client != null)
			{
				var submoduleuid_ = Spark.Protocol.Interop.Convert.ToUid(submoduleuid);
				return Spark.Protocol.cppWrapper.NativeMethods.Spark_Protocol_Client_Stdlib_Client_StopSubModule(m_client, submoduleuid_);
			}
			return false;
		}

		/// <summary>
		/// Native unmap for one submodule; the managed m_submodules_lookup is not touched here.
		/// </summary>
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		public unsafe bool UnmapSubModule(System.Guid submoduleuid)
		{
			if (m_client != null)
			{
				var submoduleuid_ = Spark.Protocol.Interop.Convert.ToUid(submoduleuid);
				return Spark.Protocol.cppWrapper.NativeMethods.Spark_Protocol_Client_Stdlib_Client_UnmapSubModule(m_client, submoduleuid_);
			}
			return false;
		}
		/// <summary>
		/// Native destroy for one submodule; like unmap, it leaves the managed submodule cache as
		/// it is.
		/// </summary>
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		public unsafe bool DestroySubModule(System.Guid submoduleuid)
		{
			if (m_client != null)
			{
				var submoduleuid_ = Spark.Protocol.Interop.Convert.ToUid(submoduleuid);
				return Spark.Protocol.cppWrapper.NativeMethods.Spark_Protocol_Client_Stdlib_Client_DestroySubModule(m_client, submoduleuid_);
			}
			return false;
		}

		/// <summary>
		/// Each node-state query below returns false with no native client, so false can also mean
		/// the client is disposed.
		/// </summary>
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		public unsafe bool IsNodeAlive(System.Guid node_uid)
		{
			if (m_client != null)
			{
				var node_uid_ = Spark.Protocol.Interop.Convert.ToUid(node_uid);
				return Spark.Protocol.cppWrapper.NativeMethods.Spark_Protocol_Client_Stdlib_Client_IsNodeAlive(m_client, node_uid_);
			}
			return false;
		}
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		public unsafe bool IsNodeConnected(System.Guid node_uid)
		{
			if (m_client != null)
			{
				var node_uid_ = Spark.Protocol.Interop.Convert.ToUid(node_uid);
				return Spark.Protocol.cppWrapper.NativeMethods.Spark_Protocol_Client_Stdlib_Client_IsNodeConnected(m_client, node_uid_);
			}
			return false;
		}
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		public unsafe bool IsNodeSchemaAvailable(System.Guid node_uid)
		{
			if (m_client != null)
			{
				var node_uid_ = Spark.Protocol.Interop.Convert.ToUid(node_uid);
				return Spark.Protocol.cppWrapper.NativeMethods.Spark_Protocol_Client_Stdlib_Client_IsNodeSchemaAvailable(m_client, node_uid_);
			}
			return false;
		}
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		public unsafe bool IsNodeConfigAvailable(System.Guid node_uid)
		{
			if (m_client != null)
			{
				var node_uid_ = Spark.Protocol.Interop.Convert.ToUid(node_uid);
				return Spark.Protocol.cppWrapper.NativeMethods.Spark_Protocol_Client_Stdlib_Client_IsNodeConfigAvailable(m_client, node_uid_);
			}
			return false;
		}
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		public unsafe bool IsNodePrivilegesAvailable(System.Guid node_uid)
		{
			if (m_client != null)
			{
				var node_uid_ = Spark.Protocol.Interop.Convert.ToUid(node_uid);
				return Spark.Protocol.cppWrapper.NativeMethods.Spark_Protocol_Client_Stdlib_Client_IsNodePrivilegesAvailable(m_client, node_uid_);
			}
			return false;
		}
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		public unsafe bool IsNodeStatusesAvailable(System.Guid node_uid)
		{
			if (m_client != null)
			{
				var node_uid_ = Spark.Protocol.Interop.Convert.ToUid(node_uid);
				return Spark.Protocol.cppWrapper.NativeMethods.Spark_Protocol_Client_Stdlib_Client_IsNodeStatusesAvailable(m_client, node_uid_);
			}
			return false;
		}
		/// <summary>
		/// Asks the native side whether the node is ready; like the other node queries, false may
		/// also mean there is no client.
		/// </summary>
		[return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
		public unsafe bool IsNodeReady(System.Guid node_uid)
		{
			if (m_client != null)
			{
				var node_uid_ = Spark.Protocol.Interop.Convert.ToUid(node_uid);
				return Spark.Protocol.cppWrapper.NativeMethods.Spark_Protocol_Client_Stdlib_Client_IsNodeReady(m_client, node_uid_);
			}
			return false;
		}

		/// <summary>
		/// Reports Disconnected when no native client exists; otherwise casts the native status
		/// value numerically.
		/// </summary>
		public unsafe Spark.Protocol.Interop.Client.ConnectionStatus ConnectionStatus
		{
			get { var client = m_client; return (client != null) ? (Spark.Protocol.Interop.Client.ConnectionStatus)Spark.Protocol.cppWrapper.NativeMethods.Spark_Protocol_Client_Stdlib_Client_NetworkGetStatus(client) : Spark.Protocol.Interop.Client.ConnectionStatus.Disconnected; }
		}

		// disposable interface
		protected bool m_callbacks_installed = false;
		/// <summary>
		/// Set by every dispose path before cleanup begins.
		/// </summary>
		protected bool m_disposed = false;
		/// <summary>
		/// Cleared by Internal_Dispose as the first step after marking the object disposed.
		/// </summary>
		internal bool m_timeoutpackets_flag = false;
		internal bool m_timeoutpackets_busy = false;
		internal System.Threading.Timer m_timeoutpackets_timer = null;
		[System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
		{
			// True when called through Dispose(), false when called from the finalizer.
			if (disposing)
			{
				if (m_disposed) return;
				try
				{
					m_disposed = true;
					this.Internal_Dispose();
				}
				finally
				{
					// Mutexes are disposed in finally so they go even if Internal_Dispose throws;
					// the finalizer path never disposes them.
					m_ipcpackets_mtx.Dispose();
					m_submodules_lookup_mtx.Dispose();
					m_modules_lookup_mtx.Dispose();
					m_resources_lookup_mtx.Dispose();
					m_nodes_lookup_mtx.Dispose();
				}
			}
			else
			{
				this.Internal_Finalize();
			}
		}
		/// <summary>
		/// Runs the full cleanup and suppresses finalization, so Internal_Dispose does not run
		/// again from the finalizer.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			System.GC.SuppressFinalize(this);
		}
		/// <summary>
		/// Finalizer path: Dispose(false) frees the native client but leaves the mutexes to the
		/// garbage collector.
		/// </summary>
		~Client()
		{
			Dispose(false);
		}
	}
}
