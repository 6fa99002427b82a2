// Stand-in for the Facebook Unity SDK types the game names: Facebook.Unity.AccessToken (SDK 7, the result interfaces of
// 001/fb/.../FB.cs carry it), and FBScreen of the older SDK 6 (global namespace).

namespace Facebook.Unity {
	// the token of a result; the game reads the token from the device (FacebookComponent.getToken), never from here
	public class AccessToken {
	}
}

public static class FBScreen {
	public static void SetResolution(int width, int height, bool fullscreen) { UnityEngine.Screen.SetResolution(width, height, fullscreen); }
}
