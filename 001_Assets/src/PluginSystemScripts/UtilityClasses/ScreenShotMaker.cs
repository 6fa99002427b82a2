/*
 * Holds screenshot settings on a MonoBehaviour. TakeHiResShot only raises a flag, and
 * ScreenShotName builds a path from the folder, the given size and the current time.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Assets.PluginSystemScripts.UtilityClasses
{
	class ScreenShotMaker : MonoBehaviour
	{
		public int width = Screen.width;
		public int height = Screen.height;
		public int superSize = 2;
		public string makeScreenshotButton = "k";
		public string pathToScreensotsFolder = "Assets/ScreenShots/";

		static string filename;
		bool takeHiResShot = false;

		IEnumerator UploadPNG()
		{
			Debug.Log("Taking screenshot");

			yield return new WaitForEndOfFrame();
		}

		public string ScreenShotName(int width, int height)
		{
			// Width 1920 and height 1080 give a name beginning "screen_1920x1080_", followed by a
			// timestamp.
			return string.Format("{0}/screen_{1}x{2}_{3}.png",
				pathToScreensotsFolder,
				width, height,
				DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss"));
		}

		public void TakeHiResShot()
		{
			takeHiResShot = true;
		}
	}
}
