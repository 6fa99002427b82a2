/*
 * Player holds one player's identity (name, stone colour, human or computer type) and match
 * statistics, including a per-end score table. The constructor allocates the score array and then
 * calls ResetInfo, which fills it. SaveToStream and LoadFromStream write and read the same fields
 * in the same order and types, so data saved by one can be read back by the other.
 */
using System;

/// <summary>
/// Содержит информацию об игроке
/// </summary>
[System.Serializable]
public class Player
{
	public Player()
	{
		// The array holds maxEndCount + 1 entries, indexed 0..maxEndCount, and must exist before
		// ResetInfo fills it.
		score = new int[Global.maxEndCount + 1];
		ResetInfo();
	}

	public void ResetInfo()
	{
		name = PlayerName.None;
		color = StoneColor.None;
		type = PlayerType.Human;
		stoneUsed = 0;
		win = 0;
		currentScore = 0;
		// Every end's score starts at -1, which keeps it apart from a real score of 0.
		for (int i = 0; i <= Global.maxEndCount; ++i)
			score[i] = -1;
	}

	public void SaveToStream(System.IO.BinaryWriter writer)
	{
		writer.Write((int)name);
		writer.Write((int)color);
		writer.Write((int)type);
		writer.Write(totalPlayedTime);
		writer.Write(stoneUsed);
		writer.Write(win);
		writer.Write(currentScore);
		for (int end = 0; end < Global.maxEndCount + 1; ++end)
			writer.Write(score[end]);
	}
	/// <summary>
	/// This reads back exactly what SaveToStream wrote, in the same order and types. The score
	/// array must already hold maxEndCount + 1 entries, which the constructor makes sure of.
	/// </summary>
	public void LoadFromStream(System.IO.BinaryReader reader)
	{
		name = (PlayerName)reader.ReadInt32();
		color = (StoneColor)reader.ReadInt32();
		type = (PlayerType)reader.ReadInt32();
		totalPlayedTime = reader.ReadSingle();
		stoneUsed = reader.ReadInt32();
		win = reader.ReadInt32();
		currentScore = reader.ReadInt32();
		for (int end = 0; end < Global.maxEndCount + 1; ++end)
			score[end] = reader.ReadInt32();
	}

	//player info
	public PlayerName name;
	public StoneColor color;
	public PlayerType type;
	
	//play info
	public float totalPlayedTime;
	public float timeToShoot;
	public int stoneUsed;
	public int win;
	public int currentScore;
	
	//count score for end
	public int[] score; // Начальный размер: [Global.maxEndCount + 1] (выставляется в конструкторе)
};
