/*
 * Builds and animates one row of a friends scroll list. The static factory assembles a row
 * GameObject with a name, a status text, an optional win/loss text and status light, a footer line
 * and a click collider, then stacks it under the list by its index. Each row reads its friend's
 * data from the owning rubric's itemsData at itemIndex. It shares one set of expanded-row widgets
 * with the rubric: the photo, the wide statistic meshes, the invite button and shareRenderers.
 * expandItem starts an expand, and UpdateAnimation steps the expand or collapse from the rubric's
 * timer and state. RefreshItemData re-syncs text, light and button after the data changes.
 */
using UnityEngine;

public class FriendsMenuItemScript : BaseMenuItemScript
{
	/// <summary>
	/// Positioned at x -2.25 when collapsed; UpdateAnimation slides it to -1.25 while its row
	/// expands.
	/// </summary>
	private TextMesh playerNameMesh;
	/// <summary>
	/// Only created for extended items, so it stays null otherwise and every use checks for null.
	/// </summary>
	private TextMesh statisticMesh;
	/// <summary>
	/// Only created for extended items. Its material and scale depend on the friend's online
	/// status.
	/// </summary>
	public GameObject onlineLight;

	private GameObject footerLine;
	/// <summary>
	/// Static, so every row shares it. It is loaded from Resources on the first createItem call and
	/// reused afterwards.
	/// </summary>
	public static Material greyLineMaterial;

	private BoxCollider itemCollider;

	/// <summary>
	/// Scratch vectors for the Lerp endpoints. Every use overwrites all three components first, so
	/// nothing carries between calls or rows.
	/// </summary>
	private static Vector3 oldPosItem;
	private static Vector3 newPosItem;

	/// <summary>
	/// Shared scratch colour. Every writer sets the channels it needs before assigning it to a
	/// material.
	/// </summary>
	private static Color tempColor = new Color(1,1,1,0);
	/// <summary>
	/// Creates the row object and script, fills the inherited fields from the rubric and index, and
	/// adds the child meshes. It returns the script as a BaseMenuItemScript. friendIndex must be a
	/// valid index into rubricScript.itemsData.
	/// </summary>
	public static BaseMenuItemScript createItem(RubricScript rubricScript, int friendIndex, Transform listItemTransform, bool isExtendedItem)
	{
		tempColor.a = 0;
		GameObject itemObj = new GameObject("Item" + friendIndex.ToString());
		FriendsMenuItemScript newItemScript = itemObj.AddComponent<FriendsMenuItemScript>();
		newItemScript.mainItemObject = itemObj;
		newItemScript.mainObjTransform = itemObj.transform;
		newItemScript.itemRubricScript = rubricScript;
		newItemScript.itemIndex = friendIndex;
		newItemScript.isVisible = true;



		newItemScript.playerNameMesh = (Object.Instantiate(Resources.Load("Prefabs/ScrollList/PlayerName")) as GameObject).GetComponent<TextMesh>();
		newItemScript.playerNameMesh.text = rubricScript.itemsData[friendIndex].userName;
		newItemScript.playerNameMesh.transform.parent = itemObj.transform;
		newItemScript.playerNameMesh.transform.localPosition = new Vector3(-2.25f, 0, 0);

		newItemScript.onlineStatusMesh = (Object.Instantiate(Resources.Load("Prefabs/ScrollList/OnlineStatus")) as GameObject).GetComponent<TextMesh>();
		newItemScript.onlineStatusMesh.text = string.Empty;
		newItemScript.onlineStatusMesh.transform.parent = itemObj.transform;
		newItemScript.onlineStatusMesh.transform.localPosition = new Vector3(1.6f, 0, 0);

		if (isExtendedItem)
		{
			// Shows wins and losses as "won/lost"; for example 7 wins and 3 losses read "7/3".
			newItemScript.statisticMesh = (Object.Instantiate(Resources.Load("Prefabs/ScrollList/StatisticSmall")) as GameObject).GetComponent<TextMesh>();
			newItemScript.statisticMesh.text = rubricScript.itemsData[friendIndex].numberOfGamesWon.ToString() + "/" + rubricScript.itemsData[friendIndex].numberOfGamesLost.ToString();
			newItemScript.statisticMesh.transform.parent = itemObj.transform;
			newItemScript.statisticMesh.transform.localPosition = new Vector3(1.1f, 0, -0.1f);
		
			// The status picks both the light's material and its scale. Busy friends (in game or
			// in queue) share one wider sprite.
			if (rubricScript.itemsData[friendIndex].onlineStatusInGame == ExtendedUser.OnlinePlayerStatus.Online)
			{
				newItemScript.onlineLight = AnimatedSprite.createTexturedSprite("Light", new Vector2(0.262f, 0.36f), ScrollList.onlineStatusMaterial, false, new Vector2(0.5f, 0.5f));
				newItemScript.onlineLight.transform.localScale = new Vector3(1.074f, 0.945f, 1);
			}
			else if (rubricScript.itemsData[friendIndex].onlineStatusInGame == ExtendedUser.OnlinePlayerStatus.Offline)
			{
				newItemScript.onlineLight = AnimatedSprite.createTexturedSprite("Light", new Vector2(0.262f, 0.36f), ScrollList.offlineStatusMaterial, false, new Vector2(0.5f, 0.5f));
				newItemScript.onlineLight.transform.localScale = new Vector3(1, 1, 1);
			}
			else if (rubricScript.itemsData[friendIndex].onlineStatusInGame == ExtendedUser.OnlinePlayerStatus.InGame || rubricScript.itemsData[friendIndex].onlineStatusInGame == ExtendedUser.OnlinePlayerStatus.InQueue)
			{
				newItemScript.onlineLight = AnimatedSprite.createTexturedSprite("Light", new Vector2(0.262f, 0.36f), ScrollList.busyStatusMaterial, false, new Vector2(0.5f, 0.5f));
				newItemScript.onlineLight.transform.localScale = new Vector3(2.373f, 1.021f, 1);
			}


			newItemScript.onlineLight.transform.parent = itemObj.transform;
			newItemScript.onlineLight.transform.localPosition = new Vector3(2, 0, -0.1f);
		}

		// The grey line material is loaded only once per run, on first use.
		if (greyLineMaterial == null)
		{
			greyLineMaterial = Resources.Load("Materials/Other/GreyLine") as Material;
		}
		// The footer is 0.2 narrower than the list, so it stops short of the edges, and it sits at
		// y -0.35, half a row below the row's centre.
		float listItemWidth = ScrollList.listWidth - 0.2f;
		newItemScript.footerLine = AnimatedSprite.createTexturedSprite("Footer", new Vector2(listItemWidth, 0.04f), greyLineMaterial, false, new Vector2(0.5f, 0.5f));
		newItemScript.footerLine.transform.parent = itemObj.transform;
		newItemScript.footerLine.transform.localPosition = new Vector3(0, -0.35f, 0);
		// Tints the footer a slightly bluish grey. Setting renderer.material gives this footer its
		// own material instance, so other rows keep their own colours.
		tempColor.r = 0.53333336f;
		tempColor.g = 0.5294118f;
		tempColor.b = 0.5921569f;
		tempColor.a = 1.0f;
		newItemScript.footerLine.renderer.material.color = tempColor;

		newItemScript.itemCollider = itemObj.AddComponent<BoxCollider>();
		// The collider height of 0.7 equals the row pitch below, so adjacent rows' hit areas do
		// not overlap.
		newItemScript.itemCollider.size = new Vector3(ScrollList.listWidth, 0.7f, 0);

		itemObj.tag = "ListItem";
		newItemScript.mainItemObject.transform.parent = listItemTransform;
		// Rows stack downward by 0.7 from -0.6; for example index 3 sits at y -0.6 - 2.1 = -2.7.
		newItemScript.mainItemObject.transform.localPosition = new Vector3(0, -0.6f - friendIndex * 0.7f, 0);
		return newItemScript;
	}

	/// <summary>
	/// Re-applies the friend's data to this row after itemsData has changed; isItemChanged also
	/// refreshes the name and statistic text.
	/// </summary>
	public void RefreshItemData(bool isItemChanged)
	{
		// For an expanded busy friend, shareRenderers 0 and 1 are made fully transparent.
		// UpdateAnimation's fades skip those two in rubric 0, so they stay hidden.
		if (isExpanded)
		{
			if (itemRubricScript.itemsData[itemIndex].onlineStatusInGame == ExtendedUser.OnlinePlayerStatus.InGame || 
				itemRubricScript.itemsData[itemIndex].onlineStatusInGame == ExtendedUser.OnlinePlayerStatus.InQueue)
			{
				itemRubricScript.shareRenderers[0].material.color = new Color(1,1,1,0);
				itemRubricScript.shareRenderers[1].material.color = new Color(1,1,1,0);
			}
			
		}
		if (isExpanded)
		{
			if (itemRubricScript.itemsData[itemIndex].onlineStatusInGame == ExtendedUser.OnlinePlayerStatus.Online || 
				itemRubricScript.itemsData[itemIndex].onlineStatusInGame == ExtendedUser.OnlinePlayerStatus.Offline)
			{
				itemRubricScript.shareRenderers[0].material.color = new Color(1,1,1,1);
				itemRubricScript.shareRenderers[1].material.color = new Color(1,1,1,1);

				// The button label is only rewritten while the choose-team list is showing and the
				// game is not asynchronous. Online friends get the play label, and everyone else
				// gets the invite label.
				if (ChooseTeamInterfaceScript.scroll.isListShowed && !AsyncMultiplayer.is_useAsyncGame)
				{
					if (itemRubricScript.itemsData[itemIndex].onlineStatusInGame == ExtendedUser.OnlinePlayerStatus.Online)
					{
						itemRubricScript.buttonInvite.GetComponentInChildren<TextMesh>().text = 
							Localization.GetText(LocalizibleStrings.StringEtalon.PlayButtonInList);
					}
					else
					{
						itemRubricScript.buttonInvite.GetComponentInChildren<TextMesh>().text = 
							Localization.GetText(LocalizibleStrings.StringEtalon.InviteButtonInList);
					}
				}
			}
		}
		if (isItemChanged)
		{
			playerNameMesh.text = itemRubricScript.itemsData[itemIndex].userName;
			if (statisticMesh != null)
			{
				statisticMesh.text = itemRubricScript.itemsData[itemIndex].numberOfGamesWon.ToString() + "/" + itemRubricScript.itemsData[itemIndex].numberOfGamesLost.ToString();
			}

			// Calls the inherited onClick while this row is expanded.
			if (isExpanded)
			{
				onClick();
			}
		}
		
		
		// Repeats the factory's status-to-material and scale mapping on the existing light. It
		// uses sharedMaterial, so the light takes the shared status material directly.
		if (onlineLight != null)
		{
			if (itemRubricScript.itemsData[itemIndex].onlineStatusInGame == ExtendedUser.OnlinePlayerStatus.Online)
			{
				onlineLight.renderer.sharedMaterial = ScrollList.onlineStatusMaterial;
				onlineLight.transform.localScale = new Vector3(1.074f, 0.945f, 1);
			}
			else if (itemRubricScript.itemsData[itemIndex].onlineStatusInGame == ExtendedUser.OnlinePlayerStatus.Offline)
			{
				onlineLight.renderer.sharedMaterial = ScrollList.offlineStatusMaterial;
				onlineLight.transform.localScale = new Vector3(1, 1, 1);
			}
			else if (itemRubricScript.itemsData[itemIndex].onlineStatusInGame == ExtendedUser.OnlinePlayerStatus.InGame || itemRubricScript.itemsData[itemIndex].onlineStatusInGame == ExtendedUser.OnlinePlayerStatus.InQueue)
			{
				onlineLight.renderer.sharedMaterial = ScrollList.busyStatusMaterial;
				onlineLight.transform.localScale = new Vector3(2.373f, 1.021f, 1);
			}
		}

	}

	/// <summary>
	/// Marks this row as the rubric's expanded one and starts the rubric's Expanding phase: the
	/// timer is reset and the phase lasts 0.2. It then parks the shared widgets under this row.
	/// UpdateAnimation performs the actual motion.
	/// </summary>
	public override void expandItem()
	{
		itemRubricScript.expandedIndex = itemIndex;
		isNeedExpand = true;
		
		
		itemRubricScript.currentAnimationState = RubricScript.State.Expanding;
		itemRubricScript.actionTimer = 0;
		itemRubricScript.timeIntervalForAction = 0.2f;
		
		// The shared widgets start fully transparent; the AppearingItem phase in UpdateAnimation
		// fades them in.
		tempColor = Color.white;
		tempColor.a = 0;

		if (itemRubricScript.wideStatisticDataMesh != null)
		{
			itemRubricScript.wideStatisticDataMesh.renderer.material.color = tempColor;
			
			// The shared widgets follow the row's 0.7 pitch. For example, at index 2 the defeats
			// text goes to y -1.9 - 1.4 = -3.3, the victories text to -2.95, the photo to -2.29
			// and the button to -3.1.
			itemRubricScript.wideStatisticDataMesh.transform.localPosition = new Vector3(-2.35f, -1.9f - itemIndex * 0.7f, 0);
			itemRubricScript.wideStatisticDataMesh.text = Localization.GetText(LocalizibleStrings.StringEtalon.DefeatsLabel) + " " + itemRubricScript.itemsData[itemIndex].numberOfGamesLost.ToString();
			itemRubricScript.wideStatisticLabelMesh.renderer.material.color = tempColor;
			
			itemRubricScript.wideStatisticLabelMesh.text = Localization.GetText(LocalizibleStrings.StringEtalon.VictoriesLabel) + 
				" " + itemRubricScript.itemsData[itemIndex].numberOfGamesWon.ToString();
			itemRubricScript.wideStatisticLabelMesh.transform.localPosition = new Vector3(-2.35f, -1.55f - itemIndex * 0.7f, 0);
		}
		
		itemRubricScript.photoObject.transform.localScale = Vector3.one;
		// Uses the cached photo when LocalFriends has it, and otherwise passes the URL to
		// PhotoLoader for the same renderer.
		if (!LocalFriends.LoadPhotoFromCache(itemRubricScript.itemsData[itemIndex].photoLink, itemRubricScript.photoObject.renderer))
		{
			PhotoLoader.setPhotoUrl(itemRubricScript.itemsData[itemIndex].photoLink, true, itemRubricScript.photoObject.renderer);
		}
		itemRubricScript.photoObject.renderer.material.color = tempColor;
		
		itemRubricScript.photoObject.transform.localPosition = new Vector3(-1.84f, -0.89f - itemIndex * 0.7f, -0.1f);
		
		if (!AsyncMultiplayer.is_useAsyncGame)
		{
			if (itemRubricScript.itemsData[itemIndex].onlineStatusInGame == ExtendedUser.OnlinePlayerStatus.Online)
			{
				itemRubricScript.buttonInvite.GetComponentInChildren<TextMesh>().text = 
					Localization.GetText(LocalizibleStrings.StringEtalon.PlayButtonInList);
			}
			else
			{
				itemRubricScript.buttonInvite.GetComponentInChildren<TextMesh>().text = 
					Localization.GetText(LocalizibleStrings.StringEtalon.InviteButtonInList);
			}
		}
		itemRubricScript.buttonInvite.transform.localPosition = new Vector3(1.22f, -1.7f - itemIndex * 0.7f, 0);

	}

	/// <summary>
	/// Advances this row's part of the rubric's current phase. Progress is actionTimer /
	/// timeIntervalForAction, running 0 to 1 over 0.2. The order of the else-if chain matters: a
	/// pending expand is checked before a pending collapse when the rubric is Normal.
	/// </summary>
	public override void UpdateAnimation()
	{
		// Invite cooldown: the delay counts down by the frame time. Once it reaches zero, the sent
		// flag and the status text are cleared.
		if (isInviteForPlayerSended && timeDelayBeforeCanSendInvite > 0)
		{
			timeDelayBeforeCanSendInvite -= Time.deltaTime;
		}
		else if (isInviteForPlayerSended && timeDelayBeforeCanSendInvite <= 0)
		{
			isInviteForPlayerSended = false;
			onlineStatusMesh.text = string.Empty;
		}
		
		
		if (itemRubricScript.currentAnimationState == RubricScript.State.Expanding)
		{
			// The expanding row drops its footer from y -0.35 to -1.55 and moves its name right by
			// 1.0. Its small statistic fades out: at a timer of 0.1 of 0.2, the alpha is 0.5.
			if (isNeedExpand && !isExpanded)
			{
				oldPosItem.x = 0; oldPosItem.y = -0.35f; oldPosItem.z = 0;
				newPosItem.x = 0; newPosItem.y = -1.5500001f; newPosItem.z = 0;
				footerLine.transform.localPosition = Vector3.Lerp(oldPosItem, newPosItem, 
						itemRubricScript.actionTimer / itemRubricScript.timeIntervalForAction);
				
				oldPosItem.x = -2.25f; oldPosItem.y = 0; oldPosItem.z = 0;
				newPosItem.x = -1.25f; newPosItem.y = 0; newPosItem.z = 0;
				playerNameMesh.transform.localPosition = Vector3.Lerp(oldPosItem, newPosItem,
				                                                      itemRubricScript.actionTimer / itemRubricScript.timeIntervalForAction);
				
				if (statisticMesh != null)
				{
					tempColor = Color.white;
					tempColor.a = 1 - itemRubricScript.actionTimer / itemRubricScript.timeIntervalForAction;
					statisticMesh.renderer.material.color = tempColor;
				}
			}
			else if (!isNeedExpand && isVisible && itemIndex > itemRubricScript.expandedIndex)
			{
				oldPosItem.x = 0; oldPosItem.y = -0.6f - itemIndex * 0.7f; oldPosItem.z = 0;
				newPosItem.x = 0; newPosItem.y = -0.6f - itemIndex * 0.7f - 1.2f; newPosItem.z = 0;
				mainItemObject.transform.localPosition = Vector3.Lerp(oldPosItem, newPosItem, itemRubricScript.actionTimer / itemRubricScript.timeIntervalForAction);
			}
		}
		else if (itemRubricScript.currentAnimationState == RubricScript.State.Normal && isNeedExpand && !isExpanded)
		{
			itemRubricScript.actionTimer = 0;
			itemRubricScript.timeIntervalForAction = 0.2f;
			itemRubricScript.currentAnimationState = RubricScript.State.AppearingItem;
			isExpanded = true;
		}
		else if (itemRubricScript.currentAnimationState == RubricScript.State.AppearingItem)
		{
			if (isNeedExpand)
			{
				tempColor = Color.white;
				float tempAlpha = 1 - itemRubricScript.actionTimer / itemRubricScript.timeIntervalForAction * 2;
				if (tempAlpha <= 0)
				{
					tempAlpha = 0;
				}
				tempColor.a = tempAlpha;
				tempColor.a = itemRubricScript.actionTimer / itemRubricScript.timeIntervalForAction;
				for (int i = 0; i < itemRubricScript.shareRenderers.Count; i++)
				{
					// In rubric 0, shareRenderers 0 and 1 fade only for online or offline friends,
					// so they stay hidden for busy ones. Other rubrics fade every renderer.
					if (itemRubricScript.rubricIndex == 0)
					{
						if (
								itemRubricScript.itemsData[itemIndex].onlineStatusInGame == ExtendedUser.OnlinePlayerStatus.Online || 
								itemRubricScript.itemsData[itemIndex].onlineStatusInGame == ExtendedUser.OnlinePlayerStatus.Offline
						)
						{
							itemRubricScript.shareRenderers[i].material.color = tempColor;
						}
						else if (i != 0 && i != 1)
						{
							itemRubricScript.shareRenderers[i].material.color = tempColor;
						}
					}
					else
					{
						itemRubricScript.shareRenderers[i].material.color = tempColor;
					}
				}
			}
		}

		
		else if (itemRubricScript.currentAnimationState == RubricScript.State.Normal && isNeedExpand && isExpanded)
		{
			isNeedExpand = false;
			if (itemRubricScript.itemsData[itemIndex].onlineStatusInGame == ExtendedUser.OnlinePlayerStatus.Online || 
			    itemRubricScript.itemsData[itemIndex].onlineStatusInGame == ExtendedUser.OnlinePlayerStatus.Offline)
			{
				itemRubricScript.buttonInvite.collider.enabled = true;
			}
		}
		


		
		else if (itemRubricScript.currentAnimationState == RubricScript.State.Collapsing)
		{
			// The collapsing row mirrors the expand. The shared widgets fade out at twice the
			// speed: their alpha is 1 - 2t/T, clamped at 0, so they are invisible from t = 0.1 of
			// 0.2. The small statistic fades back in with t/T, and the footer and name move back
			// to -0.35 and -2.25.
			if (isNeedCollapse)
			{
				tempColor = Color.white;
				float tempAlpha = 1 - itemRubricScript.actionTimer / itemRubricScript.timeIntervalForAction * 2;
				if (tempAlpha <= 0)
				{
					tempAlpha = 0;
				}
				tempColor.a = tempAlpha;
				for (int i = 0; i < itemRubricScript.shareRenderers.Count; i++)
				{
					if (itemRubricScript.rubricIndex == 0)
					{
						if (
								itemRubricScript.itemsData[itemIndex].onlineStatusInGame == ExtendedUser.OnlinePlayerStatus.Online || 
								itemRubricScript.itemsData[itemIndex].onlineStatusInGame == ExtendedUser.OnlinePlayerStatus.Offline
						)
						{
							itemRubricScript.shareRenderers[i].material.color = tempColor;
						}
						else if (i != 0 && i != 1)
						{
							itemRubricScript.shareRenderers[i].material.color = tempColor;
						}
					}
					else
					{
						itemRubricScript.shareRenderers[i].material.color = tempColor;
					}
				}
				tempColor.a = itemRubricScript.actionTimer / itemRubricScript.timeIntervalForAction;
				if (statisticMesh != null)
				{
					statisticMesh.renderer.material.color = tempColor;
				}
				
				oldPosItem.x = 0; oldPosItem.y = -0.35f; oldPosItem.z = 0;
				newPosItem.x = 0; newPosItem.y = -1.5500001f; newPosItem.z = 0;
				footerLine.transform.localPosition = Vector3.Lerp(newPosItem, oldPosItem, itemRubricScript.actionTimer / itemRubricScript.timeIntervalForAction);
				
				oldPosItem.x = -2.25f; oldPosItem.y = 0; oldPosItem.z = 0;
				newPosItem.x = -1.25f; newPosItem.y = 0; newPosItem.z = 0;
				playerNameMesh.transform.localPosition = Vector3.Lerp(newPosItem, oldPosItem,
				                                                      itemRubricScript.actionTimer / itemRubricScript.timeIntervalForAction);
			}
			else if (!isNeedCollapse && isVisible && itemIndex > itemRubricScript.collapsingIndex)
			{
				oldPosItem.x = 0; oldPosItem.y = -0.6f - itemIndex * 0.7f; oldPosItem.z = 0;
				newPosItem.x = 0; newPosItem.y = -0.6f - itemIndex * 0.7f - 1.2f; newPosItem.z = 0;
				mainItemObject.transform.localPosition = Vector3.Lerp(newPosItem, oldPosItem, itemRubricScript.actionTimer / itemRubricScript.timeIntervalForAction);
			}
		}
		else if (itemRubricScript.currentAnimationState == RubricScript.State.Normal && isNeedCollapse)
		{
			isNeedCollapse = false;
			itemRubricScript.buttonInvite.collider.enabled = false;
			
			itemRubricScript.collapsingIndex = -1;
			if (clickOnRubricAfterAction != -1)
			{
				itemRubricScript.parentScrollListScript.onRubricClick(clickOnRubricAfterAction);
				clickOnRubricAfterAction = -1;
			}
			// When another row was waiting to expand, its index is copied and expandedIndex is
			// cleared before calling that row's expandItem. expandItem then sets expandedIndex
			// again and restarts the Expanding phase.
			if (itemRubricScript.expandedIndex != -1)
			{
				Global.Log("ReExpand");
				int reExpandedIndex = itemRubricScript.expandedIndex;
				itemRubricScript.expandedIndex = -1;
				itemRubricScript.itemsScripts[reExpandedIndex].expandItem();
			}
		}
	}
}
