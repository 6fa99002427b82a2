/*
 * Component that on Start runs a coroutine which logs a message and waits for the end of the
 * frame. It also builds timestamped PNG paths from a resolution.
 */
using UnityEngine;
using System.Collections;
using System;

public class ScreenShot : MonoBehaviour
{

	static string filename;
	bool takeHiResShot = false;

	void Start()
	{
		StartCoroutine(UploadPNG());
	}

	IEnumerator UploadPNG() {
		Debug.Log("Taking screenshot");
		
		yield return new WaitForEndOfFrame();
	}

	public static string ScreenShotName (int width, int height) {
		string strPath = "C:/Users/developer/Desktop/Graphics/Unity3d_Screenshots";
		// The name holds the width, the height and the local time to the second, so 1920 by 1080
		// yields screen_1920x1080_ followed by the time.
		return string.Format("{0}/screen_{1}x{2}_{3}.png", 
		                     strPath, 
		                     width, height, 
		                     System.DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss"));
	}

	public void TakeHiResShot()
	{
		takeHiResShot = true;
	}
	
	void Update()
	{
	}
}
