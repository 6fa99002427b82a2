using UnityEngine;
using System.Collections.Generic;

#if UNITY_WP8 && !UNITY_EDITOR
using WinPluginSystemComponentClass;
#endif

using UnityEngine.SocialPlatforms;

public class GameCenterComponent : BaseComponentClass {

	public static GameCenterComponent instance=null;

	public static bool is_logined=false;
	public static SocialData user_data=null;
	public static SocialData[] friends_data=new SocialData[0];
	
	public static Dictionary<string,double> achievements=new Dictionary<string,double>();

	static System.Action<bool> request_result_delegate=null;

	const string login_status_key="gamecenter_login_status";

	void OnApplicationPause(bool pause)
	{
		if(pause)
		{
			//become inactive
		}
		else
		{
			//become active
			if(is_logined)
			{

			}
		}
	}

	void GCMessageReceiver(string messageFromJava)
	{
		if(PluginParameters.pluginParameters.isDebugBuild)
			Debug.Log("Message from GC component "+messageFromJava);
		
		if(messageFromJava.StartsWith("friend_request"))
		{
			bool is_request_send=false;
			if(messageFromJava.Contains("success"))
				is_request_send=true;
			if(messageFromJava.Contains("failed"))
				is_request_send=false;
			if(request_result_delegate!=null)
				request_result_delegate(is_request_send);
		}
		if(messageFromJava.StartsWith("friend_invite"))
		{
			bool is_invite_send=false;
			if(messageFromJava.Contains("success"))
				is_invite_send=true;
			if(messageFromJava.Contains("failed"))
				is_invite_send=false;
			if(request_result_delegate!=null)
				request_result_delegate(is_invite_send);
		}
	}

	public override bool InicializePLuginComponent()
	{
		instance=this;
		isPluginInicialized=false;

		return isPluginInicialized;
	}
	//BASE FUNCTIONS *****************
	public static bool IsFirstTryAuthorize()
	{
		return (BaseFunctions.GetStringFromPreferences(login_status_key,"none")=="none");
	}
	public static bool IsAuthorizedLastSession()
	{
		return (BaseFunctions.GetStringFromPreferences(login_status_key,"none")=="logged");
	}
	static void SetAuthorizationStatus(bool is_logged)
	{
		BaseFunctions.SetStringToPreferences(login_status_key,is_logged?"logged":"logoff");
	}
	public static void Login(System.Action<bool> result_delegate=null)
	{
		if(instance!=null && instance.isPluginInicialized)
		{
			Social.localUser.Authenticate((bool l_response)=>
			{
				is_logined=Social.localUser.authenticated;
				SetAuthorizationStatus(is_logined);
				
				if(is_logined)
				{
					user_data=new SocialData(SocialNet.GameCenter);
					user_data.userName=Social.localUser.userName;
					user_data.socialId=Social.localUser.id;
					user_data.photo_texture=Social.localUser.image;
					if(result_delegate!=null) 
						result_delegate(true);
				}
				else if(result_delegate!=null) 
					result_delegate(false);
			});

		}else { if(result_delegate!=null) result_delegate(false); }
	}
	public static void Logout()
	{
		user_data=null;
		friends_data=new SocialData[0];
		achievements.Clear();
		is_logined=false;
		SetAuthorizationStatus(false);
	}
	public static void GetFriends(System.Action<bool> result_delegate=null)
	{
		if(instance!=null && instance.isPluginInicialized && is_logined)
		{
			Social.localUser.LoadFriends((bool f_response)=>{

				IUserProfile[] friends=Social.localUser.friends;
				Debug.Log("Get GC friends: "+f_response+"; "+friends.Length);
				friends_data=new SocialData[friends.Length];
				for(int i=0;i<friends.Length;i++)
				{
					friends_data[i]=new SocialData(SocialNet.GameCenter);
					friends_data[i].userName=friends[i].userName;
					friends_data[i].socialId=friends[i].id;
					friends_data[i].photo_texture=friends[i].image;
					friends_data[i].photoLink="gc_loaded";
				}
				
				if(result_delegate!=null) 
					result_delegate(f_response);
			});
		}
		else if(result_delegate!=null) result_delegate(false);
	}
	
	public static void SendFriendRequest(string user_id,string message,System.Action<bool> result_delegate=null)
	{
		bool is_request_start=false;
		
		if(instance!=null && instance.isPluginInicialized && is_logined)
		{
		}else { if(result_delegate!=null) result_delegate(is_request_start); }
	}
	
	public static void SendFriendIvitation(string user_id,string message,System.Action<bool> result_delegate=null)
	{
		bool is_request_start=false;
		
		if(instance!=null && instance.isPluginInicialized && is_logined)
		{
		}else { if(result_delegate!=null) result_delegate(is_request_start); }
	}
	
	public static void CallFriendRequestView(System.Action<bool> result_delegate=null)
	{
		bool is_show_accept_view=false;
		if(instance!=null && instance.isPluginInicialized && is_logined)
		{
		}
		if(result_delegate!=null) 
			result_delegate(is_show_accept_view);
	}
	
	public static void LoadAchievements(System.Action<bool> result_delegate=null)
	{
		if(instance!=null && instance.isPluginInicialized && is_logined)
		{
			Social.LoadAchievements((IAchievement[] response)=>{
				Debug.Log("GC LoadAchievements: "+response.Length);
				for(int i=0;i<response.Length;i++)
				{
					IAchievement achievement=response[i];
					if(achievements.ContainsKey(achievement.id))
						achievements[achievement.id]=achievement.percentCompleted;
					else
						achievements.Add(achievement.id,achievement.percentCompleted);
					Debug.Log(("")+achievement.id+" -> "+achievement.percentCompleted);
				}
				if(result_delegate!=null) 
					result_delegate(true);
			});
		}
		else if(result_delegate!=null) result_delegate(false);
	}
	public static void SetAchievementProgress(string achievement_id,double progress,System.Action<bool> result_delegate=null)
	{
		if(instance!=null && instance.isPluginInicialized && is_logined && achievements.ContainsKey(achievement_id) && achievements[achievement_id]<100d)
		{
			Debug.Log("GC Achievement "+achievement_id+" Report Progress: "+progress);
			Social.ReportProgress(achievement_id,progress,(bool response)=>{
				Debug.Log("GC Achievement ReportProgress response: "+response);
				if(result_delegate!=null) 
					result_delegate(response);
			});
		}
		else if(result_delegate!=null) result_delegate(false);
	}
	
	public static void LoadLederboards(string leaderboard_id, System.Action<bool> result_delegate=null)
	{
		if(instance!=null && instance.isPluginInicialized && is_logined)
		{

			Social.LoadScores(leaderboard_id,(IScore[] response)=>{
				Debug.Log("GC LoadLederboards: "+response.Length);
				for(int i=0;i<response.Length;i++)
				{
				}

				if(result_delegate!=null) 
					result_delegate(true);
			});
		}
		else if(result_delegate!=null) result_delegate(false);
	}
	public static void SetLeaderboardScore(string board_id, long score, System.Action<bool> result_delegate=null)
	{
		if(instance!=null && instance.isPluginInicialized && is_logined)
		{
			Debug.Log("GC Leaderboard "+board_id+" Report Score: "+score);
			Social.ReportScore(score,board_id,(bool response)=>{
				Debug.Log("GC Leaderboard ReportScore response: "+response);
				if(result_delegate!=null) 
					result_delegate(response);
			});
		}
		else if(result_delegate!=null) result_delegate(false);
	}
}
