/*
 * Keeps a static, in-memory list of saved online curling games and stores it as XML under
 * Application.persistentDataPath. It matches each entry against a session record on the game
 * server using an integer stamp and a state code. loadSavedNetworkGamesToMemory fills
 * savedNetworkGames from the file, and saveNetworkGame copies the live match into an entry and
 * writes the file. Most coroutines first request the session (stamp, state) and then read
 * CurlingServerFunctions.isLastTransactionToServerSuccessful and sessionFromServer once that yield
 * resumes, so each server call must be awaited before those statics are read. When the local stamp
 * is newer, the entry is uploaded; when the server's stamp is newer, the entry is downloaded and
 * replaced.
 */
using UnityEngine;
using System.Collections;
using System.Xml;
using System.IO;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Text;


public class StonesSaveData : MonoBehaviour
{
    /// <summary>
    /// Appended directly to Application.persistentDataPath, so the leading slash is the path
    /// separator.
    /// </summary>
    public static string savedGamesFileName = "/savedGames.xml";
	/// <summary>
	/// Opponent details are filled elsewhere before the first save and copied into that opponent's
	/// PlayerData slot when saveNetworkGame runs with isFirstSave true.
	/// </summary>
	public static string playerNameForFirstSave = string.Empty;
	public static string playerPhotoLinkForFirstSave = string.Empty;
	/// <summary>
	/// Passed to DateTime.Parse on a first save, so at that moment it must hold a parseable date
	/// string or the save throws.
	/// </summary>
	public static string otherPlayerDate = string.Empty;
	
	
	//global savedata object
	public  static SavedNetworkGames savedNetworkGames = new SavedNetworkGames ();
	public static int inSocialResult = 0; //0 - none, -1 - not in sn, 1 - in sn 
    /// <summary>
    /// Set by getSavedGameFromServerForSaveQuestion to the isNeedLeaveRoom value that was passed
    /// in, so code that runs after the save question can still read it.
    /// </summary>
    public static bool isNeedLeaveRoomAfterOperation = false;
    /// <summary>
    /// Flipped by openSavedGamesList and cleared by closeSavedGamesList.
    /// </summary>
    public static bool isSavedGamesListOpened = false;
	
    //from xml
	public static void loadSavedNetworkGamesToMemory ()
	{
		//Loading data
		XmlSerializer serializer = new XmlSerializer (typeof(SavedNetworkGames));
		// On the two web player platforms nothing is read, and savedNetworkGames keeps whatever it
		// already holds (an empty list at startup).
		if (Application.platform != RuntimePlatform.OSXWebPlayer && Application.platform != RuntimePlatform.WindowsWebPlayer) {
			try {
				// Throws if the file does not exist yet, as on the very first launch; the catch
				// below treats that as having no saved games.
				Stream stream = new FileStream (Application.persistentDataPath + savedGamesFileName, FileMode.Open, FileAccess.Read);
				var xmlReader = new StreamReader (stream);
				savedNetworkGames = (SavedNetworkGames)serializer.Deserialize (xmlReader);
				xmlReader.Dispose ();
				stream.Dispose ();
			} catch (System.Exception)
			{

				// Any failure, whether a missing file or XML that does not deserialize, ends up
				// here, and the in-memory set is left unchanged.
				Global.Log ("No saved games "+Application.persistentDataPath);
			}
		}
	}

	/// <summary>
	/// Does nothing in offline mode. Otherwise it finds or creates the entry for the current game
	/// id, raises its stamp, overwrites the match state, writes the file, and then pushes the new
	/// stamp and the entry to the server. isFirstSave decides whether the names, photos and dates
	/// of both players are written.
	/// </summary>
	public static void saveNetworkGame (bool isFirstSave)
	{
		if (PhotonNetwork.offlineMode)
		{
			return;
		}
		savedNetworkGames.lastGameId = NetworkLayer.currentNetworkGameId;
		savedNetworkGames.lastSaveDate = System.DateTime.Now;
		//first save or overrite exist
		NetworkGameData savingObject = getSavedGame (NetworkLayer.currentNetworkGameId,true);
		// Each save raises the stamp by one (for example 3 becomes 4). This is what makes the
		// local copy count as newer than the server's in saveGameToServer.
		savingObject.stampIndex++;
		
		savingObject.uniqueGameId = NetworkLayer.currentNetworkGameId;
		savingObject.roomName = PhotonNetwork.room.name;
		
		savingObject.playedEndsCount = GameManagerScript.instance.endPlayed;
		savingObject.nextStoneName = GameManagerScript.instance.nextStoneName;
		savingObject.endCountInGame = Global.endCount;
		savingObject.stoneCountInGame = Global.stoneCount;
		
		// The player whose turn it is at the time of a first save goes into firstPlayerData.
		// turnPlayerNameAfterLoad records who moves when the game is restored.
		if (!NetworkLayer.isOnTurnSide())//save turn for other user
		{
			savingObject.turnPlayerNameAfterLoad = MasterNetwork.otherPlayer.name;
			if (isFirstSave)
			{

				savingObject.firstPlayerData.playerName = MasterNetwork.otherPlayer.name;
				savingObject.firstPlayerData.playerInnerName = playerNameForFirstSave; 
				savingObject.firstPlayerData.playerPhotoLink = playerPhotoLinkForFirstSave;
				savingObject.firstPlayerData.savingDate = DateTime.Parse(otherPlayerDate);
				
				savingObject.secondPlayerData.playerName = PhotonNetwork.player.name;
				savingObject.secondPlayerData.playerInnerName = ExtendedUser.mainUser.userName;
				savingObject.secondPlayerData.playerPhotoLink = ExtendedUser.mainUser.photoLink;
				savingObject.secondPlayerData.savingDate = DateTime.Now;
			}
		}else
		{
			savingObject.turnPlayerNameAfterLoad = PhotonNetwork.player.name;
			if (isFirstSave)
			{
				savingObject.firstPlayerData.playerName = PhotonNetwork.player.name;
				savingObject.firstPlayerData.playerInnerName = ExtendedUser.mainUser.userName;
				savingObject.firstPlayerData.playerPhotoLink = ExtendedUser.mainUser.photoLink;
				savingObject.firstPlayerData.savingDate = DateTime.Now;

				savingObject.secondPlayerData.playerName = MasterNetwork.otherPlayer.name;
				savingObject.secondPlayerData.playerInnerName = playerNameForFirstSave; 
				savingObject.secondPlayerData.playerPhotoLink = playerPhotoLinkForFirstSave;
				savingObject.secondPlayerData.savingDate = DateTime.Parse(otherPlayerDate);
			}
		}

		// These fields are overwritten on every save, while the identity fields above are written
		// only on the first save.
		savingObject.firstPlayerData.teamSex = Global.teamsSexType[0];
		savingObject.secondPlayerData.teamSex = Global.teamsSexType[1];
		
		savingObject.firstPlayerData.countUsedStones = GameManagerScript.instance.firstPlayer.stoneUsed;
		savingObject.secondPlayerData.countUsedStones = GameManagerScript.instance.secondPlayer.stoneUsed;
		
		savingObject.firstPlayerData.playerStoneColor = GameManagerScript.instance.firstPlayer.color;
		savingObject.secondPlayerData.playerStoneColor = GameManagerScript.instance.secondPlayer.color;

		savingObject.firstPlayerData.playerCounrty = Global.firstCountry;
		savingObject.secondPlayerData.playerCounrty = Global.secondCountry;
		
		// Compares the Photon name with the name stored in the first slot, so the country
		// remembered is the one the local player used in this game.
		if (PhotonNetwork.playerName == savingObject.firstPlayerData.playerName)
		{
			savedNetworkGames.lastPlayedCountry = Global.firstCountry;
		}else
		{
			savedNetworkGames.lastPlayedCountry = Global.secondCountry;
		}
		
		// Cleared before refilling, so repeated saves of the same entry do not add duplicate
		// scores.
		savingObject.firstPlayerData.playerScoreInEnds.Clear ();
		savingObject.secondPlayerData.playerScoreInEnds.Clear ();
		
		// Copies one score per played end. Each player's score array must have at least
		// playedEndsCount items; for example, 3 played ends copies indices 0, 1 and 2.
		for (int i = 0; i < savingObject.playedEndsCount; i++)
		{
			savingObject.firstPlayerData.playerScoreInEnds.Add (GameManagerScript.instance.firstPlayer.score [i]);
			savingObject.secondPlayerData.playerScoreInEnds.Add (GameManagerScript.instance.secondPlayer.score [i]);
		}
		
		// Position and rotation lists are cleared and refilled together, so index i in one list
		// always matches index i in the other.
		savingObject.firstPlayerData.playerStones.stonePosition.Clear ();
		savingObject.firstPlayerData.playerStones.stoneRotation.Clear ();
		savingObject.secondPlayerData.playerStones.stonePosition.Clear ();
		savingObject.secondPlayerData.playerStones.stoneRotation.Clear ();
		
		// Assigns stones by colour: a stone of the first player's colour goes to the first slot,
		// and any other colour goes to the second.
		for (int i = 0; i < SceneManagerScript.instance.stones.Count; i++)
		{
			if (SceneManagerScript.instance.stonesScript [i].stoneColor == savingObject.firstPlayerData.playerStoneColor)
			{
				savingObject.firstPlayerData.playerStones.stonePosition.Add (SceneManagerScript.instance.stones [i].transform.position);
				savingObject.firstPlayerData.playerStones.stoneRotation.Add (SceneManagerScript.instance.stones [i].transform.eulerAngles);
			}
			else
			{
				savingObject.secondPlayerData.playerStones.stonePosition.Add (SceneManagerScript.instance.stones [i].transform.position);
				savingObject.secondPlayerData.playerStones.stoneRotation.Add (SceneManagerScript.instance.stones [i].transform.eulerAngles);
			}
		}
		// The file is written before the server coroutines start, so the raised stamp is already
		// stored locally when saveGameToServer compares stamps.
		saveDataFile ();
		// Both coroutines are started on NetworkLayer.instance without being awaited, so this
		// method returns before either server call finishes.
		NetworkLayer.instance.StartCoroutine (updateGameStampIndexOnServer (NetworkLayer.currentNetworkGameId, GameStateOnServer.NotSaved, savingObject.stampIndex, false));
		NetworkLayer.instance.StartCoroutine (saveGameToServer (savingObject.uniqueGameId, false, GameStateOnServer.NotSaved, savingObject.stampIndex));
	}
	/// <summary>
	/// Sends the game id, the state as its enum integer and the stamp. It waits for the request to
	/// finish, then leaves the room after 0.1 if asked, whether or not the request succeeded.
	/// </summary>
	public static IEnumerator updateGameStampIndexOnServer (ulong uniqueGameId, GameStateOnServer newState, int newStamp, bool isNeedAfterOperationLeaveRoom)
	{
		yield return NetworkLayer.instance.StartCoroutine (CurlingServerFunctions.SendSessionInfo (uniqueGameId, (int)newState, newStamp, null));
		if (isNeedAfterOperationLeaveRoom)
		{
			MasterNetwork.leaveCurrentRoom (0.1f);
		}
	}
	
	/// <summary>
	/// Returns nothing directly: the result is left in CurlingServerFunctions.sessionFromServer and
	/// isLastTransactionToServerSuccessful for the caller to read after yielding.
	/// </summary>
	public static IEnumerator getCurrentGameStampFromServer (ulong uniqueGameId)
	{
		
		yield return NetworkLayer.instance.StartCoroutine (CurlingServerFunctions.GetSessionInfo (uniqueGameId, null));
	}

	/// <summary>
	/// If no entry matches, the search leaves i equal to Count, so the entry is expected to exist
	/// for the indexing further down.
	/// </summary>
	public static IEnumerator synchronizeAbortedGameWithServer (ulong uniqueGameId)
	{
		int i = 0;
		while (i < savedNetworkGames.savedGames.Count) {
			if (savedNetworkGames.savedGames [i].uniqueGameId == uniqueGameId)
			{
				break;
			}
			i++;
		}
		
		// The team-choice screen is hidden while the wait box is shown, and shown again on the
		// branches that do not reconnect.
		ChooseTeamInterfaceScript.hideChooseInterface ();
		WaitBox.showWaitBox (Localization.GetText (LocalizibleStrings.StringEtalon.UpdatingGameInfo), true);
		yield return NetworkLayer.instance.StartCoroutine (getCurrentGameStampFromServer (uniqueGameId));
		WaitBox.hideWaitBox ();
		
		if (CurlingServerFunctions.isLastTransactionToServerSuccessful) {
				// The values 3, 4 and 6 are FirstPlayerDeclineSaveGame,
				// SecondPlayerDeclineSaveGame and BothPlayerDeclineSaveGame in enum order, so a
				// declined save goes back to team choice instead of reconnecting.
				if (CurlingServerFunctions.sessionFromServer.state == 3 || CurlingServerFunctions.sessionFromServer.state == 4 || CurlingServerFunctions.sessionFromServer.state == 6) {
					// other user abort game 
					ChooseTeamInterfaceScript.showChooseInterface ();
				} else {
					// The server's stamp is newer, so the full entry is downloaded first. If that
					// download fails, the reconnect below still goes ahead using the local entry.
					if (CurlingServerFunctions.sessionFromServer.stamp > savedNetworkGames.savedGames [i].stampIndex) {
						WaitBox.showWaitBox (Localization.GetText (LocalizibleStrings.StringEtalon.UpdatingGameInfo), true);
						yield return NetworkLayer.instance.StartCoroutine (CurlingServerFunctions.GetSaveInfo (uniqueGameId, null));
						if (CurlingServerFunctions.isLastTransactionToServerSuccessful) {
							MemoryStream savedGameStream = new MemoryStream (CurlingServerFunctions.savedResultFromServer);
							XmlSerializer serializer = new XmlSerializer (typeof(NetworkGameData));
							savedNetworkGames.savedGames [i] = (NetworkGameData)serializer.Deserialize (savedGameStream);
							// The downloaded entry is marked NotSaved locally before being written
							// to the file.
							savedNetworkGames.savedGames [i].gameStateOnServer = GameStateOnServer.NotSaved;	// game saved on server, but not saved in other user's data file.
							saveDataFile ();
						}
						WaitBox.hideWaitBox ();
						
						// Both branches set the same restore flags and join the room name stored
						// in the entry. They differ only in whether the entry was refreshed first.
						NetworkLayer.isNeedRestoreSavedGame = true;
						NetworkLayer.currentNetworkGameId = uniqueGameId;
						NetworkLayer.currentNetworkGameStatus = NetworkLayer.NetworkGameStatus.ReconnectingToSavedGame;
						
						MasterNetwork.joinToNewRoom (savedNetworkGames.savedGames [i].roomName);
					}
					else {
						NetworkLayer.isNeedRestoreSavedGame = true;
						NetworkLayer.currentNetworkGameId = uniqueGameId;
						NetworkLayer.currentNetworkGameStatus = NetworkLayer.NetworkGameStatus.ReconnectingToSavedGame;
						MasterNetwork.joinToNewRoom (savedNetworkGames.savedGames [i].roomName);
					}
				}
		}
		else {
			ChooseTeamInterfaceScript.showChooseInterface ();
		}
	}
	/// <summary>
	/// Compares the server's stamp with the local one and takes one of three paths. If the local
	/// stamp is newer, it uploads the entry; if the server's is newer, it downloads and replaces
	/// the entry; if they are equal, it only updates the state. The room is left at the end if
	/// requested.
	/// </summary>
	public static IEnumerator saveGameToServer (ulong uniqueGameId,bool isNeedLeaveRoom,GameStateOnServer savingState,int newStamp)
	{
        int i = 0;
        while (i < savedNetworkGames.savedGames.Count)
        {
            if (savedNetworkGames.savedGames[i].uniqueGameId == uniqueGameId)
            {
                break;
            }
            i++;
        }
        {
            WaitBox.showWaitBox(Localization.GetText(LocalizibleStrings.StringEtalon.UpdatingGameInfo), true);
            yield return NetworkLayer.instance.StartCoroutine(getCurrentGameStampFromServer(savedNetworkGames.savedGames[i].uniqueGameId));
            WaitBox.hideWaitBox();
            
            if (CurlingServerFunctions.isLastTransactionToServerSuccessful)
            {
				// The session state comes back as an int and is cast using the order of the
				// GameStateOnServer members.
				GameStateOnServer currentStateOnServer = (GameStateOnServer)CurlingServerFunctions.sessionFromServer.state;
				// Local is newer. The entry is serialized here, before gameStateOnServer and
				// stampIndex are changed below, so the uploaded bytes hold those two fields'
				// earlier values.
				if (CurlingServerFunctions.sessionFromServer.stamp < savedNetworkGames.savedGames[i].stampIndex)
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(NetworkGameData));
                	MemoryStream gameDataStream = new MemoryStream();
                    StreamWriter xmlWriter = new StreamWriter(gameDataStream, Encoding.UTF8);
                    serializer.Serialize(xmlWriter, savedNetworkGames.savedGames[i]);
                    
                    Debug.Log("Saved MemoryStream (" + i + "): " + gameDataStream.ToString() + ";  pln" + savedNetworkGames.savedGames[i].firstPlayerData.playerInnerName + ", " + savedNetworkGames.savedGames[i].secondPlayerData.playerInnerName);
                    
                    WaitBox.showWaitBox(Localization.GetText(LocalizibleStrings.StringEtalon.SavingGameInProgress), true);
                    // When the server already records a save by one side and this save comes from
                    // a different state, the result is BothPlayerSaveGame. For example, server
                    // FirstPlayerSaveGame plus savingState SecondPlayerSaveGame gives
                    // BothPlayerSaveGame.
                    if (currentStateOnServer == GameStateOnServer.FirstPlayerSaveGame || currentStateOnServer == GameStateOnServer.SecondPlayerSaveGame || currentStateOnServer == GameStateOnServer.BothPlayerSaveGame)
                    {
                        if (savingState != currentStateOnServer)
                        {
                        	savedNetworkGames.savedGames[i].gameStateOnServer = GameStateOnServer.BothPlayerSaveGame;
							yield return NetworkLayer.instance.StartCoroutine (updateGameStampIndexOnServer (uniqueGameId, GameStateOnServer.BothPlayerSaveGame, newStamp, false));
                        }
                        else
                        {
		                	savedNetworkGames.savedGames[i].gameStateOnServer = savingState;
		                    yield return NetworkLayer.instance.StartCoroutine(updateGameStampIndexOnServer(uniqueGameId, savingState, newStamp, false));
		                }
                    }
                    else
                    {
                    	savedNetworkGames.savedGames[i].gameStateOnServer = savingState;
	                    yield return NetworkLayer.instance.StartCoroutine(updateGameStampIndexOnServer(uniqueGameId, savingState, newStamp, false));
	                }
	                // The order is: state and stamp sent to the server, then the local stamp and
	                // file updated, then the payload uploaded.
	                savedNetworkGames.savedGames[i].stampIndex = newStamp;
	                saveDataFile();
                    yield return NetworkLayer.instance.StartCoroutine(CurlingServerFunctions.SendSaveInfo(uniqueGameId, gameDataStream.ToArray(), null));
                    WaitBox.hideWaitBox();
                }
                else if (CurlingServerFunctions.sessionFromServer.stamp > savedNetworkGames.savedGames[i].stampIndex)
                {
                    WaitBox.showWaitBox(Localization.GetText(LocalizibleStrings.StringEtalon.UpdatingGameInfo), true);
                    yield return NetworkLayer.instance.StartCoroutine(CurlingServerFunctions.GetSaveInfo(uniqueGameId, null));
                        
                    if (CurlingServerFunctions.isLastTransactionToServerSuccessful)
                    {
                        MemoryStream savedGameStream = new MemoryStream(CurlingServerFunctions.savedResultFromServer);
                        XmlSerializer serializer = new XmlSerializer(typeof(NetworkGameData));
                        savedNetworkGames.savedGames[i] = (NetworkGameData)serializer.Deserialize(savedGameStream);
                        if (currentStateOnServer != GameStateOnServer.Finished)
                        {
                        	savedNetworkGames.savedGames[i].gameStateOnServer = GameStateOnServer.BothPlayerSaveGame;	// game saved on server, but not saved in other user's data file.
	                        Global.Log("Saved game loaded from server");
	                        yield return NetworkLayer.instance.StartCoroutine(updateGameStampIndexOnServer(uniqueGameId, GameStateOnServer.BothPlayerSaveGame, savedNetworkGames.savedGames[i].stampIndex, isNeedLeaveRoom));
	                        Global.Log("Game state on server updated");
	                    }

                        saveDataFile();
                    }
                    WaitBox.hideWaitBox();
                }
                else
                {
					// Equal stamps mean no payload is transferred, only the state. A differing
					// save state merges into BothPlayerSaveGame, and a Finished state on the
					// server is copied locally without any server call.
					if ((CurlingServerFunctions.sessionFromServer.state == (int)GameStateOnServer.FirstPlayerSaveGame ||
						CurlingServerFunctions.sessionFromServer.state == (int)GameStateOnServer.SecondPlayerSaveGame ||
						CurlingServerFunctions.sessionFromServer.state == (int)GameStateOnServer.BothPlayerSaveGame) &&
						(int)savingState != CurlingServerFunctions.sessionFromServer.state)
						{
                        	savedNetworkGames.savedGames[i].gameStateOnServer = GameStateOnServer.BothPlayerSaveGame;
                            yield return NetworkLayer.instance.StartCoroutine(updateGameStampIndexOnServer(uniqueGameId, GameStateOnServer.BothPlayerSaveGame, newStamp, false));
                        }
                    else if (CurlingServerFunctions.sessionFromServer.state == (int)GameStateOnServer.Finished)
                    {
                        savedNetworkGames.savedGames[i].gameStateOnServer = GameStateOnServer.Finished;
                    }
                    else
                    {
                        savedNetworkGames.savedGames[i].gameStateOnServer = savingState;
                        yield return NetworkLayer.instance.StartCoroutine(updateGameStampIndexOnServer(uniqueGameId, savingState, newStamp, false));
                    }
                    
                    // The new stamp is stored on this path even when the server reported Finished.
                    savedNetworkGames.savedGames[i].stampIndex = newStamp;
                    saveDataFile();
                }
            }
        }
		
		// Runs after every path, including when the session request failed.
		if (isNeedLeaveRoom)
		{
			MasterNetwork.leaveCurrentRoom (0.1f);
		}
	}
	
	/// <summary>
	/// Expects a local entry for uniqueGameId, since its state is overwritten with the server's
	/// state as soon as the request succeeds.
	/// </summary>
	public static IEnumerator getSavedGameFromServerForSaveQuestion (ulong uniqueGameId,bool isNeedLeaveRoom)
	{
		NetworkGameData localSavedGame = getSavedGame(uniqueGameId,false);
		yield return NetworkLayer.instance.StartCoroutine (getCurrentGameStampFromServer (uniqueGameId));
		
		WaitBox.hideWaitBox();

		if (CurlingServerFunctions.isLastTransactionToServerSuccessful) {
			isNeedLeaveRoomAfterOperation = isNeedLeaveRoom;
			GameStateOnServer responseGameState = (GameStateOnServer)CurlingServerFunctions.sessionFromServer.state;
			localSavedGame.gameStateOnServer = responseGameState;
			// If either player declined the save, the game is forgotten: the last-game flags are
			// cleared, the entry is deleted, and the server is told both declined with stamp 0.
			// That last call is not awaited.
			if (responseGameState == GameStateOnServer.SecondPlayerDeclineSaveGame || responseGameState == GameStateOnServer.FirstPlayerDeclineSaveGame) {	// if other user decline save game dialog
				savedNetworkGames.isLastNetworkGameAborted = false;
				savedNetworkGames.lastGameId = default(ulong);
				deleteSavedNetworkGame (uniqueGameId);
				// deleteSavedNetworkGame writes the file only when it removed an entry; this write
				// stores the cleared flags in either case.
				saveDataFile ();
				NetworkLayer.instance.StartCoroutine (updateGameStampIndexOnServer (uniqueGameId, GameStateOnServer.BothPlayerDeclineSaveGame, 0, isNeedLeaveRoom));
			} else {
				// The save dialog is only offered when the caller is not leaving the room. Any
				// open user list is hidden first so the dialog is not covered.
				if (!isNeedLeaveRoom)
				{
					if (ChooseTeamInterfaceScript.scroll != null && ChooseTeamInterfaceScript.scroll.isListShowed)
					{
						ChooseTeamInterfaceScript.hideUserList();
					}
					SaveGameDialog.CreateSaveGameDialog(uniqueGameId);
				}
			}
			
		} else {
			Global.Log ("Cant load game state from server");
		}
	}

	/// <summary>
	/// Expects an entry for the current game id. The player who stays is reported as the winner,
	/// but only once at least one end has been played. After that the entry is deleted and the game
	/// is ended.
	/// </summary>
	public static IEnumerator onOpponentLeave ()
	{
		NetworkGameData localGame = getSavedGame(NetworkLayer.currentNetworkGameId,false);
		if (localGame.playedEndsCount >= 1) // send game result to server, opponent leave and win lose for him
		{
			int firstScore = 0;
			int secondScore = 0;
			
			// Adds up the per-end scores. For example, ends [1,0,2] against [0,3,0] give 3 to 3.
			for (int i =0;i<localGame.playedEndsCount;i++)
			{
				firstScore +=localGame.firstPlayerData.playerScoreInEnds[i];
				secondScore +=localGame.secondPlayerData.playerScoreInEnds[i];
			}

			WaitBox.showWaitBox(Localization.GetText(LocalizibleStrings.StringEtalon.SavingGameInProgress), true);
			// Player names are parsed with int.Parse, so they must be numeric ids here; the local
			// player's id and score are passed first.
			if (localGame.firstPlayerData.playerName == PhotonNetwork.player.name)
			{
				yield return NetworkLayer.instance.StartCoroutine (ExtendedUser.SendStatisticInfo (ExtendedUser.GameResult.FirstPlayerWin,int.Parse(localGame.firstPlayerData.playerName),int.Parse(localGame.secondPlayerData.playerName),
				          firstScore,secondScore,null,string.Empty));
			}else
			{
				yield return NetworkLayer.instance.StartCoroutine (ExtendedUser.SendStatisticInfo (ExtendedUser.GameResult.SecondPlayerWin,int.Parse(localGame.secondPlayerData.playerName),int.Parse(localGame.firstPlayerData.playerName),
				          secondScore,firstScore,null,string.Empty));
			}
			WaitBox.hideWaitBox();
		}
		NetworkLayer.isOpponentLeave = true;
		ConfirmBoxScript.instance.ShowBoxAtScreenCenter(MasterNetwork.exitInMainMenuDelegate,Localization.GetText (LocalizibleStrings.StringEtalon.OpponentLeaveMessage),0,ConfirmBoxScript.ButtonSet.Yes);
		
		GameManagerScript.instance.gameInterface.ShowMessage("Opponent is looser!", MessageBoxScript.ActionAfterHiding.None);
		GameManagerScript.instance.gameInterface.ShowMessage(GameManagerScript.instance.GetStringOnWin(StoneColor.Red), MessageBoxScript.ActionAfterHiding.None);
		// Deletion uses lastGameId, which saveNetworkGame sets from currentNetworkGameId.
		deleteSavedNetworkGame(savedNetworkGames.lastGameId);
		savedNetworkGames.isLastNetworkGameAborted = false;
		savedNetworkGames.lastGameId = default(ulong);
		saveDataFile();
		GameManagerScript.instance.EndGame();

	}
	/// <summary>
	/// Only in online mode. Only the client whose player matches the winning slot sends the
	/// Finished state and the statistics, so a game produces one report. Both clients clear the
	/// aborted flag and write the file.
	/// </summary>
	public static IEnumerator sendGameResult (bool isFirstPlayerWin)
	{
		if (!PhotonNetwork.offlineMode)
		{

            NetworkGameData localGame = getSavedGame(NetworkLayer.currentNetworkGameId,false);

 		    if ((isFirstPlayerWin && localGame.firstPlayerData.playerName == PhotonNetwork.playerName) || (!isFirstPlayerWin && localGame.secondPlayerData.playerName == PhotonNetwork.playerName))
 		    {
				WaitBox.showWaitBox(Localization.GetText(LocalizibleStrings.StringEtalon.SavingGameInProgress), true);
				
				// The scores reported here are the players' win counts, not per-end points.
				int firstScore = GameManagerScript.instance.firstPlayer.win;
				int secondScore = GameManagerScript.instance.secondPlayer.win;
				Global.Log(savedNetworkGames.lastGameId+" "+GameStateOnServer.Finished+" "+(getSavedGame(savedNetworkGames.lastGameId,false).stampIndex+1)); 
				// Marks the game Finished on the server with a stamp one higher than the local
				// entry's, and waits for this before sending statistics.
				yield return NetworkLayer.instance.StartCoroutine(updateGameStampIndexOnServer(savedNetworkGames.lastGameId,GameStateOnServer.Finished,getSavedGame(savedNetworkGames.lastGameId,false).stampIndex+1,false));
				if (localGame.firstPlayerData.playerName == PhotonNetwork.player.name)
				{
					yield return NetworkLayer.instance.StartCoroutine (ExtendedUser.SendStatisticInfo (ExtendedUser.GameResult.FirstPlayerWin,int.Parse(localGame.firstPlayerData.playerName),int.Parse(localGame.secondPlayerData.playerName),
					                                                                                   firstScore,secondScore,null,string.Empty));
				}else
				{
					yield return NetworkLayer.instance.StartCoroutine (ExtendedUser.SendStatisticInfo (ExtendedUser.GameResult.SecondPlayerWin,int.Parse(localGame.firstPlayerData.playerName),int.Parse(localGame.secondPlayerData.playerName),
					                                                                                   firstScore,secondScore,null,string.Empty));
				}
				WaitBox.hideWaitBox();
			}
			
		    savedNetworkGames.isLastNetworkGameAborted = false;
		    saveDataFile();
			
		}
	}

    /// <summary>
    /// If a local entry exists, clears any pending push-invite flags and asks the player whether to
    /// keep the unfinished game. If there is no entry, it sends the host a
    /// recievePushInviteFromClient RPC instead, provided a push invite was received.
    /// </summary>
    public static IEnumerator requestInfoAboutAbortedGame(ulong uniqueGameId)
    {
		NetworkGameData tempSave = getSavedGame(uniqueGameId,false);
		if (tempSave != null)
		{
			WaitBox.showWaitBox("Loading aborted info", true);
			
			bool isOtherPlayerSaveGame = true;
			int returnedFromServerCurrentGameStamp = 0;
			if (isOtherPlayerSaveGame)
			{
				if (InterfaceScript.isPushInviteRcieved)
				{
					InterfaceScript.isPushReceivedOnMainMainMenu = false;
					InterfaceScript.isPushInviteRcieved = false;
				}
				if (tempSave.stampIndex != returnedFromServerCurrentGameStamp)	// saved on server, but not saved here. so reload saved game from server
				{
					yield return null;
					NetworkGameData loadedGameFromServer = new NetworkGameData();
					for (int i =0;i<savedNetworkGames.savedGames.Count;i++)
					{
						if (savedNetworkGames.savedGames[i].uniqueGameId == tempSave.uniqueGameId)
						{
							savedNetworkGames.savedGames[i] = loadedGameFromServer;
						}
					}
					
					WaitBox.hideWaitBox();
					ConfirmBoxScript.instance.ShowBoxAtScreenCenter(OnMouseClick.saveAbortedGameDelegate,"Last game not ended! Would you like save game and continue play later? ",0,ConfirmBoxScript.ButtonSet.YesNo);
				}
				else
				{
					WaitBox.hideWaitBox();
					ConfirmBoxScript.instance.ShowBoxAtScreenCenter(OnMouseClick.saveAbortedGameDelegate,"Last game not ended! Would you like save game and continue play later? ",0,ConfirmBoxScript.ButtonSet.YesNo);
				}
			}
			else
			{
				if (InterfaceScript.isPushInviteRcieved)
				{
					MasterNetwork.photonView.RPC("recievePushInviteFromClient", PhotonTargets.Others, PhotonNetwork.player.name, InterfaceScript.hostPlayerName);
				}
			}
		}
		else
		{
			Global.Log("Cant find game in local saved games");
			if (InterfaceScript.isPushInviteRcieved)
			{
				MasterNetwork.photonView.RPC("recievePushInviteFromClient", PhotonTargets.Others, PhotonNetwork.player.name, InterfaceScript.hostPlayerName);
			}
		}
    }
	
	//for initialize new network game with unique game id
	public static ulong getUniqueIdForGame (int firstPlayerId,int secondPlayerId)
	{
		// Combines seconds since midnight, plus the millisecond value, with the two player ids.
		// For 10:15:30.250 and ids 1 and 2: 36000+900+30+250 = 37180, then plus 1<<22 = 4194304
		// and 2<<12 = 8192, giving 4239676.
		DateTime currentDate = DateTime.Now;
		ulong uniqueGameId = (ulong)(((currentDate.Hour*60)*60)+(currentDate.Minute*60)+(currentDate.Second)+(currentDate.Millisecond));
		// The shift is done on a 32-bit uint before widening, so bits of firstPlayerId above bit 9
		// are lost, and a negative id wraps to a large unsigned value.
		uniqueGameId+= (uint)firstPlayerId << 22;
		uniqueGameId += (uint)secondPlayerId << 12;
		return uniqueGameId;
	}
	
	
	//find and return game in SavedGamesArray,if not found access is the rule for save game - create
	
	public static NetworkGameData getSavedGame (ulong gameId,bool ifNotExistCreateNew = false)
	{
		// Linear search that returns the first entry with a matching id. The reference is
		// returned, so changes made by the caller change the stored list directly.
		for (int i=0;i<savedNetworkGames.savedGames.Count;i++)
		{
			if (savedNetworkGames.savedGames[i].uniqueGameId == gameId)
			{
				return savedNetworkGames.savedGames[i];
			}
		}
		
		// The appended entry has uniqueGameId 0 until the caller sets it, as saveNetworkGame does
		// right after.
		if (ifNotExistCreateNew )
		{
			savedNetworkGames.savedGames.Add(new NetworkGameData());
			return savedNetworkGames.savedGames[savedNetworkGames.savedGames.Count-1];
		}
		return null;
	}
	
	//save access to xml after change
    public static void saveDataFile()
    {
		// FileMode.Create truncates the file, so the whole set is rewritten on every call.
		XmlSerializer serializer = new XmlSerializer(typeof(SavedNetworkGames));
		Stream stream = new FileStream(Application.persistentDataPath + savedGamesFileName, FileMode.Create, FileAccess.Write);
		var xmlWriter = new StreamWriter(stream, Encoding.UTF8);
		serializer.Serialize(xmlWriter, savedNetworkGames);
		xmlWriter.Dispose();
		stream.Dispose();
    }
	
	//remove game from saved list
	public static void deleteSavedNetworkGame (ulong gameId)
	{
		// Does nothing for an unknown id; otherwise the entry is removed and the file is written
		// immediately.
		NetworkGameData gameToDelete = getSavedGame (gameId, false);
		if (gameToDelete != null) {
			savedNetworkGames.savedGames.Remove (gameToDelete);
			saveDataFile ();
		}
	}
	

	/*....use saved data............*/
	//for check availability abort dialog
	public static bool isLastGameAborted ()
	{
		return savedNetworkGames.isLastNetworkGameAborted;
	}
	
	
	//for load aborted game with it id in network
	public static void loadSavedGameForPlay (ulong gameId)
	{
		// Does nothing if the id has no entry. lastGameId and the name of the player to move are
		// set before StartGame so the game starts from this entry.
		NetworkGameData gameToLoad = getSavedGame(gameId,false);
		if (gameToLoad != null)
		{
			savedNetworkGames.lastGameId = gameId;
			NetworkLayer.currentTurnPlayerName = gameToLoad.turnPlayerNameAfterLoad;
			GameManagerScript.instance.StartGame();
		}
	}
	
	/// <summary>
	/// Acts only when the server reports BothPlayerSaveGame. If the stamps differ in either
	/// direction, the local entry is replaced with the server's copy. Then a push invite is sent to
	/// the player in the other slot; in any other state nothing is sent.
	/// </summary>
	public static IEnumerator sendPushInviteAboutPlayingSavedGame (int gameIndexInArray)
	{
		//send to game server
		
			WaitBox.showWaitBox(Localization.GetText(LocalizibleStrings.StringEtalon.UpdatingGameInfo), true);
			yield return NetworkLayer.instance.StartCoroutine(getCurrentGameStampFromServer(savedNetworkGames.savedGames[gameIndexInArray].uniqueGameId));
		
			WaitBox.hideWaitBox();
			if (CurlingServerFunctions.isLastTransactionToServerSuccessful && CurlingServerFunctions.sessionFromServer.state == (int)GameStateOnServer.BothPlayerSaveGame)
			{
				// additionaly synchonize local save state with server state
				if (CurlingServerFunctions.sessionFromServer.stamp != savedNetworkGames.savedGames[gameIndexInArray].stampIndex)
				{
					WaitBox.showWaitBox(Localization.GetText(LocalizibleStrings.StringEtalon.UpdatingGameInfo), true);
					yield return NetworkLayer.instance.StartCoroutine(CurlingServerFunctions.GetSaveInfo(savedNetworkGames.savedGames[gameIndexInArray].uniqueGameId, null));
					
					if (CurlingServerFunctions.isLastTransactionToServerSuccessful)
					{
						MemoryStream savedGameStream = new MemoryStream(CurlingServerFunctions.savedResultFromServer);
						XmlSerializer serializer = new XmlSerializer(typeof(NetworkGameData));
						savedNetworkGames.savedGames[gameIndexInArray] = (NetworkGameData)serializer.Deserialize(savedGameStream);
						saveDataFile();
						Global.Log("Saved game loaded from server");
					}
					WaitBox.hideWaitBox();
					
				}
				
				// The iOS payload is built as a JSON string, with the user name, the server id and
				// the game id inserted without escaping.
				string iOsMessage = "{\"aps\":{\"alert\":{ \"loc-key\" : \"push_invite\", \"loc-args\" : [ \"" + ExtendedUser.mainUser.userName + "\"] } , \"badge\":0 , \"sound\": \"default\" } , \"type\": \"1\" , \"inviter\":\"" + ExtendedUser.mainUser.idInServer + "\" , \"game\":\"" + savedNetworkGames.savedGames[gameIndexInArray].uniqueGameId.ToString() + "\" }";
				AndroidPushReceiver.AndroidPushType pushMessageForSend = new AndroidPushReceiver.AndroidPushType();
				pushMessageForSend.pushType = "SavedGameInvite";
				pushMessageForSend.playerId = ExtendedUser.mainUser.idInServer;
                                pushMessageForSend.gameId = savedNetworkGames.savedGames[gameIndexInArray].uniqueGameId.ToString();
                                gameIdForRestore = savedNetworkGames.savedGames[gameIndexInArray].uniqueGameId;
				// The Android payload is the XML form of an AndroidPushType object, passed as a
				// string next to the iOS JSON.
				XmlSerializer serializer2 = new XmlSerializer(typeof(AndroidPushReceiver.AndroidPushType));
				System.IO.TextWriter pushStream= new StringWriter();
				serializer2.Serialize(pushStream, pushMessageForSend);

                                Global.Log("PUSH MESSAGE " + pushStream.ToString());
				
				// The recipient is whichever slot does not hold the local Photon name.
				if (savedNetworkGames.savedGames[gameIndexInArray].firstPlayerData.playerName != PhotonNetwork.playerName)
				{
                                        NetworkLayer.instance.StartCoroutine (PushComponent.SendPushMessageEnumerator(savedNetworkGames.savedGames[gameIndexInArray].firstPlayerData.playerName,iOsMessage,PushComponent.androidMessage,ExtendedUser.mainUser.userName,pushStream.ToString()));
				}else
				{
                                        NetworkLayer.instance.StartCoroutine (PushComponent.SendPushMessageEnumerator(savedNetworkGames.savedGames[gameIndexInArray].secondPlayerData.playerName,iOsMessage,PushComponent.androidMessage,ExtendedUser.mainUser.userName,pushStream.ToString()));
				}
			}
	}
	
    /// <summary>
    /// Id of the saved game an invite refers to. It is set both when sending an invite and when a
    /// received one is ready to show.
    /// </summary>
    public static ulong gameIdForRestore;

	/// <summary>
	/// isProcessingInvite is true only while the session request runs. If that request fails,
	/// nothing further happens and no reply is sent to the inviter.
	/// </summary>
	public static IEnumerator onReceiveSavedGameInvite (ulong gameId)
	{
		WaitBox.showWaitBox(Localization.GetText(LocalizibleStrings.StringEtalon.UpdatingGameInfo), true);
		Global.Log("INVITE SAVE GAME RECEIVED");
		MasterNetwork.isProcessingInvite = true;
		yield return NetworkLayer.instance.StartCoroutine(getCurrentGameStampFromServer(gameId));
		MasterNetwork.isProcessingInvite = false;
		WaitBox.hideWaitBox();
		if (CurlingServerFunctions.isLastTransactionToServerSuccessful) {
			if (CurlingServerFunctions.sessionFromServer.state == (int)GameStateOnServer.BothPlayerSaveGame) {
				
				NetworkGameData savedGame = getSavedGame (gameId, false);
				// The save must be fetched when there is no local copy or when its stamp differs
				// from the server's.
				if (savedGame == null || (savedGame != null && savedGame.stampIndex != CurlingServerFunctions.sessionFromServer.stamp))//if save not exist or index save not actual
				{
					// GetSave takes a callback, so the fetch, the file write and the invite dialog
					// happen after this coroutine has already finished.
					CurlingServerFunctions.GetSave (gameId, delegate(CurlingServerFunctions.TransactionResult result) {
						if (result == CurlingServerFunctions.TransactionResult.TransactionSuccess) {
							MemoryStream savedGameStream = new MemoryStream (CurlingServerFunctions.savedResultFromServer);
							XmlSerializer serializer = new XmlSerializer (typeof(NetworkGameData));
							if (savedGame == null)
            				{
								savedNetworkGames.savedGames.Add ((NetworkGameData)serializer.Deserialize(savedGameStream));
							}
							else
            				{
								// Replaces the first entry with the same id, then stops.
								for (int i =0;i<savedNetworkGames.savedGames.Count;i++)
								{
									if (savedGame.uniqueGameId == savedNetworkGames.savedGames[i].uniqueGameId)
									{
										savedNetworkGames.savedGames[i] = (NetworkGameData)serializer.Deserialize(savedGameStream);
										break;
									}
								}
							}
							saveDataFile ();
							gameIdForRestore = gameId;
							if (ChooseTeamInterfaceScript.scroll != null && ChooseTeamInterfaceScript.scroll.isListShowed)
							{
								ChooseTeamInterfaceScript.hideUserList();
							}
							InvitePanel.CreateInviteDialogForSavedGame (gameId);
							
						} else {
							BaseFunctions.NSlog ("Cant load save game from server");
						}
						return;
					});
				}
				else {
					gameIdForRestore = gameId;
					
					if (ChooseTeamInterfaceScript.scroll != null && ChooseTeamInterfaceScript.scroll.isListShowed)
					{
						ChooseTeamInterfaceScript.hideUserList();
					}
					InvitePanel.CreateInviteDialogForSavedGame (gameId);
				}
			} else {
				// Any server state other than BothPlayerSaveGame rejects the invite by RPC to the
				// inviter, with code 4.
				MasterNetwork.photonView.RPC ("onInvitationReject", MasterNetwork.inviterPlayer,PhotonNetwork.playerName,4);
			}
		}
	}
	
	public static void openSavedGamesList()
	{
        Global.Log(isSavedGamesListOpened.ToString());
		// Toggles the flag and logs its value before and after.
		isSavedGamesListOpened = !isSavedGamesListOpened;
        Global.Log(isSavedGamesListOpened.ToString());
	}
	
	public static void closeSavedGamesList()
	{
		isSavedGamesListOpened = false;
	}


	#region Variables

	#region Enums

	/// <summary>
	/// Sent to the server as integers through casts, so member order defines the codes: NotSaved is
	/// 0 through Finished is 7. Reordering the members changes what both clients and the server
	/// read.
	/// </summary>
	public enum GameStateOnServer
	{
		NotSaved, FirstPlayerSaveGame,
		SecondPlayerSaveGame, FirstPlayerDeclineSaveGame,
		SecondPlayerDeclineSaveGame, BothPlayerSaveGame,
		BothPlayerDeclineSaveGame, Finished
	}

	public enum WhoGoNext
	{
		FirstPlayer, SecondPlayer
	}

	#endregion
	#endregion

	#region Constructs
	/// <summary>
	/// Root of the saved-games file, with single-letter element names. Renaming an element means
	/// values stored under the old name are skipped on load and left at their defaults.
	/// </summary>
	[Serializable]
	[XmlRoot("S")]
	public class SavedNetworkGames
	{
		public SavedNetworkGames()
		{
			// The list is created here so both a new object and one built by XmlSerializer start
			// with an empty, non-null list.
			savedGames = new List<NetworkGameData>();
		}

		[XmlElement("a")]
		public List<NetworkGameData> savedGames;

		/// <summary>
		/// Read by isLastGameAborted; cleared when a game ends, is declined, or its result is sent.
		/// </summary>
		[XmlElement("b")]
		public bool isLastNetworkGameAborted;

		/// <summary>
		/// Set to 0 with default(ulong) when there is no current game.
		/// </summary>
		[XmlElement("c")]
		public ulong lastGameId;

		[XmlElement("d")]
		public DateTime lastSaveDate;

		[XmlElement("aa")]
		public TeamCountry lastPlayedCountry;
	}

	/// <summary>
	/// Used both as an entry in the file and as the single object uploaded to and downloaded from
	/// the server, so both clients must use the same XML layout.
	/// </summary>
	[Serializable]
	public class NetworkGameData
	{
		public NetworkGameData()
		{
			stampIndex = 0;
			firstPlayerData = new PlayerData();
			secondPlayerData = new PlayerData();
		}

		[XmlElement("e")]
		public ulong uniqueGameId;

		/// <summary>
		/// Compared with the server session's stamp to decide whether to upload, download or only
		/// update the state.
		/// </summary>
		[XmlElement("x")]
		public int stampIndex;

		[XmlElement("y")]
		public GameStateOnServer gameStateOnServer;

		[XmlElement("f")]
		public string roomName;

		[XmlElement("h")]
		public string opponentId;

		/// <summary>
		/// Also the number of items expected in each player's playerScoreInEnds.
		/// </summary>
		[XmlElement("i")]
		public int playedEndsCount;

		[XmlElement("j")]
		public int nextStoneName;

		[XmlElement("k")]
		public int endCountInGame;

		[XmlElement("l")]
		public int stoneCountInGame;

		[XmlElement("m")]
		public string turnPlayerNameAfterLoad;

		/// <summary>
		/// On a first save this is the player whose turn it was; see saveNetworkGame.
		/// </summary>
		[XmlElement("n")]
		public PlayerData firstPlayerData;

		[XmlElement("o")]
		public PlayerData secondPlayerData;
	}

	[Serializable]
	public class PlayerData
	{
		public PlayerData()
		{
			playerScoreInEnds = new List<int>();
			playerStones = new StoneData();
		}

		[XmlElement("p")]
		public StoneColor playerStoneColor;

		/// <summary>
		/// Holds the Photon player name, which sendGameResult and onOpponentLeave parse as an int
		/// id.
		/// </summary>
		[XmlElement("q")]
		public string playerName;

		[XmlElement("r")]
		public string playerInnerName;

		[XmlElement("w")]
		public string playerPhotoLink;

		[XmlElement("z")]
		public DateTime savingDate;

		[XmlElement("zz")]
		public TeamSexType teamSex;

		[XmlElement("s")]
		public int countUsedStones;

		/// <summary>
		/// One score per played end, indexed by end number.
		/// </summary>
		[XmlElement("t")]
		public List<int> playerScoreInEnds;

		[XmlElement("u")]
		public StoneData playerStones;

		[XmlElement("v")]
		public TeamCountry playerCounrty;
	}

	/// <summary>
	/// Parallel lists: position i and rotation i (Euler angles) belong to the same stone.
	/// </summary>
	[Serializable]
	public class StoneData
	{
		public StoneData()
		{
			stonePosition = new List<Vector3>();
			stoneRotation = new List<Vector3>();
		}

		/// <summary>
		/// With XmlElement on a list, items are written as repeated elements with no wrapping
		/// element.
		/// </summary>
		[XmlElement]
		public List<Vector3> stonePosition;

		[XmlElement]
		public List<Vector3> stoneRotation;
	}
	#endregion

	#region Nested types
	[Serializable]
	public struct tempSave
	{
		public string name;
	}
	#endregion
}
