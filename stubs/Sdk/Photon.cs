// Stand-in for Photon Unity Networking (PUN 1.x, Photon3Unity3D.dll + the PUN scripts): PhotonNetwork, PhotonView, PhotonPlayer,
// Photon.MonoBehaviour, Room/RoomInfo, PeerState, ConnectionState, DisconnectCause, PhotonMessageInfo, ExitGames.Client.Photon.Hashtable.
// Offline mode works as in PUN: one local room, the local player is its master client, callbacks go by name to every MonoBehaviour,
// RPCs run on the local view. Online: PhotonNetwork.ServerAddress ("host:port", set by the host) names the Photon cloud stand-in
// (stubs/Server/PhotonCloud.cs, its protocol there) that ConnectUsingSettings reaches over TCP; a reader thread queues the cloud's
// events, PhotonHandler's Update handles them in the frame (waiting, as the engine does for WWW, for the answer to an operation),
// so callbacks and RPCs run inside the frame loop as in PUN, with autoJoinLobby (OnJoinedLobby after connecting and after leaving
// a room). RPC arguments go type-tagged; the receiver finds the PhotonView of the same viewID. Without an address
// ConnectUsingSettings fails on the next frames.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Text.Json.Nodes;
using UnityEngine;

namespace ExitGames.Client.Photon {
	/// <summary>
	/// ExitGames' Hashtable gives null when read with a key it lacks. This one keeps Dictionary's
	/// indexer, so reading a missing key throws KeyNotFoundException, and code that probes
	/// properties by indexing must test ContainsKey or use TryGetValue first.
	/// </summary>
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
	/// <summary>
	/// These are plain fields here. Setting visible, open or maxPlayers on the joined room changes
	/// only this client's copy and sends nothing to the cloud. PUN's Room sends such a change to
	/// the server, so the lobby list and other players see it.
	/// </summary>
	public bool visible = true, open = true;
	public int maxPlayers;
	internal int listedCount = -1;	// a room of the lobby's list: its player count as the cloud gave it
	public int playerCount { get { return listedCount >= 0 ? listedCount : players.Count; } }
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
		if (isLocal) PhotonNetwork.Op(new JsonObject { ["op"] = "props", ["props"] = PhotonNetwork.Pack(propertiesToSet)[1].DeepClone() }, false);
	}
}

public struct PhotonMessageInfo {
	public readonly PhotonPlayer sender;
	public readonly double timestamp;
	public readonly PhotonView photonView;
	public PhotonMessageInfo(PhotonPlayer player, double timestamp, PhotonView view) { sender = player; this.timestamp = timestamp; photonView = view; }
}

public class PhotonView : Photon.MonoBehaviour {
	public int viewID;	// a scene view's id as its scene file gives it: the same in every client

	public static PhotonView Get(Component component) { return component.GetComponent<PhotonView>(); }

	// target is the game's PhotonTargets (All, Others, MasterClient, AllBuffered, OthersBuffered), compared by name; offline nobody else is linked
	public void RPC(string methodName, Enum target, params object[] parameters) {
		if (!PhotonNetwork.CanSend(methodName)) return;
		string t = target.ToString();
		bool master = t == "MasterClient" && PhotonNetwork.isMasterClient;
		if (!master) PhotonNetwork.SendRPC(this, methodName, t, 0, parameters);
		if (t == "All" || t == "AllBuffered" || master) ExecuteRPC(methodName, parameters, PhotonNetwork.player);
	}

	public void RPC(string methodName, PhotonPlayer targetPlayer, params object[] parameters) {
		if (!PhotonNetwork.CanSend(methodName)) return;
		if (ReferenceEquals(targetPlayer, PhotonNetwork.player)) ExecuteRPC(methodName, parameters, PhotonNetwork.player);
		else PhotonNetwork.SendRPC(this, methodName, null, targetPlayer.ID, parameters);
	}

	internal void ExecuteRPC(string methodName, object[] args, PhotonPlayer sender) {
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
	public static string ServerAddress = null;   // "host:port" of the Photon cloud stand-in; null: no cloud, connecting fails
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

	// the connection to the cloud: the reader thread queues the cloud's lines; the frame waits for the answers it expects
	class Link {
		public readonly TcpClient tcp = new TcpClient();
		public readonly BlockingCollection<JsonObject> queue = new BlockingCollection<JsonObject>();
		public StreamWriter output;
		public int awaiting = 1, ping, lastPing = Environment.TickCount;
		public RoomInfo[] rooms = new RoomInfo[0];
		public Link(string address) { new System.Threading.Thread(() => Read(address)) { IsBackground = true, Name = "PhotonLink" }.Start(); }
		void Read(string address) {
			try {
				int colon = address.LastIndexOf(':');
				tcp.Connect(address.Substring(0, colon), int.Parse(address.Substring(colon + 1)));
				queue.Add(new JsonObject { ["ev"] = "connect" });
				StreamReader r = new StreamReader(tcp.GetStream());
				for (string line; (line = r.ReadLine()) != null; ) {
					JsonObject m = JsonNode.Parse(line).AsObject();
					if ((string)m["ev"] == "pong") ping = Environment.TickCount - (int)m["t"];   // timed on arrival, not when a frame handles it
					else queue.Add(m);
				}
			} catch (Exception) { }   // refused, closed or dropped: the link ends
			queue.Add(new JsonObject { ["ev"] = "closed" });
		}
	}
	static Link link;

	public static bool offlineMode {
		get { return isOfflineMode; }
		set {
			if (value == isOfflineMode) return;
			if (value && link != null) { Debug.LogError("Can't start OFFLINE mode while connected!"); return; }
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
	public static string playerName {
		get { return player.name; }
		set { if (player.name == value) return; player.name = value; Op(new JsonObject { ["op"] = "name", ["name"] = value }, false); }
	}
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
		if (ServerAddress != null) link = new Link(ServerAddress);
		return true;
	}

	// one frame of the connection: the cloud's events; without a cloud a connect attempt fails after a frame; a disconnect completes
	internal static void Service() {
		if (offlineMode) return;
		if (link != null) {
			Link l = link;
			if (l.output != null && Environment.TickCount - l.lastPing > 2000) { l.lastPing = Environment.TickCount; Op(new JsonObject { ["op"] = "ping", ["t"] = l.lastPing }, false); }
			JsonObject m;
			while (link == l && l.queue.TryTake(out m, l.awaiting > 0 ? 2000 : 0)) Handle(l, m);
			l.awaiting = 0;   // an answer that did not come in time is handled when it comes
		}
		else if (state == PeerState.Connecting && ++connectingFrames >= 2) {
			Debug.LogWarning("PUN: no connection to " + (ServerAddress ?? "the Photon cloud") + " (game version " + gameVersion + ")");
			state = PeerState.PeerCreated;
			SendMonoMessage("OnFailedToConnectToPhoton", DisconnectCause.ExceptionOnConnect);
			if (state == PeerState.PeerCreated) SendMonoMessage("OnDisconnectedFromPhoton");
		}
		else if (state == PeerState.Disconnecting) { state = PeerState.PeerCreated; SendMonoMessage("OnDisconnectedFromPhoton"); }
	}

	static void Handle(Link l, JsonObject m) {
		string ev = (string)m["ev"];
		if (ev == "connect" || ev == "lobby" || ev == "joined" || ev == "failed") l.awaiting = Math.Max(0, l.awaiting - 1);
		switch (ev) {
			case "connect":
				l.output = new StreamWriter(l.tcp.GetStream()) { AutoFlush = true, NewLine = "\n" };
				state = PeerState.Authenticated;
				Op(new JsonObject { ["op"] = "hello", ["name"] = player.name, ["props"] = Pack(player.customProperties)[1].DeepClone() }, true);
				SendMonoMessage("OnConnectedToPhoton");
				break;
			case "rooms":
				l.rooms = m["rooms"].AsArray().Select(r => new RoomInfo { name = (string)r["name"], maxPlayers = (int)r["max"], open = (bool)r["open"], listedCount = (int)r["count"] }).ToArray();
				break;
			case "lobby":
				state = PeerState.JoinedLobby;
				SendMonoMessage("OnJoinedLobby");
				break;
			case "joined":
				JsonNode r0 = m["room"];
				Room r = new Room((string)r0["name"], (bool)r0["visible"], (bool)r0["open"], (int)r0["max"]);
				player.ID = (int)m["actor"];
				foreach (JsonNode p in m["players"].AsArray()) r.players.Add((int)p["actor"] == player.ID ? player : Player(p));
				room = r;
				masterClient = Find((int)m["master"]);
				state = PeerState.Joined;
				if ((bool)m["created"]) SendMonoMessage("OnCreatedRoom");
				SendMonoMessage("OnJoinedRoom");
				break;
			case "failed":
				state = PeerState.JoinedLobby;
				string op = (string)m["op"];
				SendMonoMessage(op == "create" ? "OnPhotonCreateRoomFailed" : op == "join" ? "OnPhotonJoinRoomFailed" : "OnPhotonRandomJoinFailed", (int)m["code"], (string)m["msg"]);
				break;
			case "left":
				LeftRoom();
				state = PeerState.ConnectingToMasterserver;
				SendMonoMessage("OnLeftRoom");
				break;
			case "enter":
				PhotonPlayer entered = Player(m["player"]);
				if (room == null) break;
				room.players.Add(entered);
				SendMonoMessage("OnPhotonPlayerConnected", entered);
				break;
			case "gone":
				PhotonPlayer gone = Find((int)m["actor"]), master = masterClient;
				if (gone == null) break;
				room.players.Remove(gone);
				masterClient = Find((int)m["master"]);
				SendMonoMessage("OnPhotonPlayerDisconnected", gone);
				if (masterClient != master) SendMonoMessage("OnMasterClientSwitched", masterClient);
				break;
			case "player":
				PhotonPlayer changed = Find((int)m["actor"]);
				if (changed == null) break;
				if (m["name"] != null) changed.name = (string)m["name"];
				if (m["props"] != null) changed.SetCustomProperties((ExitGames.Client.Photon.Hashtable)Unpack(new JsonArray("t", m["props"].DeepClone())));
				break;
			case "rpc":
				int id = (int)m["view"];
				PhotonView view = UnityEngine.Object.FindObjectsOfType<PhotonView>().FirstOrDefault(v => v.viewID == id);
				if (view == null) { Debug.LogError("Received RPC \"" + m["method"] + "\" for viewID " + id + " but this PhotonView does not exist!"); break; }
				view.ExecuteRPC((string)m["method"], (object[])Unpack(m["args"]), Find((int)m["sender"]));
				break;
			case "closed":
				bool wasConnected = l.output != null;
				link = null;
				LeftRoom();
				state = PeerState.PeerCreated;
				if (wasConnected) SendMonoMessage("OnConnectionFail", DisconnectCause.DisconnectByServer);
				else SendMonoMessage("OnFailedToConnectToPhoton", DisconnectCause.ExceptionOnConnect);
				if (state == PeerState.PeerCreated) SendMonoMessage("OnDisconnectedFromPhoton");
				break;
		}
	}

	static PhotonPlayer Player(JsonNode p) {
		PhotonPlayer pl = new PhotonPlayer(false, (int)p["actor"], (string)p["name"]);
		pl.SetCustomProperties((ExitGames.Client.Photon.Hashtable)Unpack(new JsonArray("t", p["props"].DeepClone())));
		return pl;
	}
	static PhotonPlayer Find(int actor) { return room == null ? null : room.players.FirstOrDefault(p => p.ID == actor); }
	static void LeftRoom() { room = null; masterClient = null; player.ID = -1; }

	// an operation to the cloud; answered: the next frames wait for its answer
	internal static void Op(JsonObject op, bool answered) {
		if (link == null || link.output == null) return;
		if (answered) link.awaiting++;
		try { link.output.WriteLine(op.ToJsonString()); } catch (IOException) { } catch (ObjectDisposedException) { }   // the reader reports the loss
	}

	internal static void SendRPC(PhotonView view, string methodName, string target, int actor, object[] args) {
		JsonObject op = new JsonObject { ["op"] = "rpc", ["view"] = view.viewID, ["method"] = methodName, ["args"] = Pack(args ?? new object[0]) };
		if (target != null) op["target"] = target; else op["actor"] = actor;
		Op(op, false);
	}

	// the types PUN serializes (those the game sends), tagged so that the receiver rebuilds them exactly
	static readonly string[] tags = { "i", "f", "b", "s", "y", "h", "l", "d", "v2", "v3", "q", "p", "t", "o" };
	static readonly Type[] types = { typeof(int), typeof(float), typeof(bool), typeof(string), typeof(byte), typeof(short), typeof(long), typeof(double), typeof(Vector2), typeof(Vector3), typeof(Quaternion), typeof(PhotonPlayer), typeof(ExitGames.Client.Photon.Hashtable), typeof(object) };
	static string Tag(Type t) {
		int i = Array.IndexOf(types, t);
		if (i < 0) throw new ArgumentException("cannot serialize(): " + t);
		return tags[i];
	}
	internal static JsonNode Pack(object o) {
		if (o == null) return null;
		Type t = o.GetType();
		if (t.IsArray) return new JsonArray("[]" + Tag(t.GetElementType()), new JsonArray(((Array)o).Cast<object>().Select(Pack).ToArray()));
		switch (Tag(t)) {
			case "v2": Vector2 v2 = (Vector2)o; return new JsonArray("v2", v2.x, v2.y);
			case "v3": Vector3 v3 = (Vector3)o; return new JsonArray("v3", v3.x, v3.y, v3.z);
			case "q": Quaternion q = (Quaternion)o; return new JsonArray("q", q.x, q.y, q.z, q.w);
			case "p": return new JsonArray("p", ((PhotonPlayer)o).ID);
			case "t": JsonObject h = new JsonObject(); foreach (KeyValuePair<object, object> kv in (ExitGames.Client.Photon.Hashtable)o) if (kv.Key is string) h[(string)kv.Key] = Pack(kv.Value); return new JsonArray("t", h);
			default: return new JsonArray(Tag(t), System.Text.Json.JsonSerializer.SerializeToNode(o, t));
		}
	}
	static object Unpack(JsonNode n) {
		if (n == null) return null;
		string tag = (string)n[0];
		if (tag.StartsWith("[]")) {
			JsonArray items = n[1].AsArray();
			Array a = Array.CreateInstance(types[Array.IndexOf(tags, tag.Substring(2))], items.Count);
			for (int i = 0; i < items.Count; i++) a.SetValue(Unpack(items[i]), i);
			return a;
		}
		switch (tag) {
			case "v2": return new Vector2((float)n[1], (float)n[2]);
			case "v3": return new Vector3((float)n[1], (float)n[2], (float)n[3]);
			case "q": return new Quaternion((float)n[1], (float)n[2], (float)n[3], (float)n[4]);
			case "p": return Find((int)n[1]);
			case "t": ExitGames.Client.Photon.Hashtable h = new ExitGames.Client.Photon.Hashtable(); foreach (KeyValuePair<string, JsonNode> kv in n[1].AsObject()) h[kv.Key] = Unpack(kv.Value); return h;
			default: return System.Text.Json.JsonSerializer.Deserialize(n[1], types[Array.IndexOf(tags, tag)]);
		}
	}

	public static void Disconnect() {
		if (offlineMode) {
			bool wasInRoom = room != null;
			offlineMode = false;
			if (wasInRoom) SendMonoMessage("OnLeftRoom");
			SendMonoMessage("OnDisconnectedFromPhoton");
			return;
		}
		if (link != null) { link.tcp.Close(); link = null; LeftRoom(); }
		if (connectionState != ConnectionState.Disconnected) state = PeerState.Disconnecting;
	}

	public static void CreateRoom(string roomName) { CreateRoom(roomName, true, true, 0); }
	public static void CreateRoom(string roomName, bool isVisible, bool isOpen, int maxNumberOfPlayers) {
		if (!ReadyForRoom("CreateRoom")) return;
		if (!offlineMode) {
			state = PeerState.Joining;
			Op(new JsonObject { ["op"] = "create", ["room"] = roomName ?? Guid.NewGuid().ToString(), ["visible"] = isVisible, ["open"] = isOpen, ["max"] = maxNumberOfPlayers }, true);
			return;
		}
		EnterRoom(new Room(roomName ?? Guid.NewGuid().ToString(), isVisible, isOpen, maxNumberOfPlayers));
		SendMonoMessage("OnCreatedRoom");
		SendMonoMessage("OnJoinedRoom");
	}
	public static void JoinRoom(string roomName) {
		if (!ReadyForRoom("JoinRoom")) return;
		if (!offlineMode) { state = PeerState.Joining; Op(new JsonObject { ["op"] = "join", ["room"] = roomName }, true); return; }
		EnterRoom(new Room(roomName, true, true, 0));
		SendMonoMessage("OnJoinedRoom");
	}
	public static void JoinRandomRoom() {
		if (!ReadyForRoom("JoinRandomRoom")) return;
		if (!offlineMode) { state = PeerState.Joining; Op(new JsonObject { ["op"] = "random" }, true); return; }
		EnterRoom(new Room("offline room", true, true, 0));
		SendMonoMessage("OnJoinedRoom");
	}
	public static void LeaveRoom() {
		if (room == null) { Debug.LogWarning("PhotonNetwork.room is null. You don't have to call LeaveRoom() when you're not in one."); return; }
		if (!offlineMode) { state = PeerState.Leaving; Op(new JsonObject { ["op"] = "leave" }, true); return; }
		room = null;
		masterClient = offlineMode ? player : null;
		SendMonoMessage("OnLeftRoom");
	}

	public static RoomInfo[] GetRoomList() { return link != null ? link.rooms : room == null ? new RoomInfo[0] : new RoomInfo[] { room }; }
	public static int GetPing() { return link != null ? link.ping : 0; }   // offline: no round trip
	/// <summary>
	/// PUN searches the owner's sub-ids for one that no PhotonView or earlier allocation still
	/// holds, and throws when all 999 are taken. This stub only wraps, with no such check: actor 2
	/// gets 2001 through 2999 and then 2001 again, even if that id is still in use.
	/// </summary>
	public static int AllocateViewID() { lastUsedViewSubId = lastUsedViewSubId % 999 + 1; return player.ID * 1000 + lastUsedViewSubId; }

	static bool ReadyForRoom(string op) {
		bool onMaster = state == PeerState.JoinedLobby || state == PeerState.Authenticated;
		if (!offlineMode && (link == null || !onMaster)) { Debug.LogError(op + " failed. Client is not on Master Server or not yet ready to call operations. Wait for callback: OnJoinedLobby or OnConnectedToMaster."); return false; }
		if (offlineMode && room != null) { Debug.LogError(op + " failed. In offline mode you still have to leave a room to enter another."); return false; }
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
