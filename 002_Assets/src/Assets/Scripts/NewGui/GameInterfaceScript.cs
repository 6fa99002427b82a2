/*
 * Runs the in-game interface: Start finds the panels by scene object name, and requests to show a
 * message or the statistics are queued in interfaceActions, which Update plays one at a time once
 * nothing else is visible. The static menu-button handler deletes or saves the game depending on
 * the game state, then loads the main menu or leaves the network room only when no queued info is
 * pending. During a demo it opens the help scene instead.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameInterfaceScript : MonoBehaviour {
	[HideInInspector]
	public InterfaceStatisticMenu statisticPanel;

	public InterfacePlayerInfo playerPanel;

	[HideInInspector]
	public InterfaceTimePanel timePanel;

	[HideInInspector]
	public MessageBoxScript messageBox;

	[HideInInspector]
	public HelpPanelScript helpPanel;

	[HideInInspector]
	public StoneInfoMessageScript stoneInfo;

	public GUIIndexButtonScript menuButtonScript;

	/// <summary>
	/// Pending displays in order; each ShowMessage entry is added in the same call as its text goes
	/// to messageBox, so the two stay in step.
	/// </summary>
	private List<MainInterfaceAction> interfaceActions = new List<MainInterfaceAction>();

	[HideInInspector]
	public bool canShowInfo = false;

	private bool showFirst;
	/// <summary>
	/// Delay before the first queued item; it counts down only while an item waits and is never
	/// reset, so later items show without delay.
	/// </summary>
	private float waitTime;

	public static GameObject gameInterfaceMainMenuButton;
	public static bool calledFromMetroSettingsPane;

	public void ShowMessage(string messageText, MessageBoxScript.ActionAfterHiding action = MessageBoxScript.ActionAfterHiding.None) {
		interfaceActions.Add(MainInterfaceAction.ShowMessage);
		
		messageBox.AddMessage(messageText, action);
	}

	public void ShowStatistic() {
		interfaceActions.Add(MainInterfaceAction.ShowStatistic);
	}

	public void Start() {
		canShowInfo = true;
		showFirst = false;
		waitTime = 0.4f;

		// GameObject.Find returns only active objects, so each panel must be active in the scene
		// when Start runs.
		statisticPanel = GameObject.Find("Statistic").GetComponent<InterfaceStatisticMenu>();
		timePanel = GameObject.Find("TimePanel").GetComponent<InterfaceTimePanel>();
		messageBox = GameObject.Find("MessageBox").GetComponent<MessageBoxScript>();
		helpPanel = GameObject.Find("HelpPanel").GetComponent<HelpPanelScript>();
		stoneInfo = GameObject.Find("StoneInfoMessage").GetComponent<StoneInfoMessageScript>();

		gameInterfaceMainMenuButton = Instantiate(Resources.Load("Prefabs/GameScene/MainMenuButton"), 
                                                  new Vector3(InterfaceBuilder.getRealXCoordinate(0) + 0.7f, InterfaceBuilder.getRealYCoordinate(1) - 0.33f, 0.0f), 
                                                  Quaternion.Euler(0.0f, 0.0f, 0.0f)) as GameObject
                                                  ;
		// Parented under this interface so that it is destroyed along with it.
		gameInterfaceMainMenuButton.transform.parent = gameObject.transform;

		menuButtonScript = gameInterfaceMainMenuButton.GetComponent<GUIIndexButtonScript>();
	}

	public static void	onMenuButtonClick() {
		Debug.Log("Menu button clicked (GameInterfaceScript)");
		
		SoundManager.GetInstance().StopSources(AudioSourceType.Sound);
		SoundManager.GetInstance().PlaySound("Sounds/click", AudioSourceType.Sound, false);

		//если не показываем демонстрацию
		if (Global.gameAction != LoadGameAction.ShowDemo) {
			// A campaign game, or a finished game outside a tournament, drops the save when
			// offline. A tournament drops it at pair level 0 or 3 or after a loss. Otherwise
			// offline play is saved only if playerSkip[0] is set.
			GameManagerScript gameManagerScript = GameManagerScript.instance;

			//проверяем какой сейчас игровой режим (например GameState.ShowTournament )
			if (gameManagerScript.gameState == GameState.ShowCompany || 
			    (gameManagerScript.gameState == GameState.EndPlay && !Global.playTournament)) {
				if (PhotonNetwork.offlineMode) {
					Global.DeleteSave();
				}
			} else {
				//в турнире удаляем сохранение при уровне пары 0 или 3 или при проигрыше игрока
				if (gameManagerScript.gameState == GameState.ShowTournament && Global.playTournament &&
					(gameManagerScript.tournamentManager.currentPairLevel == 0 ||
					 gameManagerScript.tournamentManager.isPlayerLose ||
					 gameManagerScript.tournamentManager.currentPairLevel == 3)) {
					Global.DeleteSave();
				} else {
					//если оффлайн режим
					if (PhotonNetwork.offlineMode) {
						if (SceneManagerScript.instance.playerSkip[0] != null) {
							gameManagerScript.SaveGame();
						}
					}
				}
			}

			//если нет сообщений, которые требуют обязательного показа
			if (!gameManagerScript.gameInterface.HaveInfo()) {
				//если оффлайн режим - просто открываем главное меню, если онлайн - вызываем окно выхода
				if (PhotonNetwork.offlineMode) {
					// Reached only when no queued info is pending; the save or delete above has
					// already happened either way.
					Application.LoadLevel(Global.MainMenuScene);
				} else {
					MasterNetwork.leaveCurrentRoom(0.1f);
				}
			}
		} else {
			InterfaceBuilder.currentMenuState = InterfaceBuilder.MenuState.HelpMenu;
			InterfaceBuilder.loadMenu(InterfaceBuilder.MenuState.HelpMenu);
			InterfaceScript.isNeedLoadHelpMenu = true;
			Application.LoadLevel(Global.HelpScene);
		}
	}

	public void ResetPanels() {
		playerPanel.SetScore(0, true);
		playerPanel.SetScore(0, false);
	}

	public bool IsShowInfo() {
		// Counts as showing while the message box is visible or the score panel is active, which
		// holds back the queue in Update.
		return (messageBox.IsVisible() || 
				statisticPanel.scorePanel.activeInHierarchy);
	}

	public bool HaveInfo() {
		return (interfaceActions.Count > 0);
	}

	/// <summary>
	/// Looks only at the front of the queue.
	/// </summary>
	public bool WillShowStatistic() {
		bool show = false;

		if (interfaceActions.Count > 0) {
			show = (interfaceActions[0] == MainInterfaceAction.ShowStatistic);
		}

		return show;
	}

	public void Update() {     
		if (!IsShowInfo() && HaveInfo() && canShowInfo) {
			if (waitTime <= 0) {
				// Each item takes two passes: the first shows the front item and sets showFirst,
				// and the next time nothing is visible that item is removed with nothing shown. As
				// a result, the following item appears one frame after the previous one closes.
				if (!showFirst) {
					showFirst = true;
				} else {
					interfaceActions.RemoveAt(0);
					showFirst = false;
					return;
				}
				
				switch (interfaceActions[0]) {
				case MainInterfaceAction.ShowMessage:
					messageBox.ShowNextMessage();
					break;

				case MainInterfaceAction.ShowStatistic:
					statisticPanel.ShowGUI();
					break;
				}
			} else {
				// Counts down only while something waits and nothing is showing.
				waitTime -= Time.deltaTime;
			}
		}
	}
}
