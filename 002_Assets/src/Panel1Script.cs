/*
 * Panel1Script draws a two-row panel: the first player on the upper row and the second on the
 * lower row, each with a flag, a localized label and a player-type icon. A marker sits on the
 * active player's row. Start lays everything out from guiRect, and the other rectangles are
 * computed from it with pixel margins. SetMarkerForPlayer moves the marker, dims the inactive
 * label and then calls OnChangePlayerType. OnChangePlayerType picks the human or computer icons
 * from the global game mode and from which player is active.
 */
using UnityEngine;

public class Panel1Script : GUIObject {

	public GameObject back = null;
	public GameObject firstPlayerFlag = null;
	public GameObject secondPlayerFlag = null;
	public TextMesh firstPlayerText = null;
	public TextMesh secondPlayerText = null;
	public GameObject firstPlayerType = null;
	public GameObject secondPlayerType = null;
	public GameObject marker = null;

	public Texture2D backTex = null;

	public Texture2D computerPlayerActiveTex = null;
	public Texture2D computerPlayerNotActiveTex = null;
	public Texture2D humanPlayerActiveTex = null;
	public Texture2D humanPlayerNotActiveTex = null;

	private bool firstIsActive = false;

	public void Start () 
	{
		base.Start();
		guiRect = new Rect(GetX(0.03f) + GetTrueX(0.2f), GetY(0.925f), GetTrueX(0.32f), GetY(0.065f));

		// Установка фона
		back.guiTexture.pixelInset = guiRect;
		back.guiTexture.texture = backTex;

		// Установка флагов игроков
		GUITextureObject scriptPtr;
		scriptPtr = firstPlayerFlag.GetComponent<GUITextureObject>();

		// Прямоугольник флага первого игрока
		Rect flagRect = new Rect();
		// The flag fits the upper half with a 2-pixel margin top and bottom and a 1.66 aspect
		// ratio. For example, a guiRect height of 40 gives a height of 16, a y of guiRect.y + 22
		// and a width of 26.56.
		flagRect.x = guiRect.x + 3;
		flagRect.y = guiRect.y + guiRect.height/2 + 2;
		flagRect.height = guiRect.height/2 - 4;
		flagRect.width = flagRect.height * 1.66f;
		scriptPtr.guiRect = flagRect;

		// Восстановим текстуру для первого игрока
		if (firstPlayerFlag.guiTexture.texture)
			scriptPtr.SetGuiTexture(firstPlayerFlag.guiTexture.texture);

		scriptPtr = secondPlayerFlag.GetComponent<GUITextureObject>();
		// Rect is a struct, so this copies the first flag's rect. Only y then moves down to the
		// lower row.
		scriptPtr.guiRect = flagRect;
		scriptPtr.guiRect.y = guiRect.y + 2;

		// Восстановим текстуру для второго игрока
		if (secondPlayerFlag.guiTexture.texture)
			scriptPtr.SetGuiTexture(secondPlayerFlag.guiTexture.texture);
		
		// Инициализация обозначения игроков
		// Первый
		string str = Localization.GetInstance().GetText("ChooseComand_FirstPlayerPanel1");
		firstPlayerText.text = str;
		// The label starts 3 pixels right of the flag and is centred on the upper row at 3/4 of
		// the panel height. The second label uses 1/4 of the height.
		firstPlayerText.transform.position = TextCamera.getWorldVector3(flagRect.x + flagRect.width + 3, 
		                                                                guiRect.y + (guiRect.height * 0.75F));
		// These languages get a smaller character size.
		if(Localization.currentLanguage == Language.Ko || Localization.currentLanguage == Language.Ja || Localization.currentLanguage == Language.Zh)
			firstPlayerText.characterSize = 0.04f;
		
		// Второй
		str = Localization.GetInstance().GetText("ChooseComand_SecondPlayerPanel1");
		secondPlayerText.text = str;
		secondPlayerText.transform.position = TextCamera.getWorldVector3(flagRect.x + flagRect.width + 3, 
		                                                                 guiRect.y + (guiRect.height * 0.25F));
		// Установка типов игроков и текущего игрока
		Rect playerTypeRect = new Rect();
		// The type icons are square and as tall as the flag.
		playerTypeRect.height = guiRect.height / 2 - 4;
		playerTypeRect.width = playerTypeRect.height;

		// The marker sits flush against the panel's right edge on the upper row.
		playerTypeRect.x = guiRect.x + guiRect.width - playerTypeRect.width;
		playerTypeRect.y = guiRect.y + guiRect.height/2 + 2;

		scriptPtr = marker.GetComponent<GUITextureObject>();
		scriptPtr.guiRect = playerTypeRect;
		if (marker.guiTexture.texture)
			scriptPtr.SetGuiTexture(marker.guiTexture.texture);

		// The type icons sit one icon width to the left of the marker's column.
		playerTypeRect.x = playerTypeRect.x - playerTypeRect.width;
		playerTypeRect.y = guiRect.y + guiRect.height/2 + 2;

		scriptPtr = firstPlayerType.GetComponent<GUITextureObject>();
		scriptPtr.guiRect = playerTypeRect;
		scriptPtr.SetGuiTexture(humanPlayerActiveTex);

		playerTypeRect.y = guiRect.y + 2;

		scriptPtr = secondPlayerType.GetComponent<GUITextureObject>();
		scriptPtr.guiRect = playerTypeRect;
		scriptPtr.SetGuiTexture(humanPlayerActiveTex);

		// The panel starts with the first player marked active.
		SetMarkerForPlayer(true);
	}

	/// <summary>
	/// Only the marker's y changes; its x and size stay as set in Start, so Start must run first.
	/// The inactive player's label is shown gray.
	/// </summary>
	public void SetMarkerForPlayer(bool forFirst)
	{
		firstIsActive = forFirst;

		Rect playerTypeRect = marker.guiTexture.pixelInset;

		if (forFirst) {
			playerTypeRect.y = guiRect.y + guiRect.height/2 + 2;
			marker.guiTexture.pixelInset = playerTypeRect;

			firstPlayerText.renderer.material.color = Color.white;
			secondPlayerText.renderer.material.color = Color.gray;
		} else {
			playerTypeRect.y = guiRect.y + 2;
			marker.guiTexture.pixelInset = playerTypeRect;

			firstPlayerText.renderer.material.color = Color.gray;
			secondPlayerText.renderer.material.color = Color.white;
		}
		OnChangePlayerType();

	}

	/// <summary>
	/// The first player always shows a human icon. The second player shows computer icons in single
	/// or tournament mode and human icons otherwise.
	/// </summary>
	public void OnChangePlayerType()
	{
		Texture2D textureForFirstButton;
		Texture2D textureForSecondButton;

		if (Global.gameMode == GameMode.Single || Global.playTournament) {
			textureForFirstButton = computerPlayerActiveTex;
			textureForSecondButton = computerPlayerNotActiveTex;
		} else {
			textureForFirstButton = humanPlayerActiveTex;
			textureForSecondButton = humanPlayerNotActiveTex;
		}

		// In tournament mode the second player's flag is hidden.
		if (Global.playTournament) {
			secondPlayerFlag.guiTexture.enabled = false;
		} else {
			secondPlayerFlag.guiTexture.enabled = true;
		}

		// When the first player is active, the second gets the inactive variant of its icon. When
		// the second player is active, it gets the active variant and the first gets the inactive
		// human icon.
		if (firstIsActive) {
			firstPlayerType.guiTexture.texture = humanPlayerActiveTex;
			secondPlayerType.guiTexture.texture = textureForSecondButton;

		} else {
			firstPlayerType.guiTexture.texture = humanPlayerNotActiveTex;
			secondPlayerType.guiTexture.texture = textureForFirstButton;
		}
	}
}
