/*
 * Shows the end-of-game score table, which slides in from off-screen left and out to off-screen
 * right. Awake builds the panel and leaves it hidden and inactive. ShowGUI fills the table from
 * GameManagerScript and starts a 0.5 s slide in. When the panel is idle, any key plays a click and
 * starts the slide out. Update interpolates the position and deactivates the panel at the end of a
 * hide. currentAction is the state shared by these steps.
 */
using UnityEngine;
using DataManagement;
public class InterfaceStatisticMenu : MonoBehaviour
{
	Vector3 moveStartPosition;
	Vector3 moveEndPosition;
	
	public GameObject scorePanel;
	ScoreTable tableScript;
	
	float moveTime;
	float pastTime;
	/// <summary>
	/// None means idle; a key press can only start hiding then, so input during a slide is ignored.
	/// </summary>
	GUIAction currentAction;

	public void ShowGUI()
	{
		// Calling this again restarts the slide from off-screen left, even if the panel is already
		// shown.
		currentAction = GUIAction.Appearing;
		tableScript.inicializeTable(Global.firstCountry, Global.secondCountry);
		tableScript.setScores(GameManagerScript.instance.firstPlayer.score, GameManagerScript.instance.secondPlayer.score, GameManagerScript.instance.endPlayed, true);
		// The marker flag is true when the winning name equals the first player's name.
		tableScript.setWinnerMarker(GameManagerScript.instance.winning == GameManagerScript.instance.firstPlayer.name);
		scorePanel.SetActive(true);
		pastTime = 0;
		moveTime = 0.5f;
		// Slides from 4 units past the left screen edge to x 0, at y -1 both times.
		moveStartPosition = new Vector3(InterfaceBuilder.getRealXCoordinate(0) - 4,-1,0);
		moveEndPosition = new Vector3(0,-1,0);
	}

	public void HideGUI()
	{
		currentAction = GUIAction.Disappearing;
		pastTime = 0;
		moveTime = 0.5f;
		moveStartPosition = new Vector3(0,-1,0);
		moveEndPosition = new Vector3( InterfaceBuilder.getRealXCoordinate(1) + 4,-1,0);
	}

	public void Update()
	{
		// anyKey stays true while a key is held, so a key held down during the slide in hides the
		// panel as soon as the slide ends.
		if (Input.anyKey && scorePanel.activeInHierarchy && currentAction == GUIAction.None)
		{
			SoundManager.GetInstance().PlaySound(@"Sounds/click", AudioSourceType.Sound, false);
			HideGUI();
		}
		if (currentAction != GUIAction.None)
		{
			// At the end the panel snaps to the exact target; only a hide deactivates it.
			if (pastTime >= moveTime)
			{
				scorePanel.transform.localPosition = moveEndPosition; 
				if (currentAction == GUIAction.Disappearing)
				{
					scorePanel.SetActive(false);
				}
				currentAction = GUIAction.None;
			}
			else
			{
				float t;
				// A moveTime of 0 jumps straight to the end position instead of dividing by zero.
				if (moveTime > 0)
				{
					t = pastTime / moveTime;
				}
				else
				{
					t = 1.0f;
				}
				scorePanel.transform.localPosition = Vector3.Lerp(moveStartPosition, moveEndPosition, t);
				pastTime += Time.deltaTime;
			}
		}
        
	}

	public void Awake()
	{
		// Built in Awake, so tableScript exists by the time ShowGUI is called.
		scorePanel = new GameObject("ScorePanel");
		scorePanel.transform.parent = transform;
		InterfaceBuilder.createCaption(new Vector3(0,0,0), 6.5f, true, Global.firstColor).transform.parent = scorePanel.transform;

		// top line
		GameObject topLine = Instantiate(Resources.Load(@"Prefabs/GameScene/ScoresHead")) as GameObject;
		topLine.transform.parent = scorePanel.transform;
		topLine.transform.localPosition = new Vector3(0.25f,-0.32f,0);

		GameObject tableObject = Instantiate(Resources.Load(@"Prefabs/GameScene/ScoresTable")) as GameObject;
		tableObject.transform.parent = scorePanel.transform;
		tableObject.transform.localPosition = new Vector3(0.0f,-0.85f,0);
        
		tableScript = tableObject.GetComponent<ScoreTable>();

		scorePanel.transform.localPosition = new Vector3(InterfaceBuilder.getRealXCoordinate(0) - 4,-1,0);
		scorePanel.SetActive(false);
	}
}
