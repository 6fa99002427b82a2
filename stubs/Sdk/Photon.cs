// Stand-in for Photon Unity Networking (PUN 1.x, Photon3Unity3D.dll + the PUN scripts): PhotonNetwork, PhotonView, PhotonPlayer,
// Photon.MonoBehaviour, Room/RoomInfo, PeerState, ConnectionState, DisconnectCause, PhotonMessageInfo, ExitGames.Client.Photon.Hashtable.
// Offline mode works as in PUN: one local room, the local player is its master client, callbacks go by name to every MonoBehaviour,
// RPCs run on the local view. No Photon server is reachable from here: ConnectUsingSettings fails on the next frames.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace ExitGames.Client.Photon {
	public class Hashtable : Dictionary<object, object> {
		public Hashtable() { }
		public Hashtable(int x) : base(x) { }
	}
}

namespace Photon {
	public class MonoBehaviour : UnityEngine.MonoBehaviour {
		public PhotonView photonView { get { return PhotonView.Get(this); } }
	}
}

public enum PeerState { Uninitialized, PeerCreated, Connecting, Connected, Queued, Authenticated, JoinedLobby, DisconnectingFromMasterserver, ConnectingToGameserver, ConnectedToGameserver, Joining, Joined, Leaving, DisconnectingFromGameserver, ConnectingToMasterserver, ConnectedComingFromGameserver, QueuedComingFromGameserver, Disconnecting, Disconnected, ConnectedToMaster }
public enum ConnectionState { Disconnected, Connecting, Connected, Disconnecting, InitializingApplication }
public enum DisconnectCause { ExceptionOnConnect = 1023, SecurityExceptionOnConnect = 1022, TimeoutDisconnect = 1040, InternalReceiveException = 1039, DisconnectByServer = 1041, DisconnectByServerLogic = 1043, DisconnectByServerUserLimit = 1042, Exception = 1026 }

public class RoomInfo {
	public string name { get; internal set; }
	public bool visible = true, open = true;
	public int maxPlayers;
	public int playerCount { get { return players.Count; } }
	internal readonly List<PhotonPlayer> players = new List<PhotonPlayer>();
}

public class Room : RoomInfo {
	internal Room(string roomName, bool isVisible, bool isOpen, int maxPlayers) { name = roomName; visible = isVisible; open = isOpen; this.maxPlayers = maxPlayers; }
}

public class PhotonPlayer {
	public int ID { get; internal set; }
	public string name;
	public readonly bool isLocal;
	public ExitGames.Client.Photon.Hashtable customProperties { get; internal set; }
	public PhotonPlayer(bool isLocal, int actorID, string name) { this.isLocal = isLocal; ID = actorID; this.name = name; customProperties = new ExitGames.Client.Photon.Hashtable(); }
	public void SetCustomProperties(ExitGames.Client.Photon.Hashtable propertiesToSet) {
		if (propertiesToSet == null) return;
		foreach (KeyValuePair<object, object> kv in propertiesToSet)
			if (kv.Key is string) { if (kv.Value == null) customProperties.Remove(kv.Key); else customProperties[kv.Key] = kv.Value; }
	}
}

public struct PhotonMessageInfo {
	public readonly PhotonPlayer sender;
	public readonly double timestamp;
	public readonly PhotonView photonView;
	public PhotonMessageInfo(PhotonPlayer player, double timestamp, PhotonView view) { sender = player; this.timestamp = timestamp; photonView = view; }
}

public class PhotonView : Photon.MonoBehaviour {
	public static PhotonView Get(Component component) { return component.GetComponent<PhotonView>(); }

	// target is the game's PhotonTargets (All, Others, MasterClient, AllBuffered, OthersBuffered), compared by name
	public void RPC(string methodName, Enum target, params object[] parameters) {
		if (!PhotonNetwork.CanSend(methodName)) return;
		string t = target.ToString();
		if (t == "All" || t == "AllBuffered" || (t == "MasterClient" && PhotonNetwork.isMasterClient)) ExecuteRPC(methodName, parameters, PhotonNetwork.player);
		// Others/OthersBuffered, and MasterClient when another player is master: nobody else is linked to this client
	}

	public void RPC(string methodName, PhotonPlayer targetPlayer, params object[] parameters) {
		if (!PhotonNetwork.CanSend(methodName)) return;
		if (ReferenceEquals(targetPlayer, PhotonNetwork.player)) ExecuteRPC(methodName, parameters, PhotonNetwork.player);
	}

	void ExecuteRPC(string methodName, object[] args, PhotonPlayer sender) {
		args = args ?? new object[0];
		foreach (UnityEngine.MonoBehaviour mb in gameObject.GetComponents<UnityEngine.MonoBehaviour>()) {
			for (Type type = mb.GetType(); type != null && type != typeof(UnityEngine.MonoBehaviour); type = type.BaseType)
				foreach (MethodInfo m in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (m.Name != methodName || !m.GetCustomAttributes(true).Any(a => a.GetType().Name == "RPC" || a.GetType().Name == "RPCAttribute")) continue;
					ParameterInfo[] ps = m.GetParameters();
					object[] call = args;
					if (ps.Length == args.Length + 1 && ps[ps.Length - 1].ParameterType == typeof(PhotonMessageInfo))
						call = args.Concat(new object[] { new PhotonMessageInfo(sender, Time.time, this) }).ToArray();
					if (!PhotonNetwork.Fits(ps, call)) continue;
					try { m.Invoke(mb, call); } catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
					return;
				}
		}
		Debug.LogError("PhotonView on " + name + " has no method \"" + methodName + "\" marked with the [RPC] property that takes " + args.Length + " argument(s)!");
	}
}

// PUN's PhotonHandler: the scene object that services the connection every frame
class PhotonHandler : UnityEngine.MonoBehaviour {
	void Update() { PhotonNetwork.Service(); }
}

public static class PhotonNetwork {
	public static string ServerAddress = null;   // a Photon server of our own; none speaks the protocol here either
	public static bool autoCleanUpPlayerObjects = true;
	public static int sendRate { get; set; } = 20;
	public static int sendRateOnSerialize { get; set; } = 10;
	public static readonly PhotonPlayer player = new PhotonPlayer(true, -1, "");
	public static Room room { get; private set; }
	public static PhotonPlayer masterClient { get; private set; }
	public static string gameVersion { get; private set; }

	static bool isOfflineMode;
	static PeerState state = PeerState.PeerCreated;
	static int connectingFrames, lastUsedViewSubId;
	static PhotonHandler handler;

	public static bool offlineMode {
		get { return isOfflineMode; }
		set {
			if (value == isOfflineMode) return;
			state = PeerState.PeerCreated;
			room = null; masterClient = null;
			isOfflineMode = value;
			if (value) { player.ID = 1; masterClient = player; SendMonoMessage("OnConnectedToMaster"); }
			else player.ID = -1;
		}
	}

	public static bool connected { get { return offlineMode || connectionState == ConnectionState.Connected; } }
	public static PeerState connectionStateDetailed { get { return offlineMode ? (room != null ? PeerState.Joined : PeerState.ConnectedToMaster) : state; } }
	public static ConnectionState connectionState {
		get {
			if (offlineMode) return ConnectionState.Connected;
			switch (state) {
				case PeerState.Uninitialized: case PeerState.PeerCreated: case PeerState.Disconnected: return ConnectionState.Disconnected;
				case PeerState.Connecting: return ConnectionState.Connecting;
				case PeerState.Disconnecting: return ConnectionState.Disconnecting;
				default: return ConnectionState.Connected;
			}
		}
	}
	public static bool isMasterClient { get { return offlineMode || (masterClient != null && masterClient == player); } }
	public static string playerName { get { return player.name; } set { player.name = value; } }
	public static PhotonPlayer[] otherPlayers { get { return room == null ? new PhotonPlayer[0] : room.players.Where(p => p != player).ToArray(); } }

	public static bool ConnectUsingSettings(string gameVersion) {
		if (!offlineMode && connectionState != ConnectionState.Disconnected) {
			Debug.LogWarning("ConnectUsingSettings() failed. Can only connect while in state 'Disconnected'. Current state: " + connectionStateDetailed);
			return false;
		}
		if (offlineMode) { offlineMode = false; Debug.LogWarning("ConnectUsingSettings() disabled the offline mode. No longer offline."); }
		PhotonNetwork.gameVersion = gameVersion;
		state = PeerState.Connecting;
		connectingFrames = 0;
		if (handler == null) { GameObject go = new GameObject("PhotonMono"); UnityEngine.Object.DontDestroyOnLoad(go); handler = go.AddComponent<PhotonHandler>(); }
		return true;
	}

	// one frame of the connection: a connect attempt fails after a frame, a disconnect completes
	internal static void Service() {
		if (offlineMode) return;
		if (state == PeerState.Connecting && ++connectingFrames >= 2) {
			Debug.LogWarning("PUN: no connection to " + (ServerAddress ?? "the Photon cloud") + " (game version " + gameVersion + ")");
			state = PeerState.PeerCreated;
			SendMonoMessage("OnFailedToConnectToPhoton", DisconnectCause.ExceptionOnConnect);
			if (state == PeerState.PeerCreated) SendMonoMessage("OnDisconnectedFromPhoton");
		}
		else if (state == PeerState.Disconnecting) { state = PeerState.PeerCreated; SendMonoMessage("OnDisconnectedFromPhoton"); }
	}

	public static void Disconnect() {
		if (offlineMode) {
			bool wasInRoom = room != null;
			offlineMode = false;
			if (wasInRoom) SendMonoMessage("OnLeftRoom");
			SendMonoMessage("OnDisconnectedFromPhoton");
			return;
		}
		if (connectionState != ConnectionState.Disconnected) state = PeerState.Disconnecting;
	}

	public static void CreateRoom(string roomName) { CreateRoom(roomName, true, true, 0); }
	public static void CreateRoom(string roomName, bool isVisible, bool isOpen, int maxNumberOfPlayers) {
		if (!ReadyForRoom("CreateRoom")) return;
		EnterRoom(new Room(roomName ?? Guid.NewGuid().ToString(), isVisible, isOpen, maxNumberOfPlayers));
		SendMonoMessage("OnCreatedRoom");
		SendMonoMessage("OnJoinedRoom");
	}
	public static void JoinRoom(string roomName) {
		if (!ReadyForRoom("JoinRoom")) return;
		EnterRoom(new Room(roomName, true, true, 0));
		SendMonoMessage("OnJoinedRoom");
	}
	public static void JoinRandomRoom() {
		if (!ReadyForRoom("JoinRandomRoom")) return;
		EnterRoom(new Room("offline room", true, true, 0));
		SendMonoMessage("OnJoinedRoom");
	}
	public static void LeaveRoom() {
		if (room == null) { Debug.LogWarning("PhotonNetwork.room is null. You don't have to call LeaveRoom() when you're not in one."); return; }
		room = null;
		masterClient = offlineMode ? player : null;
		SendMonoMessage("OnLeftRoom");
	}

	public static RoomInfo[] GetRoomList() { return room == null ? new RoomInfo[0] : new RoomInfo[] { room }; }
	public static int GetPing() { return 0; }   // offline: no round trip
	public static int AllocateViewID() { lastUsedViewSubId = lastUsedViewSubId % 999 + 1; return player.ID * 1000 + lastUsedViewSubId; }

	static bool ReadyForRoom(string op) {
		if (!offlineMode) { Debug.LogError(op + " failed. Client is not on Master Server or not yet ready to call operations. Wait for callback: OnJoinedLobby or OnConnectedToMaster."); return false; }
		if (room != null) { Debug.LogError(op + " failed. In offline mode you still have to leave a room to enter another."); return false; }
		return true;
	}
	static void EnterRoom(Room r) { r.players.Add(player); room = r; masterClient = player; }

	internal static bool CanSend(string methodName) {
		if (!connected) { Debug.LogError("Cannot send messages when not connected. Either connect to Photon OR use offline mode! (RPC " + methodName + ")"); return false; }
		if (room == null) { Debug.LogWarning("Cannot send RPCs in Lobby! RPC dropped: " + methodName); return false; }
		return true;
	}

	internal static bool Fits(ParameterInfo[] ps, object[] args) {
		if (ps.Length != args.Length) return false;
		for (int i = 0; i < ps.Length; i++)
			if (args[i] == null ? ps[i].ParameterType.IsValueType : !ps[i].ParameterType.IsInstanceOfType(args[i])) return false;
		return true;
	}

	// PUN's SendMonoMessage: the callback goes by name to every active GameObject in the scene, through the engine's SendMessage
	internal static void SendMonoMessage(string methodName, params object[] parameters) {
		HashSet<GameObject> done = new HashSet<GameObject>();
		foreach (UnityEngine.Object o in UnityEngine.Object.FindObjectsOfType(typeof(UnityEngine.MonoBehaviour))) {
			if (o == null || !done.Add(((Component)o).gameObject)) continue;
			GameObject go = ((Component)o).gameObject;
			go.SendMessage(methodName, parameters.Length == 1 ? parameters[0] : (parameters.Length == 0 ? null : parameters), SendMessageOptions.DontRequireReceiver);
		}
	}
}
