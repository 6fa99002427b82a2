// Stands for the Java side of the Dortador plugin system on an Android device: utils.BaseFunctions (preferences, locale,
// bundle, network, wake lock, native dialogs, the rate dialog) and pushcomponent.PushComponentClass (GCM token, incoming pushes).
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Threading;
using UnityEngine;

namespace Device
{
	class Utils : JavaClass
	{
		public Utils() : base("com.dortador.pluginsystem.utils.BaseFunctions") { }

		public override object Call(string m, object[] a)
		{
			switch (m)
			{
			case "plugin_getStringPreferenceParameter": return Preferences.Get(Arg(a, 0)) ?? Arg(a, 1);
			case "plugin_setStringPreferenceParameter": Preferences.Set(Arg(a, 0), Arg(a, 1)); return null;
			case "plugin_removeStringParameter": Preferences.Set(Arg(a, 0), null); return null;
			case "plugin_clearStringParameters": Preferences.Clear(); return null;
			case "plugin_isKeyExistInPrefs": return Preferences.Get(Arg(a, 0)) != null;
			case "plugin_showDialog":
				// message, first button, second button, 1 = two buttons / 0 = one, the tag sent back for each button
				string[] tags = { Arg(a, 4), Arg(a, 5) };
				Dialogs.Show(string.Empty, Arg(a, 0), Int(a, 3) == 0 ? new[] { Arg(a, 1) } : new[] { Arg(a, 1), Arg(a, 2) }, n => Send(tags[n]));
				return null;
			case "plugin_getAppBundle": return Settings.Bundle;
			case "plugin_getSystemLanguage": return Settings.Language;
			case "plugin_getSystemRegion": return Settings.Region;
			case "plugin_isNetworkConnectionAvailable": return Settings.NetworkAvailable;
			case "plugin_getNetworkType": return Settings.NetworkAvailable ? "WiFi" : "NoInternet";
			case "plugin_acqureWakeLock": Settings.WakeLockHeld = true; return null;
			case "plugin_releaseWakeLock": Settings.WakeLockHeld = false; return null;
			case "plugin_isWakeLockAcquired": return Settings.WakeLockHeld;
			case "plugin_getBuildVersion": return Settings.BuildVersion;
			case "plugin_getCallingCondition": return false;
			case "plugin_openLinkOverFacebook": Log.Write("opens https://www.facebook.com/" + Arg(a, 0)); return null;
			default: return Unknown(m);
			}
		}
	}

	// GCM: the token of this install, and its connection: every second, while the player runs, it takes the pushes to the user
	// of the Facebook account signed in on the phone from the game server stand-in (on this machine, maybe in another player's
	// process); they are kept until the game sets its receiver
	public static class Push
	{
		const string Service = "http://127.0.0.1/gcm/receive?socialId=";	// routed to the game server's port, as the game's server_url
		static int registrations;
		static readonly List<string> pending = new List<string>();
		static string service;
		static Thread connection;
		internal static PushClass cls;
		internal static bool receiverSet;
		public static string Token { get; private set; }

		internal static void Register() { Token = Settings.Bundle + ":gcm:" + (++registrations); Log.Write("push token " + Token); }
		internal static void Reset()
		{
			lock (pending)
			{
				Token = null;
				receiverSet = false;
				pending.Clear();
				service = EngineHost.Route(Service, out string _);
			}
			if (connection == null)
				(connection = new Thread(Connect) { IsBackground = true, Name = "GCM" }).Start();
		}

		static void Connect()
		{
			for (bool failed = false;; Thread.Sleep(1000))
			{
				FacebookUser user = Facebook.SignedInUser;
				string url = service;
				if (user == null || url == null || !Settings.NetworkAvailable)
					continue;
				try
				{
					foreach (string message in JsonSerializer.Deserialize<string[]>(Http.client.GetStringAsync(url + Uri.EscapeDataString(user.Id)).GetAwaiter().GetResult()))
						Receive(message);
					failed = false;
				}
				catch (Exception e)
				{
					if (!failed)
						Log.Write("push: no connection to the server (" + e.Message + "), retrying");
					failed = true;
				}
			}
		}

		// A push message (the game's XML) arrives on the device
		static void Receive(string message)
		{
			lock (pending)
			{
				pending.Add(message);
				Deliver();
			}
		}

		internal static void Deliver()
		{
			lock (pending)
			{
				if (!receiverSet || cls == null)
					return;
				foreach (string p in pending)
					cls.Send(p);
				pending.Clear();
			}
		}
	}

	class PushClass : JavaClass
	{
		public PushClass() : base("com.dortador.pluginsystem.pushcomponent.PushComponentClass") { Push.cls = this; }
		public override void OnInicialized() { Push.Register(); }

		public override object Call(string m, object[] a)
		{
			switch (m)
			{
			case "plugin_getToken": return Push.Token ?? string.Empty;
			case "plugin_onUnityReceiverSetted": Push.receiverSet = true; Push.Deliver(); return null;
			default: return Unknown(m);
			}
		}
	}

	// The more-games web window (moregamescomponent): the URLs it opened
	public static class MoreGames
	{
		public static readonly List<string> Opened = new List<string>();
	}

	// The Java side's own rate dialog (its texts live in the Java package): the answer goes to rateDialog (RateDialogCounter)
	// on the named object; nothing in the C# code opens it, so the host or a test shows it
	public static class RateDialog
	{
		public static void Show(string objectName)
		{
			Dialogs.Show("Rate the game", "If you enjoy playing, please take a moment to rate it.", new[] { "Rate", "Later" }, n =>
			{
				if (n == 0)
					Log.Write("opens market://details?id=" + Settings.Bundle);
				EngineHost.UnitySendMessage(objectName, "rateDialog", n == 0 ? "RateOk" : "RateCancel");
			});
		}
	}
}
