// Stands for the Java side of the Dortador plugin system on an Android device: facebookcomponent.FacebookComponentClass,
// the Facebook app's session on the phone (no sign-in service: a local test user, if one is signed in) and its Graph requests.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace Device
{
	public class FacebookUser
	{
		public string Id, Name, Token;
	}

	public static class Facebook
	{
		// The account signed in to Facebook on this phone; none by default: a login is cancelled
		public static FacebookUser SignedInUser;
		public static FacebookUser Session { get; internal set; }
		public static readonly List<string> GrantedPermissions = new List<string>();
		// App requests the user sent from the request dialog ("to: message")
		public static readonly List<string> Requests = new List<string>();
		static int tokens;

		internal static void Close() { Session = null; GrantedPermissions.Clear(); }
		internal static void Reset() { Close(); Requests.Clear(); }

		internal static bool Open(string[] permissions)
		{
			FacebookUser u = SignedInUser;
			if (u == null)
				return false;
			if (string.IsNullOrEmpty(u.Token))
				u.Token = "token-" + u.Id + "-" + (++tokens);
			Session = u;
			foreach (string p in new[] { "public_profile" }.Concat(permissions ?? new string[0]))
				if (!GrantedPermissions.Contains(p))
					GrantedPermissions.Add(p);
			return true;
		}
	}

	class FacebookClass : JavaClass
	{
		string result = string.Empty;

		public FacebookClass() : base("com.dortador.pluginsystem.facebookcomponent.FacebookComponentClass") { }

		public override object Call(string m, object[] a)
		{
			switch (m)
			{
			case "plugin_openFacebookSession":	// (allow login UI, permissions)
				bool opened = Facebook.Open(a.Length > 1 ? a[1] as string[] : null);
				Log.Write(opened ? "facebook: session of " + Facebook.Session.Name + " (" + Facebook.Session.Id + ")" : "facebook: login cancelled, no account on the phone");
				Send(opened ? "SessionOpenSuccess" : "SessionOpenFailure");
				return true;
			case "plugin_closeFacebookSession":
				Facebook.Close();
				return true;
			case "plugin_isPermissionGranted":
				return Facebook.Session != null && Facebook.GrantedPermissions.Contains(Arg(a, 0));
			case "plugin_requestNewPermissions":	// (allow login UI, permissions): the signed-in user grants them
				if (Facebook.Session != null)
					Facebook.Open(a.Length > 1 ? a[1] as string[] : null);
				Send(Facebook.Session != null ? "RequestPermissionsEnded" : "RequestPermissionsFailure");
				return true;
			case "plugin_startGraphApiRequest":	// (path, fields, tag): the tag or tag_error comes back, the JSON by plugin_getUserData
				if (Facebook.Session == null)
					return false;
				Graph(Arg(a, 0), Arg(a, 1), Arg(a, 2));
				return true;
			case "plugin_getUserData":
				return result;
			case "plugin_getUserAccessToken":
				return Facebook.Session != null ? Facebook.Session.Token : "expired";
			case "plugin_sendRequestDialog":	// (message, keys, values, count)
				RequestDialog(Arg(a, 0), null);
				return null;
			case "plugin_sendRequestDialogToTarget":	// (message, friend id, keys, values, count)
				RequestDialog(Arg(a, 0), Arg(a, 1));
				return null;
			case "plugin_handleRequestsState":	// the app was not started from a request: no intent data
				SendTo(Arg(a, 0), string.Empty);
				return null;
			case "plugin_logFacebookEvent":
			case "plugin_logFacebookPurchase":
				Log.Write("analytics: facebook " + m.Substring(7) + "(" + string.Join(", ", a.Select(Text)) + ")");
				return null;
			default:
				return Unknown(m);
			}
		}

		// The Facebook SDK's GET to the Graph API with the session's token
		void Graph(string path, string fields, string tag)
		{
			string url = "https://graph.facebook.com/v2.2/" + path + "?fields=" + Uri.EscapeDataString(fields ?? string.Empty) + "&access_token=" + Uri.EscapeDataString(Facebook.Session.Token);
			try
			{
				result = Http.Get(url);
				Send(tag);
			}
			catch (Exception e)
			{
				result = string.Empty;
				Log.Write("facebook graph " + path + ": " + e.Message);
				Send(tag + "_error");
			}
		}

		// Facebook's request dialog: the user sends the request or cancels; sent to no one in particular, it goes to the friends
		// that its friend selector lists, those without the app
		void RequestDialog(string message, string to)
		{
			if (Facebook.Session == null)
			{
				Send("requestDialogCanceled");
				return;
			}
			to = to ?? string.Join(", ", InvitableFriends());
			Dialogs.Show("Facebook request to " + (to != string.Empty ? to : "nobody"), message, new[] { "Send", "Cancel" }, n =>
			{
				if (n == 0 && to != string.Empty)
					Facebook.Requests.Add(to + ": " + message);
				Send(n == 0 && to != string.Empty ? "requestSended" : "requestDialogCanceled");
			});
		}

		// the names of the session's friends without the app (Graph's me/invitable_friends)
		static string[] InvitableFriends()
		{
			try
			{
				using (JsonDocument friends = JsonDocument.Parse(Http.Get("https://graph.facebook.com/v2.2/me/invitable_friends?fields=name&access_token=" + Uri.EscapeDataString(Facebook.Session.Token))))
					return friends.RootElement.GetProperty("data").EnumerateArray().Select(f => f.GetProperty("name").GetString()).ToArray();
			}
			catch (Exception e)
			{
				Log.Write("facebook graph me/invitable_friends: " + e.Message);
				return new string[0];
			}
		}
	}
}
