/*
 * Shows each player's score, the end number, a turn marker, a national flag and a row of stone
 * sprites for the stones a player still has. createStones builds Global.stoneCount sprites per
 * player, using materials named after each player's colour. ShowStones then trims a row from its
 * right end, and ActivateStone gives the rightmost remaining sprite the colour's "Active"
 * material. SetFlags instantiates the two flag meshes under the logos. Every object this class
 * creates goes on layer 13, and Start publishes the component through the static instance.
 */
using System.Collections.Generic;
using UnityEngine;
using DataManagement;

public class InterfacePlayerInfo : MonoBehaviour
{
	/// <summary>
	/// Set in Start, so it is null until then, and the last component to start wins.
	/// </summary>
	public static InterfacePlayerInfo instance = null;
	public GameObject firstPlayerLogo;
	public GameObject secondPlayerLogo;
	public TextMesh firstPlayerText;
	public TextMesh secondPlayerText;
	public TextMesh endText;
	public GameObject turnLabel;
	StoneColor firstColor;
	StoneColor secondColor;
	Material firstActiveStoneMaterial;
	Material secondActiveStoneMaterial;

	GameObject firstPlayerStonesObject = null;
	GameObject secondPlayerStonesObject = null;

	GameObject firstPlayerFlagObject = null;
	GameObject secondPlayerFlagObject = null;

	/// <summary>
	/// Sprites are kept in left-to-right order; the last element is the rightmost one, which is the
	/// one removed or highlighted.
	/// </summary>
	List<GameObject> firstPlayerStones = new List<GameObject>();
	List<GameObject> secondPlayerStones = new List<GameObject>();

	
	/// <summary>
	/// Only renderers are switched, including the created stones and flags; GameObjects stay active
	/// and their scripts keep running.
	/// </summary>
	public void SetGUIVisible(bool visible)
	{
		Renderer[] renders = GetComponentsInChildren<Renderer>();
		for (int i=0;i<renders.Length;++i)
			renders[i].enabled = visible;
	}

	public void SetScore(int score, bool forFirst)
	{
		if (forFirst)
			firstPlayerText.text = score.ToString();
		else
			secondPlayerText.text = score.ToString();
	}

	public void SetEnd(int end)
	{
		// An end of 0 or less leaves the previous label unchanged.
		if (end > 0)
		{
			endText.text = Localization.GetInstance().GetText("Game_PlayerPanelEnd") + " " + end.ToString();
		}
	}

	public void SetTurnLabel(bool forFirst)
	{
		if (forFirst)
		{
			// These heights line up with the stone rows, which sit at Y 0.24 for the first player
			// and -0.03 for the second.
			turnLabel.transform.localPosition = new Vector3( -0.41f, 0.22f, 0.1f );
		}
		else
		{
			turnLabel.transform.localPosition = new Vector3( -0.41f, 0.00f, 0.1f );
		}
	}
    
	// Use this for initialization
	public void Start ()
	{
		instance = this;	          
                
		// Places the panel 2.0 units right of the left screen edge and 0.5 below the top edge.
		transform.localPosition = new Vector3(InterfaceBuilder.getRealXCoordinate(0) + 0.7f + 1.3f,
		                                  					InterfaceBuilder.getRealYCoordinate(1) - 0.5f,
		                                  					0);

		if (Localization.currentLanguage == Language.Ja)
		{
			endText.characterSize = 0.03f;
		}
	}

	public void ActivateStone( bool forFirst, int stoneId )
	{
		
		// Sets sharedMaterial on the rightmost remaining stone; with an empty row, nothing
		// changes.
		if (forFirst)
		{
			if (firstPlayerStones.Count >= 1)
				firstPlayerStones[firstPlayerStones.Count-1].renderer.sharedMaterial = firstActiveStoneMaterial;
		}
		else if (secondPlayerStones.Count >= 1)
			secondPlayerStones[secondPlayerStones.Count-1].renderer.sharedMaterial = secondActiveStoneMaterial;
	}

	public void createStones()
	{
		// Materials come from Resources by colour name, so the players' colours must be set before
		// this is called.
		firstActiveStoneMaterial = Resources.Load(@"Materials/GameScene/StonesScore/" +
		                                           GameManagerScript.instance.firstPlayer.color.ToString()+"Active") as Material;
		secondActiveStoneMaterial = Resources.Load(@"Materials/GameScene/StonesScore/" +
		                                           GameManagerScript.instance.secondPlayer.color.ToString()+"Active") as Material;

		GameObject stone;
		Material firstMaterial = Resources.Load(@"Materials/GameScene/StonesScore/" +
		                                           GameManagerScript.instance.firstPlayer.color.ToString()) as Material;
		Material secondMaterial = Resources.Load(@"Materials/GameScene/StonesScore/" +
		                                           GameManagerScript.instance.secondPlayer.color.ToString()) as Material;
		// Both rows are always created together, so checking the first row covers both. Destroying
		// them immediately removes the old sprites this frame, before the lists are refilled.
		if (firstPlayerStonesObject != null)
		{
			DestroyImmediate(firstPlayerStonesObject);
			DestroyImmediate(secondPlayerStonesObject);
			firstPlayerStones.Clear();
			secondPlayerStones.Clear();

        }
		                                                            
		firstPlayerStonesObject = new GameObject("FirstPlayerStones");
		firstPlayerStonesObject.layer = 13;
		firstPlayerStonesObject.transform.parent = transform;
		firstPlayerStonesObject.transform.localPosition = new Vector3(-0.47f, 0.24f, 0);

		secondPlayerStonesObject = new GameObject("SecondPlayerStones");
		secondPlayerStonesObject.layer = 13;
		secondPlayerStonesObject.transform.parent = transform;
		secondPlayerStonesObject.transform.localPosition = new Vector3(-0.47F, -0.03f, 0);

		for (int i=0;i<Global.stoneCount;++i)
		{
			stone	= AnimatedSprite.createTexturedSprite("Stone", new Vector2(0.25f, 0.25f), firstMaterial, false,
				              												new Vector2(0.5f, 0.5f));
			stone.layer = 13;
			stone.transform.parent = firstPlayerStonesObject.transform;
			// Stones sit 0.25 apart, starting 0.25 from the row origin; with 8 stones they run
			// from x 0.25 to 2.0.
			stone.transform.localPosition = new Vector3(0.25f + i * 0.25f, 0, 0);
			firstPlayerStones.Add(stone);

			stone = AnimatedSprite.createTexturedSprite("Stone", new Vector2(0.25f, 0.25f), secondMaterial, false,
				                                                new Vector2(0.5f, 0.5f));
			stone.layer = 13;
			stone.transform.parent = secondPlayerStonesObject.transform;
			stone.transform.localPosition = new Vector3(0.25f + i * 0.25f, 0, 0);
			secondPlayerStones.Add(stone);
		}
	}


	// показывает камни (будет бросок первым при count = 0)
	public void ShowStones(int count, bool forFirst)
	{
		// Destroys stones from the right until the row holds count; a row of 8 with count 5 loses
		// its last three. It never adds stones back. A count outside 0..Global.stoneCount removes
		// nothing and sets that player's stoneUsed to Global.stoneCount instead.
		if (forFirst)
		{
			if (firstPlayerStones != null && count >= 0 && count <= Global.stoneCount)
			{
				int i = 0;
				while (firstPlayerStones.Count - count > 0)
				{
					DestroyImmediate(firstPlayerStones[firstPlayerStones.Count-1]);
					firstPlayerStones.RemoveAt(firstPlayerStones.Count-1);
					++i;
				}
			}
			else
			{
				GameManagerScript.instance.firstPlayer.stoneUsed = Global.stoneCount;
            }
		}
		else
		{
			if (secondPlayerStones != null && count >= 0 && count <= Global.stoneCount)
			{
				int i = 0;
				while (secondPlayerStones.Count - count > 0)
				{
					DestroyImmediate(secondPlayerStones[secondPlayerStones.Count-1]);
					secondPlayerStones.RemoveAt(secondPlayerStones.Count-1);
					++i;
				}
			}
            else
			{
				GameManagerScript.instance.secondPlayer.stoneUsed = Global.stoneCount;
			}
		} 
	}

	public void SetFlags()
	{
		// As with the stone rows, both old flags are replaced together.
		if (firstPlayerFlagObject != null)
		{
			DestroyImmediate(firstPlayerFlagObject);
			DestroyImmediate(secondPlayerFlagObject);
		}
		
		// The country enum value, cast to int, indexes the flag mesh table; each flag is scaled to
		// 0.45 and centred on its logo.
		firstPlayerFlagObject = Instantiate(FlagMover.flagMeshes[(int)Global.firstCountry]) as GameObject;
		firstPlayerFlagObject.layer = 13;
		firstPlayerFlagObject.transform.parent = firstPlayerLogo.transform;
		firstPlayerFlagObject.transform.localPosition = Vector3.zero;
		firstPlayerFlagObject.transform.localScale = new Vector3(0.45f, 0.45f, 0.45f);
		secondPlayerFlagObject = Instantiate(FlagMover.flagMeshes[(int)Global.secondCountry]) as GameObject;
		secondPlayerFlagObject.layer = 13;
		secondPlayerFlagObject.transform.parent = secondPlayerLogo.transform;
		secondPlayerFlagObject.transform.localPosition = Vector3.zero;
		secondPlayerFlagObject.transform.localScale = new Vector3(0.45f, 0.45f, 0.45f);
	}
}
