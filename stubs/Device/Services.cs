// Stands for the Java side of the Dortador plugin system on an Android device: the other component classes that
// plugin_config can enable (ads never ready, analytics logged, licences refused, social and game services not signed in,
// local notifications, the more-games window, OBB files).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Device
{
	// A Java class that logs every call and answers from its table (methods not in it are void calls: logged only)
	class Table : JavaClass
	{
		readonly string kind, initReply;
		readonly Dictionary<string, Func<Table, object[], object>> methods = new Dictionary<string, Func<Table, object[], object>>();

		public Table(string kind, string name, string initReply = null) : base(name)
		{
			this.kind = kind;
			this.initReply = initReply;
		}

		public Func<Table, object[], object> this[string method] { set { methods[method] = value; } }

		public override void OnInicialized() { Send(initReply); }

		public override object Call(string m, object[] a)
		{
			Log.Write(kind + ": " + Names[0].Substring(Names[0].LastIndexOf('.') + 1) + "." + m + "(" + string.Join(", ", a.Select(Text)) + ")");
			Func<Table, object[], object> f;
			return methods.TryGetValue(m, out f) ? f(this, a) : null;
		}
	}

	static class Services
	{
		const string P = "com.dortador.pluginsystem.";
		static string appsFlyerUid;

		static Func<Table, object[], object> Is(object result) { return (t, a) => result; }
		static Func<Table, object[], object> Reply(string text, object result = null) { return (t, a) => { t.Send(text); return result; }; }
		// replies with the error tag the caller passed last
		static readonly Func<Table, object[], object> ErrorTag = (t, a) => { t.Send(JavaClass.Arg(a, a.Length - 1)); return true; };
		static string OkFail(string method) { return "{\"method\":\"" + method + "\",\"result\":\"FAIL\"}"; }

		static object OpenMoreGames(Table t, object[] a)
		{
			string url = JavaClass.Arg(a, 0) ?? string.Empty;
			MoreGames.Opened.Add(url);
			if (!Settings.NetworkAvailable)
				t.Send("WebWindowError");	// the page cannot load
			else
				Dialogs.Show("More games", url, new[] { "Close" }, n => t.Send("WebWindowClosed"));
			return true;
		}

		public static IEnumerable<JavaClass> All()
		{
			// ads: none is ever loaded
			yield return new Table("ads", P + "appodealcomponent.AppodealComponentClass", "init_success") {
				["plugin_isVideoReady"] = Is(false), ["plugin_isInterstitialReady"] = Is(false),
				["plugin_showVideo"] = Reply("video_closed"), ["plugin_showInterstitial"] = Reply("interstitial_closed") };
			yield return new Table("ads", P + "unityadscomponent.UnityAdsComponentClass") {
				["plugin_isReady"] = Is(false), ["plugin_showVideo"] = (t, a) => { t.Send("skip:" + JavaClass.Arg(a, 0)); return null; } };
			yield return new Table("ads", P + "fbaudiencenetwork.FBAudienceNetworkClass") {
				["plugin_loadInterstitialAd"] = Reply("interstitial_load_error"), ["plugin_showInterstitialAd"] = Reply("interstitial_didmissed") };
			yield return new Table("ads", P + "kiipcomponent.KiipComponentClass") { ["plugin_saveMoment"] = Reply("notready") };

			// analytics: events are logged
			yield return new Table("analytics", P + "flurrycomponent.FlurryComponentClass");
			yield return new Table("analytics", P + "fakegacomponent.FakeGAComponentClass");
			yield return new Table("analytics", P + "googleanalyticscomponent.GoogleAnalyticsComponentClass");
			yield return new Table("analytics", P + "yandexmetrica.YandexMetricaClass");
			yield return new Table("analytics", P + "appsflyercomponent.AppsFlyerComponentClass", "success") {
				["plugin_getAppsFlyUID"] = (t, a) => appsFlyerUid ?? (appsFlyerUid = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() + "-" + new System.Random().Next()),
				["plugin_getInstallReferrer"] = Is(string.Empty) };

			// licences: always refused
			yield return new Table("licence", P + "licensecheckcomponent.LicenseCheckComponentClass") { ["plugin_checkLicense"] = Reply("NotLicensed") };
			yield return new Table("licence", P + "licensechecksamsung.LicenseCheckSamsungClass") { ["plugin_checkLicense"] = Reply("NotLicensed") };
			yield return new Table("licence", P + "aulicensecomponent.AuLicenseComponentClass") {
				["LicenseCheck"] = Reply("license_checked:invalid"), ["GetUserMessage"] = Is("This application is not licensed."), ["GetLogMessage"] = Is("license_checked:invalid") };

			// social networks and game services: no account is signed in on the phone
			yield return new Table("social", P + "vkcomponent.VKComponentClass") {
				["plugin_Autentificate"] = Reply("access_denied"), ["plugin_isUserConnected"] = Is(false), ["plugin_getRequestData"] = Is(string.Empty),
				["plugin_getUserInfo"] = ErrorTag, ["plugin_getFriendsInfo"] = ErrorTag, ["plugin_postToWall"] = ErrorTag, ["plugin_sendMessage"] = ErrorTag };
			yield return new Table("social", P + "okcomponent.OKComponentClass") {
				["plugin_OAuth"] = Reply(OkFail("Login")), ["plugin_getUserData"] = Reply(OkFail("User")),
				["plugin_getFriendsData"] = Reply(OkFail("Friends")), ["plugin_getAppUsers"] = Reply(OkFail("AppUsers")) };
			yield return new Table("social", P + "googleaccountcomponent.GoogleAccountComponent") {
				["plugin_TryToLogin"] = Reply("LoginFailed"), ["plugin_SendRequest"] = Reply("RequestFailed"), ["plugin_GetFriends"] = Reply("ConnectionFailed") };
			yield return new Table("social", P + "tele2gccomponent.Tele2GCComponent") {
				["plugin_TryToLogin"] = Reply("LoginFailed"), ["plugin_SendRequest"] = Reply("RequestFailed") };
			yield return new Table("game service", P + "scoreloopcomponent.ScoreloopComponentClass");
			yield return new Table("game service", P + "gamecirclecomponent.GameCircleComponentClass");
			yield return new Table("game service", P + "chordcomponent.ChordComponentClass") { ["plugin_enableChordSystem"] = Is(false), ["plugin_joinToChannel"] = Is(false) };
			yield return new Table("push", P + "parsecomponent.ParseComponentClass");
			yield return new Table("push", P + "amazonpushcomponent.AmazonPushComponentClass");

			yield return new Table("notifications", P + "localpushcomponent.LocalPushComponentClass");
			yield return new Table("more games", P + "moregamescomponent.MoreGamesComponentClass") { ["plugin_openMoreGamesWindow"] = OpenMoreGames };
			// the game is one package: its main expansion file is the package itself
			yield return new Table("obb", P + "obbexpansioncomponent.OBBExpansionComponentClass") {
				["plugin_isOBBFilesExist"] = (t, a) => { t.SendTo("OBBCheckReceiver", "Exist"); return true; },
				["GetMainObbFileName"] = (t, a) => Application.dataPath,
				["plugin_startDownloadOBBFiles"] = Reply("5:", true) };
		}
	}
}
