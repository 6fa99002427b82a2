/*
 * Builds and drives the friends list panel. createList makes a single static list object holding a
 * background, three rubrics (users with the app, users without it, saved games) and a footer, and
 * showList and hideList toggle it. While the list is shown, Update animates opening and closing by
 * lerping the list position, the background's vertical scale and the footer. Every 5 seconds it
 * also requests online statuses: for friends when rubric 0 is current, or for saved-game opponents
 * when rubric 2 is. Replies come back through callbacks that reorder or refresh the rows. The
 * static fields are shared, so a new createList call replaces the previous list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;

public class ScrollList : MonoBehaviour {

    /// <summary>
    /// These static handles point at the latest list's root, background and footer, and Update
    /// animates whatever they currently reference.
    /// </summary>
    public static GameObject listObject;
    public static Transform blueFieldTransform;
    public static Transform listFooter;
    public bool isListShowed;
    public bool isNeedPlayOpenAnimation;
    public bool isNeedPlayCloseAnimation;
    public float timerForListAnimation;
    public bool isNeedMoveUpFooter;
    public bool isNeedMoveDownFooter;
    /// <summary>
    /// This is how many 0.7-unit rows fit in listHeight after the 0.6 header, truncated; createList
    /// sets it.
    /// </summary>
    public static float countRowInList;
    /// <summary>
    /// Seconds since the last status request. showList sets it to 5 so the next Update sends a
    /// request at once.
    /// </summary>
    public static float updateStatusTimer = 0.0f; 
    public static Material onlineStatusMaterial, offlineStatusMaterial, busyStatusMaterial, offbusyStatusMaterial, defaultFotoMaterial;
    /// <summary>
    /// createList recalculates listHeight from the text camera size.
    /// </summary>
    public static float listWidth = 5.0f, listHeight = 7.5f;
    public List<RubricScript> rubrics = new List<RubricScript>();
    public GameObject noFriendslabel;
    public GameObject inviteFriendsButton;
    public float timeForAnimation = 0.4f;
    /// <summary>
    /// currentExpandedRubricIndex decides which status request Update sends; onRubricClick sets
    /// newExpandedRubricIndex.
    /// </summary>
    public int currentExpandedRubricIndex, newExpandedRubricIndex;

    /// <summary>
    /// Counts down on each successful status update. It starts at 4, so the fifth success reaches
    /// the zero check, unloads unused assets and resets it to 4.
    /// </summary>
    public static int delayBeforeUnloadResources = 4;

    void Awake(){
        inicializeMaterials();
    }

    /// <summary>
    /// The materials load once, guarded by onlineStatusMaterial being null, and are static so every
    /// list shares them.
    /// </summary>
    public static void inicializeMaterials(){
        if (onlineStatusMaterial==null){
            onlineStatusMaterial = Resources.Load("Materials/GameScene/OnLine") as Material;
            offlineStatusMaterial = Resources.Load("Materials/GameScene/OffLine") as Material;
            busyStatusMaterial = Resources.Load("Materials/GameScene/Busy") as Material;
            offbusyStatusMaterial = Resources.Load("Materials/GameScene/Offbusy") as Material;
            defaultFotoMaterial = Resources.Load("Materials/GameScene/NoFotoAvatar") as Material;
        }
    }

    // Use this for initialization
    void Start () {

    }
	
	// Update is called once per frame
	void Update () {
        // Closing takes priority if both flags are set. The timer is clamped to timeForAnimation
        // when it overshoots, and the flag is cleared on that same frame, so the last lerp runs at
        // t = 1 and lands exactly on the end pose.
        if(isNeedPlayCloseAnimation){
            if(timerForListAnimation<timeForAnimation){timerForListAnimation+=Time.deltaTime;}
            if(timerForListAnimation>timeForAnimation){
                timerForListAnimation = timeForAnimation;
                isNeedPlayCloseAnimation=false;
            }
            // Moves the list down from listHeight/2 + 0.3 above getRealYCoordinate(0) to 1.8 above
            // it.
            listObject.transform.position = Vector3.Lerp(new Vector3(0.0f, InterfaceBuilder.getRealYCoordinate(0.0f)+listHeight/2.0f+0.3f, -0.3f),new Vector3(0.0f, InterfaceBuilder.getRealYCoordinate(0.0f)+1.8f, -0.3f), timerForListAnimation/timeForAnimation);
            // Shrinks the background's height to 1.8/(listHeight+0.6) of its full size. For
            // example, listHeight 7.5 gives 1.8/8.1, about 0.22.
            blueFieldTransform.localScale = new Vector3(1.0f, GFunc.LerpFloat(1.0f, 1.8f/(listHeight+0.6f), timerForListAnimation/timeForAnimation), 1.0f);
            if(isNeedMoveUpFooter){
                listFooter.localPosition = new Vector3(listFooter.localPosition.x, 
                                                       GFunc.LerpFloat(-listHeight/2.0f-0.6f, listHeight/2.0f-1.2f, timerForListAnimation/timeForAnimation),
                                                       listFooter.localPosition.z);
                // The footer flag is cleared only on the frame the close animation ends, after its
                // final lerp.
                if(!isNeedPlayCloseAnimation){
                    isNeedMoveUpFooter = false;
                }
            }
        }else if(isNeedPlayOpenAnimation){
            if(timerForListAnimation<timeForAnimation){timerForListAnimation+=Time.deltaTime;}
            if(timerForListAnimation>timeForAnimation){
                timerForListAnimation = timeForAnimation;
                isNeedPlayOpenAnimation=false;
            }
            // Runs the close animation in reverse: the list position and the background scale go
            // back to their open values.
            listObject.transform.position = Vector3.Lerp(new Vector3(0.0f, InterfaceBuilder.getRealYCoordinate(0.0f)+1.8f, -0.3f),new Vector3(0.0f, InterfaceBuilder.getRealYCoordinate(0.0f)+listHeight/2.0f+0.3f, -0.3f), timerForListAnimation/timeForAnimation);
            blueFieldTransform.localScale = new Vector3(1.0f, GFunc.LerpFloat(1.8f/(listHeight+0.6f), 1.0f, timerForListAnimation/timeForAnimation), 1.0f);
            if(isNeedMoveDownFooter){
                listFooter.localPosition = new Vector3(listFooter.localPosition.x, 
                                                       GFunc.LerpFloat(listHeight/2.0f-1.2f, -listHeight/2.0f-0.6f, timerForListAnimation/timeForAnimation),
                                                       listFooter.localPosition.z);
                if(!isNeedPlayOpenAnimation){
                    isNeedMoveDownFooter = false;
                }
            }
        }
        // The timer grows on every frame that sends no request, including frames while the list is
        // hidden. Rubric 1 gets no status request.
        if(isListShowed && updateStatusTimer>=5.0f){
            updateStatusTimer = 0.0f;
            if (currentExpandedRubricIndex == 0) ExtendedUser.GetFriendsStatus(UpdateNetworkStatus); else if ( currentExpandedRubricIndex == 2) UdpateStatusesForSavedGames();
        }else updateStatusTimer += Time.deltaTime;
        if (isListShowed){
            // The no-friends label and the invite button are built once, when rubric 0 is fully
            // expanded and no users with the app are known.
            if (ExtendedUser.usersWithInstalledApp.Count == 0 && rubrics[0].isRubricExpanded && rubrics[0].currentAnimationState != RubricScript.State.ExpandingRubric){
               if(noFriendslabel == null){
                      noFriendslabel = TextCamera.createTextObject(GFunc.WrapWordBySymbol(Localization.GetText(LocalizibleStrings.StringEtalon.NoFriendsWithApp), 23), new Vector2(0.0f, 0.0f), 0.1f, Color.white, TextAnchor.MiddleCenter, TextAlignment.Center);
                      noFriendslabel.transform.parent = rubrics[0].gameObject.transform;
                      noFriendslabel.transform.localPosition = new Vector3(0.0f, -0.5f, -0.1f);
                      TextMesh labelMesh = noFriendslabel.GetComponent<TextMesh>();
                      labelMesh.anchor = TextAnchor.UpperCenter;
                      labelMesh.lineSpacing = 1.0f;
                      inviteFriendsButton = (GameObject)Instantiate(Resources.Load("Prefabs/ScrollList/InviteFriends"));
                      inviteFriendsButton.transform.parent = rubrics[0].gameObject.transform;
                      // The button sits below the wrapped text, moving down 0.65 for each unit of
                      // GFunc.rowCountInLastUseWrapWord. For example, a value of 3 places it at
                      // -0.5 - 1.95 = -2.45.
                      inviteFriendsButton.transform.localPosition = new Vector3(0.0f, -0.5f - GFunc.rowCountInLastUseWrapWord * 0.65f, -0.1f);
               }
            }
            // Both objects are destroyed once rubric 0 is no longer expanded. Unity's null check
            // on a destroyed object then lets the block above rebuild them later.
            if (noFriendslabel!=null  && !rubrics[0].isRubricExpanded){
                Destroy(noFriendslabel);
                Destroy(inviteFriendsButton);
            }
        }
	}

    /// <summary>
    /// Collects opponent names from saved games in which the local Photon player is either side.
    /// Only the previous name is compared, so only consecutive repeats are skipped: games against
    /// A, A, B, A give A, B, A.
    /// </summary>
    public void UdpateStatusesForSavedGames(){
        List<string> ids = new List<string>();
        string previosEnemy = string.Empty;
        for (int i = 0; i < StonesSaveData.savedNetworkGames.savedGames.Count; i++){
            if (StonesSaveData.savedNetworkGames.savedGames[i].firstPlayerData.playerName == PhotonNetwork.playerName){
                if (previosEnemy != StonesSaveData.savedNetworkGames.savedGames[i].secondPlayerData.playerName){
                    previosEnemy = StonesSaveData.savedNetworkGames.savedGames[i].secondPlayerData.playerName;
                    ids.Add(previosEnemy);
                }
            }else if (StonesSaveData.savedNetworkGames.savedGames[i].secondPlayerData.playerName == PhotonNetwork.playerName){
                if (previosEnemy != StonesSaveData.savedNetworkGames.savedGames[i].firstPlayerData.playerName){
                    previosEnemy = StonesSaveData.savedNetworkGames.savedGames[i].firstPlayerData.playerName;
                    ids.Add(previosEnemy);
                }
            }
        }
        // The reply arrives in CustomStatusesUpdateReceiver.
        ExtendedUser.GetCustomSetStatuses(ids.ToArray(), CustomStatusesUpdateReceiver);
    }

    /// <summary>
    /// Every saved-game status is first reset to Offline, so a failed or empty reply leaves all
    /// rows Offline. savedGames is read with the same index j as itemsStatuses, and each returned
    /// id marks every game in which that name is either player.
    /// </summary>
    public void CustomStatusesUpdateReceiver(ExtendedUser.TransactionResult transactionResult, string[] idsSet, ExtendedUser.OnlinePlayerStatus[] statusesSet){
        for(int i = 0; i < SavesMenuItemScript.itemsStatuses.Count; i++) SavesMenuItemScript.itemsStatuses[i] = ExtendedUser.OnlinePlayerStatus.Offline;
        if (transactionResult == ExtendedUser.TransactionResult.TransactionSuccess){
            if (idsSet != null && idsSet.Length > 0){
                for (int i = 0; i < idsSet.Length; i++){ 
                    for (int j = 0; j < SavesMenuItemScript.itemsStatuses.Count; j++ ){
                            if (StonesSaveData.savedNetworkGames.savedGames[j].firstPlayerData.playerName == idsSet[i] || StonesSaveData.savedNetworkGames.savedGames[j].secondPlayerData.playerName == idsSet[i] )
                            SavesMenuItemScript.itemsStatuses[j] = statusesSet[i];
                    } 
                }
            }
            // Only a successful reply goes on to redraw the rows.
            UpdateNetworkStatus(ExtendedUser.TransactionResult.TransactionSuccess);
        }
    }

    /// <summary>
    /// Shared callback for both the friends request and the saved-games reply. It redraws whichever
    /// rubric is current and also drives the asset-unload countdown.
    /// </summary>
    public void UpdateNetworkStatus(ExtendedUser.TransactionResult result){
        if (result == ExtendedUser.TransactionResult.TransactionSuccess){
            if (currentExpandedRubricIndex == 0) UpdateFriendsStatus(); 
            else if(currentExpandedRubricIndex == 2)UpdateSavedGamesStatus();
            if (delayBeforeUnloadResources <= 0){
                Resources.UnloadUnusedAssets();
                delayBeforeUnloadResources = 4;
            }else delayBeforeUnloadResources--;
        }
    }

    /// <summary>
    /// Rebuilds rubric 0's data in three bands: Online users, then InGame or InQueue users, then
    /// everyone else, keeping the source order within each band. For example, source [offline A,
    /// online B, in-game C, online D] gives [B, D, C, A].
    /// </summary>
    public void UpdateFriendsStatus(){
        List<string> ids = new List<string>();
        // The old ids are kept so each row can tell whether a different user now sits at its
        // position.
        for (int i = 0; i < rubrics[0].itemsData.Count; i++) ids.Add(rubrics[0].itemsData[i].idInServer);
        rubrics[0].itemsData.Clear();
        int onlinesCounter = 0;int ingamesCounter=0;
        for (int i = 0; i < ExtendedUser.usersWithInstalledApp.Count; i++){
            if (ExtendedUser.usersWithInstalledApp[i].onlineStatusInGame==ExtendedUser.OnlinePlayerStatus.Online){
                rubrics[0].itemsData.Insert(onlinesCounter, ExtendedUser.usersWithInstalledApp[i]);
                onlinesCounter++;
            }else if(ExtendedUser.usersWithInstalledApp[i].onlineStatusInGame == ExtendedUser.OnlinePlayerStatus.InGame || ExtendedUser.usersWithInstalledApp[i].onlineStatusInGame == ExtendedUser.OnlinePlayerStatus.InQueue){
                rubrics[0].itemsData.Insert(onlinesCounter + ingamesCounter, ExtendedUser.usersWithInstalledApp[i]);
                ingamesCounter++;
            }else{rubrics[0].itemsData.Add(ExtendedUser.usersWithInstalledApp[i]);}
        }
        // Each row refreshes with true when its user changed. Rows beyond the new data count only
        // log an error.
        for (int i = 0; i < rubrics[0].itemsScripts.Count; i++)
            if (i<rubrics[0].itemsData.Count) 
                ((FriendsMenuItemScript)rubrics[0].itemsScripts[i]).RefreshItemData(rubrics[0].itemsData[i].idInServer != ids[i]);
            else Global.Log("Friends count error!");        
    }

    public void UpdateSavedGamesStatus(){
        for (int i = 0; i < rubrics[2].itemsScripts.Count; i++)
        ((SavesMenuItemScript)rubrics[2].itemsScripts[i]).RefresOnlineStatus();
    }

    /// <summary>
    /// listHeight allows ten 0.7-unit rows per 4.5 units of orthographic size, plus a 0.6 header.
    /// For example, size 9 gives 20 rows and a height of 14.6, and countRowInList recovers the 20.
    /// </summary>
    public static ScrollList createList(){
        listHeight = (10.0f * TextCamera.textCameraComponent.orthographicSize)/4.5f * 0.7f + 0.6f;
        countRowInList = (int)((listHeight - 0.6f) / 0.7f);
        // Any earlier list is destroyed immediately before the static handles are reassigned.
        if (listObject != null) DestroyImmediate(listObject);
        listObject = new GameObject("FriendsList");
        ScrollList script = listObject.AddComponent<ScrollList>();
        // The background is 0.6 taller than listHeight and is shifted up by half its height.
        GameObject background = AnimatedSprite.createTexturedSprite("BackField",new Vector2(listWidth,listHeight+0.6f),Resources.Load("Materials/Other/BackField/TransparentField") as Material, true, new Vector2(0.5f, 1.0f));
        background.transform.parent = listObject.transform;
        background.transform.localPosition = new Vector3(0.0f, 0.0f + (listHeight + 0.6f) / 2.0f, 0.0f);
        blueFieldTransform = background.transform;
        // Создаем рубрику друзей
        background = RubricScript.createRubric(Localization.GetText(LocalizibleStrings.StringEtalon.FirstRubricName),listObject.transform,new Vector3(0.0f,listHeight/2.0f,-0.4f),ExtendedUser.usersWithInstalledApp,true);
        background.GetComponent<GUIIndexButtonScript>().index = 0;
        script.rubrics.Add(background.GetComponent<RubricScript>());
        script.rubrics[script.rubrics.Count-1].rubricIndex = 0;
        script.rubrics[script.rubrics.Count-1].isRubricExpanded = true;
        script.rubrics[script.rubrics.Count-1].parentScrollListScript = script;
        
        // Создаем вторую рубрику
        background = RubricScript.createRubric(Localization.GetText(LocalizibleStrings.StringEtalon.SecondRubricName),listObject.transform,new Vector3(0.0f,-listHeight/2.0f+0.6f,-0.7f),ExtendedUser.usersWithoutInstalledApp,false);
        background.GetComponent<GUIIndexButtonScript>().index = 1;
        script.rubrics.Add(background.GetComponent<RubricScript>());
        script.rubrics[script.rubrics.Count-1].rubricIndex = 1;
        script.rubrics[script.rubrics.Count-1].parentScrollListScript = script;

        // Создаем третью рубрику
        background = RubricScript.createRubric(Localization.GetText(LocalizibleStrings.StringEtalon.SavedGamesRubric), listObject.transform, new Vector3(0.0f, -listHeight / 2.0f, -0.7f));
        background.GetComponent<GUIIndexButtonScript>().index = 2;
        script.rubrics.Add(background.GetComponent<RubricScript>());
        script.rubrics[script.rubrics.Count - 1].rubricIndex = 2;
        script.rubrics[script.rubrics.Count - 1].parentScrollListScript = script;
        
        // The footer sits 0.6 below the list's bottom edge, which is the same spot the open
        // animation moves it to.
        background = (GameObject)Instantiate(Resources.Load("Prefabs/ScrollList/EndOfList"));
        background.transform.parent=listObject.transform;
        background.transform.localPosition = new Vector3(0.0f, -listHeight/2.0f-0.6f, -0.5f);
        listFooter = background.transform;
        script.currentExpandedRubricIndex = 0;
        // The list starts in the pose the open animation ends on.
        listObject.transform.position = new Vector3(0.0f, InterfaceBuilder.getRealYCoordinate(0.0f)+listHeight/2.0f+0.3f, -0.3f);
        return script;
        
    }

    /// <summary>
    /// Yes goes to rubric 1, which opens the Facebook request dialog. Any other answer hides the
    /// list and sends a game invite instead.
    /// </summary>
    public static void ConfirmNoFriendsWithAppDelegate(WindowManager.PressedButton pressedButton){
        if (pressedButton == WindowManager.PressedButton.Yes){
            ChooseTeamInterfaceScript.scroll.onRubricClick(1);
        }else{
            ChooseTeamInterfaceScript.hideUserList();
            MasterNetwork.invitePlayerForGame();
        }
    }

    /// <summary>
    /// With no list yet, this creates one and calls itself again to show it. Rubric 0 is already
    /// expanded by createList, so only indices above 0 go through onRubricClick.
    /// </summary>
    public static void showList(int defaultShowedRubric){
        Debug.Log("showList: " + defaultShowedRubric);
        if (ChooseTeamInterfaceScript.scroll == null){
            ChooseTeamInterfaceScript.scroll = createList();
            showList(defaultShowedRubric);
        }else{
            // Forces a status request on the next Update.
            updateStatusTimer = 5.0f;
            ChooseTeamInterfaceScript.scroll.isListShowed = true;
            if(ChooseTeamInterfaceScript.scroll != null){
                ChooseTeamInterfaceScript.scroll.gameObject.SetActive(true);
                for (int i = 0; i < ChooseTeamInterfaceScript.scroll.rubrics.Count; i++){
                    for (int j = 0; j < ChooseTeamInterfaceScript.scroll.rubrics[i].itemsScripts.Count; j++)
                        ChooseTeamInterfaceScript.scroll.rubrics[i].itemsScripts[j].isVisible = true;
                    ChooseTeamInterfaceScript.scroll.rubrics[i].checkVisiblePosition();
                }
            }
            if(defaultShowedRubric >0) ChooseTeamInterfaceScript.scroll.onRubricClick(defaultShowedRubric);
        }
    }

    /// <summary>
    /// Coroutine that runs only when local saves exist. It sends all their ids to the server and,
    /// on success, walks the reply from last to first. In the state 5 branch it reads savedGames by
    /// the same index i, treating the two lists as parallel; the Count &gt; i check guards that
    /// read.
    /// </summary>
    public static IEnumerator compareLocalSavedGamesWithServerGames(){
        if (StonesSaveData.savedNetworkGames.savedGames.Count > 0){
            ulong[] gamesForRequest = new ulong[StonesSaveData.savedNetworkGames.savedGames.Count];
            for (int i = 0; i < StonesSaveData.savedNetworkGames.savedGames.Count; i++) gamesForRequest[i] = StonesSaveData.savedNetworkGames.savedGames[i].uniqueGameId;
            yield return NetworkLayer.instance.StartCoroutine(CurlingServerFunctions.GetSessionsListInfo(gamesForRequest, null));
            if (CurlingServerFunctions.isLastTransactionToServerSuccessful){
                for (int i = CurlingServerFunctions.sessionsListFromServer.Length - 1; i >= 0; i--){
                    if (CurlingServerFunctions.sessionsListFromServer[i].hasOnServer){
                        // States 3, 4 and 7, and sessions missing from the server, delete the
                        // local save. State 5 with a different stamp reloads the save, and any
                        // other state keeps it.
                        if (CurlingServerFunctions.sessionsListFromServer[i].state == 3 || CurlingServerFunctions.sessionsListFromServer[i].state == 4){
                            StonesSaveData.deleteSavedNetworkGame(CurlingServerFunctions.sessionsListFromServer[i].sessionId);
                        }else if (CurlingServerFunctions.sessionsListFromServer[i].state == 7){
                            StonesSaveData.deleteSavedNetworkGame(CurlingServerFunctions.sessionsListFromServer[i].sessionId);
                        } else if (CurlingServerFunctions.sessionsListFromServer[i].state == 5){
                            if (StonesSaveData.savedNetworkGames.savedGames.Count > i && StonesSaveData.savedNetworkGames.savedGames[i].stampIndex != CurlingServerFunctions.sessionsListFromServer[i].stamp){
                                Debug.Log("Find unupdated saved game.");
                                // The yield waits for GetSaveInfo's coroutine to finish before the
                                // loop moves on.
                                yield return NetworkLayer.instance.StartCoroutine(CurlingServerFunctions.GetSaveInfo(StonesSaveData.savedNetworkGames.savedGames[i].uniqueGameId, delegate (CurlingServerFunctions.TransactionResult result) {
                                    if (result == CurlingServerFunctions.TransactionResult.TransactionSuccess){
                                        Debug.Log("Find unupdated saved game. Updating success.");
                                        MemoryStream memoryStream = new MemoryStream(CurlingServerFunctions.savedResultFromServer);
                                        XmlSerializer dataSerializer = new XmlSerializer(typeof(StonesSaveData.NetworkGameData));
                                        // Replaces the save at index i with the downloaded bytes,
                                        // deserialized from XML as a NetworkGameData.
                                        StonesSaveData.savedNetworkGames.savedGames[i] = (StonesSaveData.NetworkGameData)dataSerializer.Deserialize(memoryStream);
                                        memoryStream.Dispose();
                                    }
                                }));
                            }
                        }
                    }else StonesSaveData.deleteSavedNetworkGame(CurlingServerFunctions.sessionsListFromServer[i].sessionId);
                }
                // The pruned saves are written to file before connecting. On failure nothing is
                // saved and an error dialog is shown instead of connecting.
                StonesSaveData.saveDataFile();
                MasterNetwork.connectToMasterServer();
            }else{
                MasterNetwork.showNetworkErrorDialog("A12");
            }
        }else{
            MasterNetwork.connectToMasterServer();
        }
    }

	/// <summary>
	/// The object is deactivated through ChooseTeamInterfaceScript.scroll, and the rows are marked
	/// invisible.
	/// </summary>
	public void hideList(){
        isListShowed = false;
        ChooseTeamInterfaceScript.scroll.gameObject.SetActive(false);
        for (int i = 0; i < rubrics.Count; i++){
            for (int j = 0; j < rubrics[i].itemsScripts.Count; j++)
                rubrics[i].itemsScripts[j].isVisible = false;
        }
    }

    public void onRubricClick(int rubricIndex){        
        // Rubric 1 never expands; clicking it opens a Facebook request dialog.
        if (rubricIndex == 1){
            Debug.Log("on Rubric Click 1");
            FacebookComponent.SendRequestDialog(Localization.GetText(LocalizibleStrings.StringEtalon.FacebookWallMessage2), string.Empty, new Dictionary<string, string>(), (FacebookComponent.TransactionResultDelegate)null);
        }
        else{
            // Clicks are ignored while any rubric is animating.
            for (int i = 0; i < rubrics.Count; i++) 
                if (rubrics[i].currentAnimationState!=RubricScript.State.Nothing) return;
            bool isItemExpanded = false, isAnyRubricExpanded = false;
            // If an expanded rubric has an open row, the click only triggers that row's onClick,
            // stores rubricIndex in clickOnRubricAfterAction and returns.
            for (int i = 0; i < rubrics.Count; i++){
                if (rubrics[i].isRubricExpanded){
                    isAnyRubricExpanded = true;
                    if (rubrics[i].expandedIndex!=-1){
                        rubrics[i].itemsScripts[rubrics[i].expandedIndex].clickOnRubricAfterAction = rubricIndex;
                        rubrics[i].itemsScripts[rubrics[i].expandedIndex].onClick();
                        isItemExpanded = true;
                        return;
                    }
                }
            }
            if (!rubrics[rubricIndex].isRubricExpanded){
                if (!isItemExpanded){
                    for (int i = 0; i < rubrics.Count; i++){
                        if (i != rubricIndex){
                            // With another rubric open, that rubric collapses, and the rubrics
                            // between the old index and the new one move up or down. For example,
                            // with current 0 and a click on 2, rubric 0 collapses and rubric 1
                            // moves up.
                            if (isAnyRubricExpanded){
                                if (rubrics[i].isRubricExpanded){
                                    rubrics[i].collapseRubric();
                                }else if (!rubrics[i].isRubricExpanded && i < rubricIndex && i > currentExpandedRubricIndex){
                                    rubrics[i].moveUpRubric();
                                }else if (!rubrics[i].isRubricExpanded && i > rubricIndex && i < currentExpandedRubricIndex){
                                    rubrics[i].moveDownRubric();
                                }
                            }else{
                                // With nothing open, rubrics below the target move down and the
                                // open animation starts. The footer animates down only when the
                                // target is the last rubric; otherwise it jumps straight to its
                                // open spot.
                                if (i > rubricIndex)
                                    rubrics[i].moveDownRubric();
                                if (rubricIndex == rubrics.Count-1){
                                    isNeedMoveDownFooter = true;
                                }else{
                                    listFooter.localPosition = new Vector3(0.0f, -listHeight/2.0f-0.6f, -0.1f);
                                }
                                timerForListAnimation = 0.0f;
                                isNeedPlayOpenAnimation = true;
                            }
                        }
                    }
                    newExpandedRubricIndex = rubricIndex;
                    rubrics[rubricIndex].expandRubric();
                }
            }else if(rubrics[rubricIndex].isRubricExpanded){
                // Collapses the target and moves every rubric below it up. The footer moves up
                // only when the target is the last rubric. Update is called directly so the first
                // close frame applies at once.
                rubrics[rubricIndex].collapseRubric();
                for (int i = rubricIndex+1; i < rubrics.Count; i++)
                    rubrics[i].moveUpRubric();
                if (rubricIndex == rubrics.Count-1){
                    isNeedMoveUpFooter = true;
                }
                timerForListAnimation = 0.0f;
                isNeedPlayCloseAnimation = true;
                Update();
            }
        }
    }

}
