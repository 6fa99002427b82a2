/*
 * Holds static state for a Photon network match: game status, timers, whose turn it is and the
 * last turn's data. sendTurnDataToOtherPlayer flattens each recorded stone path into parallel
 * arrays and sends them by RPC. Update then resends the same stash every 3 seconds until
 * RPC_Layer.recieveTurnDataConfirm clears isNeedReceiveTurnDataConfirm. Update also sends a
 * synchro impulse every 2 seconds and leaves Normal status when none has arrived for 5 seconds. A
 * disconnected opponent leads to a save-or-decline prompt handled by
 * onPlayerDisconnectedConfirmDelegate.
 */
using UnityEngine;
using System.Collections.Generic;

public class NetworkLayer : Photon.MonoBehaviour
{
	/// <summary>
	/// Update and RPC_Layer.recieveSynchroImpulse move the game between Normal,
	/// WaitingSynchroImpulse and WaitingGoodPing; WaitOtherDisconnectedPlayer is what opens the
	/// save prompt in Update.
	/// </summary>
	public enum NetworkGameStatus
	{
		NotCreated,
		Creating,
		Joining,
		ReconnectingToSavedGame,
		WaitJoinOtherPlayer,
		Normal,
		WaitingSynchroImpulse,
		WaitingGoodPing,
		WaitOtherDisconnectedPlayer,
		WaitSavedGameDataFromOtherPlayer,
		InicializingGameFromGameData,
		WaitWhileReconnectedPlayerInicializeGame,
	}

	public static NetworkGameStatus currentNetworkGameStatus = NetworkGameStatus.NotCreated;
	public static NetworkLayer instance;	
	public static bool isCurrentPlayerFirst = true;
	public static bool remoteTimeIsUp = false;
    public static bool isNeedRestoreSavedGame = false;
	public static float timeDelayBeforeStartShoot = 4.0f;
	public static bool isNeedStartShoot = false;
	public static bool isTurnDataRecieved = false;

	/// <summary>
	/// Counts seconds since the opponent's last impulse; recieveSynchroImpulse and startGame reset
	/// it, and passing maxTimeAfterSynhroImpulse marks a connection error.
	/// </summary>
	public static float timeAfterLastSycnhroImpulse = 0.0f;
	public static float maxTimeAfterSynhroImpulse = 5.0f;

	/// <summary>
	/// Interval between this side's own impulses; currentSynchroTime counts toward it.
	/// </summary>
	public static float maxSynchroTimeIntervalInSeconds = 2.0f;
	public static float currentSynchroTime = 0.0f;

	public static bool isMessageAboutConnectionErrorShowed = false;
	/// <summary>
	/// Awake, the save prompt and recieveSynchroImpulse reset currentWaitOtherPlayerTimer to this
	/// maximum.
	/// </summary>
	public static float maxWaitTimeWhileOtherPlayerCanReconect = 40.0f;
	public static float currentWaitOtherPlayerTimer = 40.0f;

	public static bool isOpponentLeave = false;

	public static string currentTurnPlayerName;

	public static ulong currentNetworkGameId;

	/// <summary>
	/// These lists run in parallel, one entry per recorded stone in stonesData order: id, sample
	/// count, start frame, and the running end offset into tempListForCoord. For two stones with 3
	/// and 5 samples the offsets are [3, 8].
	/// </summary>
	public static List<short> stonesSaveSequenceList = new List<short>();
	public static List<short> countSavedFrames = new List<short>();
	public static List<Vector2> tempListForCoord = new List<Vector2>();
	public static List<short> tempListForStartFrame = new List<short>();
	public static List<short> tempListForCoordsIndex = new List<short>();
	public static List<short> stonesOutState = new List<short>();

	public static float timer = 0;
	/// <summary>
	/// Array snapshots taken at send time; the resend from stash reuses them unchanged.
	/// </summary>
	public static float [] allTimes;
	public static Vector2 [] allPositions;
	
	public static bool isHaveDataInStash = false;
	/// <summary>
	/// Set when turn data goes out and cleared by the receiver's confirm RPC; while it is set,
	/// Update resends every turnDataConfirmTimer seconds.
	/// </summary>
	public static bool isNeedReceiveTurnDataConfirm = false;
	public static float turnDataConfirmTimer = 3;
	
	/// <summary>
	/// Returns status and the confirm loop to their starting values and stops sound sources; the
	/// impulse timers are reset in Awake instead.
	/// </summary>
	public static void resetNetworkLayerData()
	{		
		currentNetworkGameStatus = NetworkLayer.NetworkGameStatus.NotCreated;        
        isNeedRestoreSavedGame = false;
        isOpponentLeave = false;
        InterfaceScript.isNeedAfterGetFriendsStartNetworkGame = false;
		isNeedReceiveTurnDataConfirm = false;
	    turnDataConfirmTimer = 3;
		SoundManager.GetInstance().StopSources(AudioSourceType.Sound);
	}
	
	//send turn data
	public static void sendTurnDataToOtherPlayer()
	{
		// Clearing first matters because the lists are static and would otherwise carry over
		// entries from the previous turn.
		Vector2 tempV = new Vector2();

		stonesSaveSequenceList.Clear();
		countSavedFrames.Clear();
		tempListForCoord.Clear();
		tempListForStartFrame.Clear();
		tempListForCoordsIndex.Clear();
		stonesOutState.Clear();

		for (int i = 0; i < StoneSmothMove.stonesData.Count; i++) 
		{            
			// Only stones that began recording are sent; their samples go into one flat list.
			if (StoneSmothMove.stonesData[i].isNeedSaveStonePosition)
			{
				stonesSaveSequenceList.Add(StoneSmothMove.stonesData[i].privateID);
				countSavedFrames.Add ((short)StoneSmothMove.stonesData[i].coords.Count);
				tempListForStartFrame.Add (StoneSmothMove.stonesData[i].startSavingFrame);

				for (int j = 0; j < StoneSmothMove.stonesData[i].coords.Count; j++) 
				{
					// Height is dropped: x and z become x and y, and the receiver restores a fixed
					// height.
					tempV.x = StoneSmothMove.stonesData[i].coords[j].x;
					tempV.y = StoneSmothMove.stonesData[i].coords[j].z;
					tempListForCoord.Add (tempV);
				}

				// Running total, not a per-stone count; the receiver uses it as the exclusive end
				// of this stone's samples.
				tempListForCoordsIndex.Add ((short)tempListForCoord.Count);
			
			}
		}	

		allTimes = new float[StoneSmothMove.timeLine.Count];
		allPositions = new Vector2[tempListForCoord.Count];

		// Copies into arrays so a later resend sends the same timeline and positions even if the
		// source lists change.
		StoneSmothMove.timeLine.CopyTo(allTimes);
		tempListForCoord.CopyTo(allPositions);
		
		// One 1 or 0 per stone in stonesScript order, marking whether that stone is out.
		for (int i = 0; i < SceneManagerScript.instance.stonesScript.Count; i++) 
		{
			if (SceneManagerScript.instance.stonesScript[i].isOut)
				stonesOutState.Add(1);
			else
				stonesOutState.Add(0);			
		}
		
		// Armed before sending, so Update resends after 3 seconds if no confirm comes back.
		isNeedReceiveTurnDataConfirm = true;
		turnDataConfirmTimer = 3;
		
		// Outside Normal status nothing is sent; the lists stay filled, so the resend in Update
		// can deliver them once Normal returns.
		if (currentNetworkGameStatus == NetworkGameStatus.Normal) 
			RPC_Layer.rpcPhotonView.RPC ("recieveTurnDataFromOtherPlayer", MasterNetwork.otherPlayer, stonesSaveSequenceList.ToArray(), countSavedFrames.ToArray(), tempListForStartFrame.ToArray(), tempListForCoordsIndex.ToArray(), allTimes, allPositions, 
				StoneSmothMove.stonesCollisionFrames.ToArray(), StoneSmothMove.sweepsStartFrames.ToArray(), StoneSmothMove.sweepsEndFrames.ToArray(), stonesOutState.ToArray());
		else //Waiting for other palyer reconnect
			return;
		
	}

	/// <summary>
	/// Photon's disconnect callback. In multiplayer it shows error code "A11g" during play, "A11"
	/// when retryCountConectToPhoton is below 1, and otherwise reconnects to the master server.
	/// </summary>
	void OnDisconnectedFromPhoton()
	{
		string play_st = string.Empty;
		if(GameManagerScript.instance!=null)
			play_st = ";  GM state: "+GameManagerScript.instance.gameState;

		Debug.Log("OnDisconnectedFromPhoton(), gm: "+Global.gameMode+";  reconcnt: "+MasterNetwork.retryCountConectToPhoton+" menu: "+InterfaceBuilder.currentMenuState+play_st);
		
		if (Global.gameMode == GameMode.Multiplayer)
		{
			if (GameManagerScript.instance!=null && GameManagerScript.instance.gameState==GameState.Playing) 
			{
				MasterNetwork.showNetworkErrorDialog("A11g");
			} 
			else
			if (MasterNetwork.retryCountConectToPhoton < 1)
			{
				MasterNetwork.showNetworkErrorDialog("A11");
			} 
			else 
			{
				MasterNetwork.connectToMasterServer();
			}
		}
	}

	//send turn data again until confirm
	public static void sendTurnDataToOtherPlayerFromStash()
	{		
		RPC_Layer.rpcPhotonView.RPC ("recieveTurnDataFromOtherPlayer", MasterNetwork.otherPlayer, stonesSaveSequenceList.ToArray(), countSavedFrames.ToArray(), tempListForStartFrame.ToArray(), tempListForCoordsIndex.ToArray(), allTimes, allPositions, 
			StoneSmothMove.stonesCollisionFrames.ToArray(), StoneSmothMove.sweepsStartFrames.ToArray(), StoneSmothMove.sweepsEndFrames.ToArray(), stonesOutState.ToArray());
		Global.Log ("Stones data sended to other player from stash " + countSavedFrames.Count);
	}
	
	/// <summary>
	/// Turn ownership is decided by comparing player names with currentTurnPlayerName.
	/// </summary>
	public static bool isOnTurnSide()
	{
        if (PhotonNetwork.player.name == currentTurnPlayerName)
        {
            return true;
        }
        return false;
	}
	
	/// <summary>
	/// Resets per-match timers and flags and registers this component as instance.
	/// </summary>
	public void Awake()
	{
		isOpponentLeave = false;
		currentWaitOtherPlayerTimer = maxWaitTimeWhileOtherPlayerCanReconect;
		currentSynchroTime = 0;
		timeAfterLastSycnhroImpulse = 0;
		isMessageAboutConnectionErrorShowed = false;
		isNeedRestoreSavedGame = false;
		isTurnDataRecieved = false;
		instance = this;        
	}
	
	/// <summary>
	/// Runs in this order each frame: resend the turn data, start a pending shot, exchange
	/// impulses, clear the error flag, recover from bad ping, and open the save prompt.
	/// </summary>
	public void Update()
	{		
		//confirm of send turn data
		if (isNeedReceiveTurnDataConfirm && currentNetworkGameStatus == NetworkGameStatus.Normal)
		{			
			// Counts down from 3 seconds, then restarts the countdown and resends; this repeats
			// until the confirm arrives or status leaves Normal.
			if (turnDataConfirmTimer > 0)
				turnDataConfirmTimer -= Time.deltaTime;
			else 
			{
				turnDataConfirmTimer = 3;
				//send from stash data
				sendTurnDataToOtherPlayerFromStash();
			}
		}		
		
		//when other player turn data received
		if (isNeedStartShoot && isTurnDataRecieved)
		{
			// Clearing isNeedStartShoot makes the shot fire once. The shot waits until both
			// startShoot and the turn data have arrived.
			isNeedStartShoot = false;
			GameManagerScript.instance.shouldCallShowShoot = true;
		}		
		
		//check syncrho impulses
		if (PhotonNetwork.offlineMode == false && currentNetworkGameStatus == NetworkGameStatus.Normal && !isOpponentLeave && !MasterNetwork.isOpponentPlayerFinishGame)
		{						
			//increment firts timer for actvivate message about disconnect when other player do not send this impulse			
            if (timeAfterLastSycnhroImpulse < maxTimeAfterSynhroImpulse) 
                timeAfterLastSycnhroImpulse += Time.deltaTime;			
            else 
            {
                isMessageAboutConnectionErrorShowed = true;
                
                if (PhotonNetwork.GetPing() > 2000) 
                    currentNetworkGameStatus = NetworkGameStatus.WaitingGoodPing;                    
                else 
                    currentNetworkGameStatus = NetworkGameStatus.WaitingSynchroImpulse;                    
            }
            
            //increment second timer for sending synchro impulse to othe player
            if (currentSynchroTime < maxSynchroTimeIntervalInSeconds) 
                currentSynchroTime += Time.deltaTime;			
            else 
            {
                currentSynchroTime = 0;
                RPC_Layer.rpcPhotonView.RPC("recieveSynchroImpulse", MasterNetwork.otherPlayer);
            }
		}		
		
		//hide message if other player leave
		if (isMessageAboutConnectionErrorShowed && !PhotonNetwork.offlineMode)
		{			
			//hide message about error 
            if (isOpponentLeave || MasterNetwork.isOpponentPlayerFinishGame) 
                isMessageAboutConnectionErrorShowed = false;			
		}
		
		// Entering this state needs a ping above 2000 ms but leaving it needs one below 1000 ms,
		// so a steady ping of 1500 ms keeps the game waiting.
		if (currentNetworkGameStatus == NetworkGameStatus.WaitingGoodPing && PhotonNetwork.GetPing() < 1000) 
		{
			currentNetworkGameStatus = NetworkGameStatus.Normal;
			isMessageAboutConnectionErrorShowed = false;
		}
		
		// Opens only when no other window is active. Clearing isMessageAboutConnectionErrorShowed
		// keeps the prompt from reopening on the next frame.
		if (currentNetworkGameStatus == NetworkGameStatus.WaitOtherDisconnectedPlayer && isMessageAboutConnectionErrorShowed && isOpponentLeave==false && WindowManager.activeWindows.Count==0) 
		{
            currentWaitOtherPlayerTimer = maxWaitTimeWhileOtherPlayerCanReconect;
            isMessageAboutConnectionErrorShowed = false;
            TurnPopupWindow.SetVisibility(false);
            ConfirmBoxScript.instance.ShowBoxAtScreenCenter(onPlayerDisconnectedConfirmDelegate, Localization.GetText (LocalizibleStrings.StringEtalon.SaveGameOnLeaveOpponentConfirm), 0, ConfirmBoxScript.ButtonSet.YesNo);
		}
		
		
	}
	
	//callback come after leave message box
	public void onPlayerDisconnectedConfirmDelegate(WindowManager.PressedButton pressedButton)
	{		
		// Reads the saved game by lastGameId, while the decline path deletes by
		// currentNetworkGameId.
		StonesSaveData.NetworkGameData networkGameData;
        networkGameData = StonesSaveData.getSavedGame(StonesSaveData.savedNetworkGames.lastGameId, false);

        // YES saves to the server and NO records a decline; either way the state sent marks the
        // local player as first or second by comparing names with the saved first player.
        if (pressedButton == WindowManager.PressedButton.YES)
		{			
			if (networkGameData.firstPlayerData.playerName==PhotonNetwork.player.name)
				StartCoroutine(StonesSaveData.saveGameToServer(StonesSaveData.savedNetworkGames.lastGameId, true, StonesSaveData.GameStateOnServer.FirstPlayerSaveGame, networkGameData.stampIndex));
			else
				StartCoroutine(StonesSaveData.saveGameToServer(StonesSaveData.savedNetworkGames.lastGameId, true, StonesSaveData.GameStateOnServer.SecondPlayerSaveGame, networkGameData.stampIndex));		
		}
		else //do not save game
		{
			if (networkGameData.firstPlayerData.playerName==PhotonNetwork.player.name)
				StartCoroutine(StonesSaveData.updateGameStampIndexOnServer(StonesSaveData.savedNetworkGames.lastGameId, StonesSaveData.GameStateOnServer.FirstPlayerDeclineSaveGame, networkGameData.stampIndex, true));
			else
				StartCoroutine(StonesSaveData.updateGameStampIndexOnServer(StonesSaveData.savedNetworkGames.lastGameId, StonesSaveData.GameStateOnServer.SecondPlayerDeclineSaveGame, networkGameData.stampIndex, true));
			
			StonesSaveData.deleteSavedNetworkGame(currentNetworkGameId);
		}

        // Both answers end here, clearing the last-game marker and writing the data file.
        StonesSaveData.savedNetworkGames.isLastNetworkGameAborted = false;
        StonesSaveData.savedNetworkGames.lastGameId = 0;
        StonesSaveData.saveDataFile();
	}
	
	//when local player time it up
	public void onTurnTimeIsUp()
	{
		RPC_Layer.rpcPhotonView.RPC ("onRemoteTimeIsUp", PhotonTargets.Others);
	}

    public void startGame (string isFirstPlayer)
	{				
		Global.gameMode = GameMode.Multiplayer;
		timeAfterLastSycnhroImpulse = 0;
		
		// The master client takes the first turn; otherwise the opponent's name is stored.
		if (PhotonNetwork.isMasterClient) 		
            currentTurnPlayerName = PhotonNetwork.player.name;
        else 
            currentTurnPlayerName = MasterNetwork.otherPlayer.name;
		
		ChooseTeamInterfaceScript.onClickStart();
	}		
	
	//in other cases charge must be applied after otherplayer arived charge vector
	public void startShoot(Vector3 forceVector, float angularForce)
	{
        // Stored on both sides. The turn-side client shows the shot at once, and the other client
        // defers it until Update sees isTurnDataRecieved.
        GameManagerScript.instance.angularForce = angularForce;
        GameManagerScript.instance.forceVec = forceVector;

        if (isOnTurnSide())
        {
            Global.Log("Apply shoot vector");
            GameManagerScript.instance.shouldCallShowShoot = true;
        }
        else
        {
            isNeedStartShoot = true;
            // Cleared here so the shot waits for turn data that arrives after this call.
            isTurnDataRecieved = false;
        }
        closeAllWindowBeforeShot();
	}
	
	/// <summary>
	/// Hides the message box and, if the second camera view is enlarged, shrinks it and hides the
	/// stone info box.
	/// </summary>
	public void closeAllWindowBeforeShot() // delete dialog box before shot
	{
		if (GameManagerScript.instance.gameInterface.messageBox.Showing())
		    GameManagerScript.instance.gameInterface.messageBox.HideGUI();
        
		if (SecondCameraScript.instance.showBigRect)
		{
			SecondCameraScript.instance.ChangeSize();
			StoneInfoMessageScript.instance.HideBox();
		}
	}
}
