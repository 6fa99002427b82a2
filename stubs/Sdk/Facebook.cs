// Stand-in for the Facebook Unity SDK types the game names: Facebook.Unity.AccessToken (SDK 7, the result interfaces of
// 001/fb/.../FB.cs carry it), and FBScreen, FBResult of the older SDK 6 (global namespace).
using System;
using System.Collections.Generic;

namespace Facebook.Unity {
	public class AccessToken {
		public AccessToken(string tokenString, string userId, DateTime expirationTime, IEnumerable<string> permissions) { TokenString = tokenString; UserId = userId; ExpirationTime = expirationTime; Permissions = permissions; }
		public string TokenString { get; private set; }
		public string UserId { get; private set; }
		public DateTime ExpirationTime { get; private set; }
		public IEnumerable<string> Permissions { get; private set; }
	}
}

public static class FBScreen {
	public static void SetResolution(int width, int height, bool fullscreen) { UnityEngine.Screen.SetResolution(width, height, fullscreen); }
}

public class FBResult {
	public FBResult(string text, string error = null) { Text = text; Error = error; }
	public string Error { get; private set; }
	public string Text { get; private set; }
}
