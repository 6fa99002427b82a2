/*
 * Holds the server endpoint settings for a plugin component and moves them between the shared
 * static componentParameters and an XML resource. InicializePLuginComponent records the instance
 * and calls LoadComponentParameters, which replaces componentParameters with the deserialized file
 * or, on any failure, with constructor defaults. The nested class keeps raw endpoint strings as
 * public fields so XmlSerializer can round-trip them, and its uppercase getters are what callers
 * read. SaveComponentParameters writes whatever componentParameters currently holds to the file
 * that Load reads, so it should run after a load or an assignment.
 */
using UnityEngine;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Text;

public class DortadorServerComponent : BaseComponentClass
{
	/// <summary>
	/// Fields are public and the class has a parameterless constructor so XmlSerializer can read
	/// and write it; elements absent from the XML keep their constructor defaults.
	/// </summary>
	public class ComponentParameters
	{
		public string gameId;
		public string gameIdsForPush;
		public string url_send_push;
		public string url_send_session;
		public string url_get_session;
		public string url_send_save;
		public string url_get_save;
		public string url_send_singleplayer_save;
		public string url_get_singleplayer_save;
		public string url_send_statistic;
		public string url_update_status;
		public string url_get_statuses;
		public string url_get_friends;
		public string url_get_user;
		public string url_send_subscription;
		public string url_send_subscription_sandbox;
		public string url_get_subscription;
		public string url_get_subscription_sandbox;
		public string url_get_time;

		public string URL_SEND_PUSH
		{
			// Push and friends use gameIdsForPush rather than gameId, so their query carries the
			// whole id list instead of a single id.
			get{return url_send_push+"?gid="+gameIdsForPush;}
		}
		public string URL_SEND_SESSION
		{
			// With defaults this yields url_send_session + "?gid=3"; session, user and
			// subscription getters all append gameId the same way.
			get{return url_send_session+"?gid="+gameId;}
		}
		public string URL_GET_SESSION
		{
			get{return url_get_session+"?gid="+gameId;}
		}
		public string URL_SEND_SAVE
		{
			// Save, statistic, status and time getters return the field unchanged, with no gid
			// query.
			get{return url_send_save;}
		}
		public string URL_GET_SAVE
		{
			get{return url_get_save;}
		}
		public string URL_SEND_SINGLEPLAYER_SAVE
		{
			get{return url_send_singleplayer_save;}
		}
		public string URL_GET_SINGLEPLAYER_SAVE
		{
			get{return url_get_singleplayer_save;}
		}
		public string URL_SEND_STATISTIC
		{
			get{return url_send_statistic;}
		}
		public string URL_UPDATE_STATUS
		{
			get{return url_update_status;}
		}
		public string URL_GET_STATUSES
		{
			get{return url_get_statuses;}
		}
		public string URL_GET_FRIENDS
		{
			get{return url_get_friends+"?gid="+gameIdsForPush;}
		}
		public string URL_GET_USER
		{
			get{return url_get_user+"?gid="+gameId;}
		}
		public string URL_SEND_SUBSCRIPTION
		{
			get{return url_send_subscription+"?gid="+gameId;}
		}
		public string URL_SEND_SUBSCRIPTION_SANDBOX
		{
			get{return url_send_subscription_sandbox+"?gid="+gameId;}
		}
		public string URL_GET_SUBSCRIPTION
		{
			get{return url_get_subscription+"?gid="+gameId;}
		}
		public string URL_GET_SUBSCRIPTION_SANDBOX
		{
			get{return url_get_subscription_sandbox+"?gid="+gameId;}
		}
		public string URL_GET_TIME
		{
			get{return url_get_time;}
		}
		
		/// <summary>
		/// These defaults are also the fallback when the XML resource is missing or unreadable.
		/// </summary>
		public ComponentParameters()
		{
			gameId = "3";
			gameIdsForPush = "3,8,9,10";
			url_send_push = "http://203.0.113.10/push/push_service.php";
			url_send_session = "http://203.0.113.10/users/add_session_service.php";
			url_get_session = "http://203.0.113.10/users/get_session_service.php";
			url_send_save = "http://203.0.113.10/users/add_save_service.php";
			url_get_save = "http://203.0.113.10/users/get_save_service.php";
			url_send_statistic = "http://203.0.113.10/users/add_statistics_service.php";
			url_update_status = "http://203.0.113.10/users/update_status.php";
			url_get_statuses = "http://203.0.113.10/users/get_users_status.php";
			url_get_friends = "http://203.0.113.10/users/get_friends_service.php";
			url_get_user = "http://203.0.113.10/users/get_user_game_data.php";
			url_send_subscription = "http://203.0.113.10/release_subscription/set_subscription.php";
			url_send_subscription_sandbox = "http://203.0.113.10/sandbox_subscription/set_subscription.php";
			url_get_subscription = "http://203.0.113.10/release_subscription/get_subscription_and_date.php";
			url_get_subscription_sandbox = "http://203.0.113.10/sandbox_subscription/get_subscription_and_date.php";
			url_get_time = "http://203.0.113.10/time.php";
			url_send_singleplayer_save = "http://203.0.113.10/users/add_user_save_service.php";
			url_get_singleplayer_save = "http://203.0.113.10/users/get_user_save_service.php";
		}
	}	

	/// <summary>
	/// Set by InicializePLuginComponent; componentParameters stays null until
	/// LoadComponentParameters runs.
	/// </summary>
	public static DortadorServerComponent instance = null;
	public static ComponentParameters componentParameters = null;
	
	public static int PLUGIN_VERSION_CODE = 1;
	
	/// <summary>
	/// Always returns true, because LoadComponentParameters never returns false.
	/// </summary>
	public override bool InicializePLuginComponent()
	{
		instance = this;
		isPluginInicialized = false;
		isPluginInicialized = LoadComponentParameters();
		
		return isPluginInicialized;
	}

	/// <summary>
	/// Creates Resources/PluginParams under the project data path if needed; FileMode.Create
	/// overwrites an existing config.
	/// </summary>
	public static bool SaveComponentParameters()
	{
		XmlSerializer xmlSerializer = new XmlSerializer(typeof(ComponentParameters));
		
		if (!Directory.Exists(Application.dataPath + "/Resources/PluginParams/"))
		{
			Directory.CreateDirectory(Application.dataPath + "/Resources/PluginParams/");
		}
		System.IO.Stream newStream = new FileStream(Application.dataPath + "/Resources/PluginParams/DortadorServerConfig.xml", System.IO.FileMode.Create, System.IO.FileAccess.Write);

		XmlWriter xmlWriter = new XmlTextWriter (newStream, System.Text.Encoding.UTF8);
		xmlSerializer.Serialize(xmlWriter, componentParameters);
		// Closing the XmlTextWriter also closes the underlying FileStream.
		xmlWriter.Close ();

		// Returns true on success; IO or serialization exceptions are not caught here.
		return true;
	}
	
	/// <summary>
	/// Resources.Load takes the path without the .xml extension; a missing asset gives null, so
	/// reading .bytes throws and the catch installs defaults.
	/// </summary>
	public static bool LoadComponentParameters()
	{
		XmlSerializer xmlSerializer = new XmlSerializer(typeof(ComponentParameters));
		try
		{
			Stream stream = new MemoryStream((Resources.Load("PluginParams/DortadorServerConfig",typeof(TextAsset)) as TextAsset).bytes);
			StreamReader streamReader = new StreamReader(stream);
			componentParameters = (ComponentParameters)xmlSerializer.Deserialize(streamReader);
			stream.Dispose();
		}
		catch(System.Exception )
		{
			componentParameters = new ComponentParameters();
			Debug.Log("No parameters file /Resources/PluginParams/DortadorServerConfig.xml");
		}
		return true;
	}
	
	void Awake()
	{
	}
	
	// Use this for initialization
	void Start()
	{
	}
	
	// Update is called once per frame
	void Update()
	{
	}
}
