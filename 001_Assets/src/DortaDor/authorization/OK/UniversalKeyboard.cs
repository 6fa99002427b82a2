/*
 * Wraps Unity's TouchScreenKeyboard in a single component on the plugin system object. Open reuses
 * that component or adds one, then opens a new keyboard. Reading done destroys the component once
 * input has ended.
 */
using UnityEngine;

public class UniversalKeyboard : MonoBehaviour 
{
	public static UniversalKeyboard instance ;

	public static UniversalKeyboard Open(string  startText)
	{
		if(instance==null)
			instance = BaseComponentClass.pluginSystemObject.AddComponent<UniversalKeyboard>();

		instance.screenKeyboard = TouchScreenKeyboard.Open(startText);

		return instance;
	}

	//------------------------------------------------
	private TouchScreenKeyboard screenKeyboard;

	public string text
	{
		get{return instance.screenKeyboard.text;}
		set{}
	}
	public bool done
	{
		get
		{
			bool done = screenKeyboard.done;

			if(done)
				Destroy(instance);
			
			return done;
		}
		set{}
	}

	void Update ()
	{
	}
}
