/*
 * Draws the screen shown between tournament matches: a full-screen background, a centred play
 * button with a localized label, and a text line for the current matchup. Start creates all of
 * these and hides them, so it must run before SetGUIVisible or SetPlayerCountries, which use the
 * text objects and scene manager it stores. Update watches input only while the screen is visible.
 * When the button is released over itself, Update hides the screen and asks the manager given to
 * SetTournamentManager to start the current level.
 */
using UnityEngine;

public class TournamentLayerScript : GUIObject
{
	public Texture2D backTex;
	public Texture2D buttonTex;
	public Texture2D buttonTexSelect;
	public Texture2D tableTex;
	public Texture2D playerBackground;
	public float appearenceFlagsTimer=0f;
	public bool isNeedAppearFlags;
	public bool isFlagsDisplayed;
	public bool isPlayerLose;
	public bool isNeedUseAppearMechanism;
	
	private TournamentManager tournamentManager;
	public GameObject playButton;
	public GameObject buttonText;
	private GameObject gameTitle;
	private float buttonWidth;
	private float buttonHeight;
	private bool pressed = false;
	private Vector3 lastMousePosition;
	private Localization texts;
	private SceneManagerScript sceneManager;
	
	// Use this for initialization
	public void Start ()
	{
		// Loaded from Resources on every Start, so whatever was assigned in the inspector is
		// replaced.
		playerBackground = Resources.Load("Textures/Tournament/white_cell") as Texture2D;
		
		appearenceFlagsTimer=0f;
		texts = Localization.GetInstance();
		
		buttonWidth = GetTrueX(0.585f);
		buttonHeight = GetY(0.066f);
		
		float y = 0.05f;
		
		GameObject back = CreateObjectWithGUITexture("Back", backTex, 0f);
		back.guiTexture.pixelInset = new Rect(GetX(0f), GetY(0f), GetX(1f), GetY(1f));
		playButton = CreateObjectWithGUITexture("Button", buttonTex, 0.1f);
		// Centred horizontally by subtracting half the button width from the screen midpoint.
		playButton.guiTexture.pixelInset = new Rect(GetX(0.5f) - buttonWidth * 0.5f, GetY(y), buttonWidth, buttonHeight);
		
		// Placed at the button's vertical middle (bottom plus half its height) and anchored
		// MiddleCenter, so the label sits centred on the button.
		buttonText = TextCamera.createTextObject(texts.GetText("Tournament_PlayButton"), new Vector2(GetX(0.5f),GetY(y) + buttonHeight * 0.5f), 0.09f, Color.white, TextAnchor.MiddleCenter, TextAlignment.Center);
		
		// Starts empty and is filled later by SetPlayerCountries.
		gameTitle = TextCamera.createTextObject(string.Empty, new Vector2(GetX(0.5f),GetY(0.5f)), 0.09f, Color.white, TextAnchor.MiddleCenter, TextAlignment.Center);
		gameTitle.name = "TeamVsTeam";
		
		
		
		SetGUIVisible(false);
		
		// GameObject.Find returns null when no object named SceneManager exists, so the
		// GetComponent call would throw.
		sceneManager = GameObject.Find("SceneManager").GetComponent<SceneManagerScript>();
	}
	
	/// <summary>
	/// Also toggles the renderers of the two text objects; these exist only after Start, so calling
	/// this earlier throws.
	/// </summary>
	public override void SetGUIVisible (bool isVisible)
	{
		base.SetGUIVisible (isVisible);
		
		gameTitle.renderer.enabled = isVisible;
		buttonText.renderer.enabled = isVisible;
	}
	
	/// <summary>
	/// Maps bracket slot ids 1–14 to rectangles of one fixed size; ids 1–2 are centred, 3–6 sit
	/// left and right, and 7–10 and 11–14 form the top and bottom rows. Any other id, including 0,
	/// leaves pos at (0,0).
	/// </summary>
	public Rect GetRectByPairId(int pairId)
	{
		Vector2 pos = new Vector2();
		
		switch(pairId)
		{
		case(1):
			pos = new Vector2(GetX(0.5f) - GetTrueX(0.143f)/2, GetY(0.38f));
			break;
		case(2):
			pos = new Vector2(GetX(0.5f) - GetTrueX(0.143f)/2, GetY(0.56f));
			break;
		case(3):
			pos = new Vector2(GetX(0.5f) - GetTrueX(0.289f), GetY(0.269f));
			break;
		case(4):
			pos = new Vector2(GetX(0.5f) + GetTrueX(0.146f), GetY(0.265f));
			break;
		case(5):
			pos = new Vector2(GetX(0.5f) - GetTrueX(0.289f), GetY(0.67f));
			break;
		case(6):
			pos = new Vector2(GetX(0.5f) + GetTrueX(0.146f), GetY(0.67f));
			break;
		case(7):
			pos = new Vector2(GetX(0.5f) - GetTrueX(0.395f), GetY(0.15f));
			break;
		case(8):
			pos = new Vector2(GetX(0.5f) - GetTrueX(0.183f), GetY(0.15f));
			break;
		case(9):
			pos = new Vector2(GetX(0.5f) + GetTrueX(0.04f), GetY(0.15f));
			break;
		case(10):
			pos = new Vector2(GetX(0.5f) + GetTrueX(0.252f), GetY(0.15f));
			break;
		case(11):
			pos = new Vector2(GetX(0.5f) - GetTrueX(0.395f), GetY(0.785f));
			break;
		case(12):
			pos = new Vector2(GetX(0.5f) - GetTrueX(0.183f), GetY(0.785f));
			break;
		case(13):
			pos = new Vector2(GetX(0.5f) + GetTrueX(0.04f), GetY(0.785f));
			break;
		case(14):
			pos = new Vector2(GetX(0.5f) + GetTrueX(0.252f), GetY(0.785f));
			break;
		}
		
		return new Rect(pos.x, pos.y, GetTrueX(0.143f), GetY(0.064f));
	}
	
	/// <summary>
	/// With firstIsWinner the text reads "first - &lt;winner text&gt;" and secondCountry is
	/// ignored; otherwise it reads "first vs second".
	/// </summary>
	public void SetPlayerCountries(TeamCountry firstCountry, TeamCountry secondCountry, bool firstIsWinner)
	{
		string text = sceneManager.GetCountryName(firstCountry);
	
		if(!firstIsWinner)
		{
			text = text + " vs " + sceneManager.GetCountryName(secondCountry);
		}
		else
		{
			text = text + " - " + Localization.GetInstance().GetText("Game_Winner");
		}
		
		gameTitle.GetComponent<TextMesh>().text = text;
	}
	

	public Color getRealColor(StoneColor color)
	{
		switch(color)
		{
		case(StoneColor.Red): return Color.red;
		case(StoneColor.Green): return Color.green;
		case(StoneColor.Blue): return Color.blue;
		case(StoneColor.Yellow): return Color.yellow;
		}
		
		// Any colour other than the four listed, and any value added later, falls back to white.
		return Color.white;
	}
	
	public void SetTournamentManager(TournamentManager manager)
	{
		this.tournamentManager = manager;
	}
	
	// Update is called once per frame
	public void Update ()
	{
		
		// Clicks are ignored while the screen is hidden or the button texture is disabled.
		if(isVisible && playButton.guiTexture.enabled)
		{
			if (Input.anyKey)
			{
				// Input.anyKey is also true while a mouse button is held, so the last held
				// position is kept for the release test.
				lastMousePosition = Input.mousePosition;
				// pressed latches on the first held frame; the highlight is shown only if the
				// press began inside the button.
				if(!pressed)
				{
					pressed = true;
					if(playButton.guiTexture.pixelInset.Contains(Input.mousePosition))
					{
						playButton.guiTexture.texture = buttonTexSelect;
					}
				}
			}
			else if (pressed)
			{
				// On release the normal texture comes back, and the button fires only if the last
				// held position was inside it.
				pressed = false;
				playButton.guiTexture.texture = buttonTex;
				
				if(playButton.guiTexture.pixelInset.Contains(lastMousePosition))
				{
					// Without a manager the click still plays its sound, but the screen stays
					// visible.
					if(tournamentManager != null)
					{
						SetGUIVisible(false);
						tournamentManager.StartPlayCurrentLevel();
					}
					
					SoundManager.GetInstance().PlaySound("Sounds/click", AudioSourceType.Sound, false);
				}
			}
		}
	}
}
