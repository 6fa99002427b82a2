// Stands for the Photon cloud (Exit Games' master and game servers that PUN 1.x connects to), for the players of this machine:
// one TCP listener on 127.0.0.1, the state in memory. Players get actor numbers in their room, keep a name and custom properties;
// rooms are created (name, visible, open, max players), joined by name or at random (open, visible, with space) and left, an
// empty room goes; the lobby (every player not in a room) gets the list of visible rooms; the master client is the lowest actor
// of a room; RPCs are relayed to their targets (the buffered ones kept for later joiners); players hear of others joining/leaving.
// Protocol: one JSON object a line each way. Client ops ("op"): hello {name, props}, name {name}, props {props}, create {room,
// visible, open, max}, join {room}, random, leave, rpc {view, method, args, target | actor}, ping {t}. Events ("ev"): rooms
// {rooms:[{name, count, max, open}]}, lobby, joined {room:{name, visible, open, max}, actor, master, players:[{actor, name,
// props}], created}, failed {op, code, msg}, left, enter {player}, gone {actor, master}, player {actor, name | props},
// rpc {sender, view, method, args}, pong {t}. Arguments and property values are type-tagged by the client; relayed as they came.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.Json.Nodes;
using System.Threading;

namespace Server
{
	public static class PhotonCloud
	{
		class Peer { public TcpClient Tcp; public StreamWriter Out; public int Actor; public string Name = string.Empty; public JsonObject Props = new JsonObject(); public Room Room; public bool InLobby; }
		class Room { public string Name; public bool Visible, Open; public int Max, LastActor; public readonly List<Peer> Peers = new List<Peer>(); public readonly List<JsonObject> Buffered = new List<JsonObject>(); public int Master => Peers.Min(p => p.Actor); }

		static readonly object sync = new object();
		static readonly List<Peer> peers = new List<Peer>();
		static readonly Dictionary<string, Room> rooms = new Dictionary<string, Room>();
		static TcpListener listener;

		// throws SocketException when the port is taken
		public static void Start(int port = 5055)
		{
			Stop();
			TcpListener l = new TcpListener(IPAddress.Loopback, port);
			l.Start();
			listener = l;
			new Thread(() => Accept(l)) { IsBackground = true, Name = "PhotonCloud" }.Start();
		}

		public static void Stop()
		{
			TcpListener l = listener;
			listener = null;
			if (l != null)
				l.Stop();
			lock (sync)
			{
				foreach (Peer p in peers)
					p.Tcp.Close();
				peers.Clear();
				rooms.Clear();
			}
		}

		// the rooms and their players' names, for a look from outside
		public static Dictionary<string, string[]> Rooms()
		{
			lock (sync)
				return rooms.Values.ToDictionary(r => r.Name, r => r.Peers.Select(p => p.Name).ToArray());
		}

		static void Accept(TcpListener l)
		{
			try
			{
				while (true)
				{
					TcpClient c = l.AcceptTcpClient();
					Peer p = new Peer { Tcp = c, Out = new StreamWriter(c.GetStream()) { AutoFlush = true, NewLine = "\n" } };
					lock (sync)
						peers.Add(p);
					new Thread(() => Serve(p)) { IsBackground = true, Name = "PhotonPeer" }.Start();
				}
			}
			catch (SocketException) { }
			catch (System.ObjectDisposedException) { }
		}

		static void Serve(Peer p)
		{
			try
			{
				StreamReader r = new StreamReader(p.Tcp.GetStream());
				string line;
				while ((line = r.ReadLine()) != null)
					lock (sync)
						Handle(p, JsonNode.Parse(line).AsObject());
			}
			catch (System.Exception) { }	// closed, or not speaking the protocol: the peer is dropped
			lock (sync)
			{
				Leave(p);
				peers.Remove(p);
			}
			p.Tcp.Close();
		}

		static void Handle(Peer p, JsonObject m)
		{
			Room room;
			string op = (string)m["op"];
			if (p.Room != null && (op == "create" || op == "join" || op == "random"))
			{
				Failed(p, op, -2, "Operation not allowed in this state: already in a room.");
				return;
			}
			switch (op)
			{
			case "hello":
				p.Name = (string)m["name"] ?? string.Empty;
				p.Props = m["props"] as JsonObject ?? new JsonObject();
				ToLobby(p);
				break;
			case "name":
				p.Name = (string)m["name"] ?? string.Empty;
				Others(p, new JsonObject { ["ev"] = "player", ["actor"] = p.Actor, ["name"] = p.Name });
				break;
			case "props":
				foreach (KeyValuePair<string, JsonNode> kv in (JsonObject)m["props"])
					if (kv.Value == null) p.Props.Remove(kv.Key); else p.Props[kv.Key] = kv.Value.DeepClone();
				Others(p, new JsonObject { ["ev"] = "player", ["actor"] = p.Actor, ["props"] = m["props"].DeepClone() });
				break;
			case "create":
				string name = (string)m["room"];
				if (rooms.ContainsKey(name))
					Failed(p, "create", 32766, "A game with the specified id already exist.");
				else
					Enter(p, rooms[name] = new Room { Name = name, Visible = (bool)m["visible"], Open = (bool)m["open"], Max = (int)m["max"] }, true);
				break;
			case "join":
				rooms.TryGetValue((string)m["room"], out room);
				if (room == null)
					Failed(p, "join", 32758, "Game does not exist");
				else if (!room.Open || room.Max > 0 && room.Peers.Count >= room.Max)
					Failed(p, "join", room.Open ? 32765 : 32764, room.Open ? "Game full" : "Game closed");
				else
					Enter(p, room, false);
				break;
			case "random":
				room = rooms.Values.FirstOrDefault(r => r.Open && r.Visible && (r.Max == 0 || r.Peers.Count < r.Max));
				if (room == null)
					Failed(p, "random", 32760, "No match found");
				else
					Enter(p, room, false);
				break;
			case "leave":
				Leave(p);
				Send(p, new JsonObject { ["ev"] = "left" });
				ToLobby(p);
				break;
			case "rpc":
				if (p.Room == null)
					break;
				string target = (string)m["target"];
				JsonObject ev = new JsonObject { ["ev"] = "rpc", ["sender"] = p.Actor, ["view"] = m["view"]?.DeepClone(), ["method"] = m["method"]?.DeepClone(), ["args"] = m["args"]?.DeepClone() };
				if (target == "AllBuffered" || target == "OthersBuffered")
					p.Room.Buffered.Add(ev);
				foreach (Peer to in p.Room.Peers.ToArray())
					if (to != p && (m["actor"] != null ? to.Actor == (int)m["actor"] : target != "MasterClient" || to.Actor == p.Room.Master))
						Send(to, ev);
				break;
			case "ping":
				Send(p, new JsonObject { ["ev"] = "pong", ["t"] = m["t"]?.DeepClone() });
				break;
			}
		}

		static void Enter(Peer p, Room room, bool created)
		{
			p.InLobby = false;
			p.Room = room;
			p.Actor = ++room.LastActor;
			room.Peers.Add(p);
			Send(p, new JsonObject
			{
				["ev"] = "joined", ["created"] = created, ["actor"] = p.Actor, ["master"] = room.Master,
				["room"] = new JsonObject { ["name"] = room.Name, ["visible"] = room.Visible, ["open"] = room.Open, ["max"] = room.Max },
				["players"] = new JsonArray(room.Peers.Select(Player).ToArray()),
			});
			foreach (JsonObject rpc in room.Buffered)
				Send(p, rpc);
			Others(p, new JsonObject { ["ev"] = "enter", ["player"] = Player(p) });
			RoomList();
		}

		static void Leave(Peer p)
		{
			Room room = p.Room;
			p.InLobby = false;
			if (room == null)
				return;
			p.Room = null;
			room.Peers.Remove(p);
			if (room.Peers.Count == 0)
				rooms.Remove(room.Name);
			foreach (Peer to in room.Peers)
				Send(to, new JsonObject { ["ev"] = "gone", ["actor"] = p.Actor, ["master"] = room.Master });
			p.Actor = 0;
			RoomList();
		}

		static void ToLobby(Peer p)
		{
			p.InLobby = true;
			Send(p, RoomsEvent());
			Send(p, new JsonObject { ["ev"] = "lobby" });
		}

		static void Failed(Peer p, string op, int code, string msg)
		{
			Send(p, new JsonObject { ["ev"] = "failed", ["op"] = op, ["code"] = code, ["msg"] = msg });
		}

		static JsonObject RoomsEvent()
		{
			return new JsonObject { ["ev"] = "rooms", ["rooms"] = new JsonArray(rooms.Values.Where(r => r.Visible).Select(r => (JsonNode)new JsonObject { ["name"] = r.Name, ["count"] = r.Peers.Count, ["max"] = r.Max, ["open"] = r.Open }).ToArray()) };
		}

		static void RoomList()
		{
			foreach (Peer to in peers.Where(x => x.InLobby).ToArray())
				Send(to, RoomsEvent());
		}

		static JsonNode Player(Peer p)
		{
			return new JsonObject { ["actor"] = p.Actor, ["name"] = p.Name, ["props"] = p.Props.DeepClone() };
		}

		static void Others(Peer p, JsonObject ev)
		{
			if (p.Room != null)
				foreach (Peer to in p.Room.Peers.Where(x => x != p).ToArray())
					Send(to, ev);
		}

		static void Send(Peer to, JsonObject ev)
		{
			try { to.Out.WriteLine(ev.ToJsonString()); }
			catch (IOException) { }
			catch (System.ObjectDisposedException) { }
		}
	}
}
