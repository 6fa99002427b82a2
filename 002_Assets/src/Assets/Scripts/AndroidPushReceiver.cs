/*
 * Turns incoming push messages into pending game invites. Only GCM messages are handled: the XML
 * body is deserialized into AndroidPushType. If the interface is in an offline game or in one of
 * five menus, the sender is queued in InvitePanel. It then sets the static isPushReceived flag and
 * InterfaceScript.isPushAboutSavedGame for other code to read. Messages that arrive in any other
 * menu state are parsed and then dropped, and isPushReceived is never cleared here.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;
using System.Xml;
using System.IO;

public class AndroidPushReceiver : MonoBehaviour {

	public static bool isPushReceived = false;
	public static AndroidPushType lastReceivedPush = new AndroidPushType();
	
	public static void onReceivePushMessage(PushComponent.PushPlatform pushPlatform, string receivedMessage){
		

		if (pushPlatform == PushComponent.PushPlatform.GCM) {
			
			// An empty body is logged and ignored, so the deserializer never sees it.
			if(receivedMessage.Length == 0){
				Global.Log("BAD PUSH RECEIVED");
				return;
			}

			AndroidPushType pushReceived = new AndroidPushType ();
			XmlSerializer ser = new XmlSerializer (typeof(AndroidPushType));
			System.IO.TextReader reader = new System.IO.StringReader (receivedMessage);
			XmlReaderSettings readerSettings = new XmlReaderSettings ();
			// With no resolver, external DTDs or entities referenced by the message are not
			// fetched while parsing.
			readerSettings.XmlResolver = null;

			pushReceived = (AndroidPushType)ser.Deserialize (XmlReader.Create (reader, readerSettings));

			// During a game, invites are only shown when Photon runs in offline mode; online
			// matches ignore them.
			if (InterfaceBuilder.currentMenuState == InterfaceBuilder.MenuState.InGame && PhotonNetwork.offlineMode == true) {
				InvitePanel.AddInviteMessage(pushReceived.playerName, pushReceived.playerId);
				isPushReceived = true;

				// Any pushType other than the exact string "GameInvite" is treated as being about
				// a saved game.
				if(pushReceived.pushType == "GameInvite"){
					InterfaceScript.isPushAboutSavedGame = false;
				}else{
					InterfaceScript.isPushAboutSavedGame = true;
				}
				
			} else if (InterfaceBuilder.currentMenuState == InterfaceBuilder.MenuState.HelpMenu || 
			           InterfaceBuilder.currentMenuState == InterfaceBuilder.MenuState.MainMenu ||
			           InterfaceBuilder.currentMenuState == InterfaceBuilder.MenuState.StatisticMenu ||
			           InterfaceBuilder.currentMenuState == InterfaceBuilder.MenuState.SettingsMenu ||
			           InterfaceBuilder.currentMenuState == InterfaceBuilder.MenuState.ChooseTeamSingleMenu){
				InvitePanel.AddInviteMessage(pushReceived.playerName, pushReceived.playerId);
				isPushReceived = true;

				if(pushReceived.pushType == "GameInvite"){
					InterfaceScript.isPushAboutSavedGame = false;
				}else{
					InterfaceScript.isPushAboutSavedGame = true;
				}
			}
		}
		
	}

	/// <summary>
	/// The short XML names map the root "a" and elements "b" to "e" onto these fields, so the
	/// sender must use the same names.
	/// </summary>
	[Serializable]
	[XmlRootAttribute("a")]
	public class AndroidPushType {
		
		[XmlElementAttribute("b")] public string pushType;
		[XmlElementAttribute("c")] public string playerId;
		[XmlElementAttribute("d")] public string gameId;
		[XmlElementAttribute("e")] public string playerName;
	}
}
