/*
 * Builds a modal logout window showing the signed-in user's photo and name with Logout and Cancel
 * buttons, and handles its result. CreateLogoutDialog hides the team-choice interface first and
 * registers the window with WindowManager, passing logoutDialogDelegate to receive the pressed
 * button.
 */
using UnityEngine;

public class FBlogoutDialog : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public static void CreateLogoutDialog(){
		ChooseTeamInterfaceScript.hideChooseInterface();
		
		GameObject window = new GameObject("FBLogoutDialog");
		
		GameObject blueField = InterfaceBuilder.createBackField("BluField", new Vector2(4, 3), new Vector2(0.5f,0.5f), true);
		blueField.transform.parent = window.transform;
		
		GameObject playerPhoto = AnimatedSprite.createTexturedSprite("PlayerPhoto", new Vector2(1, 1), ScrollList.defaultFotoMaterial, false, new Vector2(0.5f,0.5f));
		playerPhoto.transform.parent = window.transform;
		playerPhoto.transform.localPosition = new Vector3(-1.2f, 0.75f, -0.1f);
		// The photo comes from the friends cache when present; otherwise PhotoLoader fetches it
		// from the user's photo link.
		if( !LocalFriends.LoadPhotoFromCache( ExtendedUser.mainUser.photoLink, playerPhoto.renderer ) )
			PhotoLoader.setPhotoUrl( ExtendedUser.mainUser.photoLink, true, playerPhoto.renderer );
		
		GameObject name = TextCamera.createTextObject(ExtendedUser.mainUser.userName, new Vector2(0,0), 0.1f, Color.white, TextAnchor.MiddleLeft, TextAlignment.Center);
		name.transform.parent = window.transform;
		name.transform.localPosition = new Vector3(-0.5f, 0.75f, -0.1f);
		name.GetComponent<TextMesh>().characterSize = 0.075f;
		
		GameObject logoutButton = (GameObject)Instantiate(Resources.Load("Prefabs/LogoutDialog/Logout"));
		logoutButton.transform.parent = window.transform;
		logoutButton.transform.localPosition = new Vector3(0,-0.27f, -0.1f);
		
		GameObject cancelButton = (GameObject)Instantiate(Resources.Load("Prefabs/LogoutDialog/Cancel"));
		cancelButton.transform.parent = window.transform;
		cancelButton.transform.localPosition = new Vector3(0,-1f, -0.1f);
		
		window.transform.localPosition = new Vector3(0,0,-0.5f);
		
		WindowManager.RegisterNewWindow(window, logoutDialogDelegate);
	}
	
	public static void logoutDialogDelegate(WindowManager.PressedButton pressedButton){
		// ButtonYes ends the Facebook session, clears the social-connected flag and leaves the
		// current room, passing 0.1f.
		if(pressedButton == WindowManager.PressedButton.ButtonYes){
			FacebookComponent.CloseSession();
			InterfaceScript.isConnectedToSocial = false;
			MasterNetwork.leaveCurrentRoom(0.1f);
		}else if(pressedButton == WindowManager.PressedButton.ButtonCancel){
			// Cancel reverses the hiding done in CreateLogoutDialog. An online user gets the full
			// choose interface back; anyone else gets only the Facebook button and subscription
			// info. Any other button value does nothing.
			if(ExtendedUser.mainUser.onlineStatusInGame == ExtendedUser.OnlinePlayerStatus.Online){
				ChooseTeamInterfaceScript.showChooseInterface();
			}else{
				ChooseTeamInterfaceScript.faceBookButton.SetActive(true);
				ChooseTeamInterfaceScript.subscriptionInfo.SetActive(true);
			}
		}
	}
}
