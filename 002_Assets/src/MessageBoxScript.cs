using UnityEngine;
using System.Collections.Generic;
	//Содержит параметры для показа сообщений
public class MessageBoxScript : MonoBehaviour {	
	
	//Элемент в котором показывается сообщение	
	public TextMesh textElement = null;
	//Список сообщений для показа пользователю с указанием действия после скрытия сообщения
	private List<string> messages = new List<string>();
	/// <summary>
	/// This list runs in parallel with messages, and index 0 belongs to the current message.
	/// AddMessage appends to both lists. HideGUI removes the head action when the window starts to
	/// hide, and Update removes the head message once the slide-out has finished.
	/// </summary>
	public List<ActionAfterHiding> actionAfterHiding = new List<ActionAfterHiding>();
	public enum ActionAfterHiding{
		None,
		ShowTurnPopupWindow,
		ShowWinnerWindow,
		ShowNetworkPromo
	}
	//Время за которое достигается половина движения
	private float halfMoveTime;
	//Флаг отвечает за перемещение (к концу или к началу)
	private bool moveToEnd = false;
	//Флаг отвечает за необходимость начала следующего показа	
	private bool shouldShow = false;
	//Флаг отвечает за необходимость остановки аниации (окна)
	private bool stopAnimation = false;
	//Видно ли сообщение
	public bool showing = false;
	//Текущее действие
	public GUIAction currentAction = GUIAction.None;
	//Время перемещения
	public float moveTime;
	//Начальная точка перемещения
	public Vector3 moveStartPosition;
	//Конечная точка
	public Vector3 moveEndPosition;
	//Время, за которое произоше перемещение
	public float pastTime = 0;
	
	private GameObject blueField = null;
	private GameObject redLine = null;
	
	private Transform moveTransform = null;
	
	//Шаг на который сдвигается нижняя рамка
	private Vector3 tempScale = new Vector3(1.0f, 0.0f, 1.0f);
		
	public static bool isNeedShowAD = false;

	/// <summary>
	/// Запуск: скрытие окна
	/// </summary>
	public void Start () 
	{
		moveTransform = transform;
		moveTransform.localPosition = new Vector3(1.0f, 2.0f, 0.0f);
		textElement.transform.localPosition = new Vector3(0.0f, -2.3f, -0.1f);
		
		shouldShow = false;
		stopAnimation = false;
	}
	
	/// <summary>
	/// Пересчитывает размеры линии и рамки
	/// </summary>
	public void ResetBoxSize(){
		//Красная линия
		if (redLine== null){
			redLine = InterfaceBuilder.createCaption(new Vector3(0.0f,0.0f,0.0f), 4.0f, true, Global.firstColor);
			redLine.transform.parent = transform;
			redLine.transform.localPosition = new Vector3(0f,-1.92f,-0.1f);
		}
		
		//Рамка
		if (blueField != null){
			DestroyImmediate(blueField);
		}

		//Сетевой режим, поражение, рекомендуем игру побольше - сделаем сообщение двухстрочным
		if (actionAfterHiding.Count > 0 
		    && !PhotonNetwork.offlineMode 
		    && actionAfterHiding[0] == ActionAfterHiding.ShowNetworkPromo) {
			// Forces the box to four rows: 0.4 + 0.4 * 4 = 2.0 units high.
			GFunc.rowCountInLastUseWrapWord = 4;
		}
		
		// Height grows 0.4 per wrapped row, so 2 rows give 1.2. The row count comes from the most
		// recent GFunc.WrapWord call, so GetFirstString must run before this.
		blueField = InterfaceBuilder.createBackField("BlueField", new Vector2(2.6f, 0.4f + 0.4f*GFunc.rowCountInLastUseWrapWord), new Vector2(0.5f, 1.0f), true, InterfaceBuilder.BackFieldTextureSet.Transparent);
		blueField.transform.parent = transform;
		blueField.transform.localPosition = new Vector3(0f,-1.92f,0);
	}
	
	/// <summary>
	/// Отображает элементы
	/// </summary>
	/// <param name="alpha">Степень отображения (от 0 до 1)</param>
	public void ShowElementsByField(float alpha)
	{
		// Values outside 0..1 are ignored, and the previous scale stays.
		if (alpha < 0 || alpha > 1)
			return;
		
		//доля
		tempScale.y = alpha;
		
		// blueField must already exist. ResetBoxSize creates it.
		blueField.transform.localScale = tempScale;
	}
	
	/// <summary>
	/// Добавление сообщения
	/// </summary>
	/// <param name='messageText'>Текст сообщения</param>
	/// <param name='action'>Действие, выполняемое при скрытии сообщения</param>
	public void AddMessage(string messageText, ActionAfterHiding action = ActionAfterHiding.None)
	{
		//Предотвращаем появление окна о переходе хода, если игра закончена
		if (action == ActionAfterHiding.ShowNetworkPromo) {
			// The promo action is always kept, even after the game is over.
			actionAfterHiding.Add(action);
		} else if((GameManagerScript.instance.currentPlayer.stoneUsed == Global.stoneCount)
		          && (GameManagerScript.instance.secondPlayer.stoneUsed == Global.stoneCount)){
			// Once both players have used all their stones, the requested action becomes None, so
			// no turn window follows the end of the game.
			actionAfterHiding.Add(ActionAfterHiding.None);
		}else{
			actionAfterHiding.Add(action);
		}
		messages.Add(messageText);
	}
	
	/// <summary>
	/// Показ следующего сообщения
	/// </summary>
	public void ShowNextMessage()
	{
		// Only a request. Update shows the next message once the queue is not empty and the window
		// is no longer visible.
		shouldShow = true;
	}
	
	
	///<summary>
	///Запуск анимации
	///</summary>
	public void ResumeAnimation(){
		stopAnimation = false;
	}
		
	///<summary>
	///Остановка анимации
	///</summary>
	public void StopAnimation(){
		stopAnimation = true;
	}

	///<summary>
	///Окно видно или нет?
	///</summary>
	public bool IsVisible()
	{
		// A paused or animating window also counts as visible, so Update will not start the next
		// message over it.
		return showing || currentAction != GUIAction.None || stopAnimation;
	}
	
	///<summary>
	///Окно показано (анимация закончена)
	///</summary>
	public bool Showing()
	{
		return showing && currentAction == GUIAction.None;
	}

	/// <summary>
	/// Показывает анимацию появления окна
	/// </summary>
	public void ShowGUI()
	{
		currentAction = GUIAction.Appearing;
		showing = true;

		// Each direction has two halves of 0.35 s: a slide, and the field scaling open or shut.
		moveTime = 0.7f;
		halfMoveTime = moveTime / 2;

		moveStartPosition = new Vector3(InterfaceBuilder.getRealXCoordinate(0.0f) - 3.0f, 0.39f, 0.0f);
		moveEndPosition = new Vector3(InterfaceBuilder.getRealXCoordinate(0.5f), 0.39f, 0.0f);

		moveToEnd = true;
		
		// The text stays hidden until the field has fully opened.
		textElement.renderer.enabled = false;
	}
	
	/// <summary>
	/// Запуск действия окна при закрытии 
	/// </summary>
	public void HideGUI()
	{
		//Любое окно имеет хотя бы одно сообщение о скрытии
		if (actionAfterHiding.Count > 0){
			Debug.Log("HideGUI() with action: " + actionAfterHiding[0]);

			// Offline promo at the end of play. The window is not animated away: it is deactivated
			// and a confirm dialog is shown instead. This only happens while the
			// IsNetworkGameOpened preference is absent, since -1 is the default.
			if (PhotonNetwork.offlineMode
			    && GameManagerScript.instance.gameState == GameState.EndPlay
			    && actionAfterHiding[0] == ActionAfterHiding.ShowNetworkPromo
			    && PlayerPrefs.GetInt("IsNetworkGameOpened", -1) == -1
			    && !Global.playTournament){
				//Убираем не нужные при показе окна элементы
				GameManagerScript.instance.SKMainScript.SetGUIVisible(false);
				GameManagerScript.instance.gameInterface.playerPanel.SetGUIVisible(false);
				GameManagerScript.instance.gameInterface.menuButtonScript.gameObject.SetActive(false);
				moveTransform.gameObject.SetActive(false);

				string messageText;
				if (Global.isFullGame) {
					messageText = Localization.GetText(LocalizibleStrings.StringEtalon.MultiplayerPromoMessage);
				} else {
					messageText = Localization.GetText(LocalizibleStrings.StringEtalon.MultiplayerPromoMessageWeek);
				}

				//Показ окна с предложением сетевой игры. Кнопки Да Нет входят
				ConfirmBoxScript.ShowDialogBoxWithHeader
					(ConfirmAllEndsPlayesDelegate,
					 messageText,
					 ConfirmBoxScript.WindowButtonsType.AllEndsPlayed);

			} else {
				// Hiding first collapses the field while moveToEnd is false, then slides the
				// window out.
				currentAction = GUIAction.Disappearing;
				showing = false;
				
				moveTime = 0.7f;
				halfMoveTime = moveTime / 2;
				
				moveStartPosition = new Vector3(InterfaceBuilder.getRealXCoordinate(0.5f), 0.39f, 0.0f);
				moveEndPosition = new Vector3(InterfaceBuilder.getRealXCoordinate(10.0f) + 3.0f, 0.39f, 0.0f);
				
				moveToEnd = false;
				
				textElement.renderer.enabled = false;

				//Если режим сетевой игры, то
				if (actionAfterHiding[0] == ActionAfterHiding.ShowTurnPopupWindow && !PhotonNetwork.offlineMode) {
					//Показываем окно о переходе хода
					TurnPopupWindow.ShowTurnMessage();
				}
			}
			// The action is consumed on both paths. The message itself is removed later, in
			// Update.
			actionAfterHiding.RemoveAt(0);
		}
	}

	/// <summary>
	/// Обработка ответа от окна
	/// </summary>
	public static void ConfirmAllEndsPlayesDelegate(WindowManager.PressedButton pressedButton) {
		if (pressedButton == WindowManager.PressedButton.Yes) {
			//Запускаем окно выброра оппонента
			InterfaceBuilder.loadMenu(InterfaceBuilder.MenuState.ChooseTeamNetworkMenu);
		} else {
			//Запускаем главное меню
			SoundManager.GetInstance().StopSources(AudioSourceType.Sound);
			Application.LoadLevel(Global.MainMenuScene);
		}
	}

	///<summary>
	///Получить первую строку, удовлетворяющую заданным размерам
	///</summary>
	public string GetFirstString()
	{		
		textElement.lineSpacing = 1.0f;
		// Besides wrapping the text, this sets the row count that ResetBoxSize reads.
		return GFunc.WrapWord(messages[0], 2.4f, 0.065f, true);
	}
	
	/// <summary>
	/// Update this instance.
	/// Описание поведения окна с сообщением в процессе работы
	/// Открытие, закрытие
	/// </summary>
	public void Update () 
	{

		// While paused, clicks are ignored and pastTime does not advance.
		if(stopAnimation)
			return;
			
		//Если в списке события едть клик и окно открыто
		if (MouseInput.clickInfo.Count > 0 && MouseInput.clickInfo[0].isMouseButtonUp && Showing()
		    && MasterNetwork.isCurrnetStateSyncronized && currentAction == GUIAction.None) {

			//Останавливаем заимствованную из окна победителя мелодию
			SoundManager.GetInstance().StopSound("fon");
			// Reached only on a button release while the window is fully shown and the network
			// state is synchronized.
			SoundManager.GetInstance().PlaySound("Sounds/click", AudioSourceType.Sound, false);

			//Скрыть окно
			HideGUI();
		}


		//Если есть сообщения
		//Окно скрыто и можно показать окно 
		//И следующее окно можно открыть (shouldShow)
		if (messages.Count > 0 && !IsVisible() && shouldShow) {
			
			//Флаг что можно открыть
			shouldShow = false;
			
			// The text is wrapped before ResetBoxSize, which sizes the field from the resulting
			// row count.
			textElement.text = GetFirstString();
			ResetBoxSize();
			ShowGUI();

			// The field starts collapsed and opens in the second half of appearing.
			ShowElementsByField(0.0f);
		}

		//Если сменили тип анимации (Приход или уход) и двигатель передвижения не не null
		if (currentAction != GUIAction.None && moveTransform)
		{
			//Если время перехода истекло
			if (pastTime >= halfMoveTime) {

				//Если перемещение должно быть в конец
				if (moveToEnd) {

					//Change position once
					//Косвенно определяем: мы появляемся, или скрываемся
					//Если мы скрываемся, то можно удалить сообщение из списка
					if (currentAction == GUIAction.Disappearing) {
						// The slide-out has finished, so the shown message is dropped and the
						// animation ends.
						if (messages.Count > 0){
							messages.RemoveAt(0);
						}
						currentAction = GUIAction.None;
					}
					//Показывается
					if (currentAction == GUIAction.Appearing) {
						// The slide-in has finished. Restart the timer for the field-opening half.
						pastTime = 0.0f;
						moveToEnd = false;
					}
					
					// Snap to the exact end point. Returning skips interpolation and the pastTime
					// increment for this frame.
					moveTransform.position = moveEndPosition;
					return;
				}
				//Если перемещение к началу
				else {
					//Если скрывается - гасим поле и начинаем уход окна
					if (currentAction == GUIAction.Disappearing) {
						
						//Гасим поле
						ShowElementsByField(0.0f);
						
						//Обновляем флаг перемещения
						moveToEnd = true;
						//Время перехода сброшено
						pastTime = 0.0f;
					}
					
					//Если показываемся и ожидаем открытия поля, то показываем итого и убираем анимацию
					if (currentAction == GUIAction.Appearing) {
						ShowElementsByField(1.0f);
						currentAction = GUIAction.None;
						// In network play with a pending promo, the winner's photo and name
						// replace the message text.
						if (actionAfterHiding.Count > 0 && !PhotonNetwork.offlineMode) {
							if (actionAfterHiding[0] == ActionAfterHiding.ShowNetworkPromo) {

								//Убираем текст с игровым сообщением
								textElement.renderer.enabled = false;

								string photoLink;
								string playerId;
								//Данные победителя
								if (GameManagerScript.instance.firstWin) {
									photoLink = StonesSaveData.getSavedGame(NetworkLayer.currentNetworkGameId).firstPlayerData.playerPhotoLink;
									playerId = StonesSaveData.getSavedGame(NetworkLayer.currentNetworkGameId).firstPlayerData.playerInnerName;
								} else {
									photoLink = StonesSaveData.getSavedGame(NetworkLayer.currentNetworkGameId).secondPlayerData.playerPhotoLink;
									playerId = StonesSaveData.getSavedGame(NetworkLayer.currentNetworkGameId).secondPlayerData.playerInnerName;
								}

								//Создаем фотографию
								GameObject playerPhotoObject =
									AnimatedSprite.createTexturedSprite("PlayerPhoto",
									                                    new Vector2(0.8f, 0.8f),
									                                    ScrollList.defaultFotoMaterial,
									                                    false,
									                                    new Vector2(0.5f, 0.5f));
								// Children of blueField are destroyed together with it the next
								// time ResetBoxSize runs.
								playerPhotoObject.transform.parent = blueField.transform;
								playerPhotoObject.transform.localPosition = new Vector3(-0.8f, -0.85f, -0.1f);

								// Try the cache first and download only if that fails.
								if (!LocalFriends.LoadPhotoFromCache(photoLink, playerPhotoObject.renderer)) {
									PhotoLoader.setPhotoUrl(photoLink, true, playerPhotoObject.renderer);
								}

								string playerName = GFunc.WrapWord(playerId, 1.6f, 0.07f, false);
								
								GameObject textObject = TextCamera.createTextObject(playerName, new Vector2(0f, 0f), 0.1f, Color.white, TextAnchor.MiddleCenter, TextAlignment.Center);
								textObject.transform.parent = blueField.transform;
								textObject.transform.localPosition = new Vector3(0.45f, -0.85f, -0.1f);
								textObject.GetComponentInChildren<TextMesh>().characterSize = 0.075f;


								//Строка "Победил"
								GameObject headerObject = TextCamera.createTextObject(Localization.GetInstance().GetText("Game_Winner").ToUpper(), new Vector2(0f, 0f), 0.1f, Color.white, TextAnchor.MiddleCenter, TextAlignment.Center);
								headerObject.transform.parent = blueField.transform;
								headerObject.transform.localPosition = new Vector3(0.03f, -1.66f, -0.1f);
								headerObject.GetComponentInChildren<TextMesh>().characterSize = 0.11f;
							} else {
								textElement.renderer.enabled = true;
							}
						} else {
							textElement.renderer.enabled = true;
						}
					}
				}
			}
			
			float timePart;
			
			//Вычисляем долю от высчитанного времени
			if (halfMoveTime > 0) {
				// For example, 0.175 / 0.35 = 0.5, which is halfway. On the frame that crosses the
				// limit the ratio can exceed 1. Vector3.Lerp clamps it, and ShowElementsByField
				// ignores it.
				timePart = pastTime / halfMoveTime;
			} else {
				timePart = 1.0f;
			}
			
			
			//Если должно переместиться в конец
			if (moveToEnd) {
				moveTransform.position = Vector3.Lerp(moveStartPosition, moveEndPosition, timePart);
			} else {
				//Если скрывается
				if (currentAction == GUIAction.Disappearing) {
					// When hiding, the field shrinks from full height down to zero.
					ShowElementsByField(1.0f - timePart);
				}
				//Если появляется
				else {
					ShowElementsByField(timePart);
				}
			}

			// Advanced after use, so the first frame of each half uses 0.
			pastTime += Time.deltaTime;
		}

	}
}
