using UnityEngine;

#if UNITY_WP8 && !UNITY_EDITOR
using WinPluginSystemComponentClass;
#endif

public class FakeGAComponent : BaseComponentClass
{
	public static FakeGAComponent instance=null;

	public static int PLUGIN_VERSION_CODE=1;

	public override bool InicializePLuginComponent()
	{
		instance=this;
		
		isPluginInicialized=false;
		
		if(Application.platform==RuntimePlatform.Android)
		{   
			isPluginInicialized = pluginSystemMainClass.CallStatic<bool>(PluginConstants.PLUGIN_INICIALIZE__COMPONENT_NAME,"com.dortador.pluginsystem.fakegacomponent.FakeGAComponentClass",gameObject.name,"FakeGAReceiver",PLUGIN_VERSION_CODE);
			if(isPluginInicialized)
				componentClass= new AndroidJavaClass("com.dortador.pluginsystem.fakegacomponent.FakeGAComponentClass");
		}
		return isPluginInicialized;
	}
	//BASE FUNCTIONS *****************
	public static bool IsInitialized()
	{
		return instance!=null? instance.IsPluginInicialized():false;
	}
	public void FakeGAReceiver(string messageFromJava)
	{

	}

	// Use this for initialization
	void Awake () {
	}
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
