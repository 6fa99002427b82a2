using UnityEngine;
using System.Collections.Generic;

using System.Security.Cryptography;
using System.Xml.Serialization;
using System.IO;

public class LocalFriends : MonoBehaviour
{
	public static List<ExtendedUser.ExtendedUserData> localFriendsData = new List<ExtendedUser.ExtendedUserData> ();
	public static List<string> cachedPhotos = new List<string> ();

	public static List<Renderer> renderersQueueForLoad=new List<Renderer>();
	public static List<string> urlsQueueForLoad=new List<string>();

	public static void LoadCachedPhotosList()
	{
		if(File.Exists(Application.persistentDataPath + "/SavedPhotos.xml")){
			XmlSerializer serializer=new XmlSerializer(typeof(List<string>));
			Stream stream=new FileStream(Application.persistentDataPath + "/SavedPhotos.xml",FileMode.Open,FileAccess.Read);


			cachedPhotos=(List<string>)serializer.Deserialize(stream);
			stream.Dispose();
		}
	}


	public static void SavePhotoToCache(string photoUrl,Texture2D photoTexture){

		bool equalityFlag=false;
			for(int i=0;i<cachedPhotos.Count;i++){
				if(cachedPhotos[i]==photoUrl){
					equalityFlag=true;
				}
			}
		if(!equalityFlag){

			cachedPhotos.Add (photoUrl);
			var bytes = photoTexture.EncodeToPNG ();
			var file = File.Open (Application.persistentDataPath + "/" + (cachedPhotos.Count - 1).ToString() + ".png", FileMode.Create);

			var binary = new BinaryWriter (file);
			binary.Write (bytes);
			binary.Close ();
			file.Dispose ();


			XmlSerializer serializer=new XmlSerializer(typeof(List<string>));
			Stream stream=new FileStream(Application.persistentDataPath + "/SavedPhotos.xml",FileMode.Create,FileAccess.Write);



			serializer.Serialize(stream,cachedPhotos);
			stream.Close();
		}

	}
	public static void LoadImageFromFile(string filePath,Renderer destinateRenderer){

		if(destinateRenderer==null){
			return;
		}
		

		var file = File.Open (filePath, FileMode.Open);
		BinaryReader binary = new BinaryReader (file);
		var bytes = binary.ReadBytes ((int)binary.BaseStream.Length);
		binary.Close ();
		file.Dispose ();
		
		Texture2D imageTexture = new Texture2D (2, 2, TextureFormat.RGBA32, false);
		imageTexture.LoadImage (bytes);		
		
		destinateRenderer.material.mainTexture = imageTexture;


		if ((float)imageTexture.width / (float)imageTexture.height<1f) {
			destinateRenderer.transform.localScale=new Vector3((float)imageTexture.width / (float)imageTexture.height,1f,1f);
		}
		if((float)imageTexture.height / (float)imageTexture.width <1f) {
			destinateRenderer.transform.localScale=new Vector3(1f,(float)imageTexture.height / (float)imageTexture.width,1f);
		}
	}

	public static bool LoadPhotoFromCache(string photoUrl,Renderer destinationRenderer){
		for (int i = 0; i < cachedPhotos.Count; i++) {
			if(cachedPhotos[i]==photoUrl){




				if(File.Exists(Application.persistentDataPath + "/" + (i).ToString() + ".png")){
					urlsQueueForLoad.Add(Application.persistentDataPath + "/" + (i).ToString() + ".png");
					renderersQueueForLoad.Add(destinationRenderer);
					return true;
				}else{
					return false;
				}


			}
		}


		return false;

	}





		


	public static void FillLocalFriendsData(){
		localFriendsData.Clear ();

		for (int i = 0; i < ExtendedUser.usersWithInstalledApp.Count; i++) {
			localFriendsData.Add(ExtendedUser.usersWithInstalledApp [i]);
		}
	}



	public static void TryLoadLocalFriendsData(){
		XmlSerializer serializer=new XmlSerializer(typeof(List<ExtendedUser.ExtendedUserData>));
		
#if UNITY_WEBPLAYER
		
#else
		
		
		Stream stream=null;
		
		if(Application.platform==RuntimePlatform.WindowsWebPlayer || Application.platform==RuntimePlatform.OSXWebPlayer){
			
			
		}else{

			try {
				stream=new FileStream(Application.persistentDataPath + "/localFriends.xml",FileMode.Open,FileAccess.Read);

				
				StreamReader reader=new StreamReader(stream);

				
				localFriendsData=(List<ExtendedUser.ExtendedUserData>)serializer.Deserialize(reader);
				stream.Dispose();
			} catch(System.Exception) {
				Debug.Log("No saved games " + Application.persistentDataPath);
				if(stream!=null){
					stream.Dispose();
				}

			}

			

		}
		
		
#endif
	}

	public static ExtendedUser.ExtendedUserData GetFriendData(string friendServerId){
		for (int i = 0; i < localFriendsData.Count; i++) {
			if(localFriendsData[i].idInServer==friendServerId){
				return localFriendsData[i];
			}
		}
		return null;
	}

	public static void SaveLocalFriendsData(){
		XmlSerializer serializer=new XmlSerializer(typeof(List<ExtendedUser.ExtendedUserData>));
		
#if UNITY_WEBPLAYER
		
#else
		
		
		Stream stream=null;
			
			
stream=new FileStream(Application.persistentDataPath + "/localFriends.xml",FileMode.Create,FileAccess.Write);
			
			
			
			serializer.Serialize(stream,localFriendsData);
			stream.Dispose();
		
		
#endif
	}


	void Start(){


		TryLoadLocalFriendsData ();
		LoadCachedPhotosList ();
	}
	int pause;
	void Update(){
		if(urlsQueueForLoad.Count>0){
			if(pause==0){
				LoadImageFromFile(urlsQueueForLoad[0],renderersQueueForLoad[0]);
				urlsQueueForLoad.RemoveAt(0);
				renderersQueueForLoad.RemoveAt(0);
				pause=5;
			}else{
				pause--;
			}
		}
	}


}
