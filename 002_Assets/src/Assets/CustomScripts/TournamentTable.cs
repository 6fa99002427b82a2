/*
 * Shows the tournament bracket. It spawns a country flag under each bracket slot, fades the flags
 * in level by level, makes the player's slot pulse, and drives the country label and the start
 * button. CreateFlags resets the shared appearance timer and builds the flags. Then each frame
 * Update calls processFlagsAlpha, which writes one alpha per pair into the static flagsAlpha
 * array, and copies those alphas onto the flag materials. Slot i, pair i, flagsObjects[i] and
 * flagsAlpha[i] all share one index, so all three must stay in the same order. Once a reveal
 * finishes after the player has lost, Update moves the tournament on and rebuilds the flags.
 */
using UnityEngine;
using System.Collections.Generic;

public class TournamentTable : MonoBehaviour {

	/// <summary>
	/// Bracket slot objects. CreateFlags uses the same index i here, in TournamentManager.pairs and
	/// in the 15-element flagsObjects, so Count must not exceed either of them.
	/// </summary>
	public List <GameObject> tournamentFlags = new List <GameObject>();
	/// <summary>
	/// Created with 15 entries in Awake. An entry stays null until its pair has data and a non-zero
	/// id.
	/// </summary>
	private GameObject[] flagsObjects;
	
	public TextMesh countryLabel;

	/// <summary>
	/// Set in Awake. Every static method reaches the scene through it, so none of them may run
	/// before Awake.
	/// </summary>
	public static TournamentTable instance;
	
	/// <summary>
	/// Slot whose flag pulses in Update. A value of 0 is read as "no highlight", so slot 0 is never
	/// highlighted.
	/// </summary>
	private int currentPlayerIndex;

	/// <summary>
	/// processFlagsAlpha sets this to true at its start and clears it while any pair of the current
	/// level is still waiting or blinking. True therefore means the reveal has finished.
	/// </summary>
	private bool isFlagsDisplayed = false;
	/// <summary>
	/// When false, Update stops advancing appearenceFlagsTimer, which freezes the reveal in its
	/// current state.
	/// </summary>
	public static bool isNeedUseAppearMechanism = true;
	/// <summary>
	/// One alpha per pair, indexed like pairs and flagsObjects. It is static and is zeroed by
	/// CreateFlags.
	/// </summary>
	private static float[] flagsAlpha = new float[15];
	/// <summary>
	/// Seconds since the last CreateFlags. Update only adds to it while it is at most 20, so it
	/// stops just above 20.
	/// </summary>
	private static float appearenceFlagsTimer = 0f;
	public bool isNeedAppearFlags = false;

	public void Awake () {
		instance = this;
		flagsObjects = new GameObject[15];
	}

	/// <summary>
	/// Builds "First vs Second" while a match is pending, or "First - " plus the localized winner
	/// text. For example, with firstIsWinner false the label reads "A vs B".
	/// </summary>
	public static void setCountryLabel (TeamCountry firstCountry, TeamCountry secondCountry, bool firstIsWinner) {
				string lable = SceneManagerScript.instance.GetCountryName (firstCountry);
				if (!firstIsWinner)
					lable += " vs " + SceneManagerScript.instance.GetCountryName (secondCountry);
				else
			lable += " - " + Localization.GetInstance().GetText ("Game_Winner");
				// The label stays blank until the flag reveal has finished, so the text never
				// appears ahead of the animation.
				if (!instance.isFlagsDisplayed)
					lable = string.Empty;
				instance.countryLabel.text = lable;
		}

	/// <summary>
	/// Restarts the reveal. It builds flags for new pairs, reuses those already built, and makes
	/// every flag transparent.
	/// </summary>
	public static void CreateFlags () {
		instance.isFlagsDisplayed = false;
		appearenceFlagsTimer = 0f;
		
		if (TournamentManager.instance.isPlayerLose)
			instance.countryLabel.text = string.Empty;
		
		TournamentPair playerPair = TournamentManager.instance.GetPlayerPairByLevel (TournamentManager.instance.currentPairLevel);
		// Hides the previous player highlight before the loop below picks the player's slot again.
		if (instance.currentPlayerIndex!=0)
			(instance.tournamentFlags[instance.currentPlayerIndex] as GameObject).renderer.enabled = false;
		for (int i=0; i<instance.tournamentFlags.Count; i++) {		
			flagsAlpha[i]=0f;
							// A flag is created once per slot, and only for a pair that has data,
							// a non-zero id and no existing flag, so repeated calls never
							// duplicate flags.
							if (TournamentManager.instance.pairs[i].setData && TournamentManager.instance.pairs[i].id!=0 && instance.flagsObjects[i]==null) {
				// FlagMover.flagMeshes is indexed by the numeric value of the pair's country.
				instance.flagsObjects[i] = Instantiate (FlagMover.flagMeshes[(int)TournamentManager.instance.pairs[i].country]) as GameObject; 
				instance.flagsObjects[i].transform.parent = (instance.tournamentFlags[i] as GameObject).transform;
				// Offsets the flag 0.1 along local z from its slot object.
				instance.flagsObjects[i].transform.localPosition = new Vector3 (0f,0f,0.1f);
				// The slot whose pair id matches the player's pair at the current level gets the
				// pulsing highlight.
				if (playerPair!=null && TournamentManager.instance.pairs[i].id==playerPair.id)
				{
					instance.currentPlayerIndex = i;
					(instance.tournamentFlags[i] as GameObject).renderer.enabled = true;
				}
			}			
			// Every existing flag, old or new, starts fully transparent so that Update can fade it
			// in again.
			if (instance.flagsObjects[i]!=null) 
				instance.flagsObjects[i].renderer.material.color = new Color (1f,1f,1f,0f);
		}
	}

	/// <summary>
	/// Walks the pairs in order, using currentLoop as the alpha index. Child flags are addressed by
	/// subPair1Id and subPair2Id, so those ids must be valid indexes into flagsAlpha. The parameter
	/// is used only for the level-3 check; every other test reads TM.currentPairLevel.
	/// </summary>
	public static void processFlagsAlpha (int currentPairLevel) {
		TournamentManager TM = TournamentManager.instance;
		int currentLoop = 0;
		float firstStepTimer = 2f, processTimer;
		// Offset per level for the 2-second blink windows. A window starts at 2 +
		// (startTimer[level] - id) * 2 seconds. For example, at level 1 with id 2 it starts at 2 +
		// 0 = 2 and runs to 4 seconds; at level 2 with id 5 it starts at 2 + 2 = 4 and runs to 6
		// seconds.
		int[] startTimer = {0, 2, 6};
		
		instance.isFlagsDisplayed = true;
		
		foreach (var pair in TM.pairs) {	
						if (currentPairLevel == 3) {
								flagsAlpha [currentLoop] = 1f;
						} else if ((TM.currentPairLevel < 3) && (TM.currentPairLevel != 0)) {
								// The flag is shown at once if the player is still in and the pair
								// is human, has id 8, or has id 4 at level 1. It is also shown at
								// once if the player has lost, this pair's first sub-pair is human
								// and the pair is at the current level.
								if (((!TM.isPlayerLose) && ((pair.playerType == PlayerType.Human)
          || (pair.id == 8)
          || ((pair.id == 4) && (TM.currentPairLevel == 1))))
          || ((TM.isPlayerLose) && (TM.pairs [pair.subPair1Id].playerType == PlayerType.Human) && (TM.currentPairLevel == pair.level))) {
										flagsAlpha [currentLoop] = 1f;
								} else
								if ((pair.level == 3) && (TM.currentPairLevel == 1)) {			
										flagsAlpha [currentLoop] = 1f;
				} else
								if ((pair.level == TM.currentPairLevel + 1) && ((appearenceFlagsTimer < firstStepTimer + (startTimer [TM.currentPairLevel] - TM.GetParentPair (pair.id).id) * 2) || (appearenceFlagsTimer > firstStepTimer + (startTimer [TM.currentPairLevel] - TM.GetParentPair (pair.id).id) * 2 + 2f))) {
										flagsAlpha [currentLoop] = 1f;
								} else if ((pair.level == TM.currentPairLevel) && (appearenceFlagsTimer > firstStepTimer + (startTimer [TM.currentPairLevel] - pair.id) * 2) && (appearenceFlagsTimer < firstStepTimer + (startTimer [TM.currentPairLevel] - pair.id) * 2 + 2f)) {
										instance.isFlagsDisplayed = false;
										processTimer = appearenceFlagsTimer - (firstStepTimer + (startTimer [TM.currentPairLevel] - pair.id) * 2);
										flagsAlpha [currentLoop] = 0f;
										flagsAlpha [pair.subPair1Id] = Mathf.Abs (Mathf.Sin (processTimer * 2 * Mathf.PI));
										flagsAlpha [pair.subPair2Id] = Mathf.Abs (Mathf.Sin (processTimer * 2 * Mathf.PI));
								} else if ((pair.level == TM.currentPairLevel) && (appearenceFlagsTimer > firstStepTimer + (startTimer [TM.currentPairLevel] - pair.id) * 2 + 2f)) {
										flagsAlpha [currentLoop] = 1f;
										flagsAlpha [pair.subPair1Id] = 1f;
										flagsAlpha [pair.subPair2Id] = 1f;
								} else if (pair.level == TM.currentPairLevel) {
										instance.isFlagsDisplayed = false;
								}

						} else if (TM.currentPairLevel == 0) {		
								flagsAlpha [currentLoop] = 1f;
						}
						currentLoop++;
		}
	}
	

	/// <summary>
	/// Hides the particles, the blue background, the start button and the table. showTable restores
	/// all of these except the particles.
	/// </summary>
	public static void hideTable () {
		GameManagerScript.instance.mainCameraScript.HideParticle ();
		ChooseTeamInterfaceScript.instance.backBlueField.SetActive (false);
		ChooseTeamInterfaceScript.tournamentStartButton.SetActive (false);
		instance.gameObject.SetActive (false);
	}

	public static void showTable () {
		ChooseTeamInterfaceScript.instance.backBlueField.SetActive (true);
		ChooseTeamInterfaceScript.tournamentStartButton.SetActive (true);
		instance.gameObject.SetActive (true);
	}
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
				// The start button is hidden at level 0 or after a loss and shown otherwise.
				// Checking activeInHierarchy first avoids calling SetActive every frame.
				if ((TournamentManager.instance.currentPairLevel == 0) || (TournamentManager.instance.isPlayerLose)) {
						if (ChooseTeamInterfaceScript.tournamentStartButton.activeInHierarchy)
								ChooseTeamInterfaceScript.tournamentStartButton.SetActive (false);
				} 
				else if (!ChooseTeamInterfaceScript.tournamentStartButton.activeInHierarchy)
						ChooseTeamInterfaceScript.tournamentStartButton.SetActive (true);

		// Alphas are computed first and then copied to every built flag's material in the same
		// frame.
		processFlagsAlpha (TournamentManager.instance.currentPairLevel); 
		for (int i=0; i<flagsObjects.Length; i++) 
		if (flagsObjects [i] != null)
				flagsObjects [i].renderer.material.color = new Color (1f, 1f, 1f, flagsAlpha [i]);
	
		if ((appearenceFlagsTimer <= 20) && (TournamentTable.isNeedUseAppearMechanism))
			appearenceFlagsTimer += Time.deltaTime;

		// While the player is out, each finished reveal moves the tournament on one level and
		// rebuilds the flags. CreateFlags clears isFlagsDisplayed, so this runs only once per
		// reveal.
		if (isFlagsDisplayed && TournamentManager.instance.isPlayerLose && (TournamentManager.instance.currentPairLevel != 0)) {
			TournamentManager.instance.playingLevel = true;
			appearenceFlagsTimer = 3f;
			TournamentManager.instance.FinishPlayCurrentLevel();
			CreateFlags ();
		} else if (isFlagsDisplayed && TournamentManager.instance.isPlayerLose && (TournamentManager.instance.currentPairLevel == 0)) {
			TournamentManager.instance.UpdatePlayerTitle ();
		}
		if (isFlagsDisplayed && !TournamentManager.instance.isPlayerLose) {
			TournamentManager.instance.UpdatePlayerTitle ();
		}
		// Pulses the player's slot alpha as (sin(2t) + 1) / 2, between 0 and 1 with a period of
		// about 3.14 seconds.
		if (currentPlayerIndex!=0)
		(tournamentFlags[currentPlayerIndex] as GameObject).renderer.material.color = new Color (1f, 1f, 1f, (Mathf.Sin (Time.time*2f) + 1f)/2f);
	}
}
