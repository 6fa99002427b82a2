// Stands for Facebook's Graph API (https://graph.facebook.com/v2.x/, mapped to the game server's listener as http): the
// nodes the device's Facebook SDK and the game read: me, me/friends (friends with the app), me/invitable_friends
// (friends without it), <id>/picture; the accounts are those registered by GameServer.AddFacebookUser.
using System.Collections.Generic;
using System.Linq;

namespace Server
{
	// A Facebook account; with a token (its first sign-in to the game on a phone) it has authorised the app, without one it is a
	// friend who can only be invited
	public class GraphUser
	{
		public string Id, Name, Token;
		public readonly HashSet<string> Friends = new HashSet<string>();
	}

	public static partial class GameServer
	{
		static readonly List<GraphUser> graphUsers = new List<GraphUser>();
		static readonly Dictionary<string, GraphUser> signIns = new Dictionary<string, GraphUser>();

		// Registers (or updates) an account; friendship goes both ways. token: the one the app gets when the account signs in on
		// a phone (GraphUser.Token from its first request); none: the account never does
		public static GraphUser AddFacebookUser(string id, string name, string token, params string[] friendsIds)
		{
			lock (sync)
			{
				GraphUser u = graphUsers.FirstOrDefault(x => x.Id == id);
				if (u == null)
					graphUsers.Add(u = new GraphUser { Id = id });
				u.Name = name;
				if (token != null)
					signIns[token] = u;
				foreach (string f in friendsIds ?? new string[0])
					u.Friends.Add(f);
				return u;
			}
		}

		static object Graph(Req r)
		{
			string[] path = r.Path.Trim('/').Split('/');
			GraphUser me = signIns.TryGetValue(r["access_token"], out GraphUser m) ? m : null;
			if (me != null)
				me.Token = r["access_token"];	// signed in to the game: it has the app
			GraphUser node = path.Length < 2 ? null : path[1] == "me" ? me : graphUsers.FirstOrDefault(u => u.Id == path[1]);
			string edge = path.Length == 3 ? path[2] : path.Length == 2 ? string.Empty : null;
			if (node != null && edge == "picture")
				return new Fail(404, "no picture");
			if (me == null)
				return GraphError(190, "OAuthException", "Invalid OAuth access token.");
			if (node == null || edge == null || (edge != string.Empty && node != me))
				return GraphError(100, "GraphMethodException", "Unsupported get request.");
			string[] fields = r["fields"] == string.Empty ? new[] { "id", "name" } : r["fields"].Split(',').Select(f => f.Trim()).ToArray();
			IEnumerable<GraphUser> friends = graphUsers.Where(v => v != me && (me.Friends.Contains(v.Id) || v.Friends.Contains(me.Id)));
			switch (edge)
			{
			case "":
				return Json(Fields(node, fields));
			case "friends":
				return Json(new { data = friends.Where(f => !string.IsNullOrEmpty(f.Token)).Select(f => Fields(f, fields)) });
			case "invitable_friends":
				return Json(new { data = friends.Where(f => string.IsNullOrEmpty(f.Token)).Select(f => Fields(f, fields)) });
			default:
				return GraphError(2500, "OAuthException", "Unknown path components: /" + edge);
			}
		}

		// the requested fields that the account has (Graph leaves out the empty ones)
		static Dictionary<string, object> Fields(GraphUser u, string[] fields)
		{
			Dictionary<string, object> d = new Dictionary<string, object>();
			foreach (string f in fields)
			{
				if (f == "id")
					d[f] = u.Id;
				else if (f == "name" && u.Name != null)
					d[f] = u.Name;
				else if (f == "installed" && !string.IsNullOrEmpty(u.Token))
					d[f] = true;
			}
			return d;
		}

		static Fail GraphError(int code, string type, string message)
		{
			return new Fail(400, Json(new { error = new { message = message, type = type, code = code } }));
		}
	}
}
