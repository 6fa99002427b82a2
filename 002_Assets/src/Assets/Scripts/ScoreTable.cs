/*
 * Builds a two-row scoreboard for a match between two players: the first player's row sits at
 * local y 0.205 and the second's at -0.174. inicializeTable adds each row's flag, setScores fills
 * the per-end cells and a yellow total in the last cell of each row, and setWinnerMarker or
 * setPlayersType puts a marker at x 1.86 on a row. addStatisticTimeLabel adds a date label and,
 * for tournament games, a tournament badge. setPlayersType destroys the arrow that setWinnerMarker
 * moves, so the arrow is usable only until setPlayersType runs.
 */
using UnityEngine;

public class ScoreTable : MonoBehaviour {
	/// <summary>
	/// Cells of the first row; the last element holds the total, and the earlier elements hold one
	/// end each.
	/// </summary>
	public TextMesh[] firstPlayerScores;
	public TextMesh[] secondPlayerScores;

	public GameObject orangeArrow;
	
	private GameObject firstPlayerType;
	private GameObject secondPlayerType;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public void inicializeTable(TeamCountry firstPlayerCountry, TeamCountry secondPlayerCountry) {
		// The enum value is used directly as an index into FlagMover.flagMeshes, so the enum order
		// must match that array.
		GameObject flagMesh = Instantiate (FlagMover.flagMeshes [(int)firstPlayerCountry]) as GameObject;
		flagMesh.layer = 13;
		flagMesh.transform.parent = transform;
		flagMesh.transform.localPosition = new Vector3 (2.28f, 0.205f, 0.05f);
		flagMesh.transform.localScale = new Vector3 (0.6f, 0.6f, 0.6f);
		
		flagMesh = Instantiate (FlagMover.flagMeshes [(int)secondPlayerCountry]) as GameObject; 
		flagMesh.layer = 13;
		flagMesh.transform.parent = transform;
		flagMesh.transform.localPosition = new Vector3 (2.28f, -0.174f, 0.05f);
		flagMesh.transform.localScale = new Vector3 (0.6f, 0.6f, 0.6f);
	}

	public void setScores (int[] firstScores, int[] secondScores, int endPlayed, bool isNeedCheckEndCount) {
		// Clears both rows first, so a cell that the branches below do not reach stays blank.
		// Assumes secondPlayerScores is at least as long as firstPlayerScores.
		for (int i = 0; i < firstPlayerScores.Length; i++) {
			firstPlayerScores[i].text = string.Empty;
			secondPlayerScores[i].text = string.Empty;		
		}

		int sumFirst = 0;
		int sumSecond = 0;
		
		if (isNeedCheckEndCount) {			
			for (int i = 0; i < endPlayed; i++) {
				if(isNeedCheckEndCount && i >= Global.endCount) {
					// Once i reaches Global.endCount, the loop jumps to the cell just before the
					// total. For example, with endCount 8, endPlayed 10 and 12 cells, cells 0-7
					// are filled, then cell 10, and the loop stops at i = 11.
					i = firstPlayerScores.Length-2;
				}
				if(firstScores[i] < 0) {
					// Negative scores are clamped to zero in the caller's own arrays, not in a
					// copy.
					firstScores[i] = 0;
				}
				if(secondScores[i] < 0) {
					secondScores[i] = 0;
				}
				firstPlayerScores[i].text = firstScores[i].ToString();
				sumFirst += firstScores[i];
				
				secondPlayerScores[i].text = secondScores[i].ToString();
				sumSecond += secondScores[i];				
			}
			
			for(int i = Global.endCount ; i < firstScores.Length -1; i++) {
				firstPlayerScores[i].text = "X";
				secondPlayerScores[i].text = "X";
			}

		} else {		
			for (int i = 0; i < firstScores.Length; i++) {
				// A -1 in either array marks that end as "X" for both players and leaves it out of
				// both totals.
				if(firstScores[i] != -1 && secondScores[i] != -1) {
					firstPlayerScores[i].text = firstScores[i].ToString();			
					sumFirst += firstScores[i];
					
					secondPlayerScores[i].text = secondScores[i].ToString();
					sumSecond += secondScores[i];
				} else {
						firstPlayerScores[i].text = "X";
						secondPlayerScores[i].text = "X";
				}
			}
		}	
		firstPlayerScores[firstPlayerScores.Length - 1].text = sumFirst.ToString();
		// The total cell is always recoloured yellow, even when it is refreshed.
		firstPlayerScores[firstPlayerScores.Length-1].renderer.material.color = Color.yellow;

		secondPlayerScores[secondPlayerScores.Length - 1].text = sumSecond.ToString();
		secondPlayerScores[secondPlayerScores.Length-1].renderer.material.color = Color.yellow;
	}

	public void setWinnerMarker (bool isFirstPlayerWin) {

		orangeArrow.SetActive (true);
		if (isFirstPlayerWin) {
			orangeArrow.transform.localPosition = new Vector3(1.86f, 0.205f, 0.05f);
		} else {
			orangeArrow.transform.localPosition = new Vector3(1.86f, -0.174f, 0.05f);
		}
	}

	public void setPlayersType(PlayerType firstPlayer, PlayerType secondType) {
		// Unity's bool check on a GameObject is false for null or for an object already destroyed,
		// so a repeat call skips this step.
		if(orangeArrow) {
			DestroyImmediate(orangeArrow);		
		}
		GameObject playerType;
		//First player
		if(firstPlayer == PlayerType.Human) {
			playerType = Instantiate(Resources.Load("Prefabs/GameScene/HumanType")) as GameObject;
			playerType.transform.parent = transform;
		    playerType.transform.localPosition = new Vector3(1.86f, 0.205f, 0.05f);		
		} else {
			playerType = Instantiate(Resources.Load("Prefabs/GameScene/ComputerType")) as GameObject;
			playerType.transform.parent = transform;
			playerType.transform.localPosition = new Vector3(1.86f, 0.205f, 0.05f);		
		}

		//Second player
		if(secondType == PlayerType.Human) {
			playerType = Instantiate(Resources.Load("Prefabs/GameScene/HumanType")) as GameObject;
			playerType.transform.parent = transform;
		    playerType.transform.localPosition = new Vector3(1.86f, -0.174f, 0.05f);		
		} else {
			playerType = Instantiate(Resources.Load("Prefabs/GameScene/ComputerType")) as GameObject;
			playerType.transform.parent = transform;
			playerType.transform.localPosition = new Vector3(1.86f, -0.174f, 0.05f);		
		}
	}

	public void addStatisticTimeLabel(bool isTournamentGame, string day, string time) {
		GameObject timeObject = Instantiate(Resources.Load("Prefabs/GameScene/StatisticTime")) as GameObject;
		timeObject.transform.parent = transform;
		timeObject.transform.localPosition = new Vector3(-1.3f, -0.646f, 0.05f);
		
		TextMesh[] dateMesh = timeObject.GetComponentsInChildren<TextMesh>();
		// Relies on the prefab having at least two TextMesh children: the first in hierarchy order
		// shows the day, the second the time.
		dateMesh[0].text = day;
		dateMesh[1].text = time;
		
		if(Localization.currentLanguage == Language.Ja ||
		   Localization.currentLanguage == Language.Zh ||
		   Localization.currentLanguage == Language.Ko) {
			// For Japanese, Chinese and Korean text, both labels get a character size of 0.06.
			dateMesh[0].characterSize = 0.06f;
			dateMesh[1].characterSize = 0.06f;
		}

		if(isTournamentGame) {
			timeObject = Instantiate(Resources.Load("Prefabs/GameScene/StatisticTournament")) as GameObject;
			timeObject.transform.parent = transform;
			// The tournament badge sits at x 1.3, mirroring the time label's x of -1.3.
			timeObject.transform.localPosition = new Vector3(1.3f, -0.646f, 0.05f);
		}
	}
}
