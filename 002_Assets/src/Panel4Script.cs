/*
 * Panel4Script is a three-button mode selector on the team-choice screen: single, double and
 * tournament. Start lays the buttons out side by side, finds ChooseTeamInterface by name and
 * resets the globals to single, non-tournament play. Update turns a new press over a button into a
 * change of Global.gameMode or Global.playTournament. UpdateButtons then highlights the chosen
 * button and shows or hides the opponent.
 */
using UnityEngine;
using System;

public class Panel4Script : GUIObject {
	
	public GameObject leftButtonTexture = null;
	public GameObject centerButtonTexture = null;
	public GameObject rightButtonTexture = null;
	public TextMesh rightButtonText = null;
	
	public Texture2D leftNoneActiveTex = null;
	public Texture2D leftActiveTex = null;
	public Texture2D centerNoneActiveTex = null;
	public Texture2D centerActiveTex = null;
	public Texture2D rightNoneActiveTex = null;
	public Texture2D rightActiveTex = null;

	int buttonId = 0;
	/// <summary>
	/// This latch makes a held key or mouse button count only once until all input is released.
	/// </summary>
	bool pressed = false;

	ChooseTeamInterfaceScript chooseInterface;

	// Use this for initialization
	public void Start () 
	{
		base.Start();
		
		SetGuiRect(new Rect(0.125f, 0.34f, 0.25f, 0.047f));

		// Each button is guiRect.width wide. For GetX(0.5f) = 400 and a width of 200, the buttons
		// span 100–300, 300–500 and 500–700.
		leftButtonTexture.guiTexture.pixelInset = new Rect(GetX(0.5f) - guiRect.width / 2 - guiRect.width, guiRect.y, guiRect.width, guiRect.height);
		centerButtonTexture.guiTexture.pixelInset = new Rect(GetX(0.5f) - guiRect.width / 2, guiRect.y, guiRect.width, guiRect.height);
		rightButtonTexture.guiTexture.pixelInset = new Rect(GetX(0.5f) + guiRect.width / 2, guiRect.y, guiRect.width, guiRect.height);
		
		rightButtonText.text = Localization.GetInstance().GetText("ChooseComand_Tournament");
		rightButtonText.transform.position = TextCamera.getWorldVector3(GetX(0.5f) + guiRect.width / 2 + rightButtonTexture.guiTexture.pixelInset.width / 2, 
		                                                                guiRect.y + guiRect.height / 2);

		// The object must exist in the scene; UpdateButtons relies on chooseInterface.
		chooseInterface = GameObject.Find("ChooseTeamInterface").GetComponent<ChooseTeamInterfaceScript>();
		
		Global.gameMode = GameMode.Single;
		Global.playTournament = false;
		
		UpdateButtons(0);
	}
	
	/// <summary>
	/// All three buttons are first reset to inactive, then the chosen one is lit. Any id other than
	/// 0–2 leaves all three inactive. The opponent is shown except for tournament (id 2).
	/// </summary>
	public void UpdateButtons(int bId)
	{
		buttonId = bId;
		chooseInterface.SetVisibleOponent(true);

		leftButtonTexture.guiTexture.texture = leftNoneActiveTex;
		centerButtonTexture.guiTexture.texture = centerNoneActiveTex;
		rightButtonTexture.guiTexture.texture = rightNoneActiveTex;
		switch (buttonId) {
			case 0:
				leftButtonTexture.guiTexture.texture = leftActiveTex;
				break;
			case 1:
				centerButtonTexture.guiTexture.texture = centerActiveTex;
				break;
			case 2:
				rightButtonTexture.guiTexture.texture = rightActiveTex;
				chooseInterface.SetVisibleOponent(false);
				break;
		}
	}
	
	// Update is called once per frame
	public void Update () 
	{
		// Input.anyKey is also true while a mouse button is held.
		if (Input.anyKey) 
		{
			if (!pressed)
			{
				pressed = true;
				
				int newButtonId = -1;
				if (leftButtonTexture.guiTexture.pixelInset.Contains(Input.mousePosition)) 
				{
					newButtonId = 0;
				}

				if (centerButtonTexture.guiTexture.pixelInset.Contains(Input.mousePosition)) 
				{
					newButtonId = 1;
				}

				if (rightButtonTexture.guiTexture.pixelInset.Contains(Input.mousePosition)) 
				{
					newButtonId = 2;
				}

				if (newButtonId > -1)
				{
					// Tournament is cleared first, so choosing single or double leaves tournament
					// mode. Choosing tournament leaves gameMode unchanged.
					Global.playTournament = false;
					switch (newButtonId) {
						case 0 :
							Global.gameMode = GameMode.Single;
							break;
						case 1 :
							Global.gameMode = GameMode.Double;
							break;
						case 2 :
							Global.playTournament = true;
							break;
					}

					UpdateButtons(newButtonId);
					SoundManager.GetInstance().PlaySound("Sounds/click", AudioSourceType.Sound, false);
				}
			}
		} 
		else 
		{
			pressed = false;
		}
	}
}
