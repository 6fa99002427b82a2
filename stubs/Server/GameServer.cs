// Stands for the Dortador game server (http://203.0.113.10/, the server_url of DortadorServerComponent): time, subscriptions,
// users, friends, statuses, statistics, network game sessions and saves, push (with GCM's delivery) and message services; and, on the same
// listener, for Facebook's Graph API (FacebookGraph.cs). One HttpListener on 127.0.0.1, the state in memory, reset by Start.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml.Linq;

namespace Server
{
	public static partial class GameServer
	{
		class Req { public string Path; public readonly Dictionary<string, string> F = new Dictionary<string, string>(); public readonly Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>(); public string this[string k] => F.TryGetValue(k, out string v) ? v : string.Empty; }
		class Fail { public int Code; public string Body; public Fail(int code, string body) { Code = code; Body = body; } }
		class User { public string Id, SocialId, Name, Photo; public int Won, Lost, Status; }
		class Sub { public DateTime End; public bool Trial; }
		class Session { public string State = "0", Stamp = "0"; }
		class Msg { public int Id; public string Type, Sender, Text, Push; }

		static readonly object sync = new object();
		static HttpListener listener;
		static TimeSpan clockShift;
		static int nextId, nextMsg;
		static readonly List<User> users = new List<User>();
		static readonly Dictionary<string, Sub> subs = new Dictionary<string, Sub>();
		static readonly Dictionary<string, Session> sessions = new Dictionary<string, Session>();
		static readonly Dictionary<string, byte[]> saves = new Dictionary<string, byte[]>();
		static readonly Dictionary<string, List<Msg>> inbox = new Dictionary<string, List<Msg>>();
		static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
		static readonly JsonSerializerOptions json = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		// The server's clock (UTC); setting it moves the clock, which keeps running from there
		public static DateTime Now
		{
			get { return DateTime.UtcNow + clockShift; }
			set { clockShift = value - DateTime.UtcNow; }
		}

		public static void Start(int port = 8093)
		{
			Stop();
			lock (sync)
			{
				clockShift = TimeSpan.Zero; nextId = nextMsg = 0;
				users.Clear(); subs.Clear(); sessions.Clear(); saves.Clear(); inbox.Clear(); graphUsers.Clear(); signIns.Clear();
			}
			HttpListener l = new HttpListener();
			l.Prefixes.Add("http://127.0.0.1:" + port + "/");
			l.Start();
			listener = l;
			new Thread(() => Loop(l)) { IsBackground = true, Name = "GameServer" }.Start();
		}

		public static void Stop()
		{
			HttpListener l = listener;
			listener = null;
			if (l != null)
				l.Close();
		}

		// Pushes (GCM payloads: the AndroidPushReceiver XML sent as "type") waiting for the user; taken, they leave the message box too
		static List<string> TakePushes(string userId)
		{
			lock (sync)
			{
				List<Msg> box = Box(userId);
				List<string> pushes = box.Where(m => m.Push != null).Select(m => m.Push).ToList();
				box.RemoveAll(m => m.Push != null);
				return pushes;
			}
		}

		// The server id given to a Facebook user at login, or null
		public static string ServerUserId(string socialId)
		{
			lock (sync)
				return users.FirstOrDefault(u => u.SocialId == socialId)?.Id;
		}

		static readonly Dictionary<string, Func<Req, object>> routes = new Dictionary<string, Func<Req, object>>
		{
			["/time.php"] = r => Now.ToString("MM/dd/yyyy HH:mm:ss", Inv),
			["/release_subscription/get_subscription_and_date.php"] = r => CheckSubscription("release:", r),
			["/sandbox_subscription/get_subscription_and_date.php"] = r => CheckSubscription("sandbox:", r),
			["/release_subscription/set_subscription.php"] = r => SetSubscription("release:", r),
			["/sandbox_subscription/set_subscription.php"] = r => SetSubscription("sandbox:", r),
			["/users/get_user_game_data.php"] = GetUser,
			["/users/get_friends_service.php"] = GetFriends,
			["/users/update_status.php"] = r => UserById(r["uid"]) is User u && int.TryParse(r["status"], out u.Status) ? "OK" : new Fail(400, "unknown user or status"),
			["/users/get_users_status.php"] = r => Json(new { statuses = Ids(r["uids"]).Select(id => UserById(id)).Where(u => u != null).Select(u => new { id = u.Id, status = u.Status.ToString() }) }),
			["/users/add_statistics_service.php"] = AddStatistic,
			["/users/add_session_service.php"] = AddSession,
			["/users/get_session_service.php"] = r => Json(new { session = Ids(r["session"]).Select(id => sessions.TryGetValue(id, out Session s)
				? new { sessionId = id, state = s.State, stamp = s.Stamp, hasValue = "1" } : new { sessionId = id, state = "0", stamp = "0", hasValue = "0" }) }),
			["/users/add_save_service.php"] = r => r.Files.TryGetValue("save", out byte[] b) && r["sessionId"] != string.Empty ? (object)(saves[r["sessionId"]] = b).Length.ToString() : new Fail(400, "no save"),
			["/users/get_save_service.php"] = r => saves.TryGetValue(r["session"], out byte[] b) ? b : new Fail(404, "no save for session " + r["session"]),
			["/push/push_service.php"] = SendPush,
			// GCM's connection of a phone (Device.Push): the pushes to the user of the Facebook account signed in on it, as a JSON array
			["/gcm/receive"] = r => Json(ServerUserId(r["socialId"]) is string uid ? TakePushes(uid) : new List<string>()),
			["/services/send_message_service.php"] = r => { Box(r["uid"]).Add(new Msg { Id = ++nextMsg, Type = r["type"], Sender = r["senderGuid"], Text = r["message"] }); return nextMsg.ToString(); },
			["/services/get_message_service.php"] = r => Json(new { message = Box(r["uid"]).Select(m => new { id = m.Id.ToString(), type = m.Type, senderGuid = m.Sender, message = m.Text }) }),
			["/services/delete_message_service.php"] = r => { HashSet<string> ids = new HashSet<string>(r["mid"].Split(',').Select(s => s.Trim())); foreach (List<Msg> box in inbox.Values) box.RemoveAll(m => ids.Contains(m.Id.ToString())); return "OK"; },
		};

		// "AddedTrial|NotExpiredTrial|ExpiredTrial|NotExpired|Expired@yyyy/MM/dd HH:mm:ss" (UserSubscription.CheckSubscriptionOnServer);
		// the first check of a user adds a trial of trialPeriod days by the server's clock
		static object CheckSubscription(string db, Req r)
		{
			string state;
			if (!subs.TryGetValue(db + r["userId"], out Sub s))
			{
				int days;
				if (r["userId"] == string.Empty || !int.TryParse(r["trialPeriod"], out days))
					return new Fail(400, "userId and trialPeriod needed");
				subs[db + r["userId"]] = s = new Sub { End = Now.AddDays(days), Trial = true };
				state = "AddedTrial";
			}
			else
				state = (Now < s.End ? "NotExpired" : "Expired") + (s.Trial ? "Trial" : string.Empty);
			return state + "@" + s.End.ToString("yyyy/MM/dd HH:mm:ss", Inv);
		}

		// the purchase: paid from subscriptionDate for expirationPeriod days
		static object SetSubscription(string db, Req r)
		{
			DateTime from;
			int days;
			if (r["userId"] == string.Empty || !DateTime.TryParseExact(r["subscriptionDate"], "MM/dd/yyyy HH:mm:ss", Inv, DateTimeStyles.None, out from) || !int.TryParse(r["expirationPeriod"], out days))
				return new Fail(400, "userId, subscriptionDate and expirationPeriod needed");
			subs[db + r["userId"]] = new Sub { End = from.AddDays(days), Trial = false };
			return "OK";
		}

		// {"user":[{"id","won","lost"}]}: the user of this Facebook id, registered on first login
		static object GetUser(Req r)
		{
			if (r["socialId"] == string.Empty)
				return new Fail(400, "socialId needed");
			User u = users.FirstOrDefault(x => x.SocialId == r["socialId"]);
			if (u == null)
				users.Add(u = new User { Id = (++nextId).ToString(), SocialId = r["socialId"] });
			u.Name = r["userName"];
			u.Photo = r["photoLink"];
			return Json(new { user = new[] { new { id = u.Id, won = u.Won.ToString(), lost = u.Lost.ToString() } } });
		}

		// {"friends":[{"id","socialId","won","lost","status"}]}: the game's users among the posted Facebook ids
		static object GetFriends(Req r)
		{
			HashSet<string> ids = new HashSet<string>(Ids(r["friends"]));
			return Json(new { friends = users.Where(u => ids.Contains(u.SocialId) && u.Id != r["uid"])
				.Select(u => new { id = u.Id, socialId = u.SocialId, won = u.Won.ToString(), lost = u.Lost.ToString(), status = u.Status.ToString() }) });
		}

		// gameResult 0: firstPlayerId won, 1: secondPlayerId won
		static object AddStatistic(Req r)
		{
			User first = UserById(r["firstPlayerId"]), second = UserById(r["secondPlayerId"]);
			if (first == null || second == null || (r["gameResult"] != "0" && r["gameResult"] != "1"))
				return new Fail(400, "unknown players or result");
			(r["gameResult"] == "0" ? first : second).Won++;
			(r["gameResult"] == "0" ? second : first).Lost++;
			return "OK";
		}

		static object AddSession(Req r)
		{
			if (!ulong.TryParse(r["sessionId"], out ulong _) || !int.TryParse(r["state"], out int _) || !int.TryParse(r["stamp"], out int _))
				return new Fail(400, "sessionId, state and stamp needed");
			if (!sessions.TryGetValue(r["sessionId"], out Session s))
				sessions[r["sessionId"]] = s = new Session();
			s.State = r["state"];
			s.Stamp = r["stamp"];
			return "OK";
		}

		// push to uid (fields message: iOS json, messageAndroid, title: sender's name, type: the AndroidPushReceiver XML):
		// kept for the device (GCM: /gcm/receive) and as an invitation in the message box (type 1, FBFakePush), whichever takes it first
		static object SendPush(Req r)
		{
			if (UserById(r["uid"]) == null)
				return new Fail(400, "unknown user " + r["uid"]);
			string sender = string.Empty, kind = string.Empty;
			try
			{
				XElement x = XElement.Parse(r["type"]);
				sender = (string)x.Element("c") ?? string.Empty;
				kind = (string)x.Element("b") ?? string.Empty;
			}
			catch (Exception) { }
			string text = JsonSerializer.Serialize(new { text = r["messageAndroid"], name = r["title"], type = kind }, json);
			Box(r["uid"]).Add(new Msg { Id = ++nextMsg, Type = "1", Sender = sender, Text = text, Push = r["type"] });
			return "OK";
		}

		static User UserById(string id) { return users.FirstOrDefault(u => u.Id == id); }
		static IEnumerable<string> Ids(string list) { return list.Split(';').Select(s => s.Trim()).Where(s => s.Length > 0); }
		static List<Msg> Box(string uid) { if (!inbox.TryGetValue(uid, out List<Msg> b)) inbox[uid] = b = new List<Msg>(); return b; }
		static string Json(object o) { return JsonSerializer.Serialize(o, json); }

		static void Loop(HttpListener l)
		{
			while (true)
			{
				HttpListenerContext c;
				try { c = l.GetContext(); }
				catch (Exception) { return; }
				object answer;
				try
				{
					Req r = Read(c.Request);
					Func<Req, object> route;
					lock (sync)
						answer = r.Path.StartsWith("/v2.") ? Graph(r) : routes.TryGetValue(r.Path, out route) ? route(r) : new Fail(404, "no service " + r.Path);
				}
				catch (Exception e) { answer = new Fail(500, e.Message); }
				try
				{
					Fail f = answer as Fail;
					byte[] body = answer as byte[] ?? Encoding.UTF8.GetBytes(f != null ? f.Body : (string)answer);
					c.Response.StatusCode = f != null ? f.Code : 200;
					c.Response.ContentType = answer is byte[] ? "application/octet-stream" : "text/plain; charset=utf-8";
					c.Response.ContentLength64 = body.Length;
					c.Response.OutputStream.Write(body, 0, body.Length);
					c.Response.Close();
				}
				catch (Exception) { }
			}
		}

		// query and form fields (url-encoded or multipart, as WWWForm sends them)
		static Req Read(HttpListenerRequest q)
		{
			Req r = new Req { Path = q.Url.AbsolutePath };
			foreach (string k in q.QueryString.AllKeys.Where(k => k != null))
				r.F[k] = q.QueryString[k];
			if (!q.HasEntityBody)
				return r;
			byte[] body;
			using (var m = new System.IO.MemoryStream()) { q.InputStream.CopyTo(m); body = m.ToArray(); }
			Match b = Regex.Match(q.ContentType ?? string.Empty, "boundary=\"?([^\";]+)");
			if (!b.Success)
			{
				foreach (string pair in Encoding.UTF8.GetString(body).Split('&').Where(p => p.Length > 0))
				{
					int eq = pair.IndexOf('=');
					r.F[WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq))] = eq < 0 ? string.Empty : WebUtility.UrlDecode(pair.Substring(eq + 1));
				}
				return r;
			}
			byte[] sep = Encoding.ASCII.GetBytes("--" + b.Groups[1].Value);
			int pos = body.AsSpan().IndexOf(sep);
			while (pos >= 0 && pos + sep.Length + 2 <= body.Length && body[pos + sep.Length] != '-')
			{
				int head = pos + sep.Length + 2, data = head + body.AsSpan(head).IndexOf(Encoding.ASCII.GetBytes("\r\n\r\n")) + 4;
				int next = body.AsSpan(data).IndexOf(sep);
				if (data < head + 4 || next < 0)
					break;
				string headers = Encoding.UTF8.GetString(body, head, data - head);
				string name = Regex.Match(headers, ";\\s*name=\"([^\"]*)\"").Groups[1].Value;
				byte[] value = body.AsSpan(data, Math.Max(0, next - 2)).ToArray();
				if (headers.Contains("filename="))
					r.Files[name] = value;
				else
					r.F[name] = Encoding.UTF8.GetString(value);
				pos = data + next;
			}
			return r;
		}
	}
}
