using System.Collections.Generic;
using UnityEngine;

// Keeps the Metro local toasts that LocalPushComponent schedules (name -> show time in seconds) and forgets them once shown or canceled
public class MetroLocalPushRemover : MonoBehaviour
{
	private Dictionary<string, double> pushes = new Dictionary<string, double>();

	public void AddPush(string toastName, double showTime)
	{
		pushes[toastName] = showTime;
	}

	public void RemovePush(string toastName, bool isShown)
	{
		if (pushes.Remove(toastName))
			Debug.Log("Local toast " + toastName + (isShown ? " shown" : " canceled"));
	}

	void Update()
	{
		double now = System.DateTime.Now.Subtract(new System.DateTime(1970, 1, 9, 0, 0, 0)).TotalSeconds;
		foreach (KeyValuePair<string, double> push in new List<KeyValuePair<string, double>>(pushes))
			if (push.Value <= now)
				RemovePush(push.Key, true);
	}
}
