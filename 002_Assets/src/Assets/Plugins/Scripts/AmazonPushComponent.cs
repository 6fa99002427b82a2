/*
 * Registers an Android Java push class with the main plugin class during the base component loop.
 * It keeps componentClass only when that registration succeeds, and on other platforms the
 * component stays uninitialized. Messages that arrive from Java are only logged.
 */
using UnityEngine;

public class AmazonPushComponent : BaseComponentClass {

	public static AmazonPushComponent instance;

	public static int PLUGIN_VERSION_CODE = 1;
	
	public override bool InicializePLuginComponent() {
		instance = this;
		// Reset first so that every non-Android platform returns false.
		this.isPluginInicialized = false;
		if (Application.platform == RuntimePlatform.Android) {
			this.isPluginInicialized =
				pluginSystemMainClass.CallStatic<bool>("plugin_inicializeComponent", 
				                                       "com.dortador.pluginsystem.amazonpushcomponent.AmazonPushComponentClass", 
				                                       this.gameObject.name, 
				                                       "AmazonPushComponentClass",  
				                                       AmazonPushComponent.PLUGIN_VERSION_CODE);
			if (this.isPluginInicialized) {
				this.componentClass = new AndroidJavaClass("com.dortador.pluginsystem.amazonpushcomponent.AmazonPushComponentClass");
			}
		}
		return this.isPluginInicialized;
	}

	// Java plugin obejct send message by this function
	public void AmazonPushReceiver(string messageFromJava) {
		Debug.Log("Message from amazon push " +messageFromJava);
	}
	
	void Awake() {
		
	}
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
