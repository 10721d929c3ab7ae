/*
 * The client's construction, start and packet sending, the node lookup and the callbacks it
 * installs on the native client. A sent packet waits in m_ipcpackets for its answer until its
 * AnswerTimeout passes; the timeout timer then raises its answer as null. An answer arriving
 * through the receive callback is made by the packet registry's factory for its wire type and
 * raised on the request that waits for it; a packet nobody waits for goes to OnReceivePacket.
 */
using System;
using System.Runtime.InteropServices;

namespace Spark.Protocol.Interop.Client
{
	public partial class Client
	{
		private readonly System.Guid m_uid;

		public unsafe Client(System.Guid uid, string username, string password)
		{
			m_uid = uid;
			var block = (Spark.Protocol.cppWrapper.Client.Client*)Spark.Protocol.cppWrapper.NativeMethods.@new(176ul);
			m_client = Spark.Protocol.cppWrapper.NativeMethods.Spark_Protocol_Client_Stdlib_Client_Construct(block, Spark.Protocol.Interop.Convert.ToUid(uid), username, password);
			InstallCallbacks();

			if (s_clients_lookup_mtx == null) s_clients_lookup_mtx = new System.Threading.Mutex();
			s_clients_lookup_mtx.WaitOne();
			if (s_clients_lookup == null) s_clients_lookup = new System.Collections.Generic.List<Client>();
			s_clients_lookup.Add(this);
			s_clients_lookup_mtx.ReleaseMutex();
		}

		/// <summary>A client of the configuration's identity, authenticating with its credentials.</summary>
		public Client(Spark.Protocol.Interop.Common.NetworkConfiguration configuration)
			: this(configuration.Identity.Uid, configuration.Authentication.Username, configuration.Authentication.Password)
		{
		}

		public System.Guid Uid
		{
			get { return m_uid; }
		}

		/// <summary>Connects to the node at host:port; false when no node answers there.</summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool Start(string host, ushort port)
		{
			var client = m_client;
			return (client != null) ? Spark.Protocol.cppWrapper.NativeMethods.Spark_Protocol_Client_Stdlib_Client_Start(client, host, port) : false;
		}

		/// <summary>Sends the packet; when it needs an answer, it waits for it until its AnswerTimeout.</summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool Send(Spark.Protocol.Interop.Packet.Ipc.Packet packet)
		{
			var client = m_client;
			if (client == null || packet == null || packet.m_packet == null) return false;
			var packet_uid = Spark.Protocol.Interop.Convert.ToGuid(Spark.Protocol.cppWrapper.NativeMethods.Spark_Protocol_Packet_Ipc_Packet_GetUid(packet.m_packet));
			if (packet.NeedsAnswer())
			{
				m_ipcpackets_mtx.WaitOne();
				m_ipcpackets[packet_uid] = new System.Tuple<Spark.Protocol.Interop.Packet.Ipc.Packet, System.DateTime>(packet, System.DateTime.UtcNow + packet.AnswerTimeout);
				if (m_timeoutpackets_timer == null) m_timeoutpackets_timer = new System.Threading.Timer(TimeoutPackets, null, 100, 100);
				m_timeoutpackets_flag = true;
				m_ipcpackets_mtx.ReleaseMutex();
			}
			if (Spark.Protocol.cppWrapper.NativeMethods.Spark_Protocol_Client_Stdlib_Client_Send(client, packet.m_packet)) return true;
			m_ipcpackets_mtx.WaitOne();
			m_ipcpackets.Remove(packet_uid);
			m_ipcpackets_mtx.ReleaseMutex();
			return false;
		}

		private void TimeoutPackets(object state)
		{
			if (!m_timeoutpackets_flag || m_timeoutpackets_busy) return;
			m_timeoutpackets_busy = true;
			var expired = new System.Collections.Generic.List<Spark.Protocol.Interop.Packet.Ipc.Packet>();
			try
			{
				m_ipcpackets_mtx.WaitOne();
				foreach (var kvp in new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<System.Guid, System.Tuple<Spark.Protocol.Interop.Packet.Ipc.Packet, System.DateTime>>>(m_ipcpackets))
				{
					if (kvp.Value.Item1.AnswerTimeouts && kvp.Value.Item2 <= System.DateTime.UtcNow)
					{
						m_ipcpackets.Remove(kvp.Key);
						expired.Add(kvp.Value.Item1);
					}
				}
				m_ipcpackets_mtx.ReleaseMutex();
			}
			catch (System.ObjectDisposedException)
			{
				return;
			}
			finally
			{
				m_timeoutpackets_busy = false;
			}
			foreach (var packet in expired) packet.RaiseAnswer(null);
		}

		/// <summary>The node of that uid, made on first use.</summary>
		internal unsafe Spark.Protocol.Interop.Client.Node GetNode(System.Guid node_uid)
		{
			Spark.Protocol.Interop.Client.Node node = null;
			m_nodes_lookup_mtx.WaitOne();
			if (m_nodes_lookup.ContainsKey(node_uid))
			{
				if (m_nodes_lookup[node_uid].Item2 == LOOKUP_OBJECT_STATUS.VISIBLE) node = m_nodes_lookup[node_uid].Item1;
			}
			else
			{
				var block = (Spark.Protocol.cppWrapper.Client.Node*)Spark.Protocol.cppWrapper.NativeMethods.@new(24ul);
				*(boost.uuids.uuid*)block = Spark.Protocol.Interop.Convert.ToUid(node_uid);
				node = new Spark.Protocol.Interop.Client.Node(block, this);
				m_nodes_lookup[node_uid] = new System.Tuple<Spark.Protocol.Interop.Client.Node, LOOKUP_OBJECT_STATUS>(node, LOOKUP_OBJECT_STATUS.VISIBLE);
			}
			m_nodes_lookup_mtx.ReleaseMutex();
			return node;
		}

		private unsafe void Install(string name, System.Delegate callback, ref GCHandle handle)
		{
			handle = GCHandle.Alloc(callback);
			Spark.Protocol.cppWrapper.NativeMethods.Spark_Protocol_Client_Stdlib_Client_SetCallback(m_client, name, callback);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		internal unsafe bool InstallCallbacks()
		{
			if (m_callbacks_installed || m_client == null) return false;
			Install("alive", m_onalive_callback = new OnAliveCallback(InternalOnAliveCallback), ref m_onalive_callback_handle);
			Install("dead", m_ondead_callback = new OnDeadCallback(InternalOnDeadCallback), ref m_ondead_callback_handle);
			Install("connected", m_onconnected_callback = new OnConnectedCallback(InternalOnConnectedCallback), ref m_onconnected_callback_handle);
			Install("disconnected", m_ondisconnected_callback = new OnDisconnectedCallback(InternalOnDisconnectedCallback), ref m_ondisconnected_callback_handle);
			Install("schema", m_onschema_callback = new OnSchemaCallback(InternalOnSchemaCallback), ref m_onschema_callback_handle);
			Install("config", m_onconfig_callback = new OnConfigCallback(InternalOnConfigCallback), ref m_onconfig_callback_handle);
			Install("privileges", m_onprivileges_callback = new OnPrivilegesCallback(InternalOnPrivilegesCallback), ref m_onprivileges_callback_handle);
			Install("statuses", m_onstatuses_callback = new OnStatusesCallback(InternalOnStatusesCallback), ref m_onstatuses_callback_handle);
			Install("acquiredtokens", m_onacquiredtokens_callback = new OnAcquiredTokensCallback(InternalOnAcquiredTokensCallback), ref m_onacquiredtokens_callback_handle);
			Install("acquiredprivileges", m_onacquiredprivileges_callback = new OnAcquiredPrivilegesCallback(InternalOnAcquiredPrivilegesCallback), ref m_onacquiredprivileges_callback_handle);
			Install("networkentities", m_onnetworkentities_callback = new OnNetworkEntitiesCallback(InternalOnNetworkEntitiesCallback), ref m_onnetworkentities_callback_handle);
			Install("commitresult", m_oncommitresult_callback = new OnCommitResultCallback(InternalOnCommitResultCallback), ref m_oncommitresult_callback_handle);
			Install("receivepacket", m_onreceivepacket_callback = new ReceiveIpcPacketCallback(InternalOnReceivePacketCallback), ref m_onreceivepacket_callback_handle);
			Install("authenticate", m_onauthenticate_callback = new AuthenticateCallback(InternalOnAuthenticateCallback), ref m_onauthenticate_callback_handle);
			Install("authenticateresult", m_onauthenticateresult_callback = new AuthenticateResultCallback(InternalOnAuthenticateResultCallback), ref m_onauthenticateresult_callback_handle);
			Install("videoframe", m_onvideoframe_callback = new OnVideoFrameCallback(InternalOnVideoFrameCallback), ref m_onvideoframe_callback_handle);
			Install("decodeerror", m_ondecodeerror_callback = new OnDecodeErrorCallback(InternalOnDecodeErrorCallback), ref m_ondecodeerror_callback_handle);
			Install("connectionstatus", m_onconnectionstatus_callback = new OnConnectionStatusCallback(InternalOnConnectionStatusCallback), ref m_onconnectionstatus_callback_handle);
			Install("resourcesupdate", m_onresourcesupdate_callback = new OnResourcesUpdateCallback(InternalOnResourcesUpdateCallback), ref m_onresourcesupdate_callback_handle);
			m_callbacks_installed = true;
			return true;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		private unsafe bool InternalOnConfigCallback(boost.uuids.uuid node_uid, Spark.Protocol.cppWrapper.Common.Module** modules, int count)
		{
			var nodeObject = this.GetNode(Spark.Protocol.Interop.Convert.ToGuid(node_uid));
			var list = new System.Collections.Generic.List<Spark.Protocol.Interop.Client.Module>();
			for (int i = 0; i < count; i++) list.Add(new Spark.Protocol.Interop.Client.Module(modules[i]));
			if (nodeObject != null) nodeObject.m_modules = list;
			if (nodeObject != null && OnNodeConfig != null) OnNodeConfig(this, nodeObject, list);
			return true;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		private unsafe bool InternalOnAcquiredTokensCallback(Spark.Protocol.cppWrapper.Common.Token** added, int added_count, Spark.Protocol.cppWrapper.Common.Token** removed, int removed_count)
		{
			var added_ = new System.Collections.Generic.List<Spark.Protocol.Interop.Common.Token>();
			var removed_ = new System.Collections.Generic.List<Spark.Protocol.Interop.Common.Token>();
			for (int i = 0; i < added_count; i++) added_.Add(new Spark.Protocol.Interop.Common.Token(added[i]));
			for (int i = 0; i < removed_count; i++) removed_.Add(new Spark.Protocol.Interop.Common.Token(removed[i]));
			if (OnAcquiredTokens != null) OnAcquiredTokens(this, added_, removed_);
			return true;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		private unsafe bool InternalOnAcquiredPrivilegesCallback(Spark.Protocol.cppWrapper.Common.Privilege** added, int added_count, Spark.Protocol.cppWrapper.Common.Privilege** removed, int removed_count)
		{
			var added_ = new System.Collections.Generic.List<Spark.Protocol.Interop.Common.Privilege>();
			var removed_ = new System.Collections.Generic.List<Spark.Protocol.Interop.Common.Privilege>();
			for (int i = 0; i < added_count; i++) added_.Add(new Spark.Protocol.Interop.Common.Privilege(added[i]));
			for (int i = 0; i < removed_count; i++) removed_.Add(new Spark.Protocol.Interop.Common.Privilege(removed[i]));
			if (OnAcquiredPrivileges != null) OnAcquiredPrivileges(this, added_, removed_);
			return true;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		private unsafe bool InternalOnNetworkEntitiesCallback(Spark.Protocol.cppWrapper.Client.NetworkEntity** entities, int count)
		{
			var list = new System.Collections.Generic.List<Spark.Protocol.Interop.Client.NetworkEntity>();
			for (int i = 0; i < count; i++) list.Add(new Spark.Protocol.Interop.Client.NetworkEntity(entities[i]));
			if (OnNetworkEntities != null) OnNetworkEntities(this, list);
			return true;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		private unsafe bool InternalOnCommitResultCallback(boost.uuids.uuid node_uid, boost.uuids.uuid* uids, commitresult_t** results, int count)
		{
			var nodeObject = this.GetNode(Spark.Protocol.Interop.Convert.ToGuid(node_uid));
			var result = new System.Collections.Generic.Dictionary<System.Guid, Spark.Protocol.Interop.Common.CommitResult>();
			for (int i = 0; i < count; i++) result[Spark.Protocol.Interop.Convert.ToGuid(uids[i])] = new Spark.Protocol.Interop.Common.CommitResult(results[i]);
			if (nodeObject != null && OnNodeCommitResult != null) OnNodeCommitResult(this, nodeObject, result);
			return true;
		}

		/// <summary>
		/// Makes the managed packet through the registry entry of its wire type; answers go to the
		/// request waiting for them, anything else to OnReceivePacket.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		private unsafe bool InternalOnReceivePacketCallback(Record093* native_packet)
		{
			var ipc_packet = (Spark.Protocol.cppWrapper.Packet.Ipc.Packet*)native_packet;
			var type = Spark.Protocol.Interop.Convert.ToGuid(Spark.Protocol.cppWrapper.NativeMethods.Spark_Protocol_Packet_Ipc_Packet_GetType(ipc_packet));
			Spark.Protocol.Interop.Packet.Ipc.Packet packet = null;
			foreach (var define in Spark.Protocol.Interop.Packet.Ipc.Packet.Defines.Values)
			{
				if (define.Item1 != type) continue;
				packet = define.Item2(native_packet);
				break;
			}
			if (packet == null) return false;

			var request_uid = Spark.Protocol.Interop.Convert.ToGuid(Spark.Protocol.cppWrapper.NativeMethods.Spark_Protocol_Packet_Ipc_Packet_GetRequest(ipc_packet));
			System.Tuple<Spark.Protocol.Interop.Packet.Ipc.Packet, System.DateTime> waiting = null;
			m_ipcpackets_mtx.WaitOne();
			if (m_ipcpackets.TryGetValue(request_uid, out waiting)) m_ipcpackets.Remove(request_uid);
			m_ipcpackets_mtx.ReleaseMutex();
			if (waiting != null)
			{
				waiting.Item1.RaiseAnswer(packet);
				return true;
			}
			var reply = OnReceivePacket != null ? OnReceivePacket(this, packet) : null;
			if (reply != null) Send(reply);
			return true;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		private bool InternalOnResourcesUpdateCallback(boost.uuids.uuid node_uid)
		{
			return true;
		}
	}

	public partial class Node
	{
		internal unsafe Node(Spark.Protocol.cppWrapper.Client.Node* node, Client client)
		{
			m_node = node;
			m_client = client;
			m_tcppackets_mtx = new System.Threading.Mutex();
			m_tcppackets = new System.Collections.Generic.Dictionary<System.Guid, System.Tuple<Spark.Protocol.Interop.Packet.Tcp.Packet, System.DateTime>>();
		}

		public unsafe System.Guid Uid
		{
			get { return m_node != null ? Spark.Protocol.Interop.Convert.ToGuid(*(boost.uuids.uuid*)m_node) : System.Guid.Empty; }
		}

		public bool IsAlive
		{
			get { return m_client != null && m_client.IsNodeAlive(Uid); }
		}

		public bool IsConnected
		{
			get { return m_client != null && m_client.IsNodeConnected(Uid); }
		}

		private unsafe void CDTOR()
		{
			if (m_node != null) Spark.Protocol.cppWrapper.NativeMethods.delete(m_node, 24ul);
			m_node = null;
		}
	}

	public partial class NetworkEntity
	{
		private unsafe void CDTOR()
		{
			if (m_entity != null) Module1.delete(m_entity, 24ul);
			m_entity = null;
		}
	}

	public partial class BlacklistRule
	{
		private unsafe void CDTOR()
		{
			if (m_rule != null) Module1.delete(m_rule, 24ul);
			m_rule = null;
		}
	}

	public partial class NetworkAuthority
	{
		private unsafe void CDTOR()
		{
			if (m_authority != null) Module1.delete(m_authority, 24ul);
			m_authority = null;
		}
	}

	public partial class Player
	{
		/// <summary>A player of the stream, fed by the client's connection.</summary>
		public unsafe Player(Client client, System.Guid stream_uid)
		{
			m_client = client;
			var block = (Spark.Protocol.cppWrapper.Client.Player*)Spark.Protocol.cppWrapper.NativeMethods.@new(24ul);
			m_player = Spark.Protocol.cppWrapper.NativeMethods.Spark_Protocol_Client_Player_Construct(block, client.m_client, Spark.Protocol.Interop.Convert.ToUid(stream_uid));
			Install("rawmediabuffer", m_onrawmediabuffer_callback = new OnPlayerRawMediaBufferCallback(InternalOnRawMediaBufferCallback), ref m_onrawmediabuffer_callback_handle);
			Install("videoframe", m_onvideoframe_callback = new OnPlayerVideoFrameCallback(InternalOnVideoFrameCallback), ref m_onvideoframe_callback_handle);
			Install("decodeerror", m_ondecodeerror_callback = new OnPlayerDecodeErrorCallback(InternalOnDecodeErrorCallback), ref m_ondecodeerror_callback_handle);
			Install("status", m_onstatus_callback = new OnPlayerStatusCallback(InternalOnStatusCallback), ref m_onstatus_callback_handle);
			Install("error", m_onerror_callback = new OnPlayerErrorCallback(InternalOnErrorCallback), ref m_onerror_callback_handle);
			Install("decimationstatus", m_ondecimationstatus_callback = new OnPlayerDecimationStatusCallback(InternalOnDecimationStatusCallback), ref m_ondecimationstatus_callback_handle);
		}

		private unsafe void Install(string name, System.Delegate callback, ref GCHandle handle)
		{
			handle = GCHandle.Alloc(callback);
			Spark.Protocol.cppWrapper.NativeMethods.Spark_Protocol_Client_Player_SetCallback(m_player, name, callback);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool Play()
		{
			return m_player != null && Spark.Protocol.cppWrapper.NativeMethods.Spark_Protocol_Client_Player_Play(m_player);
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool Stop()
		{
			return m_player != null && Spark.Protocol.cppWrapper.NativeMethods.Spark_Protocol_Client_Player_Stop(m_player);
		}

		private unsafe void Inner_Dispose()
		{
			if (m_player != null) Spark.Protocol.cppWrapper.NativeMethods.Spark_Protocol_Client_Player_Stop(m_player);
			if (m_player != null) Module1.delete(m_player, 24ul);
			m_player = null;
			m_client = null;
		}
	}
}
