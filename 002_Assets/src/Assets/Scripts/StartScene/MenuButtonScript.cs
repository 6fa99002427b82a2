using UnityEngine;
using DataManagement;
public class MenuButtonScript : GUIButtonScript 
{
	
	
	public void Start() 
	{
		base.Start();
		SetGuiRect(new Rect(0.02f,0.94f,0.2f,0.047f));
		UpdateRect();
	}
	
	public override void OnClick() 
	{
		// Stops running sounds first so the click is not mixed with them.
		SoundManager.GetInstance().StopSources(AudioSourceType.Sound);
		SoundManager.GetInstance().PlaySound(@"Sounds/click", AudioSourceType.Sound, false);
		// находим сцену 
		if (Global.gameAction != LoadGameAction.ShowDemo)
		{
			GameManagerScript game = GameObject.Find("GameManager").GetComponent<GameManagerScript>();
			// если игра не была создана удаляем файл сохранения игры
			if (game.gameState == GameState.Undefined || (game.gameState == GameState.EndPlay && !Global.playTournament))
			{
				Global.DeleteSave();
			}
			else if (game.gameState == GameState.ShowTournament && Global.playTournament)
			{
				// Удаляет сохраненную игру если сохраняется игра в турнире, который еще не создан или игрок уже выбыл
				if (game.tournamentManager.currentPairLevel == 0 || game.tournamentManager.isPlayerLose) Global.DeleteSave();
				else if (PhotonNetwork.offlineMode) 
				{
					// Сохраняет игру тогда, когда игра уже создана и не закончена или создана и закончена но для турнира
					// При этом игра сохраняется только в AI режиме. В net игре закрытие окна игры считается проигрышем
					game.SaveGame();
				}
			}
			else if (PhotonNetwork.offlineMode) 
			{
				game.SaveGame();
			}
			// Goes back to the main menu only when the game interface reports no info; otherwise
			// the scene stays.
			if (!game.gameInterface.HaveInfo ())
				Application.LoadLevel(Global.MainMenuScene);
		}
		else
			// в демо режиме мы просто отменяем запуск демо при нажатии этой кнопки
			Application.LoadLevel(Global.HelpScene);
	}
}
