// Stands for the Java side of the Dortador plugin system on an Android device: the com.dortador.pluginsystem.* classes
// that the game reaches through AndroidJavaClass.CallStatic; they answer by return value or by UnitySendMessage.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Xml.Linq;
using UnityEngine;

namespace Device
{
	// One Java class (family): answers CallStatic and replies to the object and receiver given at plugin_inicializeComponent
	abstract class JavaClass
	{
		public readonly string[] Names;
		public string ObjectName, Receiver;
		protected JavaClass(params string[] names) { Names = names; }
		public virtual void OnInicialized() { }
		public abstract object Call(string method, object[] a);
		public void Send(string text) { SendTo(Receiver, text); }
		public void SendTo(string method, string text)
		{
			if (ObjectName != null && method != null && text != null)
				EngineHost.UnitySendMessage(ObjectName, method, text);
		}
		public static string Arg(object[] a, int i) { return a != null && i >= 0 && i < a.Length && a[i] != null ? Text(a[i]) : null; }
		public static int Int(object[] a, int i) { int v; return int.TryParse(Arg(a, i), out v) ? v : 0; }
		public static string Text(object o) { return o is Array arr ? string.Join(",", arr.Cast<object>()) : Convert.ToString(o, System.Globalization.CultureInfo.InvariantCulture); }
		protected object Unknown(string method) { Log.Write(Names[0] + " has no method " + method); return null; }
	}

	public static class Bridge
	{
		static readonly Dictionary<string, JavaClass> classes = new Dictionary<string, JavaClass>();

		// Registers every Java class with the engine; clears the device's run-time state (open dialogs, session, pushes, log),
		// not its settings (Settings, Facebook.SignedInUser)
		public static void Register()
		{
			classes.Clear();
			Log.Calls.Clear();
			Dialogs.Clear();
			Facebook.Reset();
			Push.Reset();
			MoreGames.Opened.Clear();
			Billing.Attempts.Clear();
			Settings.WakeLockHeld = false;
			List<JavaClass> all = new List<JavaClass> { new MainActivity(), new Utils(), new PushClass(), new FacebookClass() };
			all.AddRange(Store.All());
			all.AddRange(Services.All());
			foreach (JavaClass c in all)
				foreach (string name in c.Names)
				{
					string n = name;
					classes[n] = c;
					EngineHost.RegisterJavaClass(n, (m, a) =>
					{
						if (Log.Calls.Count > 10000)
							Log.Calls.RemoveRange(0, 5000);
						Log.Calls.Add(n.Substring(n.LastIndexOf('.') + 1) + "." + m + "(" + string.Join(", ", (a ?? new object[0]).Select(JavaClass.Text)) + ")");
						return c.Call(m, a ?? new object[0]);
					});
				}
		}

		// MainActivity.plugin_inicializeComponent(className, objectName, receiverName, version): true when the class is in the package
		internal static bool Inicialize(string className, string objectName, string receiver)
		{
			JavaClass c;
			if (className == null || !classes.TryGetValue(className, out c))
				return false;
			c.ObjectName = objectName;
			c.Receiver = receiver;
			c.OnInicialized();
			return true;
		}
	}

	class MainActivity : JavaClass
	{
		public MainActivity() : base("com.dortador.pluginsystem.MainActivity") { }
		public override object Call(string m, object[] a)
		{
			return m == "plugin_inicializeComponent" ? Bridge.Inicialize(Arg(a, 0), Arg(a, 1), Arg(a, 2)) : Unknown(m);
		}
	}

	public static class Log
	{
		public static readonly List<string> Calls = new List<string>();
		public static void Write(string text) { EngineHost.Log?.WriteLine("[device] " + text); }
	}

	// The phone's settings the Java side reads
	public static class Settings
	{
		public static string Language = "en";	// Locale.getLanguage(): en ru de fr it es zh ko ja pt
		public static string Region = "US";	// Locale.getCountry()
		public static string Bundle { get { return EngineHost.BundleIdentifier; } set { EngineHost.BundleIdentifier = value; } }	// getPackageName() = Application.bundleIdentifier
		public static string BuildVersion = "1.0";
		public static bool NetworkAvailable = true;
		public static bool WakeLockHeld { get; internal set; }
	}

	public class Dialog
	{
		public string Title, Text;
		public string[] Buttons;
		internal Action<int> press;
		public override string ToString()
		{
			return (string.IsNullOrEmpty(Title) ? string.Empty : Title + ": ") + Text + "   " + string.Join("  ", Buttons.Select((b, i) => "[" + i + "] " + b));
		}
	}

	// Native windows on the screen, the last one on top
	public static class Dialogs
	{
		static readonly List<Dialog> open = new List<Dialog>();
		public static Dialog Open { get { return open.Count > 0 ? open[open.Count - 1] : null; } }

		internal static void Show(string title, string text, string[] buttons, Action<int> press)
		{
			Dialog d = new Dialog { Title = title, Text = text, Buttons = buttons, press = press };
			open.Add(d);
			Log.Write("shows " + d);
		}

		// Presses button n of the dialog on top; false when there is none
		public static bool Answer(int n)
		{
			Dialog d = Open;
			if (d == null || n < 0 || n >= d.Buttons.Length)
				return false;
			open.Remove(d);
			Log.Write("pressed " + d.Buttons[n]);
			d.press(n);
			return true;
		}

		internal static void Clear() { open.Clear(); }
	}

	// SharedPreferences of the plugin system, an XML file as Android keeps it
	public static class Preferences
	{
		static string FilePath { get { return Path.Combine(EngineHost.PersistentDataPath, "shared_prefs", "pluginsystem.xml"); } }

		static Dictionary<string, string> Load()
		{
			Dictionary<string, string> d = new Dictionary<string, string>();
			if (File.Exists(FilePath))
				foreach (XElement e in XDocument.Load(FilePath).Root.Elements("string"))
					d[(string)e.Attribute("name")] = e.Value;
			return d;
		}

		static void Save(Dictionary<string, string> d)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
			new XDocument(new XElement("map", d.Select(p => new XElement("string", new XAttribute("name", p.Key), p.Value)))).Save(FilePath);
		}

		public static string Get(string key)
		{
			string v;
			return key != null && Load().TryGetValue(key, out v) ? v : null;
		}

		internal static void Set(string key, string value)
		{
			if (key == null)
				return;
			Dictionary<string, string> d = Load();
			if (value == null)
				d.Remove(key);
			else
				d[key] = value;
			Save(d);
		}

		internal static void Clear() { Save(new Dictionary<string, string>()); }
	}

	// The phone's network, routed as WWW routes it (EngineHost.Route): a host mapped by EngineHost.HostMap, or this machine
	static class Http
	{
		internal static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

		public static string Get(string url)
		{
			string target = EngineHost.Route(url, out string why);
			if (!Settings.NetworkAvailable || target == null)
				throw new HttpRequestException(Settings.NetworkAvailable ? why : "no network");
			return client.GetStringAsync(target).GetAwaiter().GetResult();
		}
	}
}
