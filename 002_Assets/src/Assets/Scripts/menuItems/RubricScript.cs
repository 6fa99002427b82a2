/*
 * Builds and animates one collapsible section of a scroll list: a prefab header with a child
 * container that holds an invite button, a photo sprite, optional statistic text and one row per
 * entry. The two factory overloads differ only in their extra elements and row source: user data
 * with friend rows, or saved network games with score meshes and save rows. Each frame, Update
 * first handles drag scrolling in processMouse, then updates row visibility and animation, then
 * runs a timed state that ends by writing this section's index back to the parent ScrollList. The
 * public expand, collapse and move methods only arm that 0.4 second timer, so
 * parentScrollListScript and rubricIndex must be set before any of them is called.
 */
using UnityEngine;
using System.Collections.Generic;

public class RubricScript : MonoBehaviour
{
	/// <summary>
	/// Child container for all rows and shared elements; scrolling changes only its local y.
	/// </summary>
	public GameObject listItems;

	public int rubricIndex;
	/// <summary>
	/// Copy of the entries passed to the first factory; rows are created with an index into this
	/// list.
	/// </summary>
	public List<ExtendedUser.ExtendedUserData> itemsData = new List<ExtendedUser.ExtendedUserData>(); 

	/// <summary>
	/// One script per row in row order; its count sets the scroll limits and drives the visibility
	/// loop.
	/// </summary>
	public List<BaseMenuItemScript> itemsScripts = new List<BaseMenuItemScript>();

	public bool isRubricExpanded = false;

	public Transform rubricTransform;
	public Vector3 startRubricPosition;

	public ScrollList parentScrollListScript;

	/// <summary>
	/// actionTimer climbs to timeIntervalForAction, and their ratio is the lerp factor for the
	/// current timed state.
	/// </summary>
	public float actionTimer = 0f;
	public float timeIntervalForAction = 1f;

	/// <summary>
	/// Renderers of the non-row elements; both factories set them to white with zero alpha, so they
	/// start invisible.
	/// </summary>
	public List<Renderer> shareRenderers = new List<Renderer>();

	public GameObject buttonChallenge;
	public GameObject buttonInvite;
	public GameObject buttonDeleteGame;
	public GameObject photoObject;

	/// <summary>
	/// Index of the expanded row, or -1 when there is none; while it is -1, rows that become
	/// visible are snapped back to their list slot.
	/// </summary>
	public int expandedIndex = -1;
	public int collapsingIndex = -1;

	public TextMesh wideStatisticDataMesh;
	public TextMesh wideStatisticLabelMesh;

	public TextMesh firstScoreMesh;
	public TextMesh secondScoreMesh;
	public TextMesh playedEnds;
	public State currentAnimationState = State.Idle;

	//нажата ли в данный момент мышь на этом ряде
	public bool isClickedOnList = false;
	public bool isScrollingNow = false;
	private float deltaClickOffset;

	private Vector3 offset;

	/// <summary>
	/// returnTimer drives a 0.4 second snap of listItems from oldPos to newPos; Update also reuses
	/// newPos for section positions.
	/// </summary>
	private float returnTimer = 0f;
	public bool isNeedReturnToFreezePos = false;
	private Vector3 oldPos;
	private Vector3 newPos;

	/// <summary>
	/// Holds at most the last three per-frame drag offsets in world y; on release they are averaged
	/// to choose between snapping and flinging.
	/// </summary>
	private List<float> lastOffset = new List<float>();

	/// <summary>
	/// Number of rows cut from the bottom of the visible window while an expand or collapse
	/// animation runs.
	/// </summary>
	private int collapseOffset = 0;

	/// <summary>
	/// None, Normal and Nothing are aliases with the value of Idle, so any comparison with Idle
	/// also matches them.
	/// </summary>
	public enum State
	{
		Idle,
		AppearingAllItems,
		DisapearingAllItems,
		Expanding,
		Collapsing,
		AppearingItem,
		DisaperingItem,
		CollapsingRubric,
		ExpandingRubric,
		MovingUp,
		MovingDown, None = Idle, Normal = Idle, Nothing = Idle
	}

	/// <summary>
	/// Attaches a fresh RubricScript to the prefab and copies the entries. It then builds the
	/// shared elements and one friend row per entry, adding two statistic meshes only when
	/// isNeedCreateExtendedItems is true.
	/// </summary>
	public static GameObject createRubric(string rubricName, Transform parentList, Vector3 startPosition,
	                                      List<ExtendedUser.ExtendedUserData> rubricItems, bool isNeedCreateExtendedItems)
	{
		GameObject go = Instantiate(Resources.Load("Prefabs/ScrollList/Rubric")) as GameObject;
		go.name = rubricName;
		go.GetComponentInChildren<TextMesh>().text = rubricName;
		RubricScript newRubricScript = go.AddComponent<RubricScript>();
		newRubricScript.itemsData.Clear();
		for(int i=0;i<rubricItems.Count;i++)
		{
			newRubricScript.itemsData.Add(rubricItems[i]);
		}
		newRubricScript.listItems = new GameObject("ListItems");
		newRubricScript.listItems.transform.parent = go.transform;
		newRubricScript.listItems.transform.localPosition = new Vector3(-0.2f, 0f, 0f);
		newRubricScript.rubricTransform = go.transform;
		newRubricScript.startRubricPosition = startPosition;

		//кнопка инвайта
		newRubricScript.buttonInvite = Instantiate(Resources.Load("Prefabs/ScrollList/InviteButton")) as GameObject;
		newRubricScript.buttonInvite.transform.parent = newRubricScript.listItems.transform;
		newRubricScript.buttonInvite.transform.localPosition += new Vector3(0f, 0f, 0.1f);
		newRubricScript.shareRenderers.Add(newRubricScript.buttonInvite.renderer);
		// GetComponentsInChildren also returns the button's own renderer, so index 1 selects
		// another renderer; the prefab must hold at least two.
		newRubricScript.shareRenderers.Add(newRubricScript.buttonInvite.GetComponentsInChildren<Renderer>()[1]);
		newRubricScript.buttonInvite.GetComponentInChildren<TextMesh>().text = Localization.GetText(LocalizibleStrings.StringEtalon.PlayButtonInList);

		//фото
		newRubricScript.photoObject = AnimatedSprite.createTexturedSprite("Photo", new Vector2(0.9f, 0.9f), ScrollList.defaultFotoMaterial, false, new Vector2(0.5f, 0.5f));
		newRubricScript.photoObject.transform.parent = newRubricScript.listItems.transform;
		newRubricScript.photoObject.transform.localPosition = new Vector3(-1.84f, -0.24f, -0.1f);
		newRubricScript.shareRenderers.Add(newRubricScript.photoObject.renderer);

		if(isNeedCreateExtendedItems)
		{
			newRubricScript.wideStatisticLabelMesh = (Instantiate(Resources.Load("Prefabs/ScrollList/StatisticSmall")) as GameObject).GetComponent<TextMesh>();
			newRubricScript.wideStatisticLabelMesh.text = Localization.GetText(LocalizibleStrings.StringEtalon.StatisticsLabel);
			newRubricScript.wideStatisticLabelMesh.transform.parent = newRubricScript.listItems.transform;
			newRubricScript.shareRenderers.Add(newRubricScript.wideStatisticLabelMesh.renderer);
			
			newRubricScript.wideStatisticDataMesh = (Instantiate(Resources.Load("Prefabs/ScrollList/StatisticBig")) as GameObject).GetComponent<TextMesh>();
			newRubricScript.wideStatisticDataMesh.text = "win 100 / lose 100";
			newRubricScript.wideStatisticDataMesh.transform.parent = newRubricScript.listItems.transform;
			newRubricScript.shareRenderers.Add(newRubricScript.wideStatisticDataMesh.renderer);

		}

		newRubricScript.itemsScripts.Clear();
		for(int i=0;i<newRubricScript.itemsData.Count;i++)
		{
			newRubricScript.itemsScripts.Add(FriendsMenuItemScript.createItem(newRubricScript, i, newRubricScript.listItems.transform, isNeedCreateExtendedItems));
		}

		for(int i=0;i<newRubricScript.shareRenderers.Count;i++)
		{
			newRubricScript.shareRenderers[i].material.color = new Color(1f, 1f, 1f, 0f);
		}
		
		// Parenting is done last, and the local position is set after it so that startPosition is
		// relative to parentList.
		go.transform.parent = parentList;
		go.transform.localPosition = startPosition;
		
		return go;
	}

	/// <summary>
	/// Leaves itemsData empty and takes its row count from the saved network games instead, adding
	/// score and ends meshes in place of the statistic meshes.
	/// </summary>
	public static GameObject createRubric(string rubricName, Transform parentList, Vector3 startPosition)
	{
		GameObject go = Instantiate(Resources.Load("Prefabs/ScrollList/Rubric")) as GameObject;
		go.name = rubricName;
		go.GetComponentInChildren<TextMesh>().text = rubricName;
		RubricScript newRubricScript = go.AddComponent<RubricScript>();
		
		newRubricScript.listItems = new GameObject("ListItems");
		newRubricScript.listItems.transform.parent = go.transform;
		newRubricScript.listItems.transform.localPosition = new Vector3(-0.2f, 0f, 0f);
		newRubricScript.rubricTransform = go.transform;
		newRubricScript.startRubricPosition = startPosition;
		
		//кнопка инвайта
		newRubricScript.buttonInvite = Instantiate(Resources.Load("Prefabs/ScrollList/InviteButton")) as GameObject;
		newRubricScript.buttonInvite.transform.parent = newRubricScript.listItems.transform;
		newRubricScript.buttonInvite.transform.localPosition += new Vector3(0f, 0f, 0.1f);
		newRubricScript.shareRenderers.Add(newRubricScript.buttonInvite.renderer);
		newRubricScript.shareRenderers.Add(newRubricScript.buttonInvite.GetComponentsInChildren<Renderer>()[1]);
		newRubricScript.buttonInvite.GetComponentInChildren<TextMesh>().text = Localization.GetText(LocalizibleStrings.StringEtalon.PlayButtonInList);
		
		//фото
		newRubricScript.photoObject = AnimatedSprite.createTexturedSprite("Photo", new Vector2(0.9f, 0.9f), ScrollList.defaultFotoMaterial, false, new Vector2(0.5f, 0.5f));
		newRubricScript.photoObject.transform.parent = newRubricScript.listItems.transform;
		newRubricScript.photoObject.transform.localPosition = new Vector3(-1.84f, -0.24f, -0.1f);
		newRubricScript.shareRenderers.Add(newRubricScript.photoObject.renderer);

		newRubricScript.firstScoreMesh = (Instantiate(Resources.Load("Prefabs/ScrollList/StatisticBig")) as GameObject).GetComponent<TextMesh>();
		newRubricScript.firstScoreMesh.text = "0";
		newRubricScript.firstScoreMesh.transform.parent = newRubricScript.listItems.transform;
		newRubricScript.shareRenderers.Add(newRubricScript.firstScoreMesh.renderer);

		newRubricScript.secondScoreMesh = (Instantiate(Resources.Load("Prefabs/ScrollList/StatisticBig")) as GameObject).GetComponent<TextMesh>();
		newRubricScript.secondScoreMesh.text = "0";
		newRubricScript.secondScoreMesh.transform.parent = newRubricScript.listItems.transform;
		newRubricScript.shareRenderers.Add(newRubricScript.secondScoreMesh.renderer);

		newRubricScript.playedEnds = (Instantiate(Resources.Load("Prefabs/ScrollList/StatisticBig")) as GameObject).GetComponent<TextMesh>();
		newRubricScript.playedEnds.text = "Ends played";
		newRubricScript.playedEnds.transform.parent = newRubricScript.listItems.transform;
		newRubricScript.shareRenderers.Add(newRubricScript.playedEnds.renderer);

		newRubricScript.itemsScripts.Clear();
		// The statuses list is static, so building this section resets statuses shared by every
		// save row before new rows are created.
		SavesMenuItemScript.itemsStatuses.Clear();
		for(int i=0;i<StonesSaveData.savedNetworkGames.savedGames.Count;i++)
		{
			SavesMenuItemScript item = SavesMenuItemScript.createItem(newRubricScript, i, newRubricScript.listItems.transform);
			newRubricScript.itemsScripts.Add(item);
		}


		for(int i=0;i<newRubricScript.shareRenderers.Count;i++)
		{
			newRubricScript.shareRenderers[i].material.color = new Color(1f, 1f, 1f, 0f);
		}

		go.transform.parent = parentList;
		go.transform.localPosition = startPosition;
		
		return go;
	}

	/// <summary>
	/// A press starts drag handling only when the section is idle and has more than countRowInList
	/// - 4 rows; for example, if countRowInList were 8, it would need at least five rows.
	/// </summary>
	public void onClick()
	{
		if(currentAnimationState == State.Idle && itemsScripts.Count > ScrollList.countRowInList-4f)
		{
			isClickedOnList = true;

		}
	}

	void Update()
	{
		// Scrolling runs before the visibility check, so rows are chosen from this frame's list
		// position.
		processMouse();
		if(isRubricExpanded || currentAnimationState == State.ExpandingRubric || currentAnimationState == State.CollapsingRubric)
		{
			checkVisiblePosition();
		}

		if(isRubricExpanded || currentAnimationState == State.ExpandingRubric || currentAnimationState == State.CollapsingRubric ||
		   currentAnimationState == State.AppearingAllItems)
		{
			for(int i=0;i<itemsScripts.Count;++i)
			{
				itemsScripts[i].UpdateAnimation();
			}
		}
		// The timer is clamped to the interval so the ratio never exceeds 1. On the frame after it
		// reaches the interval, the state returns to Idle and the parent is updated.
		if(currentAnimationState != State.Idle)
		{
			if(actionTimer < timeIntervalForAction)
			{
				actionTimer += Time.deltaTime;
				if(actionTimer > timeIntervalForAction){ actionTimer = timeIntervalForAction; }
			}
			else
			{
				if(currentAnimationState == State.CollapsingRubric)
				{
					checkVisiblePosition();
					// Collapsing clears the parent's expanded index only if it still points to
					// this section, so a newer expansion elsewhere is not undone.
					if(parentScrollListScript.currentExpandedRubricIndex == rubricIndex)
					{
						parentScrollListScript.currentExpandedRubricIndex = -1;
					}
				}else
				if(currentAnimationState == State.ExpandingRubric)
				{
					parentScrollListScript.currentExpandedRubricIndex = rubricIndex;
				}
				currentAnimationState = State.Idle;
			}
		}

		if(currentAnimationState == State.CollapsingRubric)
		{
			// The value comes from GFunc.LerpFloat between 0 and countRowInList + 3 at the timer
			// ratio and is truncated to an int; larger values hide more bottom rows in
			// checkVisiblePosition.
			collapseOffset = (int)GFunc.LerpFloat(0f, ScrollList.countRowInList + 3, actionTimer/timeIntervalForAction);
			// The compact slot is the first section's start y minus 0.6 per index; for example,
			// index 3 sits 1.8 below section 0. Sections below the newly expanded one slide from
			// that slot back to their start.
			if(rubricIndex > parentScrollListScript.newExpandedRubricIndex)
			{
				newPos = parentScrollListScript.rubrics[0].startRubricPosition;
				newPos.y -= 0.6f*rubricIndex;
				rubricTransform.localPosition = Vector3.Lerp(newPos, startRubricPosition, actionTimer / timeIntervalForAction);
			}
		}else
		if(currentAnimationState == State.ExpandingRubric)
		{
			collapseOffset = (int)GFunc.LerpFloat(ScrollList.countRowInList + 1, 1, actionTimer/timeIntervalForAction);
			// Only sections below an already expanded one slide from their start into the compact
			// slot.
			if(parentScrollListScript.currentExpandedRubricIndex!=-1 && rubricIndex > parentScrollListScript.currentExpandedRubricIndex)
			{

				newPos = parentScrollListScript.rubrics[0].startRubricPosition;
				newPos.y -= 0.6f*rubricIndex;
				rubricTransform.localPosition = Vector3.Lerp(startRubricPosition, newPos, actionTimer / timeIntervalForAction);
			}
		}else
		if(currentAnimationState == State.MovingUp)
		{
			newPos = parentScrollListScript.rubrics[0].startRubricPosition;
			newPos.y -= 0.6f*rubricIndex;

			rubricTransform.localPosition = Vector3.Lerp(startRubricPosition, newPos, actionTimer / timeIntervalForAction);
		}else
		if(currentAnimationState == State.MovingDown)
		{
			newPos = parentScrollListScript.rubrics[0].startRubricPosition;
			newPos.y -= 0.6f*rubricIndex;
			
			rubricTransform.localPosition = Vector3.Lerp(newPos, startRubricPosition, actionTimer / timeIntervalForAction);
		}
	}

	/// <summary>
	/// Drags listItems while the pointer is held, then on release picks a target position that the
	/// return lerp eases toward.
	/// </summary>
	public void processMouse()
	{
		if(isClickedOnList)
		{
			if(MouseInput.clickInfo[0].isMouseButtonDown && MouseInput.clickInfo[0].isMouseLateMoved)
			{
				isScrollingNow = true;

				// Starting a drag collapses the expanded row unless that row is flagged to stay
				// expanded.
				if(currentAnimationState == State.Idle && expandedIndex!=-1)
				{
					if(!itemsScripts[expandedIndex].isNeedExpand)
					{
						itemsScripts[expandedIndex].collapseItem();
						expandedIndex = -1;
					}
				}

				// Subtracting the world point of screen origin leaves only the pixel delta
				// converted to world units.
				offset = InterfaceBuilder.mainCameraComponent.ScreenToWorldPoint(new Vector3(0, 
					MouseInput.clickInfo[0].deltaFrameMousePositionY, 0)) - 
					InterfaceBuilder.mainCameraComponent.ScreenToWorldPoint(new Vector3(0, 0, 0));
				lastOffset.Add(offset.y);
				if(lastOffset.Count > 3){ lastOffset.RemoveAt(0);}

				// Scrolling is clamped between 0 and 0.7 × (rows − countRowInList + 4); for
				// example, with 20 rows and countRowInList 8, the upper limit is 11.2.
				if(listItems.transform.localPosition.y + offset.y < 0f)
				{
					listItems.transform.localPosition = new Vector3(-0.3f, 0f, 0f);
				}else
				if(listItems.transform.localPosition.y + offset.y > 0.7f*(itemsScripts.Count - ScrollList.countRowInList + 4f))
				{
					listItems.transform.localPosition = new Vector3(-0.3f, 0.7f*(itemsScripts.Count - ScrollList.countRowInList + 4f), 0f);
				}else
				{
					listItems.transform.localPosition += offset;
				}
			}else
			if(MouseInput.clickInfo[0].isMouseButtonUp)
			{
				isScrollingNow = false;

				// A release with fewer than two samples leaves isClickedOnList true.
				if(lastOffset.Count >= 2)
				{
					isClickedOnList = false;
					returnTimer = 0f;

					isNeedReturnToFreezePos = true;

					float middleOffset = 0f;
					int i;
					for(i=0;i<lastOffset.Count;++i){ middleOffset += lastOffset[i]; }
					// After the loop, i equals the sample count, so this is the mean offset.
					middleOffset = middleOffset/i;

					// Distance past the last 0.7 row boundary; C# % keeps the dividend's sign.
					deltaClickOffset = listItems.transform.localPosition.y%0.7f;
					// The expression reduces to middleOffset × 5. Below 1 in magnitude, the
					// release counts as slow and snaps to the nearest boundary: y = 2.5 leaves
					// 0.4, which is above 0.35, so the target is 2.8.
					if(Mathf.Abs(middleOffset*0.7f*5f/0.7f)<1f)
					{
						oldPos = listItems.transform.localPosition;
						newPos = listItems.transform.localPosition;

						if(Mathf.Abs(deltaClickOffset) > 0.35f) { newPos.y += 0.7f - Mathf.Abs(deltaClickOffset);}
						else
						{
							newPos.y -= deltaClickOffset;
						}
					}else
					{
						oldPos = listItems.transform.localPosition;
						newPos = listItems.transform.localPosition;

						// The fling distance is whole rows only: an average of 0.5 gives 2.5,
						// which truncates to 2 rows, or 1.4.
						float middleDistance = (int)(middleOffset*0.7f*5f/0.7f)*0.7f;

						if(middleOffset > 0f)
						{
							// A forward fling goes to the next boundary plus the fling distance,
							// but is set to 0.7 × (rows − countRowInList + 3) if it would pass the
							// drag limit.
							if(listItems.transform.localPosition.y + (0.7f - deltaClickOffset) + middleDistance > 
							   0.7f*(itemsScripts.Count - ScrollList.countRowInList + 4f))
							{
								newPos.y = 0.7f*(itemsScripts.Count - ScrollList.countRowInList + 3f);
							}else
							{
								newPos.y += 0.7f - deltaClickOffset + middleDistance;
							}
						}else
						{
							// middleDistance is negative here, so subtracting it adds its
							// magnitude to the backward move; the result is clamped at 0.
							if(listItems.transform.localPosition.y - ((0.7f - Mathf.Abs(deltaClickOffset)) - middleDistance) < 0f)
							{
								newPos.y = 0f;
							}else
							{
								newPos.y -= (0.7f - Mathf.Abs(deltaClickOffset)) - middleDistance;
							}
						}
					}
					// The samples are cleared so the next drag starts averaging afresh.
					lastOffset.Clear();
				}
			}
		}

		if(isNeedReturnToFreezePos)
		{
			// The flag is cleared once the timer is clamped at 0.4, but this frame still applies
			// the final lerp at ratio 1.
			if(returnTimer<0.4f){ returnTimer += Time.deltaTime;}
			if(returnTimer>0.4f){ returnTimer = 0.4f; isNeedReturnToFreezePos = false; }
			
			listItems.transform.localPosition = Vector3.Lerp(oldPos, newPos, returnTimer/0.4f);
		}
	}

	/// <summary>
	/// Active rows run from the truncated y / 0.7 through countRowInList + that value −
	/// collapseOffset. For example, y 1.5, countRowInList 8 and collapseOffset 1 show rows 2 to 9.
	/// SetActive is called only when isVisible changes.
	/// </summary>
	public void checkVisiblePosition()
	{
		int currentOffset = (int)(listItems.transform.localPosition.y / 0.7f);
			for(int i=0;i<itemsScripts.Count;++i)
			{
				// Outside an expanded or collapsing state, every row is hidden.
				if(!isRubricExpanded && currentAnimationState != State.CollapsingRubric)
				{
					if(itemsScripts[i].isVisible)
					{
						itemsScripts[i].isVisible = false; itemsScripts[i].mainItemObject.SetActive(false);
					}
					continue;
				}

				if(currentOffset > i || i > (ScrollList.countRowInList + currentOffset - collapseOffset))
				{
					if(itemsScripts[i].isVisible)
					{
						itemsScripts[i].isVisible = false; itemsScripts[i].mainItemObject.SetActive(false);
					}
				}else
				{
					if(!itemsScripts[i].isVisible)
					{
						itemsScripts[i].mainItemObject.SetActive(true);
						itemsScripts[i].isVisible = true;
						if(expandedIndex == -1)
						{
							// A reappearing row is reset to y = −0.6 − 0.7 × itemIndex; for
							// example, itemIndex 3 gives −2.7.
							itemsScripts[i].mainObjTransform.localPosition = new Vector3(0f, -0.6f - itemsScripts[i].itemIndex*0.7f, 0f);
						}
					}
				}
			}
	}

	public void moveUpRubric()
	{
		currentAnimationState = State.MovingUp;
		actionTimer = 0f;
		timeIntervalForAction = 0.4f;
	}

	public void moveDownRubric()
	{
		currentAnimationState = State.MovingDown;
		actionTimer = 0f;
		timeIntervalForAction = 0.4f;
	}

	/// <summary>
	/// isRubricExpanded is cleared at once, so rows stay shown during the shrink only because
	/// checkVisiblePosition excepts CollapsingRubric.
	/// </summary>
	public void collapseRubric()
	{
		currentAnimationState = State.CollapsingRubric;
		actionTimer = 0f;
		timeIntervalForAction = 0.4f;
		isRubricExpanded = false;
	}

	/// <summary>
	/// isRubricExpanded is set at once, but the parent learns the index only when the timer
	/// finishes.
	/// </summary>
	public void expandRubric()
	{
		currentAnimationState = State.ExpandingRubric;
		actionTimer = 0f;
		timeIntervalForAction = 0.4f;
		isRubricExpanded = true;
	}
}
