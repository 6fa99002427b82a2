/*
 * Runs a single scene controller for a curling-style game. It holds the prefabs, meshes, clips and
 * materials for the stones and for each side's three player models (a skip and two sweepers), and
 * builds those models once, fitting them with heads and country materials. Every live stone is
 * tracked in two parallel lists, and the controller serializes them, samples how far they move,
 * removes out-of-play stones and scores them against the house centre. Awake must run before
 * everything else. CreatePlayerModels must run before any method that indexes the player arrays by
 * GameManagerScript.getCurrentTurnOlayerIndex(), which selects side 0 or 1.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class SceneManagerScript : MonoBehaviour {
	/// <summary>
	/// Set in Awake. If several instances wake, the last one to run Awake is the one kept here.
	/// </summary>
	public static SceneManagerScript instance;
	public GameObject stonePrefab;
	public GameObject selFlag;
	public GameObject kinematicStonePrefab;
	public GameObject iceCrumbsPrefab;
	
	public Mesh stoneYellowMesh;
	public Mesh stoneGreenMesh;
	public Mesh stoneRedMesh;
	public Mesh stoneBlueMesh;
	
	public GameObject playerMenBodyPrefab;
	public GameObject playerWomenBodyPrefab;
	
	/// <summary>
	/// These meshes replace the body mesh only on the skip and first-sweeper copies, which
	/// CreatePlayerModels mirrors with an x scale of -1.
	/// </summary>
	public Mesh playerMenBodyFlipMesh;
	public Mesh playerWomenBodyFlipMesh;
	
	/// <summary>
	/// GetHeadPrefabById maps id 0..4 to these five men's heads and id 0..3 to the four women's
	/// heads below.
	/// </summary>
	public GameObject playerMenHeadPrefab1;
	public GameObject playerMenHeadPrefab2;
	public GameObject playerMenHeadPrefab3;
	public GameObject playerMenHeadPrefab4;
	public GameObject playerMenHeadPrefab5;

	public GameObject playerWomenHeadPrefab1;
	public GameObject playerWomenHeadPrefab2;
	public GameObject playerWomenHeadPrefab3;
	public GameObject playerWomenHeadPrefab4;
	
	/// <summary>
	/// CreatePlayerModels registers these clips on the model instances under fixed string names,
	/// and the other animation methods look them up by those names.
	/// </summary>
	public AnimationClip jumpClip;
	public AnimationClip dropClip;
	public AnimationClip slideClip;
	public AnimationClip moveDownClip;
	public AnimationClip moveUpClip;
	public AnimationClip sweepLeftClip;
	public AnimationClip sweepRightClip;
	public AnimationClip sweepMove1_1Clip;
	public AnimationClip sweepMove1_2Clip;
	public AnimationClip sweepMove1_3Clip;
	public AnimationClip sweepMove1_4Clip;
	public AnimationClip sweepMove2_1Clip;
	public AnimationClip sweepMove2_2Clip;
	
	public Material brushMat;

	/// <summary>
	/// SetMaterialForModel chooses one of these body materials by country and by team sex.
	/// </summary>
	public Material RussianMenBodyMat;
	public Material CanadaMenBodyMat;
	public Material ChinaMenBodyMat;
	public Material DenmarkMenBodyMat;
	public Material FranceMenBodyMat;
	public Material GermanyMenBodyMat;
	public Material JapanMenBodyMat;
	public Material NorwayMenBodyMat;
	public Material SwedenMenBodyMat;
	public Material SwitzerlandMenBodyMat;
	public Material UKMenBodyMat;
	public Material USAMenBodyMat;

	public Material RussianMenHeadMat;
	public Material CanadaMenHeadMat;
	public Material ChinaMenHeadMat;
	public Material DenmarkMenHeadMat;
	public Material FranceMenHeadMat;
	public Material GermanyMenHeadMat;
	public Material JapanMenHeadMat;
	public Material NorwayMenHeadMat;
	public Material SwedenMenHeadMat;
	public Material SwitzerlandMenHeadMat;
	public Material UKMenHeadMat;
	public Material USAMenHeadMat;
	
	public Material RussianWomenBodyMat;
	public Material CanadaWomenBodyMat;
	public Material ChinaWomenBodyMat;
	public Material DenmarkWomenBodyMat;
	public Material FranceWomenBodyMat;
	public Material GermanyWomenBodyMat;
	public Material JapanWomenBodyMat;
	public Material NorwayWomenBodyMat;
	public Material SwedenWomenBodyMat;
	public Material SwitzerlandWomenBodyMat;
	public Material UKWomenBodyMat;
	public Material USAWomenBodyMat;

	public Material RussianWomenHeadMat;
	public Material CanadaWomenHeadMat;
	public Material ChinaWomenHeadMat;
	public Material DenmarkWomenHeadMat;
	public Material FranceWomenHeadMat;
	public Material GermanyWomenHeadMat;
	public Material JapanWomenHeadMat;
	public Material NorwayWomenHeadMat;
	public Material SwedenWomenHeadMat;
	public Material SwitzerlandWomenHeadMat;
	public Material UKWomenHeadMat;
	public Material USAWomenHeadMat;

	/// <summary>
	/// Awake spawns this flag far outside the field, at -555 on every axis.
	/// </summary>
	[HideInInspector]
	public GameObject navigation_Flag;
	[HideInInspector]
	public GameObject hackModel;
	[HideInInspector]
	public GameObject ice;
	[HideInInspector]
	public GameObject forceArrow;
	[HideInInspector]
	public ForceArrowScript forceArrowScript;
	[HideInInspector]
	public GameObject angularForceArrow;
	[HideInInspector]
	public AngularForceArrowScript angularForceArrowScript;

	/// <summary>
	/// One entry per side. Each holds the marker child of the skip model that carries that side's
	/// kinematic stone and defines where the skip stands relative to the stone.
	/// </summary>
	[HideInInspector]
	public Transform[] skipStoneTransform = new Transform[2];
	[HideInInspector]
	public GameObject[] playerSkip = new GameObject[2];
	[HideInInspector]
	public GameObject[] playerFirst = new GameObject[2];
	[HideInInspector]
	public GameObject[] playerSecond = new GameObject[2];
	/// <summary>
	/// Created in Awake and attached to the skip marker in CreatePlayerModels.
	/// SetColorForCurrentStone recolors the entry for the side whose turn it is.
	/// </summary>
	[HideInInspector]
	public GameObject[] kinematicStone = new GameObject[2];
	
	/// <summary>
	/// ResetSceneObjects resets this to startPosition, and ApplySkipPositionForStartStonePosition
	/// places the skip so that its marker lands on this point in x and z.
	/// </summary>
	[HideInInspector]
	public Vector3 startStonePosition;
	[HideInInspector]
	public Vector3 pusherPosition;

	/// <summary>
	/// Countdown in seconds for FixedUpdate. When it reaches zero, every stone's displacement is
	/// sampled and the countdown restarts at 0.5.
	/// </summary>
	private float checkStoneTime;

	/// <summary>
	/// Eight entries, indexed side * 4 plus an offset: 0 is the first sweeper's sweepLeft, 1 its
	/// sweepRight, 2 the second sweeper's sweepLeft and 3 its sweepRight.
	/// </summary>
	[HideInInspector]
	public AnimationState[] sweepAnim;
	
	/// <summary>
	/// Field geometry in world units. houseRadius + stoneRadius = 1.945 is the distance from
	/// houseCenter within which a stone counts as touching the house for scoring and for the free
	/// guard zone checks.
	/// </summary>
	[HideInInspector]
	public float houseRadius = 1.8f;
	[HideInInspector]
	public float fourFootRadius = 1.22f;
	[HideInInspector]
	public float stoneRadius = 0.145f;
	[HideInInspector]
	public float fieldWidth = 4.62f;
	[HideInInspector]
	public float fieldHeight = 44.5f;
	[HideInInspector]
	public float backLine = 41.45f;
	[HideInInspector]
	public float houseLine = 39.62f;
	[HideInInspector]
	public float hogLine = 33.225f;

	/// <summary>
	/// New stones spawn here. Its x of 2.375 matches houseCenter, so a stone starts on the centre
	/// line.
	/// </summary>
	[HideInInspector]
	public Vector3 startPosition = new Vector3(2.375f, 0.1f, 2.22f);
	[HideInInspector]
	public Vector3 firstStartPosition = new Vector3(0.0f, 0.0f, 14.0f);
	[HideInInspector]
	public Vector3 secondStartPosition = new Vector3(5.0f, 0.0f, 14.0f);
	[HideInInspector]
	public Quaternion skipStartRotation = Quaternion.Euler(new Vector3(0.0f, 180.0f, 0.0f));
	[HideInInspector]
	public Quaternion firstStartRotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, 0.0f));
	[HideInInspector]
	public Quaternion secondStartRotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, 0.0f));
	[HideInInspector]
	public Quaternion firstSweepRotation = Quaternion.Euler(new Vector3(0.0f, -90.0f, 0.0f));
	[HideInInspector]
	public Quaternion secondSweepRotation = Quaternion.Euler(new Vector3(0.0f, 90.0f, 0.0f));
	[HideInInspector]
	public Vector3 houseCenter = new Vector3(2.375f, 0.0f, 39.62f);
	[HideInInspector]
	public Quaternion startRotation = new Quaternion(0.5f, -0.5f, -0.5f, -0.5f);

	/// <summary>
	/// Spans x from 0.14 with width fieldWidth, and z from hogLine with height 8.225 = backLine
	/// 41.45 - hogLine 33.225, so it covers the playing area between the two lines.
	/// </summary>
	[HideInInspector]
	public Rect gameRect = new Rect(0.14f, 33.225f, 4.62f, 8.225f);
	
	/// <summary>
	/// Maximum ray distance that GetIntersectOnIce uses when it hits the ice collider.
	/// </summary>
	private float rayLength = 20.0f;

	/// <summary>
	/// stones[i] and stonesScript[i] always refer to the same stone. CreateStone, DeleteStone,
	/// DeleteStones and DeleteMoveOutStones add and remove at matching indices in both lists.
	/// </summary>
	public List<GameObject> stones = new List<GameObject>();
	public List<StoneScript> stonesScript = new List<StoneScript>();


	/// <summary>
	/// For each side, these hold the child named "man" or "woman" inside the skip, first and second
	/// body instances, which are the renderers that receive the country material.
	/// </summary>
	private GameObject[] skipHumanMesh = new GameObject[2];
	private GameObject[] firstHumanMesh = new GameObject[2];
	private GameObject[] secondHumanMesh = new GameObject[2];

	/// <summary>
	/// Eight slots: 0..3 for the first team and 4..7 for the second. playersHeadId holds the id of
	/// the prefab in each slot. Both arrays are allocated in Awake.
	/// </summary>
	public GameObject[] playersHead;
    public int[] playersHeadId;
	
    /// <summary>
    /// Preset head id for slot 0 (first team) and slot 4 (second team). GetRandomHeads copies these
    /// in and never randomizes those slots.
    /// </summary>
    [HideInInspector]
	public int firstPlayerHead0Id;
    [HideInInspector]
	public int secondPlayerHead0Id;
	
	/// <summary>
	/// Read by CreateHead so that a newly built head matches the current visibility of the models.
	/// </summary>
	[HideInInspector]
	public bool showHumanModels;

	/// <summary>
	/// Writes the eight head ids as Int32 values, then one byte for the name of withCurrentStone
	/// (255 when it is null), then the stone count as one byte, then each stone's own record.
	/// LoadFromStream reads the fields back in the same order.
	/// </summary>
	public void SaveToStream(BinaryWriter writer, GameObject withCurrentStone)
	{
		// playersHeadId must already be allocated by Awake, and all 8 slots are written whether or
		// not they are set.
		for(int headIndex = 0; headIndex < 8; headIndex++)
		{
			writer.Write(playersHeadId[headIndex]);
		}
		
		// 255 is the "no stone" marker, which GetStone also treats as returning null.
		byte stoneName = 255;
		
		if (withCurrentStone)
			stoneName = (byte)withCurrentStone.GetComponent<StoneScript>().stoneName;
			
		writer.Write(stoneName);
		
		// The count shares the byte-typed variable and is written as a single byte.
		stoneName = (byte)stones.Count;
		writer.Write(stoneName);
		
		// Stone records are written in list order. Each StoneScript decides the layout of its own
		// record.
		for(int stoneIndex = 0; stoneIndex < stones.Count; stoneIndex++)
		{
			GameObject stone = stones[stoneIndex];
			StoneScript stoneScript = stone.GetComponent<StoneScript>();
			stoneScript.SaveToStream(writer);
		}
	}
	
	/// <summary>
	/// Mirrors SaveToStream. Only the head ids are restored here, and playersHead is left as it
	/// was. SetModelHeadPrefab with isRandom false turns these ids into prefabs. Loaded stones are
	/// appended to the current list, and existing entries are not removed here.
	/// </summary>
	public GameObject LoadFromStream(BinaryReader reader)
	{
		for(int headIndex = 0; headIndex < 8; headIndex++)
		{
			playersHeadId[headIndex] = reader.ReadInt32();
		}
		
		// Read before the stones exist, but resolved only after all of them are rebuilt, so
		// GetStone can find the stone by name.
		byte nextStoneName = reader.ReadByte();
		
		byte stonesCount = reader.ReadByte();
		
		if (stonesCount > 0)
		{
			for(int stoneIndex = 0; stoneIndex < stonesCount; stoneIndex++)
			{
				// Each stone is created with name -1, and its saved data is then loaded into its
				// StoneScript before its color is applied.
				GameObject stone = CreateStone(-1);
				StoneScript stoneScript = stone.GetComponent<StoneScript>();
				stoneScript.LoadFromStream(reader);
				
				SetColorForCurrentStone(stone, stoneScript.stoneColor);
			}
		}
		
		GameObject nextStone = null;
		
		// A byte value of 255 yields null. A name that matches none of the loaded stones also
		// yields null.
		nextStone = GetStone(nextStoneName);
		
		return nextStone;
	}
	
	/// <summary>
	/// GameObject.Find looks objects up by name. If "ForceArrow" or "AngularForceArrow" is missing,
	/// the GetComponent calls that follow fail on null.
	/// </summary>
	public void Awake()
	{
		checkStoneTime = 0.0f;
		instance = this;
		ice = GameObject.Find ("Ice");
		hackModel = GameObject.Find ("Hack");
		forceArrow = GameObject.Find ("ForceArrow");
		angularForceArrow = GameObject.Find ("AngularForceArrow");
		forceArrowScript = forceArrow.GetComponent <ForceArrowScript>();
		angularForceArrowScript = angularForceArrow.GetComponent <AngularForceArrowScript>();
		
		// One kinematic stone per side. CreatePlayerModels later attaches each one to that side's
		// skip.
		kinematicStone[0] = Instantiate(kinematicStonePrefab, Vector3.zero, Quaternion.identity) as GameObject;
		kinematicStone[1] = Instantiate(kinematicStonePrefab, Vector3.zero, Quaternion.identity) as GameObject;
		
		// The off-field position keeps the flag out of view. Its rotation looks along the +x axis.
		navigation_Flag = Instantiate(selFlag, new Vector3(-555.0f, -555.0f, -555.0f), Quaternion.LookRotation(new Vector3(270.0f, 0.0f, 0.0f))) as GameObject;
		
		// Head storage is allocated here, so SaveToStream, LoadFromStream and the head methods all
		// need Awake to have run first.
		playersHead = new GameObject[8];
        playersHeadId = new int[8];
	}
	
	/// <summary>
	/// Returns null for ids outside 0..4 for men and 0..3 for women. CreateHead would then receive
	/// a null prefab.
	/// </summary>
	public GameObject GetHeadPrefabById(int prefabId, bool forMen)
	{
		GameObject head = null;
		
		if (forMen)
		{
			switch (prefabId)
			{
				case 0:
					head = playerMenHeadPrefab1;
				break;
				
				case 1:
					head = playerMenHeadPrefab2;
				break;
				
				case 2:
					head = playerMenHeadPrefab3;
				break;
				
				case 3:
					head = playerMenHeadPrefab4;
				break;
				
				case 4:
					head = playerMenHeadPrefab5;
				break;
			}
		}
		else
		{
			switch (prefabId)
			{
				case 0:
					head = playerWomenHeadPrefab1;
				break;
				
				case 1:
					head = playerWomenHeadPrefab2;
				break;
				
				case 2:
					head = playerWomenHeadPrefab3;
				break;
				
				case 3:
					head = playerWomenHeadPrefab4;
				break;
			}
		}
		
		return head;
	}
	
	/// <summary>
	/// China and Japan always get the fixed id 2 for men or 3 for women, which is the same id that
	/// the random branch excludes for every other country.
	/// </summary>
	public int GetRandomHeadPrefabId(TeamCountry forCountry, bool forMen, int without)
	{
		if ((forCountry == TeamCountry.China)||(forCountry == TeamCountry.Japan))
		{
			if (forMen)
				return 2;
			else
				return 3;
		}
		
		// headMaxIndex is the exclusive upper bound for Random.Range. Men therefore draw from 0..4
		// and women from 0..3.
		int headMaxIndex = -1;
		int headMinIndex;
		
		if (forMen)
		{
			headMinIndex = 2; // Будем исключать приколистов и японцев
			headMaxIndex = 5;
		}
		else
		{
			headMinIndex = 3;
			headMaxIndex = 4;
		}
		
		int resultId = -1;
		
		while (resultId == -1)
		{
			// Redraws until the value avoids both without and headMinIndex. Men end up with
			// {0,1,3,4} and women with {0,1,2}, minus without, so at least two choices always
			// remain and the loop ends. Example: a man with without = 1 gets 0, 3 or 4.
			int randomHeadId = Random.Range(0, headMaxIndex);
			
			if (randomHeadId == without)
				continue;
			
			if ((randomHeadId == headMinIndex))
				continue;
				
			resultId = randomHeadId;
		}
		
		return resultId;
	}
		
	/// <summary>
	/// Each country maps to its own localization key. Any value not listed falls back to the USA
	/// name.
	/// </summary>
	public string GetCountryName(TeamCountry forCountry)
	{
		string name;
		
		switch (forCountry)
			
		{
		    
        	case TeamCountry.Russia:
				name = Localization.GetInstance().GetText("CountryName_Russia");
			break;
			
        	case TeamCountry.Canada:
				name = Localization.GetInstance().GetText("CountryName_Canada");
			break;
			
        	case TeamCountry.China:
				name = Localization.GetInstance().GetText("CountryName_China");
			break;
			
        	case TeamCountry.Denmark:
				name = Localization.GetInstance().GetText("CountryName_Denmark");
			break;
			
        	case TeamCountry.France:
				name = Localization.GetInstance().GetText("CountryName_France");
			break;
			
        	case TeamCountry.Germany:
				name = Localization.GetInstance().GetText("CountryName_Germany");
			break;
			
        	case TeamCountry.Japan:
				name = Localization.GetInstance().GetText("CountryName_Japan");
			break;
			
        	case TeamCountry.Norway:
				name = Localization.GetInstance().GetText("CountryName_Norway");
			break;
			
        	case TeamCountry.Sweden:
				name = Localization.GetInstance().GetText("CountryName_Sweden");
			break;
			
        	case TeamCountry.Switzerland:
				name = Localization.GetInstance().GetText("CountryName_Switzerland");
			break;
			
        	case TeamCountry.UK:
				name = Localization.GetInstance().GetText("CountryName_UK");
			break;
			
        	case TeamCountry.USA:
				name = Localization.GetInstance().GetText("CountryName_USA");
			break;
			
            // Unlisted countries share the USA key.
            default:
				name = Localization.GetInstance().GetText("CountryName_USA");
			break;
        }
        
        return name;
	}
	
	/// <summary>
	/// Applies body materials to the current turn side's models, then rebuilds their three heads
	/// from the team's four-slot block, rotating the block so the head at pusherIndex goes on the
	/// skip. pusherIndex is expected to be 0..3.
	/// </summary>
	public void UpdateSceneForPlayer(bool forFirst, int pusherIndex)
	{
		// Materials are set before the heads are rebuilt. CreateHead copies the head materials
		// from the prefab, so this step does not affect the new heads.
		ApplyMaterialForModels(forFirst);
		
		int currentPlayerIndex = GameManagerScript.getCurrentTurnOlayerIndex();
		
		int forPlayerHeadIndex;
		
		// Base slot of the team's block in playersHead: 0 for the first team, 4 for the second.
		if (forFirst)
			forPlayerHeadIndex = 0;
		else
			forPlayerHeadIndex = 4;
			
		// The skip's head. The first sweeper gets the next slot and the second sweeper the one
		// after, both wrapping within the block of four.
		GameObject skipHead = playersHead[forPlayerHeadIndex + pusherIndex];
	
		// Wraps past the end of the block. Example: base 4 with pusherIndex 3 gives skip slot 7,
		// and 8 exceeds 7, so the first sweeper gets slot 4.
		int firstIndex = forPlayerHeadIndex + pusherIndex + 1;
		
		if (firstIndex > forPlayerHeadIndex + 3)
		{
			firstIndex = forPlayerHeadIndex;
		}
		
		GameObject firstHead = playersHead[firstIndex];
		
		// Same example: 4 + 3 + 2 = 9 exceeds 7, so 4 + (9 - 7) - 1 = 5. With pusherIndex 2, the
		// value 8 wraps to 4 + 1 - 1 = 4.
		int secondIndex = forPlayerHeadIndex + pusherIndex + 2;
		
		if (secondIndex > forPlayerHeadIndex + 3)
		{
			secondIndex = forPlayerHeadIndex + (secondIndex - (forPlayerHeadIndex + 3)) - 1;
		}
		
		GameObject secondHead = playersHead[secondIndex];
		
		// The heads come from the team chosen by forFirst, but they are placed on the models of
		// the side whose turn it is.
		CreateHead(playerSkip[currentPlayerIndex], skipHead);
		CreateHead(playerFirst[currentPlayerIndex], firstHead);
		CreateHead(playerSecond[currentPlayerIndex], secondHead);
	}
	
	/// <summary>
	/// Either randomizes both teams' heads, or turns the existing playersHeadId values (for
	/// example, ones restored by LoadFromStream) into prefabs. Each team uses its own sex flag.
	/// </summary>
	public void SetModelHeadPrefab(bool isRandom, bool isFirstPlayerSexMale, bool isSecondPlayerSexMale)
	{	
		// The random path also overwrites playersHeadId, so a later save stores the heads chosen
		// here.
		if (isRandom)
		{
			GetRandomHeads(true, isFirstPlayerSexMale);
			GetRandomHeads(false, isSecondPlayerSexMale);
		}
		else
		{
			// Ids outside the valid range leave null in the slot.
			for (int playerIndex = 0; playerIndex < 4; playerIndex++)
			{
				playersHead[playerIndex] = GetHeadPrefabById(playersHeadId[playerIndex], isFirstPlayerSexMale);
			}
			
			for (int playerIndex = 4; playerIndex < 8; playerIndex++)
			{
				playersHead[playerIndex] = GetHeadPrefabById(playersHeadId[playerIndex], isSecondPlayerSexMale);
			}
		}
	}
	
	/// <summary>
	/// The country comes from forFirst, while the sex and the three models come from the current
	/// turn side's index.
	/// </summary>
	public void ApplyMaterialForModels(bool forFirst)
	{
		int currentPlayerIndex = GameManagerScript.getCurrentTurnOlayerIndex ();
		
		TeamCountry country;      
		if(forFirst)
			country = Global.firstCountry;
		else
			country = Global.secondCountry;

		
		// Each of the three renderers found in CreatePlayerModels receives the same body material.
		SetMaterialForModel(skipHumanMesh[currentPlayerIndex], country, Global.teamsSexType[currentPlayerIndex]);
		SetMaterialForModel(firstHumanMesh[currentPlayerIndex], country, Global.teamsSexType[currentPlayerIndex]);
		SetMaterialForModel(secondHumanMesh[currentPlayerIndex], country, Global.teamsSexType[currentPlayerIndex]);
	}
	
	/// <summary>
	/// StoneColor.None leaves both stones unchanged. Any other value recolors the given stone and
	/// the current turn side's kinematic stone with the same material.
	/// </summary>
	public void SetColorForCurrentStone(GameObject stone, StoneColor stoneColor){
		if (stoneColor != StoneColor.None)
		{
			// The current turn index picks which of the two kinematic stones to recolor. During
			// LoadFromStream this happens once for each stone loaded.
			int currentPlayerIndex = GameManagerScript.getCurrentTurnOlayerIndex ();
			
			switch(stoneColor)
	        {   
				case StoneColor.Yellow:
					stone.renderer.material = Resources.Load ("StoneMaterials/YellowStone") as Material;
					kinematicStone[currentPlayerIndex].renderer.material = Resources.Load("StoneMaterials/YellowStone") as Material;
				break;
				
				case StoneColor.Green:
					stone.renderer.material = Resources.Load ("StoneMaterials/GreenStone") as Material;
					kinematicStone[currentPlayerIndex].renderer.material = Resources.Load("StoneMaterials/GreenStone") as Material;
				break;
				
				case StoneColor.Blue:
					stone.renderer.material = Resources.Load ("StoneMaterials/BlueStone") as Material;
					kinematicStone[currentPlayerIndex].renderer.material = Resources.Load("StoneMaterials/BlueStone") as Material;
				break;
				
				case StoneColor.Red:
					stone.renderer.material = Resources.Load ("StoneMaterials/RedStone") as Material;
					kinematicStone[currentPlayerIndex].renderer.material = Resources.Load("StoneMaterials/RedStone") as Material;
				break;
				
				// Unlisted colors fall back to the red material.
				default:
					stone.renderer.material = Resources.Load ("StoneMaterials/RedStone") as Material;
					kinematicStone[currentPlayerIndex].renderer.material = Resources.Load("StoneMaterials/RedStone") as Material;
				break;
			}
		}
	}
	
	/// <summary>
	/// Fills the team's four head slots. Slot 0 comes from the preset id, and slots 1..3 are drawn
	/// at random under repeat limits. Then playersHead and playersHeadId are both written for the
	/// block that starts at 0 or 4.
	/// </summary>
	public void GetRandomHeads(bool forFirst, bool forMen)
	{
		TeamCountry forCountry;
		
		int[] randomHeadsArr = new int[4];
		
		int startPlayerIndex;
		
		int forbidden;
		
		int defaultMalayaGolovaId;
		
		// For men, draws fall in 0..4 and id 2 is rejected. For women, draws fall in 0..3 and id 3
		// is rejected.
		if (forMen)
		{
			defaultMalayaGolovaId = 2;
			forbidden = 5;
		}
		else
		{
			defaultMalayaGolovaId = 3;
			forbidden = 4;
		}
				
		// Slot 0 of the working array is the preset id and is never redrawn.
		if (forFirst)
		{
			startPlayerIndex = 0;
			forCountry = Global.firstCountry;
			randomHeadsArr[0] = firstPlayerHead0Id;
		}
		else
		{
			startPlayerIndex = 4;
			forCountry = Global.secondCountry;
			randomHeadsArr[0] = secondPlayerHead0Id;
		}
		
		// China and Japan teams get the single fixed head in all four slots, and the random slot
		// filling is skipped.
		if ((forCountry == TeamCountry.China)||(forCountry == TeamCountry.Japan))
		{
			for (int playerIndex = startPlayerIndex; playerIndex < startPlayerIndex + 4; playerIndex++)
			{
				if (forMen)
				{
					playersHead[playerIndex] = playerMenHeadPrefab3;
					playersHeadId[playerIndex] = 2;
				}
				else
				{
					playersHead[playerIndex] = playerWomenHeadPrefab4;
					playersHeadId[playerIndex] = 3;
				}
			}
				
			return;
		}
		
		// Slots 1..3 are filled in order. A draw that breaks a rule is thrown away and the same
		// slot is drawn again.
		int currHeadSlot = 1;
		
		while (currHeadSlot < 4)
		{			
			// Random.Range with integers excludes its upper bound, so men draw 0..4 and women draw
			// 0..3.
			int randomHeadId = Random.Range(0, forbidden);
			
			if (randomHeadId == defaultMalayaGolovaId)
			{
				continue;
			}
			
			// Counts how often the drawn id already appears in all four array entries, including
			// the preset slot 0.
			int repeateCount = 0;
			
			// Sci-Fi мужская верблюжью голова должна быть не больше одного раза
			for ( int headIndex = 0; headIndex < 4; headIndex++)
			{
				if (randomHeadsArr[headIndex] == randomHeadId)
				{
					repeateCount++;
				}
			}

            // For men, id 1 is accepted only if it does not appear yet, so it shows up at most
            // once. Other ids are accepted while they appear fewer than two times.
            if (randomHeadId == 1 && forMen)
            {
                if (repeateCount < 1)
                {
                    randomHeadsArr[currHeadSlot] = randomHeadId;

                    currHeadSlot++;
                }
            }
            else
            {
                if (repeateCount < 2)
                {
                    randomHeadsArr[currHeadSlot] = randomHeadId;

                    currHeadSlot++;
                }
            }
		}
		
		// Converts the chosen ids to prefabs for this team's four slots in playersHead.
		playersHead[startPlayerIndex] = GetHeadPrefabById(randomHeadsArr[0], forMen);

		for (int headIndex = startPlayerIndex + 1; headIndex < startPlayerIndex + 4; headIndex++)
		{
			playersHead[headIndex] = GetHeadPrefabById(randomHeadsArr[headIndex - startPlayerIndex], forMen);
		}
		
		// Stores the chosen ids as well, so that SaveToStream and the non-random path of
		// SetModelHeadPrefab reproduce these heads.
		for (int headIndex = startPlayerIndex; headIndex < startPlayerIndex + 4; headIndex++)
		{
			playersHeadId[headIndex] = randomHeadsArr[headIndex - startPlayerIndex];
		}
	}
	
	
	/// <summary>
	/// Builds, for each side, a skip and two sweeper instances from that side's male or female body
	/// prefab, registers their clips, and attaches the kinematic stone to the skip.
	/// </summary>
	public void CreatePlayerModels()
	{
		// The skip of side 0 existing means the models are already built, so later calls return
		// without doing anything.
		if (playerSkip[0] != null)
			return;
			
		// Allocated before the loop. Each side fills its four sweep entries at index side * 4.
		sweepAnim = new AnimationState[8];
		
		GameObject[] playerBodyPrefab = new GameObject[2];
		
		string[] humanModelName = new string[2];
		
		Mesh[] playerBodyMesh = new Mesh[2];
		
		// Index 0 and 1 are the two sides. Global.teamsSexType chooses between the men's and
		// women's prefabs and meshes.
		for (int forPlayer = 0; forPlayer < 2; forPlayer++)
		{
			if (Global.teamsSexType[forPlayer] == TeamSexType.Male)
				playerBodyPrefab[forPlayer] = playerMenBodyPrefab;
			else
				playerBodyPrefab[forPlayer] = playerWomenBodyPrefab;
			
			// The skip starts at the origin with a 180-degree turn.
			// ApplySkipPositionForStartStonePosition later moves it into place.
			playerSkip[forPlayer]   = Instantiate(playerBodyPrefab[forPlayer], Vector3.zero, skipStartRotation) as GameObject;
			playerFirst[forPlayer]  = Instantiate(playerBodyPrefab[forPlayer], firstStartPosition, firstStartRotation) as GameObject;
			playerSecond[forPlayer] = Instantiate(playerBodyPrefab[forPlayer], secondStartPosition, secondStartRotation) as GameObject;
			
			// The child name "man" or "woman" must exist in the body prefab, because the renderer
			// lookups below depend on it.
			if (Global.teamsSexType[forPlayer] == TeamSexType.Male)
			{
				humanModelName[forPlayer] = "man";
				playerBodyMesh[forPlayer] = playerMenBodyFlipMesh;
			}
			else
			{
				humanModelName[forPlayer] = "woman";
				playerBodyMesh[forPlayer] = playerWomenBodyFlipMesh;
			}
			
			// The returned children are what SetMaterialForModel paints later.
			skipHumanMesh[forPlayer]    = GFunc.GetChildByName (playerSkip[forPlayer], humanModelName[forPlayer]);
			firstHumanMesh[forPlayer]   = GFunc.GetChildByName (playerFirst[forPlayer], humanModelName[forPlayer]);
			secondHumanMesh[forPlayer]  = GFunc.GetChildByName (playerSecond[forPlayer], humanModelName[forPlayer]);
			
			playerSkip[forPlayer].name = "Skip";
			playerFirst[forPlayer].name = "First";
			playerSecond[forPlayer].name = "Second";
			
			// Mirrors the skip and the first sweeper. These two get the flip mesh below, and the
			// second sweeper keeps its original mesh and scale.
			playerSkip[forPlayer].transform.localScale   = new Vector3(-1.0f, 1.0f, 1.0f);
			playerFirst[forPlayer].transform.localScale  = new Vector3(-1.0f, 1.0f, 1.0f);
			
			// The swap uses sharedMesh, so every mirrored instance refers to the same flip mesh
			// asset.
			skipHumanMesh[forPlayer].GetComponent<SkinnedMeshRenderer>().sharedMesh = playerBodyMesh[forPlayer];
			firstHumanMesh[forPlayer].GetComponent<SkinnedMeshRenderer>().sharedMesh = playerBodyMesh[forPlayer];
			
			// The clip names given here are the ones that CrossFadeSweepers, SetAnimationVelMode
			// and ResetSkipAnimation look up.
			playerSkip[forPlayer].animation.AddClip(jumpClip, "jump");
			playerSkip[forPlayer].animation.AddClip(slideClip, "slide");
			playerSkip[forPlayer].animation.AddClip(dropClip, "drop");
			
			playerFirst[forPlayer].animation.AddClip(moveDownClip, "moveDown");
			playerFirst[forPlayer].animation.AddClip(moveUpClip, "moveUp");
			playerFirst[forPlayer].animation.AddClip(sweepLeftClip, "sweepLeft");
			playerFirst[forPlayer].animation.AddClip(sweepRightClip, "sweepRight");
			playerFirst[forPlayer].animation.AddClip(sweepMove1_1Clip, "sweepMove1_1");
			playerFirst[forPlayer].animation.AddClip(sweepMove1_2Clip, "sweepMove1_2");
			playerFirst[forPlayer].animation.AddClip(sweepMove1_3Clip, "sweepMove1_3");
			playerFirst[forPlayer].animation.AddClip(sweepMove1_4Clip, "sweepMove1_4");
			playerFirst[forPlayer].animation.AddClip(sweepMove2_1Clip, "sweepMove2_1");
			playerFirst[forPlayer].animation.AddClip(sweepMove2_2Clip, "sweepMove2_2");
			
			playerSecond[forPlayer].animation.AddClip(moveDownClip, "moveDown");
			playerSecond[forPlayer].animation.AddClip(moveUpClip, "moveUp");
			playerSecond[forPlayer].animation.AddClip(sweepLeftClip, "sweepLeft");
			playerSecond[forPlayer].animation.AddClip(sweepRightClip, "sweepRight");
			playerSecond[forPlayer].animation.AddClip(sweepMove1_1Clip, "sweepMove1_1");
			playerSecond[forPlayer].animation.AddClip(sweepMove1_2Clip, "sweepMove1_2");
			playerSecond[forPlayer].animation.AddClip(sweepMove1_3Clip, "sweepMove1_3");
			playerSecond[forPlayer].animation.AddClip(sweepMove1_4Clip, "sweepMove1_4");
			playerSecond[forPlayer].animation.AddClip(sweepMove2_1Clip, "sweepMove2_1");
			playerSecond[forPlayer].animation.AddClip(sweepMove2_2Clip, "sweepMove2_2");
			
			// Skip clips play once, except slide, which loops until something else plays.
			playerSkip[forPlayer].animation.wrapMode = WrapMode.Once;
			playerSkip[forPlayer].animation["slide"].wrapMode = WrapMode.Loop;
			
			playerFirst[forPlayer].animation.wrapMode  = WrapMode.Once;
			playerSecond[forPlayer].animation.wrapMode = WrapMode.Once;
			
			// sweepMove2_1 and sweepMove2_2 are layered additively on the sweepers.
			playerFirst[forPlayer].animation["sweepMove2_1"].blendMode = AnimationBlendMode.Additive;
			playerSecond[forPlayer].animation["sweepMove2_1"].blendMode = AnimationBlendMode.Additive;
			
			playerFirst[forPlayer].animation["sweepMove2_2"].blendMode = AnimationBlendMode.Additive;
			playerSecond[forPlayer].animation["sweepMove2_2"].blendMode = AnimationBlendMode.Additive;
			
			// Doubles the walking clip speed. SetAnimationVelMode later overwrites these speeds
			// along with all the others.
			playerFirst[forPlayer].animation["moveDown"].speed = 2.0f;
			playerFirst[forPlayer].animation["moveUp"].speed = 2.0f;
			
			playerSecond[forPlayer].animation["moveDown"].speed = 2.0f;
			playerSecond[forPlayer].animation["moveUp"].speed = 2.0f;
			
			// Keeps the four sweep states per side so they can be driven directly through
			// sweepAnim.
			sweepAnim[forPlayer * 4]     = playerFirst[forPlayer].animation["sweepLeft"];
			sweepAnim[forPlayer * 4 + 1] = playerFirst[forPlayer].animation["sweepRight"];
			sweepAnim[forPlayer * 4 + 2] = playerSecond[forPlayer].animation["sweepLeft"];
			sweepAnim[forPlayer * 4 + 3] = playerSecond[forPlayer].animation["sweepRight"];
			
			// The sweep states go on layer 1 at full weight and hold their last frame
			// (ClampForever).
			for (int i = forPlayer * 4; i < 4 + forPlayer * 4; i++)
			{
				sweepAnim[i].layer = 1;
				sweepAnim[i].weight = 1.0f;
				sweepAnim[i].wrapMode = WrapMode.ClampForever;
				sweepAnim[i].blendMode = AnimationBlendMode.Blend;
			}
			
			// The named marker child of the skip becomes the anchor for that side's kinematic
			// stone.
			skipStoneTransform[forPlayer] =  GFunc.GetChildByName (playerSkip[forPlayer], "METKA KAMEN").transform;
			
			// The kinematic stone is attached to the marker with zero offset and a fixed local
			// rotation, so it follows the skip's animation.
			kinematicStone[forPlayer].transform.parent = skipStoneTransform[forPlayer];
			kinematicStone[forPlayer].transform.localPosition = Vector3.zero;
			kinematicStone[forPlayer].transform.localRotation = Quaternion.Euler(270.0f, 180.0f, 0.0f);
		}	
	}
	
	/// <summary>
	/// Cross-fades both sweepers of the current turn side to the same clip. animName must be one of
	/// the names registered in CreatePlayerModels.
	/// </summary>
	public void CrossFadeSweepers(string animName)
	{
		int currentPlayerIndex = GameManagerScript.getCurrentTurnOlayerIndex ();
		
		playerFirst[currentPlayerIndex].animation.CrossFade(animName);		
		playerSecond[currentPlayerIndex].animation.CrossFade(animName);		
	}
	
	/// <summary>
	/// Replaces the body's "Head" child. A temporary copy of the prefab is spawned, its skinned
	/// mesh is copied onto the body's own bones, and the copy is then destroyed.
	/// </summary>
	public GameObject CreateHead(GameObject rootObject, GameObject headPrefab)
	{
		GameObject bodyHead = null;
		
		// Unity's Destroy takes effect at the end of the frame, so the old head is still present
		// until then.
		GameObject oldHead = GFunc.GetChildByName(rootObject, "Head");
		
		if (oldHead)
			Destroy(oldHead);
			
		// Only this temporary instance's SkinnedMeshRenderer is used. It must have one in its
		// hierarchy.
		GameObject head = Instantiate(headPrefab, Vector3.zero, Quaternion.identity) as GameObject;
        // The new object is named "Head", so the next call to CreateHead finds it and removes it.
        bodyHead = AddSkinnedObject("Head", head.GetComponentInChildren<SkinnedMeshRenderer>(), rootObject);
        bodyHead.transform.localScale = Vector3.one;
        // Follows the visibility flag last set by ShowHumanModels.
        bodyHead.GetComponent<SkinnedMeshRenderer>().enabled = showHumanModels;
        
        // Only the template is destroyed. The copy shares its mesh but binds to the body's bones.
        Destroy(head);
		
		return bodyHead;
	}
	
	/// <summary>
	/// Creates an empty child under rootObj with a new SkinnedMeshRenderer. Its bones are rebound
	/// by name to transforms inside rootObj, so the head deforms with the body's skeleton.
	/// </summary>
	GameObject AddSkinnedObject(string objName, SkinnedMeshRenderer smr, GameObject rootObj)
    {
        GameObject bodyHead = new GameObject(objName);
        bodyHead.transform.parent = rootObj.transform;

        SkinnedMeshRenderer headSMR = bodyHead.AddComponent<SkinnedMeshRenderer>();

        // One slot per source bone, in the same order, because the mesh's bone weights refer to
        // bones by index.
        Transform[] bones = new Transform[smr.bones.Length];

        // A bone name that has no match under rootObj leaves null in that slot.
        for (int i = 0; i < smr.bones.Length; i++)
        {
            bones[i] = FindChildByName(smr.bones[i].name, rootObj.transform);
        }

        headSMR.bones = bones;
        // The mesh asset is shared with the prefab, not duplicated.
        headSMR.sharedMesh = smr.sharedMesh;
        headSMR.materials = smr.materials;

        return bodyHead;
    }

    /// <summary>
    /// Returns the root itself if its name matches. Otherwise it returns the first descendant with
    /// the name, in the order GetComponentsInChildren returns them, or null when nothing matches.
    /// </summary>
    Transform FindChildByName(string objName, Transform ThisGObj)
    {
        if (ThisGObj.name == objName)
        {
            return ThisGObj.transform;
        }

        // This array also contains the root, which the check above has already handled.
        Transform[] ThisGObjTransforms = ThisGObj.GetComponentsInChildren<Transform>();

        foreach (Transform itemGobj in ThisGObjTransforms)
        {
            if (itemGobj.name == objName)
            {
                return itemGobj;
            }
        }

        return null;
    }
    
    /// <summary>
    /// Any sex other than Male uses the women's materials. A country with no case leaves the
    /// material unchanged.
    /// </summary>
    public void SetMaterialForModel(GameObject obj, TeamCountry country, TeamSexType teamSex)
    {
    	if (teamSex == TeamSexType.Male)
    	{
			switch (country)
    		{
				case TeamCountry.Russia:
					obj.renderer.material = RussianMenBodyMat;
				break;
				
				case TeamCountry.Canada:
					obj.renderer.material = CanadaMenBodyMat;
				break;
				
				case TeamCountry.China:
					obj.renderer.material = ChinaMenBodyMat;
				break;
				
				case TeamCountry.Denmark:
					obj.renderer.material = DenmarkMenBodyMat;
				break;
				
				case TeamCountry.France:
					obj.renderer.material = FranceMenBodyMat;
				break;
				
				case TeamCountry.Germany:
					obj.renderer.material = GermanyMenBodyMat;
				break;
				
				case TeamCountry.Japan:
					obj.renderer.material = JapanMenBodyMat;
				break;
				
				case TeamCountry.Norway:
					obj.renderer.material = NorwayMenBodyMat;
				break;
				
				case TeamCountry.Sweden:
					obj.renderer.material = SwedenMenBodyMat;
				break;
				
				case TeamCountry.Switzerland:
					obj.renderer.material = SwitzerlandMenBodyMat;
				break;
				
				case TeamCountry.UK:
					obj.renderer.material = UKMenBodyMat;
				break;
				
				case TeamCountry.USA:
					obj.renderer.material = USAMenBodyMat;
				break;   
			} 
		} 
		else  
		{
			switch (country) 
    		{
				case TeamCountry.Russia: 
					obj.renderer.material = RussianWomenBodyMat;
				break;
				    
				case TeamCountry.Canada:
					obj.renderer.material = CanadaWomenBodyMat;
				break;
				 
				case TeamCountry.China:
					obj.renderer.material = ChinaWomenBodyMat;
				break;
				  
				case TeamCountry.Denmark:
					obj.renderer.material = DenmarkWomenBodyMat;
				break;
				 
				case TeamCountry.France:
					obj.renderer.material = FranceWomenBodyMat;    
				break;
				  
				case TeamCountry.Germany: 
					obj.renderer.material = GermanyWomenBodyMat;
				break;
 
				case TeamCountry.Japan:
					obj.renderer.material = JapanWomenBodyMat;
				break; 

				case TeamCountry.Norway:
					obj.renderer.material = NorwayWomenBodyMat;
				break; 

				case TeamCountry.Sweden:
					obj.renderer.material = SwedenWomenBodyMat;
				break; 
 
				case TeamCountry.Switzerland:
					obj.renderer.material = SwitzerlandWomenBodyMat;
				break; 
				  
				case TeamCountry.UK: 
					obj.renderer.material = UKWomenBodyMat;
				break; 
				   
				case TeamCountry.USA: 
					obj.renderer.material = USAWomenBodyMat;
				break;   
			} 
		}
    } 
    
	/// <summary>
	/// Returns null when no stone prefab is assigned. Otherwise the new stone is added at the end
	/// of both lists and of StoneSmothMove.stonesData, so the three stay at the same indices.
	/// </summary>
	public GameObject CreateStone(int stoneName)
	{
		// The implicit bool conversion on a Unity Object is false for an unassigned or destroyed
		// prefab.
		if (stonePrefab)
		{
			// Every stone is created at startPosition with a 90-degree turn about y.
			GameObject stone = Instantiate(stonePrefab, startPosition, Quaternion.Euler(0, 90, 0)) as GameObject;
			stonesScript.Add( stone.GetComponent<StoneScript>());
			stonesScript[stonesScript.Count - 1].stoneName = stoneName;
			stones.Add(stone);
			// The MoveCube component is created here and registered, and DeleteStones clears those
			// registrations.
			StoneSmothMove.stonesData.Add(stone.AddComponent<MoveCube>());
			return stone;
		}
		else
			return null;
	}
	
	/// <summary>
	/// Finds the stone by reference and removes it from both lists at the same index. A stone that
	/// is not in the list is neither removed nor destroyed.
	/// </summary>
	public void DeleteStone(GameObject stone)
    {
        if (stone)
        {
            for (int i = 0; i < stones.Count; i++)
            {
                if (stones[i] == stone)
                {
                    // In multiplayer, StoneSmothMove is told the index before the lists shift.
                    if (Global.gameMode == GameMode.Multiplayer)
                        StoneSmothMove.onDestroyStone(i);

                    // Removing from both lists at index i keeps them aligned.
                    stonesScript.RemoveAt(i);
                    Destroy(stone);
                    stones.RemoveAt(i);
                    break;
                }
            }
            stone = null;
        }
    }
	
	/// <summary>
	/// Returns the first stone whose StoneScript name matches, or null when there is none.
	/// </summary>
	public GameObject GetStone(int stoneName)
	{
		// 255 is the "no stone" byte written by SaveToStream.
		if (stoneName == 255)
		{
			return null;
		}
		
		for (int i = 0; i < stones.Count; i++)
		{
			GameObject stone = stones[i];
			
			StoneScript stoneScript = stone.GetComponent<StoneScript>();
			
			if (stoneScript.stoneName == stoneName)
			{
				return stone;
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// Destroys every stone and empties both lists and StoneSmothMove.stonesData together.
	/// </summary>
	public void DeleteStones()
    {
        for (int i = 0; i < stones.Count; i++)
        {
            GameObject stone = stones[i];
            Destroy(stone);
        }
        
        // The lists are cleared once after the loop, so the loop indices stay valid while it runs.
        stonesScript.Clear();
        StoneSmothMove.stonesData.Clear();
        stones.Clear();
    }
	
	/// <summary>
	/// Counts stones flagged out of play. PlayerName.None counts them for every player.
	/// </summary>
	public int GetMoveOutStoneCount(PlayerName plName)
    {
        int count = 0;
        for (int i = 0; i < stones.Count; i++)
        {
            GameObject stone = stones[i];
            StoneScript s = stone.GetComponent<StoneScript>();
            if (s.isOut)
            {
                // A stone counts when no player filter is given or when its owner matches.
                if (plName == PlayerName.None || plName == s.playerName)
                {
                    count++;
                }
            }
        }

        return count;
    }
    
	/// <summary>
	/// Scores only when plName owns the stone nearest the centre inside 1.945. It then counts
	/// plName's stones that are strictly closer than the opponent's nearest stone in the house, or
	/// closer than 1.945 if the opponent has none there.
	/// </summary>
	public int GetPlayerScore(PlayerName plName)
	{
		int score = 0;
		
		// With PlayerName.None, this is the nearest stone of any owner inside the house.
		GameObject nearStone = GetNearStone(PlayerName.None);
		
		if (( nearStone )&&(nearStone.GetComponent<StoneScript>().playerName == plName))
		{
			// PlayerName.First maps to Second, and every other value maps to First.
			PlayerName enemyPlayer = PlayerName.First;
			
			if (plName == PlayerName.First)
				enemyPlayer = PlayerName.Second;
				
			nearStone = GetNearStone(enemyPlayer);
			
			// When the opponent has no stone in the house, the house edge becomes the threshold.
			float eneyDistance = houseRadius + stoneRadius;
			
			if (nearStone)
			{
				eneyDistance = Vector3.Distance(nearStone.transform.position, houseCenter);
			}
			
			// Example: plName's stones at 0.3, 1.0 and 2.5 from the centre, with the opponent's
			// nearest at 1.2, score 2. With no opponent stone in the house, the threshold is 1.945
			// and the score is still 2.
			for(int i = 0; i < stones.Count; i++)
    		{
				GameObject stone = stones[i];
				
				StoneScript stoneScript = stone.GetComponent<StoneScript>();
				
				if (stoneScript.playerName != plName)
					continue;
				
				// Strictly less, so a stone exactly as close as the opponent's does not score.
				if (Vector3.Distance(stone.transform.position, houseCenter) < eneyDistance)
				{
					score++;
				}
			}
		}
		
		return score;
	}
	   
	/// <summary>
	/// Removes every stone marked isOut from both lists and destroys it.
	/// </summary>
	public void DeleteMoveOutStones()
    {
        int i = 0;
        // The index moves forward only when nothing was removed, because RemoveAt shifts the next
        // stone into slot i.
        while (i < stones.Count)
        {
            GameObject stone = stones[i];
            StoneScript script = stone.GetComponent <StoneScript>();
            if (script.isOut)
            {
                // As in DeleteStone, StoneSmothMove is notified with the index before the removal.
                if (Global.gameMode == GameMode.Multiplayer)
                {
                    StoneSmothMove.onDestroyStone(i);
                }
                stonesScript.RemoveAt(i);
                Destroy(stone);
                stones.RemoveAt(i);
            }
            else
            {
                i++;
            }
        }
    }
	
	/// <summary>
	/// Asks every stone to store its current position. MoveStonesToOldPosition restores those
	/// positions later.
	/// </summary>
	public void SaveStonesPosition()
	{
		for(int i = 0; i < stones.Count; i++)
		{
			GameObject stone = stones[i];
			StoneScript stoneScript = stone.GetComponent<StoneScript>();
			
			stoneScript.SavePosition();
		}
	}
	
	/// <summary>
	/// Zeroes linear and angular velocity. Every stone needs a Rigidbody.
	/// </summary>
	public void StopAllStones()
	{
		for(int i = 0; i < stones.Count; i++)
		{
			GameObject stone = stones[i];
			
			stone.rigidbody.velocity = Vector3.zero;
			stone.rigidbody.angularVelocity = Vector3.zero;
		}
	}
	
	/// <summary>
	/// Puts every stone back at its saved position and brings it back into play with physics on,
	/// stopped and visible, which undoes what CheckMoveOutStones did to stones that left the field.
	/// </summary>
	public void MoveStonesToOldPosition()
	{
		for(int i = 0; i < stones.Count; i++)
		{
			GameObject stone = stones[i];
			
			StoneScript stoneScript = stone.GetComponent<StoneScript>();
			
			stoneScript.MoveToOldPosition();
			
			// The out flag is cleared before physics is turned back on.
			stoneScript.isOut = false;
			
			stoneScript.SetPhysicalActive(true);
			
			stoneScript.StopStone();
            stoneScript.SetVisible(true);
		}
	}
	
	/// <summary>
	/// Every 0.5 seconds of accumulated Time.deltaTime, records for each stone how far it moved
	/// since the previous sample. IsStonesMoving and IsStonesMovigWithoutCheck read these values.
	/// </summary>
	public void FixedUpdate()
    {
		// Inside FixedUpdate, Time.deltaTime is the fixed timestep. At 0.02 s, for example, a
		// sample is taken every 25 steps.
		if (checkStoneTime > 0.0f)
		{
			checkStoneTime -= Time.deltaTime;
		}
		
		if (checkStoneTime <= 0.0f)
		{
			// The timer starts at 0, so the first FixedUpdate samples immediately.
			checkStoneTime = 0.5f;
			
			for (int i = 0; i < stones.Count; i++)
	        {
	            GameObject stone = stones[i];
	            
	            StoneScript stoneScript = stone.GetComponent<StoneScript>();
	            
	            // Vector3.zero means the stone has not been sampled yet, and Infinity is stored so
	            // that it counts as moving.
	            if (stoneScript.lastMovePosition != Vector3.zero)
	            {
	            	if (Global.gameMode == GameMode.Multiplayer)
	            	{
		            	// In multiplayer, only the first player measures real displacement. The
		            	// other side always stores Infinity.
		            	if (NetworkLayer.isCurrentPlayerFirst)
		            	{
		            		stoneScript.lastMoveDistance = Vector3.Distance(stoneScript.lastMovePosition, stone.transform.position);
						}
						else
						{
							stoneScript.lastMoveDistance = Mathf.Infinity;
						}
					}
					else
					{
						stoneScript.lastMoveDistance = Vector3.Distance(stoneScript.lastMovePosition, stone.transform.position);
					}
				}
	            else
	            {
	            	stoneScript.lastMoveDistance = Mathf.Infinity;
				}
	               
	            // The current position becomes the base for the next sample, 0.5 seconds later.
	            stoneScript.lastMovePosition = stone.transform.position;
	        }
		}
	}

	/// <summary>
	/// True while stones should be treated as still moving. An active MultiplayerPlayControl.out_tm
	/// moves the current side's players far off the field and reports moving.
	/// </summary>
	public bool IsStonesMoving() {
		// отки и смещения начинаются не сразу после старта, над этим ставится задержка на случай таких обновлений
		if (MultiplayerPlayControl.out_tm > 0) {
			// The off-field point is the same one used for the navigation flag in Awake.
			int currentPlayerIndex = GameManagerScript.getCurrentTurnOlayerIndex ();
			playerSkip[currentPlayerIndex].transform.position = new Vector3(-555.0f, -555.0f, -555.0f);
			playerFirst[currentPlayerIndex].transform.position = new Vector3(-555.0f, -555.0f, -555.0f);
			playerSecond[currentPlayerIndex].transform.position = new Vector3(-555.0f, -555.0f, -555.0f);
			return true;
		}
		// A stone counts as moving when its last sampled displacement is over 0.01, which is more
		// than 0.02 units per second across a 0.5-second window.
		float lastMoveDistantce;
		for (int i = 0; i < stones.Count; i++)
        {
            GameObject stone = stones[i];
            
            StoneScript stoneScript = stone.GetComponent<StoneScript>();
            if(stone.transform.position.y < -1) //отлетевшие камни не мешают готовить очередной боддаун
            	continue;
            // A stone that has not been sampled defaults to Infinity, so it counts as moving.
            lastMoveDistantce = Mathf.Infinity;
            if (stoneScript.lastMovePosition != Vector3.zero)
            {
            	lastMoveDistantce = stoneScript.lastMoveDistance;
			}
			
			// Offline, or on the side whose turn it is, the sampled displacements decide the
			// result.
			if (PhotonNetwork.offlineMode || (!PhotonNetwork.offlineMode && NetworkLayer.isOnTurnSide())) {
            	if (lastMoveDistantce > 0.01f)
            	{
            		return true;
				}
			}
			else if (!PhotonNetwork.offlineMode && !NetworkLayer.isOnTurnSide()) {
				// On the side whose turn it is not, the first stone above y = -1 settles the
				// result, based on whether StoneSmothMove.timeLine still holds entries.
				if(StoneSmothMove.timeLine.Count == 0)
					return false;
				else
					return true;
			}
        }
		// In multiplayer with the other player still connected, any of these three waiting states
		// also counts as moving.
		if (Global.gameMode == GameMode.Multiplayer)
		if (MasterNetwork.isOtherPlayerDisconnected == false)
		if (NetworkLayer.currentNetworkGameStatus == NetworkLayer.NetworkGameStatus.WaitingSynchroImpulse
		|| NetworkLayer.currentNetworkGameStatus == NetworkLayer.NetworkGameStatus.WaitingGoodPing
		|| NetworkLayer.currentNetworkGameStatus == NetworkLayer.NetworkGameStatus.WaitOtherDisconnectedPlayer
		) 
			return true;
		return false;
	}
	
	/// <summary>
	/// Same displacement test as IsStonesMoving (over 0.01 per sample, unsampled counts as moving),
	/// without the network states or the out_tm check.
	/// </summary>
	public bool IsStonesMovigWithoutCheck()
	{
		for (int i = 0; i < stones.Count; i++)
        {
            GameObject stone = stones[i];
            
            StoneScript stoneScript = stone.GetComponent<StoneScript>();
            if(stone.transform.position.y < -1) //отлетевшие камни не мешают готовить очередной боддаун
            	continue;
            float lastMoveDistantce = Mathf.Infinity;
            if (stoneScript.lastMovePosition != Vector3.zero)
            {
            	lastMoveDistantce = stoneScript.lastMoveDistance;
			}
			
            // True as soon as any stone above y = -1 is over the threshold.
            if (lastMoveDistantce > 0.01f)
            {
            	return true;
			}
        }
		return false;
	}
	
	/// <summary>
	/// Flags every stone whose centre is more than 1.945 from houseCenter, meaning it does not
	/// touch the house. CheckFreeGuardZone reads these flags later.
	/// </summary>
	public void MarkStoneInFreeGuardZone()
	{
		for (int i = 0; i < stones.Count; i++)
        {
            GameObject stone = stones[i];
            
            StoneScript stoneScript = stone.GetComponent<StoneScript>();
            
            stoneScript.inFreeGuardZone = false;
            
            // The flag is cleared first, so stones now inside the house lose an earlier mark.
            if (Vector3.Distance (houseCenter, stone.transform.position) > houseRadius + stoneRadius)
            {
            	stoneScript.inFreeGuardZone = true;
            }
        }
	}
	
	/// <summary>
	/// True if any stone flagged by MarkStoneInFreeGuardZone that belongs to someone other than
	/// currentPlayer is now out of play.
	/// </summary>
	public bool CheckFreeGuardZone(Player currentPlayer)
	{
		for(int i = 0; i < stones.Count; i++)
    	{
        	GameObject stone = stones[i];
        	
        	StoneScript stoneScript = stone.GetComponent<StoneScript>();
        		
			if ((stoneScript.inFreeGuardZone)&&
			(stoneScript.isOut)&&(stoneScript.playerName != currentPlayer.name))
			{
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Marks stones outside the bounds as out of play, which stops them, turns off their physics
	/// and hides them. Returns true if currentStone was already out or is outside the bounds now.
	/// </summary>
	public bool CheckMoveOutStones(GameObject currentStone, bool inGameZone)
	{
        bool currentMove = false;

		// During the two multiplayer waiting states nothing is marked and false is returned.
		if (Global.gameMode == GameMode.Multiplayer)
		{
			if ((NetworkLayer.currentNetworkGameStatus == NetworkLayer.NetworkGameStatus.WaitingSynchroImpulse)||(NetworkLayer.currentNetworkGameStatus == NetworkLayer.NetworkGameStatus.WaitingGoodPing))
				return false;
		}
		    
		// By default the z bounds are the whole sheet, 0 to fieldHeight 44.5.
		float startOutZ = 0.0f;
		float finishOutZ = fieldHeight;
		
		// With inGameZone, a stone short of hogLine 33.225 or beyond backLine 41.45 is also out.
		if (inGameZone)
		{
			startOutZ = hogLine;
			finishOutZ = backLine;
		}
		    
        for (int i = 0; i < stones.Count; i++)
        {
            GameObject stone = stones[i];

            StoneScript stoneScript = stone.GetComponent <StoneScript>();
            Transform stoneTransform = stone.transform;

            // An earlier out flag on currentStone counts even if the stone is back within bounds.
            if ((stone == currentStone)&&(stoneScript.isOut))
            {
                currentMove = true; 
            }
				
			// A stone is out when local x is below 0.14 or above fieldWidth 4.62, when world z is
			// outside the range, or when it has fallen below y = -5.
			if (!((stoneTransform.localPosition.x < 0.14f)||
			(stoneTransform.localPosition.x > fieldWidth)||
			(stoneTransform.position.z < startOutZ)||
			(stoneTransform.position.z > finishOutZ)||
			(stoneTransform.position.y < -5.0f)))
			{
				continue;
			}
			
			// currentStone is reported as out even if it was already flagged.
			if (stone == currentStone)
			{
				currentMove = true;
			}
			
			// Stones already flagged are not processed again.
			if (stoneScript.isOut)
				continue;
			
			// The order is flag, stop, disable physics, hide. MoveStonesToOldPosition reverses it.
			stoneScript.isOut = true;
			stoneScript.StopStone();
			stoneScript.SetPhysicalActive(false);
			
			stoneScript.SetVisible(false);
		}

        return currentMove;
    }
	
	/// <summary>
	/// True if any stone of player, other than without, is strictly within radius of houseCenter.
	/// </summary>
	public bool PlayerHaveStoneInRadius(Player player, float radius, GameObject without)
	{
		for (int i = 0; i < stones.Count; i++)
        {
            GameObject stone = stones[i];
            
            if (stone == without)
            	continue;
            
            StoneScript stoneScript = stone.GetComponent<StoneScript>();

			if ((stoneScript.playerName == player.name)&&
			(Vector3.Distance(stone.transform.position, houseCenter) < radius))
			{
                return true;
			}
        }
		
		return false;
	}
	
	/// <summary>
	/// Returns the stone closest to houseCenter, limited to plName unless it is None, and only if
	/// it lies strictly within 1.945. Otherwise returns null.
	/// </summary>
	public GameObject GetNearStone(PlayerName plName)
	{
		GameObject result = null;
		
		// Starting at the house edge means only stones touching the house can be returned.
		float distance = houseRadius + stoneRadius;
		
		for (int i = 0; i < stones.Count;  i++)
		{
			GameObject stone = stones[i];
			
			if ((plName != PlayerName.None)&&(plName != stone.GetComponent<StoneScript>().playerName))
				continue;
			
			float stoneDist = Vector3.Distance(houseCenter, stone.transform.position);
			
			if (stoneDist < distance)
			{
				distance = stoneDist;
				result = stone;
			}
		}
		
		return result;
	}

	public void ApplySkipPositionForStartStonePosition()
	{
		// Puts the skip into the first frame of jump, so the marker transform sits in the same
		// pose every time before it is measured.
		ResetSkipAnimation();
		int currentPlayerIndex = GameManagerScript.getCurrentTurnOlayerIndex ();
		// The skip is placed at the origin first, so the marker's world x and z equal its offset
		// from the skip root.
		playerSkip[currentPlayerIndex].transform.position = Vector3.zero;
		// Example: a marker at x 0.3 and z -1.2 with startStonePosition (2.375, 0.1, 2.22) puts
		// the skip at (2.075, 0, 3.42), so the marker lies over the start point.
		playerSkip[currentPlayerIndex].transform.position = new Vector3(startStonePosition.x - skipStoneTransform[currentPlayerIndex].position.x, 0.0f, startStonePosition.z - skipStoneTransform[currentPlayerIndex].position.z);
	}
	
	/// <summary>
	/// Sets every registered clip on the current side's three models to the speed _vl, which
	/// replaces the 2.0 set on moveDown and moveUp in CreatePlayerModels.
	/// </summary>
	public void SetAnimationVelMode(float _vl) {

		int currentPlayerIndex = GameManagerScript.getCurrentTurnOlayerIndex();
        playerSkip[currentPlayerIndex].animation["jump"].speed = _vl;
        playerSkip[currentPlayerIndex].animation["slide"].speed = _vl;
        playerSkip[currentPlayerIndex].animation["drop"].speed = _vl;
		
        playerFirst[currentPlayerIndex].animation["moveDown"].speed = _vl;
        playerFirst[currentPlayerIndex].animation["moveUp"].speed = _vl;
        playerFirst[currentPlayerIndex].animation["sweepLeft"].speed = _vl;
        playerFirst[currentPlayerIndex].animation["sweepRight"].speed = _vl;
        playerFirst[currentPlayerIndex].animation["sweepMove1_1"].speed = _vl;
        playerFirst[currentPlayerIndex].animation["sweepMove1_2"].speed = _vl;
        playerFirst[currentPlayerIndex].animation["sweepMove1_3"].speed = _vl;
        playerFirst[currentPlayerIndex].animation["sweepMove1_4"].speed = _vl;
        playerFirst[currentPlayerIndex].animation["sweepMove2_1"].speed = _vl;
        playerFirst[currentPlayerIndex].animation["sweepMove2_2"].speed = _vl;
		
        playerSecond[currentPlayerIndex].animation["moveDown"].speed = _vl;
        playerSecond[currentPlayerIndex].animation["moveUp"].speed = _vl;
        playerSecond[currentPlayerIndex].animation["sweepLeft"].speed = _vl;
        playerSecond[currentPlayerIndex].animation["sweepRight"].speed = _vl;
        playerSecond[currentPlayerIndex].animation["sweepMove1_1"].speed = _vl;
        playerSecond[currentPlayerIndex].animation["sweepMove1_2"].speed = _vl;
        playerSecond[currentPlayerIndex].animation["sweepMove1_3"].speed = _vl;
        playerSecond[currentPlayerIndex].animation["sweepMove1_4"].speed = _vl;
        playerSecond[currentPlayerIndex].animation["sweepMove2_1"].speed = _vl;
        playerSecond[currentPlayerIndex].animation["sweepMove2_2"].speed = _vl;

	}

	/// <summary>
	/// Hides and zeroes both arrows, puts them and startStonePosition back at startPosition, and
	/// returns the current side's sweepers to their starting positions and rotations.
	/// </summary>
	public void ResetSceneObjects()
	{
		int currentPlayerIndex = GameManagerScript.getCurrentTurnOlayerIndex ();

		forceArrowScript.HideArrow();
		forceArrowScript.currentLength = 0.0f;

		angularForceArrowScript.HideArrow();
		angularForceArrowScript.SetAngle(0.0f);
		
		// The skip is not moved here. ApplySkipPositionForStartStonePosition places it from this
		// value.
		startStonePosition = startPosition;
		
		forceArrow.transform.position = startPosition;
		angularForceArrow.transform.position = startPosition;
		
		playerFirst[currentPlayerIndex].transform.position = firstStartPosition;
		playerFirst[currentPlayerIndex].transform.rotation = firstStartRotation;
		
		playerSecond[currentPlayerIndex].transform.position = secondStartPosition;
		playerSecond[currentPlayerIndex].transform.rotation = secondStartRotation;
	}
	
	/// <summary>
	/// Poses the current side's models at frame 0 of jump or sweepMove1_1 and then stops playback.
	/// </summary>
	public void ResetSkipAnimation()
	{
		int currentPlayerIndex = GameManagerScript.getCurrentTurnOlayerIndex ();
		
		// Play, setting time to 0 and Sample apply that frame at once. Stop then halts playback,
		// and the sampled pose remains.
		playerSkip[currentPlayerIndex].animation.Play("jump");
		playerSkip[currentPlayerIndex].animation["jump"].time = 0.0f;
		playerSkip[currentPlayerIndex].animation.Sample();
		playerSkip[currentPlayerIndex].animation.Stop();
		
		
		playerFirst[currentPlayerIndex].animation.Play("sweepMove1_1");
		playerFirst[currentPlayerIndex].animation["sweepMove1_1"].time = 0.0f;
		playerFirst[currentPlayerIndex].animation.Sample();
		playerFirst[currentPlayerIndex].animation.Stop();
		
		playerSecond[currentPlayerIndex].animation.Play("sweepMove1_1");
		playerSecond[currentPlayerIndex].animation["sweepMove1_1"].time = 0.0f;
		playerSecond[currentPlayerIndex].animation.Sample();
		playerSecond[currentPlayerIndex].animation.Stop();
	}
	
	/// <summary>
	/// Sets the flag used by CreateHead and the hack model's visibility. Showing displays only the
	/// current side's models and kinematic stone and hides the other side's. Hiding hides both
	/// sides.
	/// </summary>
	public void ShowHumanModels(bool show)
	{
		int currentPlayerIndex = GameManagerScript.getCurrentTurnOlayerIndex ();
		
		// The hack model follows show directly, whichever side is playing.
		hackModel.GetComponent<MeshObjectScript>().SetVisible(show);
		showHumanModels = show;
		
		// When showing, the other side receives the inverse value, so only one side's players are
		// ever visible at a time.
		if (show)
		{
			GFunc.SetObjectVisible(playerSkip[currentPlayerIndex], show);
			GFunc.SetObjectVisible(playerFirst[currentPlayerIndex], show);
			GFunc.SetObjectVisible(playerSecond[currentPlayerIndex], show);
			kinematicStone[currentPlayerIndex].GetComponent<StoneScript>().SetVisible(show);
			
			GFunc.SetObjectVisible(playerSkip[1 - currentPlayerIndex], !show);
			GFunc.SetObjectVisible(playerFirst[1 - currentPlayerIndex], !show);
			GFunc.SetObjectVisible(playerSecond[1 - currentPlayerIndex], !show);
			kinematicStone[1 - currentPlayerIndex].GetComponent<StoneScript>().SetVisible(!show);
		}
		else
		{
			// When hiding, every model and both kinematic stones receive false.
			GFunc.SetObjectVisible(playerSkip[currentPlayerIndex], show);
			GFunc.SetObjectVisible(playerFirst[currentPlayerIndex], show);
			GFunc.SetObjectVisible(playerSecond[currentPlayerIndex], show);
			kinematicStone[currentPlayerIndex].GetComponent<StoneScript>().SetVisible(show);
			
			GFunc.SetObjectVisible(playerSkip[1 - currentPlayerIndex], show);
			GFunc.SetObjectVisible(playerFirst[1 - currentPlayerIndex], show);
			GFunc.SetObjectVisible(playerSecond[1 - currentPlayerIndex], show);
			kinematicStone[1 - currentPlayerIndex].GetComponent<StoneScript>().SetVisible(show);
		}
	}
	
	/// <summary>
	/// Casts a ray from the main camera through the screen point against the ice collider only, up
	/// to rayLength, and returns the hit point.
	/// </summary>
	public Vector3 GetIntersectOnIce(Vector3 screenPos)
	{
		if (ice)
		{
			Ray ray = Camera.main.ScreenPointToRay(screenPos);
			RaycastHit hit = new RaycastHit();
			Collider iceCollider = ice.GetComponent<Collider>();
			if (iceCollider)
			{
				if (iceCollider.Raycast(ray, out hit, rayLength))
				{
					return hit.point;
				}
			}
		}
		// Vector3.zero is returned when there is no ice object, no collider, or no hit within
		// range.
		return Vector3.zero; 
	}
}
