/*
 * Drives a horizontal carousel of country flags for one side of the team-choice screen.
 * instantiateFlags loads the shared flag prefabs once, adds click colliders, lays the flags 0.7
 * apart around the chosen country and runs one layout pass. onClick arms dragging, and Update
 * feeds mouse motion through updateFlagsPosition. After release the row snaps to the 0.7 grid. A
 * flag crossing an end wraps to the other end while the selected country steps by one and is
 * pushed to Global and ChooseTeamInterfaceScript. Flags shrink away from the centre and vanish
 * near the sides.
 */
using UnityEngine;
using System.Collections.Generic;

public class FlagMover : MonoBehaviour {

	public List<Transform> flagsTransform = new List<Transform>();

	public bool isLeftFlagField = true;
	public bool isFlagAreaClicked = false;
	public bool isNeedMoveToFreezePos = false;

	/// <summary>
	/// World-x drag since the click; after release it holds the remainder modulo
	/// distanceBetweenFlag that decides the snap.
	/// </summary>
	public float deltaClickOffset = 0.0f;
	public float directionMove = 0.0f;
	public float moveLength = 0.0f;
	
	public static string pathToFlags = "Prefabs/GameScene/Flags/";
	/// <summary>
	/// Index i of flagName pairs with flagMeshes[i] and flagsTransform[i].
	/// </summary>
	public static string[] flagName = {"canada", "china", "denmark", "france", "germany", "japan", "norway", "russia", "sweden", "switz", "uk", "us"};
	public static List<GameObject> flagMeshes = new List<GameObject>();
	private static bool isFlagsInicialized = false;
	
	public TeamCountry currentCountry; 
	public static float distanceBetweenFlag = 0.7f;
	
	private Vector3 offset;

	// Use this for initialization
	void Start () {
	}
	
	/// <summary>
	/// Loads each flag prefab into a static list shared by all FlagMover instances; later calls
	/// return early.
	/// </summary>
	public static void inicializeFlags(){
		if(isFlagsInicialized == true)
			return;
		flagMeshes.Clear();
		
		for(int i = 0; i < flagName.Length; i++){
			flagMeshes.Add(Resources.Load(pathToFlags + flagName[i]) as GameObject);
		}
		
		isFlagsInicialized = true;
	}
	
	public void instantiateFlags(bool forLeft, TeamCountry selectedCountry){
		isLeftFlagField = forLeft;
		currentCountry = selectedCountry;
		
		if(forLeft == true)
			Global.firstCountry = selectedCountry;
		else
			Global.secondCountry = selectedCountry;
		
		if(isFlagsInicialized == false)
		   inicializeFlags();
		
		// Adds a collider on this object over the flag field, and a child tagged
		// "SecondFlagCollider" whose SecondFlagCollider points back here.
		BoxCollider boxCollider = gameObject.AddComponent<BoxCollider>();
		GameObject collierObj = new GameObject("ForCollider");
		collierObj.tag = "SecondFlagCollider";
		collierObj.AddComponent<SecondFlagCollider>().linkToScript = this;
		collierObj.transform.parent = transform;
		BoxCollider botherBoxCollider = collierObj.AddComponent<BoxCollider>();
		
		if(forLeft == true){
			boxCollider.size = new Vector3(2.62f, 1.8f, 0f);
			botherBoxCollider.size = new Vector3(2.63f, 3.5f, 0f);
		}else{
			boxCollider.size = new Vector3(2.62f, 1.8f, 0f);
			botherBoxCollider.size = new Vector3(2.63f, 3.5f, 0f);
		}
		
		if(forLeft == true){
			boxCollider.center = new Vector3(-1.31f, 0.0f, 0.0f);
			// Outside Multiplayer the left side's child collider is centred 1.7 to the left; in
			// Multiplayer it is centred at 0.
			if(Global.gameMode != GameMode.Multiplayer)
				botherBoxCollider.center = new Vector3(-1.7f, 1.2f, 0.0f);
			else
				botherBoxCollider.center = new Vector3(0.0f, 1.2f, 0.0f);
		}else{
			boxCollider.center = new Vector3(1.31f, 0.0f, 0.0f);
			botherBoxCollider.center = new Vector3(1.7f, 1.2f, 0.0f);
		}
		
		tag = "Flag";
		
		// The group uses the same 1.31 offset as the main collider's centre, so the carousel
		// centre matches the clickable area.
		GameObject group = new GameObject("Flags");
		group.transform.parent = transform;
		if(forLeft == true)
			group.transform.localPosition = new Vector3(-1.31f, 0f, -0.1f);
		else
			group.transform.localPosition = new Vector3(1.31f, 0f, -0.1f);
		
		
		for(int i = 0; i < flagMeshes.Count; i++){
			GameObject instantiateObject = Instantiate(flagMeshes[i]) as GameObject;
			instantiateObject.name = flagName[i];
			flagsTransform.Add(instantiateObject.transform);
			flagsTransform[i].parent = group.transform;
			// Simplifies to 0.7 * (i - (int)selectedCountry): the flag whose index equals the
			// country's value sits at x 0, and with value 3, flag 0 sits at -2.1.
			flagsTransform[i].localPosition = new Vector3(-distanceBetweenFlag * 2 + distanceBetweenFlag * i - distanceBetweenFlag * ((int)selectedCountry - 2), 0.0f, 0.0f);
		}
		
		// The flag is raised for one pass so wrapping and scaling apply at once; inUpdateLoop
		// false keeps that pass from changing the country or playing sounds.
		isFlagAreaClicked = true;
		updateFlagsPosition(false);
		isFlagAreaClicked = false;
	}
	
	public void updateFlagsPosition(bool inUpdateLoop){
		if(isFlagAreaClicked == true || isNeedMoveToFreezePos == true){
			
			if(MouseInput.clickInfo[0].isMouseButtonDown == true){
				// offset is this frame's mouse x movement in world units and deltaClickOffset the
				// movement since the click; both subtract the world point of screen origin so the
				// camera position cancels out.
				offset =  InterfaceBuilder.mainCameraComponent.ScreenToWorldPoint(new Vector3(MouseInput.clickInfo[0].deltaFrameMousePositionX , 0, 0)) - InterfaceBuilder.mainCameraComponent.ScreenToWorldPoint(new Vector3(0, 0, 0));
				deltaClickOffset = (InterfaceBuilder.mainCameraComponent.ScreenToWorldPoint(new Vector3(MouseInput.clickInfo[0].deltaClickMousePositionX , 0, 0)) - InterfaceBuilder.mainCameraComponent.ScreenToWorldPoint(new Vector3(0, 0, 0))).x;
			}
			
			if(MouseInput.clickInfo[0].isMouseButtonUp == true){
				isFlagAreaClicked = false;
				offset = Vector3.zero;
				// Keeps only the drag past the last whole flag step. A drag of 1.0 leaves 0.3,
				// under half a step, so the row moves back (-1) by 0.3. A remainder of 0.5 is over
				// half, so it moves on (+1) by 0.2 to the next slot. At 0.05 or less the flags are
				// just rounded to tenths.
				deltaClickOffset %= distanceBetweenFlag;
				
				if(Mathf.Abs(deltaClickOffset) > 0.05f){
					isNeedMoveToFreezePos = true;
					if(deltaClickOffset < 0.0f){
						if(deltaClickOffset < -distanceBetweenFlag / 2.0f){
							directionMove = -1.0f;
							moveLength = distanceBetweenFlag -  Mathf.Abs(deltaClickOffset);
						}else{
							directionMove = 1.0f;
							moveLength = Mathf.Abs(deltaClickOffset);
						}
					}else{
						if(deltaClickOffset > distanceBetweenFlag / 2.0f){
							directionMove = 1.0f;
							moveLength = distanceBetweenFlag -  Mathf.Abs(deltaClickOffset);
						}else{
							directionMove = -1.0f;
							moveLength = deltaClickOffset;
						}
					}
				}else
				{
					for(int i = 0; i < flagsTransform.Count; i++){
						// Rounding to tenths lands on a slot because every slot is a multiple of
						// 0.7.
						flagsTransform[i].localPosition = new Vector3(Mathf.Round(flagsTransform[i].localPosition.x * 10) / 10, flagsTransform[i].localPosition.y, flagsTransform[i].localPosition.z);
					}
				}
			}
			
			if(isNeedMoveToFreezePos == true){
				// Snapping moves at 1 unit per second; the frame that would overshoot adds only
				// the remaining moveLength and then rounds.
				if(moveLength - Time.deltaTime > 0){
					for(int i = 0; i < flagsTransform.Count; i++){
						flagsTransform[i].localPosition += new Vector3(directionMove * 1.0f * Time.deltaTime, 0.0f, 0.0f);
					}
				}else{
					isNeedMoveToFreezePos = false;
					for(int i = 0; i < flagsTransform.Count; i++){
						flagsTransform[i].localPosition += new Vector3(directionMove * moveLength, 0.0f, 0.0f);
						flagsTransform[i].localPosition = new Vector3(Mathf.Round(flagsTransform[i].localPosition.x * 10) / 10, flagsTransform[i].localPosition.y, flagsTransform[i].localPosition.z);
					}
				}
				moveLength -= Time.deltaTime;
			}
			
			for(int i = 0; i < flagsTransform.Count; i++){
				if(isFlagAreaClicked)
					flagsTransform[i].localPosition += offset;
				
				// Twelve flags 0.7 apart span 8.4 units, so a flag reaching -2.7 moves 8.4 right
				// and one reaching 6.2 moves 8.4 left, keeping the loop continuous.
				if(flagsTransform[i].localPosition.x <= -distanceBetweenFlag * 4 + 0.1f){
					if(inUpdateLoop == true){
						// During Update each wrap steps the country once, cycling between Canada
						// and USA, and plays a sound while updating Global and the choose-team UI.
						if(currentCountry < TeamCountry.USA)
							currentCountry += 1;
						else
							currentCountry = TeamCountry.Canada;
						
						if(isLeftFlagField == true) {
							Global.firstCountry = currentCountry;
							SoundManager.GetInstance().PlaySound("Sounds/popup");
							ChooseTeamInterfaceScript.instance.SetCountryForPlayer( Global.firstCountry, true);
						} else {
							Global.secondCountry = currentCountry;
							SoundManager.GetInstance().PlaySound("Sounds/popup");
							ChooseTeamInterfaceScript.instance.SetCountryForPlayer( Global.secondCountry, false);
						}
					}
					flagsTransform[i].localPosition += new Vector3(flagsTransform.Count * distanceBetweenFlag, 0, 0);
				}else if(flagsTransform[i].localPosition.x >= distanceBetweenFlag * 9 - 0.1f){
					if(inUpdateLoop == true){
						if(currentCountry > TeamCountry.Canada)
							currentCountry -= 1;
						else
							currentCountry = TeamCountry.USA;
						
						if(isLeftFlagField == true) {
							Global.firstCountry = currentCountry;
							SoundManager.GetInstance().PlaySound("Sounds/popup");
							ChooseTeamInterfaceScript.instance.SetCountryForPlayer( Global.firstCountry, true);
						} else {
							Global.secondCountry = currentCountry;
							SoundManager.GetInstance().PlaySound("Sounds/popup");
							ChooseTeamInterfaceScript.instance.SetCountryForPlayer( Global.secondCountry, false);
						}
					}
					flagsTransform[i].localPosition -= new Vector3(flagsTransform.Count * distanceBetweenFlag, 0, 0);
				}
				
				// Scale falls linearly from 1 at x 0 to 0 at |x| 1.5; x 0.7 gives about 0.53.
				// Below 0.29, past about |x| 1.07, it becomes 0 so side flags disappear.
				float scale = (1.5f - Mathf.Abs(flagsTransform[i].localPosition.x)) / 1.5f;
				if(scale < 0.29f)
					scale = 0f;
				flagsTransform[i].localScale = new Vector3(scale, scale, scale);
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		updateFlagsPosition(true);
	}
	
	public void onClick(){
		// A drag starts only when no snap is running and isMouseLateMoved is false; the snap state
		// is reset so an earlier drag does not carry over.
		if(isNeedMoveToFreezePos == false && MouseInput.clickInfo[0].isMouseLateMoved == false){
			deltaClickOffset = 0.0f;
			directionMove = 0.0f;
			moveLength = 0.0f;
			isFlagAreaClicked = true;
		}
	}
}
