/*
 * Keeps a single-elimination bracket of 15 slots stored like a binary heap. Slot 0 is the
 * champion, level 1 is slots 1–2, level 2 is slots 3–6, and level 3 is the eight entrant slots
 * 7–14. The constructor builds and links the tree. SetPlayerCountry puts the human in slot 7, and
 * SetRandomCountry gives the other entrants distinct random countries. StartPlayCurrentLevel
 * launches the human's match at currentPairLevel; OnEndPlayerGame writes its winner into the
 * parent slot. FinishPlayCurrentLevel then settles computer matches by coin flip and moves down
 * the levels. Save and Load keep the whole state in one binary file.
 */
using System.Collections.Generic;
using UnityEngine;

public class TournamentManager
{
	private int pairCount;
	public int currentPairLevel;
	private int playerStartPairId;
	
	public TournamentPair[] pairs;
	public TournamentPair playingPair;
	public bool playingLevel;
	
	private string saveFile;
	
	public bool isPlayerLose;
	
	/// <summary>
	/// Points to the most recently constructed manager.
	/// </summary>
	public static TournamentManager instance;
	
	public TournamentManager()
	{
		instance = this;
		
		pairCount = 15;
		// Starts at the entrant level and counts down; level 0 means the tournament is decided.
		currentPairLevel = 3;
		playerStartPairId = 7;
		
		pairs = new TournamentPair[pairCount];
		
		for(int i = 0; i < pairCount; i++)
		{
			pairs[i] = new TournamentPair();
		}
		
		Init();
	}
	
	/// <summary>
	/// The first loop gives each slot its level by doubling the slots per level: slot 0 gets level
	/// 0, slots 1–2 level 1, slots 3–6 level 2, slots 7–14 level 3.
	/// </summary>
	public void Init()
	{
		int level = 0;
		int counter = 0;
		int max = 1;
		
		for(int i = 0; i < pairCount; i++)
		{
			pairs[i].id = i;
			pairs[i].level = level;
			counter++;
			
			if(counter == max)
			{
				level++;
				counter = 0;
				max*=2;
			}
		}
		
		/*0
		 *1 2
		 *3 4 5 6
		 *...*/
		
		List<TournamentPair> currentLevelPairs = new List<TournamentPair>();
		List<TournamentPair> resultList = new List<TournamentPair>();
		
		currentLevelPairs.Add(pairs[0]);
		
		// Links each slot of a level to the next two unlinked slots: 0→1,2, 1→3,4, 2→5,6, 3→7,8,
		// and so on, so the children of slot p are 2p+1 and 2p+2. Leaf slots 7–14 keep subPair ids
		// of 0.
		int pIndex = 1;
		while(pIndex < pairCount)
		{
			for(int i = 0; i < currentLevelPairs.Count; i++)
			{
				if(pIndex >= pairCount) break;
				TournamentPair resPair = currentLevelPairs[i];
				TournamentPair subPair = pairs[pIndex];
				TournamentPair subPair2 = pairs[pIndex+1];
				resPair.subPair1Id = subPair.id;
				resPair.subPair2Id = subPair2.id;
				resultList.Add(pairs[pIndex]);
				resultList.Add(pairs[pIndex+1]);
				pIndex+=2;
			}
			
			currentLevelPairs.Clear();
			currentLevelPairs.AddRange(resultList);
			resultList.Clear();			
		}
	}
	
	public TournamentPair GetPairById(int pairId)
	{
		for(int i = 0; i < pairCount; i++)
		{
			if(pairs[i].id == pairId) return pairs[i];
		}
		
		return null;
	}
	
	
	/// <summary>
	/// Returns null once the human is no longer in a slot at that level.
	/// </summary>
	public TournamentPair GetPlayerPairByLevel(int level)
	{
		for(int i = 0; i < pairCount; i++)
		{
			if(pairs[i].playerType == PlayerType.Human && pairs[i].level == level) return pairs[i];
		}
		
		return null;
	}

	/// <summary>
	/// For ids 1–14 the first match is the heap parent, (id-1)/2; for example, 8 gives 3.
	/// </summary>
	public TournamentPair GetParentPair(int subPairId)
	{
		for(int i = 0; i < pairCount; i++)
		{
			if(pairs[i].subPair1Id == subPairId || pairs[i].subPair2Id == subPairId)
			{
				return pairs[i];
			}
		}
		
		return null;
	}
	
	public void SetPlayerCountry(TeamCountry country)
	{
		TournamentPair playerPair = GetPairById(playerStartPairId);
		playerPair.country = country;
		playerPair.playerType = PlayerType.Human;
		playerPair.setData = true;
	}
	
	/// <summary>
	/// Needs SetPlayerCountry first. The list holds countries 0–11, so list[i]==i and RemoveAt by
	/// the player's country value removes exactly that country. Each of the other seven entrant
	/// slots then draws a distinct country from the remaining 11.
	/// </summary>
	public void SetRandomCountry()
	{
		int controllerCount = 12;
		List<TeamCountry> list = new List<TeamCountry>();
		
		TournamentPair player = GetPairById(playerStartPairId);
		
		for(int i = 0; i < controllerCount; i++)
		{
			list.Add((TeamCountry)i);
		}
		
		list.RemoveAt((int)player.country);
		
		for(int i = 0; i < pairCount; i++)
		{
			if(pairs[i] == player) continue;
			
			if(pairs[i].level == 3)
			{
				int index = Random.Range(0, list.Count);
				int val = (int)list[index];
				list.RemoveAt(index);
				pairs[i].country = (TeamCountry)val;
				pairs[i].setData = true;
			}
		}
	}
	
	public void UpdatePlayerTitle()
	{
		// If the human is still in at this level, the opponent is the sibling under the same
		// parent. At level 0 the label shows the champion in slot 0, with the winner wording.
		TournamentPair playerPair = GetPlayerPairByLevel(currentPairLevel);
		if(playerPair!=null)
		{
			TournamentPair subPair = GetPairById(GetParentPair(playerPair.id).GetAnotherSubPair(playerPair.id));
			TournamentTable.setCountryLabel(playerPair.country, subPair.country, currentPairLevel == 0);
		}
		else if(currentPairLevel == 0)
		{
			TournamentTable.setCountryLabel(pairs[0].country, pairs[0].country, currentPairLevel == 0);
		}
	}
	
	/// <summary>
	/// At levels above 0 the human's match is the parent slot and the opponent is the sibling.
	/// Difficulty is 3 minus the level: level 3 gives 0 and level 1 gives 2. If the human is
	/// missing, the level is settled without play. At level 0 the save is deleted and the main menu
	/// is loaded.
	/// </summary>
	public void StartPlayCurrentLevel()
	{
		playingPair = null;
		playingLevel = true;
		SoundManager.GetInstance().StopSources(AudioSourceType.Sound);
		if(currentPairLevel>0)
		{
			TournamentPair playerPair = GetPlayerPairByLevel(currentPairLevel);
			if(playerPair != null)
			{
				playingPair = GetParentPair(playerPair.id);
				TournamentPair secondPair = GetPairById(playingPair.GetAnotherSubPair(playerPair.id));
				
				Global.difficultyLevel = (DifficultyLevel)(3 - currentPairLevel);
				Global.gameMode = GameMode.Single;
				Global.gameAction = LoadGameAction.StartNewGame;
				Global.firstCountry = playerPair.country;
				Global.secondCountry = secondPair.country;
				TournamentTable.hideTable();
				GameObject.Find("GameManager").GetComponent<GameManagerScript>().StartGame();		
			}
			else
			{
				Debug.LogError("TournamentLayer");
				FinishPlayCurrentLevel();
			}
		}
		else //game finished
		{
			Global.DeleteSave(); //delete save when tournament is finished
			Application.LoadLevel(Global.MainMenuScene);
		}
	}
	
	public void SetPairData(TournamentPair pair, TeamCountry playerCountry, PlayerType playerType)
	{
		if(pair!=null)
		{
			pair.setData = true;
			pair.country = playerCountry;
			pair.playerType = playerType;
		}
	}
	
	public void OnEndPlayerGame(TeamCountry playerCountry, PlayerType playerType)
	{
		// The winner of the human's game fills the parent slot, so FinishPlayCurrentLevel does not
		// flip a coin for that match.
		SetPairData(playingPair, playerCountry, playerType);
		FinishPlayCurrentLevel();
	}
	
	public void FinishPlayCurrentLevel()
	{
		// Returns early at level 0 or when no level is in play, so a level is not settled twice.
		if(currentPairLevel == 0 || !playingLevel) return;
		
		// Each computer slot at this level whose parent is still unset gets a coin flip between
		// itself and its sibling. The loop keeps settling lower levels while the human has no slot
		// there, the level is above 0 and isPlayerLose is false. For example, if the human loses
		// at level 3, one call settles levels 3, 2 and 1 and leaves the level at 0.
		do
		{
			foreach(TournamentPair pair in pairs)
			{
				if(pair.level == currentPairLevel && pair.playerType == PlayerType.Computer)
				{
				 	TournamentPair parent = GetParentPair(pair.id);
				 	if(!parent.setData)
				 	{
					 	TournamentPair subPair = GetPairById(parent.GetAnotherSubPair(pair.id));
					 	
					 	TournamentPair winPair = pair;
					 	if(Random.Range(0,2)==0)
						 	winPair = subPair;
					 	
					 	SetPairData(parent, winPair.country, winPair.playerType);
				 	}
				}
			}
			
			currentPairLevel--;
		}
		while(GetPlayerPairByLevel(currentPairLevel)==null && currentPairLevel != 0 && !isPlayerLose);
	
		InterfaceBuilder.currentMenuState = InterfaceBuilder.MenuState.ChooseTeamSingleMenu;
		playingLevel = false;
	}
	
	/// <summary>
	/// File layout: current level, playing flag, playing pair id (or -1), then the seven fields of
	/// each of the 15 pairs. FileMode.Create replaces any earlier file.
	/// </summary>
	public void Save()
	{
		saveFile = Global.GetDocumentsPath()+Global.tournamentFile;
		System.IO.FileStream saveStream = new System.IO.FileStream(saveFile, System.IO.FileMode.Create);
		System.IO.BinaryWriter writer = new System.IO.BinaryWriter(saveStream);
		
		writer.Write(currentPairLevel);
		writer.Write(playingLevel);
		
		if(playingPair != null)
			writer.Write(playingPair.id);
		else
			writer.Write(-1);
		
		for(int i = 0; i < pairCount; i++)
		{
			pairs[i].SaveToStream(writer);
		}
		
		writer.Close();
		saveStream.Close();
	}
	
	/// <summary>
	/// A missing file leaves the current state untouched. A stored -1 finds no pair, so playingPair
	/// becomes null. Fields must be read in the order Save writes them.
	/// </summary>
	public void Load()
	{
		saveFile = Global.GetDocumentsPath()+Global.tournamentFile;
		
		if(!System.IO.File.Exists(saveFile))
			return;
		
		System.IO.FileStream saveStream = new System.IO.FileStream(saveFile, System.IO.FileMode.Open);
		System.IO.BinaryReader reader = new System.IO.BinaryReader(saveStream);
		
		currentPairLevel = reader.ReadInt32();
		playingLevel = reader.ReadBoolean();
		playingPair = GetPairById(reader.ReadInt32());
		
		for(int i = 0; i < pairCount; i++)
		{
			pairs[i].LoadFromStream(reader);
		}
		
		reader.Close();
		saveStream.Close();
	}
}

public class TournamentPair
{
	public int id;
	public int level;
	public bool setData=false;
	public TeamCountry country;
	public PlayerType playerType;
	public int subPair1Id;
	public int subPair2Id;
	
	public TournamentPair()
	{
	}
	
	/// <summary>
	/// Returns the sibling of the given child; any id other than subPair1Id returns subPair1Id.
	/// </summary>
	public int GetAnotherSubPair(int thisPairId)
	{
		if(thisPairId == this.subPair1Id) return this.subPair2Id;
		else return this.subPair1Id;
	}
	
	/// <summary>
	/// LoadFromStream must read these seven fields in this exact order and with the same types.
	/// </summary>
	public void SaveToStream(System.IO.BinaryWriter writer)
	{
		writer.Write(id);
		writer.Write(level);
		writer.Write(setData);
		writer.Write((int)country);
		writer.Write((int)playerType);
		writer.Write(subPair1Id);
		writer.Write(subPair2Id);
	}
	
	public void LoadFromStream(System.IO.BinaryReader reader)
	{
		id = reader.ReadInt32();
		level = reader.ReadInt32();
		setData = reader.ReadBoolean();
		country = (TeamCountry)reader.ReadInt32();
		playerType = (PlayerType)reader.ReadInt32();
		subPair1Id = reader.ReadInt32();
		subPair2Id = reader.ReadInt32();
	}
}
