// Stand-in for the Unity engine (version 3 API): legacy networking (recorded, one process is one player, no peer simulated).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum NetworkPeerType { Disconnected, Server, Client, Connecting }
	public enum NetworkConnectionError
	{
		NoError = 0, RSAPublicKeyMismatch = 21, InvalidPassword = 23, ConnectionFailed = 15, TooManyConnectedPlayers = 18, ConnectionBanned = 22,
		AlreadyConnectedToServer = 16, AlreadyConnectedToAnotherServer = -1, CreateSocketOrThreadFailure = -2, IncorrectParameters = -3,
		EmptyConnectTarget = -4, InternalDirectConnectFailed = -5, NATTargetNotConnected = 69, NATTargetConnectionLost = 71, NATPunchthroughFailed = 73
	}
	public enum NetworkDisconnection { LostConnection = 20, Disconnected = 19 }
	public enum RPCMode { Server = 0, Others = 1, OthersBuffered = 5, All = 2, AllBuffered = 6 }

	public struct NetworkPlayer
	{
		internal int m_index;
		public NetworkPlayer(int index) { m_index = index; }
		public override bool Equals(object o) { return o is NetworkPlayer p && p.m_index == m_index; }
		public override int GetHashCode() { return m_index; }
		public override string ToString() { return m_index.ToString(); }
	}

	public struct NetworkViewID
	{
		internal int m_id;
		public static NetworkViewID unassigned { get { return new NetworkViewID(); } }
		public static bool operator ==(NetworkViewID a, NetworkViewID b) { return a.m_id == b.m_id; }
		public static bool operator !=(NetworkViewID a, NetworkViewID b) { return a.m_id != b.m_id; }
		public override bool Equals(object o) { return o is NetworkViewID v && v.m_id == m_id; }
		public override int GetHashCode() { return m_id; }
		public override string ToString() { return m_id == 0 ? "Unassigned" : "AllocatedID: " + m_id; }
	}

	public struct NetworkMessageInfo { }

	public class BitStream
	{
		internal readonly List<object> m_values = new List<object>();
		int m_read;
		public bool isWriting { get; internal set; } = true;
		public bool isReading { get { return !isWriting; } }
		void Sync<T>(ref T value) { if (isWriting) m_values.Add(value); else value = (T)m_values[m_read++]; }
		public void Serialize(ref Quaternion value) { Sync(ref value); }
		public void Serialize(ref Vector3 value) { Sync(ref value); }
	}

	public static class Network
	{
		static int s_viewIds, s_players;
		internal static int s_port;
		static readonly List<NetworkPlayer> s_connections = new List<NetworkPlayer>();
		public static NetworkPeerType peerType { get; private set; }
		public static bool isServer { get { return peerType == NetworkPeerType.Server; } }
		public static bool isClient { get { return peerType == NetworkPeerType.Client; } }
		public static NetworkPlayer player { get; private set; }
		public static NetworkPlayer[] connections { get { return s_connections.ToArray(); } }
		internal static void Reset()
		{
			s_viewIds = 0; s_players = 1; s_port = 0; s_connections.Clear();
			peerType = NetworkPeerType.Disconnected; player = new NetworkPlayer(0);
			NetworkView.SentRPCs.Clear();
		}
		static Network() { Reset(); }

		public static NetworkConnectionError InitializeServer(int connections, int listenPort, bool useNat)
		{
			EngineHost.NetworkEvents.Add("InitializeServer " + listenPort);
			if (peerType != NetworkPeerType.Disconnected) return NetworkConnectionError.AlreadyConnectedToAnotherServer;
			s_port = listenPort;
			peerType = NetworkPeerType.Server; player = new NetworkPlayer(0);
			Runtime.Broadcast("OnServerInitialized");
			return NetworkConnectionError.NoError;
		}
		public static NetworkConnectionError Connect(string IP, int remotePort)
		{
			EngineHost.NetworkEvents.Add("Connect " + IP + ":" + remotePort);
			if (peerType != NetworkPeerType.Disconnected) return NetworkConnectionError.AlreadyConnectedToAnotherServer;
			s_port = remotePort; peerType = NetworkPeerType.Client; player = new NetworkPlayer(s_players++);
			return NetworkConnectionError.NoError;
		}
		public static void Disconnect()
		{
			EngineHost.NetworkEvents.Add("Disconnect");
			if (peerType == NetworkPeerType.Disconnected) return;
			peerType = NetworkPeerType.Disconnected; s_connections.Clear(); player = new NetworkPlayer(0); s_players = 1;
			Runtime.Broadcast("OnDisconnectedFromServer", NetworkDisconnection.Disconnected);
		}
		internal static NetworkPlayer AddPeer()
		{
			var p = isClient ? new NetworkPlayer(0) : new NetworkPlayer(s_players++);
			s_connections.Add(p);
			if (isClient) Runtime.Broadcast("OnConnectedToServer"); else Runtime.Broadcast("OnPlayerConnected", p);
			return p;
		}
		public static NetworkViewID AllocateViewID() { return new NetworkViewID { m_id = ++s_viewIds }; }
	}

	public class SentRPC
	{
		public string Name;
		public RPCMode Mode;
		public object[] Args;
		public string viewName;
		public string name { get { return Name; } }
		public override string ToString() { return viewName + "." + Name + "(" + string.Join(", ", Args.Select(a => a?.ToString() ?? "null")) + ") " + Mode; }
	}

	public class NetworkView : Behaviour
	{
		public static readonly List<SentRPC> SentRPCs = new List<SentRPC>();
		public NetworkViewID viewID { get; set; }
		public Component observed { get; set; }
		internal override void EngineAwake() { if (viewID == NetworkViewID.unassigned) viewID = Network.AllocateViewID(); }

		public void RPC(string name, RPCMode mode, params object[] args)
		{
			SentRPCs.Add(new SentRPC { viewName = this.name, Name = name, Mode = mode, Args = args ?? new object[0] });
			if (mode == RPCMode.All || mode == RPCMode.AllBuffered) Invoke(name, args);
		}
		public void Deliver(string name, params object[] args) { Invoke(name, args); }
		/// <summary>A peer's state for this view: the observed script's OnSerializeNetworkView reads these values in order.</summary>
		public void DeliverState(params object[] values)
		{
			var stream = new BitStream { isWriting = false };
			stream.m_values.AddRange(values);
			MethodInfo m = observed == null ? null : observed.GetType().GetMethod("OnSerializeNetworkView", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (m != null) m.Invoke(observed, new object[] { stream, new NetworkMessageInfo() });
		}

		void Invoke(string name, object[] args)
		{
			args = args ?? new object[0];
			bool found = false;
			foreach (MonoBehaviour mb in gameObject.GetComponents<MonoBehaviour>())
				for (Type t = mb.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				{
					MethodInfo m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x => x.Name == name && x.IsDefined(typeof(RPC), true));
					if (m == null) continue;
					found = true;
					ParameterInfo[] ps = m.GetParameters();
					object[] call = args;
					if (ps.Length == args.Length + 1 && ps[ps.Length - 1].ParameterType == typeof(NetworkMessageInfo))
						call = args.Concat(new object[] { new NetworkMessageInfo() }).ToArray();
					try { m.Invoke(mb, call); }
					catch (Exception e) { Runtime.Report(e); }
					break;
				}
			if (!found) Debug.LogError("RPC call failed because the function '" + name + "' does not exist in any script attached to'" + this.name + "'");
		}
	}
}
