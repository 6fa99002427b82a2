/*
 * Holds the server endpoint settings for a game in a serializable parameter object whose
 * properties build each service URL by appending a path, and for some a gid query value, to
 * server_url. Initialization stores the component as the static instance and loads the parameters
 * from the PluginParams/DortadorServerConfig resource, falling back to constructor defaults when
 * that resource cannot be read. SaveComponentParameters writes the static componentParameters back
 * to that XML file under Application.dataPath, so componentParameters must be set before it is
 * called.
 */
using UnityEngine;
using System;

using System.IO;
using System.Xml;
using System.Xml.Serialization;

public class DortadorServerComponent : BaseComponentClass
{
	//public fields
	public static DortadorServerComponent instance;
	/// <summary>
	/// Shared by all callers; it stays null until LoadComponentParameters runs, and
	/// SaveComponentParameters serializes whatever it holds.
	/// </summary>
	public static ComponentParameters componentParameters;
	
	[XmlInclude(typeof(ComponentParameters))]
	public class ComponentParameters
	{		
		/// <summary>
		/// gameId is appended alone as gid for the session, user and subscription URLs, while the
		/// comma-separated gameIdsForPush is used for the push and friends URLs.
		/// </summary>
		public string gameId;
		public string gameIdsForPush;

		public string server_url = "http://203.0.113.10/";
		
		public ComponentParameters()
		{
			// XmlSerializer runs this constructor before filling fields, so any element missing
			// from the XML keeps these defaults.
			gameId = "3";
			gameIdsForPush = "3,8,9,10";
		}
		
		/// <summary>
		/// With the defaults this yields server_url followed by
		/// "push/push_service.php?gid=3,8,9,10".
		/// </summary>
		public string URL_SEND_PUSH
		{
			get
			{
				return server_url+"push/push_service.php?gid="+gameIdsForPush;
			}
		}
		
		public string URL_SEND_SESSION
		{
			get
			{
				return server_url+"users/add_session_service.php?gid="+gameId;
			}
		}
		
		public string URL_GET_SESSION
		{
			get
			{
				return server_url+"users/get_session_service.php?gid="+gameId;
			}
		}
		
		public string URL_SEND_SAVE
		{
			get
			{
				return server_url+"users/add_save_service.php";
			}
		}
		
		public string URL_GET_SAVE
		{
			get
			{
				return server_url+"users/get_save_service.php";
			}
		}
		
		public string URL_SEND_SINGLEPLAYER_SAVE
		{
			get
			{
				return server_url+"users/add_user_save_service.php";
			}
		}
		
		public string URL_GET_SINGLEPLAYER_SAVE
		{
			get
			{
				return server_url+"users/get_user_save_service.php";
			}
		}
		
		public string URL_SEND_STATISTIC
		{
			get
			{
				return server_url+"users/add_statistics_service.php";
			}
		}
		
		public string URL_UPDATE_STATUS
		{
			get
			{
				return server_url+"users/update_status.php";
			}
		}
		
		public string URL_GET_STATUSES
		{
			get
			{
				return server_url+"users/get_users_status.php";
			}
		}
		
		public string URL_GET_FRIENDS
		{
			get
			{
				return server_url+"users/get_friends_service.php?gid="+gameIdsForPush;
			}
		}
		
		public string URL_GET_USER
		{
			get
			{
				return server_url+"users/get_user_game_data.php?gid="+gameId;
			}
		}
		
		public string URL_SEND_SUBSCRIPTION
		{
			get
			{
				return server_url+"release_subscription/set_subscription.php?gid="+gameId;
			}
		}
		
		public string URL_SEND_SUBSCRIPTION_SANDBOX
		{
			get
			{
				return server_url+"sandbox_subscription/set_subscription.php?gid="+gameId;
			}
		}
		
		public string URL_GET_SUBSCRIPTION
		{
			get
			{
				return server_url+"release_subscription/get_subscription_and_date.php?gid="+gameId;
			}
		}
		
		public string URL_GET_SUBSCRIPTION_SANDBOX
		{
			get
			{
				return server_url+"sandbox_subscription/get_subscription_and_date.php?gid="+gameId;
			}
		}
		
		public string URL_GET_TIME
		{
			get
			{
				return server_url+"time.php";
			}
		}
	}

	public static int PLUGIN_VERSION_CODE = 1;

	public override bool InicializePLuginComponent ()
	{
		instance = this;
		// Load returns true even when it falls back to defaults, so this component always reports
		// itself initialized.
		isPluginInicialized = LoadComponentParameters();
		return isPluginInicialized;
	}

	public static bool SaveComponentParameters()
	{	
		XmlSerializer serializer = new XmlSerializer(typeof(ComponentParameters));
		// The folder is created first because FileMode.Create makes a new file but not missing
		// directories.
		if (!Directory.Exists(Application.dataPath + "/Resources/PluginParams"))
		{
			Directory.CreateDirectory(Application.dataPath + "/Resources/PluginParams");
		}
		FileStream stream;
		// FileMode.Create truncates an existing file, so the previous config is replaced entirely.
		stream = new FileStream(Application.dataPath + "/Resources/PluginParams/DortadorServerConfig.xml", FileMode.Create, FileAccess.Write);
		
		XmlWriter writer = new XmlTextWriter(stream, System.Text.Encoding.UTF8);
		serializer.Serialize(writer, componentParameters);
		writer.Close();
		return true;
	}
	
	public static bool LoadComponentParameters()
	{
		XmlSerializer serializer = new XmlSerializer(typeof(ComponentParameters));
		try
		{
			// Resources.Load takes the path without the .xml extension; a missing asset gives
			// null, reading its bytes throws, and control moves to the catch below.
			Stream xmlStream = new MemoryStream(((TextAsset)Resources.Load("PluginParams/DortadorServerConfig", typeof(TextAsset))).bytes);
			StreamReader reader = new StreamReader(xmlStream);
			componentParameters = (ComponentParameters)serializer.Deserialize(reader);
			xmlStream.Dispose();
		}
		catch (Exception e)
		{
			//use standard
			componentParameters = new ComponentParameters();
			Debug.Log("No parameters file /Resources/PluginParams/DortadorServerConfig.xml");
		}
		return true;
	}
}
