/*
 * Slides a turn hint panel up from the bottom edge of the screen in an online game. On the local
 * player's turn it shows a "your turn" text; otherwise it shows the opponent's name, avatar and a
 * busy indicator. All state is static: ShowTurnMessage builds the panel lazily and starts it
 * appearing, and Update, on one instance of this component, runs the sequence Appearing → Showing
 * → Disappearing → Idle. HideTurnMessage jumps to Disappearing, and SetVisibility toggles the
 * panel only while it is shown.
 */
using UnityEngine;

/// <summary>
/// Класс для попап-окна. Несколько состояний, должно показываться в зависимости от действий в игре и играть роль "подсказки". Сообщение
/// "твой ход" (если ход твой) или ник и аватар соперника плюс сообщение "его ход" (если ход соперника).
/// </summary>
public class TurnPopupWindow : MonoBehaviour {

	/// <summary>
	/// Drives Update. Each state change resets animationTimer to zero.
	/// </summary>
	public static PanelState currentPanelState;
	
	/// <summary>
	/// Seconds spent in the current state, shared by all states.
	/// </summary>
	public static float animationTimer;
	/// <summary>
	/// Duration of each slide, in seconds.
	/// </summary>
	public static float animationTime = 0.5f;
	
	public static GameObject photoObject;
	public static TextMesh textOnPanel;
	public static GameObject indicator;
	/// <summary>
	/// Photo and indicator edge length and panel height, in world units. Together they set the side
	/// margin (panelHeight - photoSize) / 2, which is 0.2 with the defaults.
	/// </summary>
	public static float photoSize = 1f;
	public static float panelHeight = 1.4f;
	
	/// <summary>
	/// Computed once on the first ShowTurnMessage. The start position lies on the bottom screen
	/// edge, and the end position lies panelHeight above it.
	/// </summary>
	public static Vector3 startPanelPosition, endPanelPosition;
	
	public static GameObject turnPanelObject;
	
	/// <summary>
	/// Seconds the panel stays fully shown before it may slide down.
	/// </summary>
	public static float timeDelayBeforeStartHidingPanel = 3f;
	
	/// <summary>
	/// True from ShowTurnMessage until the slide-down finishes. SetVisibility does nothing while it
	/// is false.
	/// </summary>
	public static bool isPanelShowed;

	public enum PanelState {
		Idle,
		Appearing,
		Showing,
		Disappearing
	}
	
	public static void ShowTurnMessage () {
		
		// Built only on the first call. Later calls reuse the objects and the positions computed
		// here.
		if (turnPanelObject == null) {
			startPanelPosition = new Vector3(InterfaceBuilder.getRealXCoordinate(0.5f), InterfaceBuilder.getRealYCoordinate(0), -0.5f);
					endPanelPosition = new Vector3(InterfaceBuilder.getRealXCoordinate(0.5f), 
				InterfaceBuilder.getRealYCoordinate(0) + panelHeight, -0.5f);

			// Pivot (0.5, 1) anchors the panel at its top center, so children placed at y =
			// -panelHeight/2 sit on its vertical middle. Its width is the screen width minus 0.12.
			turnPanelObject = InterfaceBuilder.createBackField("PopupMessage", 
			                                                   new Vector2(InterfaceBuilder.getRealSizeX(1f) - 0.12f, panelHeight), 
			                                                   new Vector2(0.5f,1f), true, InterfaceBuilder.BackFieldTextureSet.Transparent);

			Material defaultMaterial = Resources.Load ("Materials/GameScene/NoFotoAvatar") as Material;
			photoObject = AnimatedSprite.createTexturedSprite ("Photo", new Vector2(photoSize, photoSize), defaultMaterial, false, new Vector2 (0.5f,0.5f));
			photoObject.transform.parent = turnPanelObject.transform;
			// Left-aligned photo: x = -W/2 + photoSize/2 + margin, which is -W/2 + 0.7 with the
			// defaults, where W is getRealSizeX(1f).
			photoObject.transform.localPosition = new Vector3 (0f - InterfaceBuilder.getRealSizeX(1f) / 2 + photoSize / 2 + (panelHeight - photoSize) / 2, -panelHeight / 2, - 0.1f);
			
			textOnPanel = TextCamera.createTextObject(string.Empty, new Vector2(0, 0), 0.1f, 
			                                          Color.white, TextAnchor.MiddleCenter, TextAlignment.Center).GetComponent<TextMesh>();
			textOnPanel.transform.parent = turnPanelObject.transform;
			textOnPanel.transform.localPosition = new Vector3 (0, -panelHeight / 2, - 0.1f);
			textOnPanel.name = "Text";
			
			indicator = AnimatedSprite.createTexturedSprite ("Indicator", new Vector2(photoSize, photoSize), Resources.Load ("Materials/GameScene/BusyAnim") as Material, false, new Vector2 (0.5f,0.5f));
			indicator.transform.parent = turnPanelObject.transform;
			indicator.transform.localScale = new Vector3 (1.3f, 1.3f, 1.3f);
			// Mirror of the photo at the right edge with an extra 0.2 inset: W/2 - 0.5 - 0.2 - 0.2
			// = W/2 - 0.9 with the defaults.
			indicator.transform.localPosition = new Vector3 (
				InterfaceBuilder.getRealSizeX(1f) / 2 - photoSize / 2 - 0.2f - (panelHeight - photoSize) / 2, -panelHeight / 2, - 0.1f);
			indicator.AddComponent<BusyAnimation>();
		}

		// On the local player's turn only the text is shown.
		if (NetworkLayer.isOnTurnSide()) {
			photoObject.SetActive (false);
			indicator.SetActive (false);
			textOnPanel.text = Localization.GetText (LocalizibleStrings.StringEtalon.YouTurnMessage);
		}
		else {
			//определяем ник соперника
			photoObject.SetActive (true);
			indicator.SetActive (true);
			turnPanelObject.SetActive (true);
			// The opponent is whichever saved player's name differs from the local Photon player
			// name.
			StonesSaveData.NetworkGameData ngd = StonesSaveData.getSavedGame (NetworkLayer.currentNetworkGameId);
			ExtendedUser.ExtendedUserData eud;
			
			if (ngd.firstPlayerData.playerName == PhotonNetwork.playerName) {
				textOnPanel.text = ngd.secondPlayerData.playerInnerName;
				eud = LocalFriends.GetFriendData (ngd.secondPlayerData.playerName);
			}
			else {
				textOnPanel.text = ngd.firstPlayerData.playerInnerName;
				eud = LocalFriends.GetFriendData (ngd.firstPlayerData.playerName);
			}
			
			string opponentAvatarURL = string.Empty;
			
			// The avatar URL comes from the other player's "icon_url" custom property and stays
			// empty if that is missing. The cache is tried first, and the loader only on a cache
			// miss.
			if ((MasterNetwork.otherPlayer != null) && (MasterNetwork.otherPlayer.customProperties.ContainsKey ("icon_url"))) {
				opponentAvatarURL = MasterNetwork.otherPlayer.customProperties ["icon_url"] as string;
			}

			if (!LocalFriends.LoadPhotoFromCache (opponentAvatarURL, photoObject.renderer)){
				PhotoLoader.setPhotoUrl (opponentAvatarURL, true, photoObject.renderer);
			}
		}
		
		// Every call restarts the slide from the bottom, even if the panel is already shown.
		turnPanelObject.transform.position = startPanelPosition;
		currentPanelState = PanelState.Appearing;
		animationTimer = 0f;
		isPanelShowed = true;
	}
	
	/// <summary>
	/// On re-showing during the local player's turn, the photo and indicator are hidden again so
	/// only the text remains.
	/// </summary>
	public static void SetVisibility (bool newState) {
		if (isPanelShowed) {
			if (!newState)
				turnPanelObject.SetActive (false);
			else {
				turnPanelObject.SetActive (true);
				if (NetworkLayer.isOnTurnSide()) {
					photoObject.SetActive (false);
					indicator.SetActive (false);
				}
			}
		}
	}
	
	/// <summary>
	/// The slide-down always interpolates from endPanelPosition, wherever the panel is at that
	/// moment.
	/// </summary>
	public static void HideTurnMessage () {
		currentPanelState = PanelState.Disappearing;
		animationTimer = 0f;
	}
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
		// The whole animation is frozen while the connection error message is up.
		if (NetworkLayer.isMessageAboutConnectionErrorShowed) {

			return;
		}

		if (turnPanelObject != null) {
			if (currentPanelState == PanelState.Appearing) {
				// The fraction is timer / 0.5, so at 0.25 s the panel is halfway up. The last step
				// snaps it exactly to the end position.
				if (animationTimer < animationTime) {
					turnPanelObject.transform.position = Vector3.Lerp (startPanelPosition, endPanelPosition, animationTimer / animationTime);
					animationTimer += Time.deltaTime; 
				}
				else {
					turnPanelObject.transform.position = endPanelPosition;
					currentPanelState = PanelState.Showing;
					animationTimer = 0f;
				}
			}
			else if (currentPanelState == PanelState.Showing) {
				// After 3 seconds the panel leaves only on the local player's turn. During the
				// opponent's turn it stays until HideTurnMessage is called.
				if (animationTimer < timeDelayBeforeStartHidingPanel)
					animationTimer += Time.deltaTime; 
				else {
					//added to avoid bug with change turn
					if (NetworkLayer.isOnTurnSide()) {
						currentPanelState = PanelState.Disappearing;
						animationTimer = 0f;
					}
				}
			}
			else if (currentPanelState == PanelState.Disappearing) {
				if (animationTimer < animationTime) {
					turnPanelObject.transform.position = Vector3.Lerp (endPanelPosition, startPanelPosition, animationTimer / animationTime);
					animationTimer += Time.deltaTime; 
				}
				else {
					// Snaps to the bottom and marks the panel as no longer shown, which disables
					// SetVisibility.
					turnPanelObject.transform.position = startPanelPosition;
					currentPanelState = PanelState.Idle;
					animationTimer = 0f;
					isPanelShowed = false;
				}
			}
		}
		else {
			// Without a built panel the state machine stays Idle.
			currentPanelState = PanelState.Idle;
		}
	}
}
