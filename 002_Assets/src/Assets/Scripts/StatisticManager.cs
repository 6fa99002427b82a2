/*
 * Keeps the last finished single-player games in a binary file under the documents path, newest
 * first. GetInstance creates one shared manager and loads the file into it. AddNewRecord reloads
 * the file, puts the new game in front, trims the list to maxStatCount and writes the whole list
 * back. LoadStatistics and SaveStatistics must keep the same field order: a record count, then
 * each record's fields.
 */
using System;
using System.IO;
using System.Collections.Generic;

/// <summary>
/// Result of a finished single-player game, as the statistic menu shows it
/// </summary>
public class PlayerStatistic
{
	public TeamCountry firstCountry;
	public TeamCountry secondCountry;
	public PlayerType firstType;
	public PlayerType secondType;
	public bool isTournamentGame;
	public DateTime finishTime;
	public int[] firstScore; // score for each end, -1 after the last played end
	public int[] secondScore;
}

/// <summary>
/// The last finished single-player games, newest first, kept in Global.statisticsFile
/// </summary>
public class StatisticManager
{
	/// <summary>
	/// With 10 records stored, adding one more inserts it at index 0, and RemoveRange drops the
	/// record pushed to index 10, which is the oldest.
	/// </summary>
	public const int maxStatCount = 10;

	public static StatisticManager statistics;

	/// <summary>
	/// SaveStatistics writes this many records, so it must equal stats.Length; every load and add
	/// sets it from stats.Length.
	/// </summary>
	public int statCount;
	public PlayerStatistic[] stats = new PlayerStatistic[0];

	/// <summary>
	/// The first call creates the manager and reads the file once; later calls return the same
	/// object.
	/// </summary>
	public static StatisticManager GetInstance()
	{
		if (statistics == null)
		{
			statistics = new StatisticManager();
			statistics.LoadStatistics();
		}
		return statistics;
	}

	public void AddNewRecord(DifficultyLevel difficulty, Player firstPlayer, TeamCountry firstCountry, Player secondPlayer, TeamCountry secondCountry, bool isTournamentGame)
	{
		// Rereads the file so the list built below starts from what is stored on disk.
		LoadStatistics();

		PlayerStatistic record = new PlayerStatistic();
		record.firstCountry = firstCountry;
		record.secondCountry = secondCountry;
		record.firstType = firstPlayer.type;
		record.secondType = secondPlayer.type;
		record.isTournamentGame = isTournamentGame;
		record.finishTime = DateTime.Now;
		// The score arrays are cloned, so later changes to the players' scores leave the stored
		// record as it was.
		record.firstScore = (int[])firstPlayer.score.Clone();
		record.secondScore = (int[])secondPlayer.score.Clone();

		List<PlayerStatistic> records = new List<PlayerStatistic>(stats);
		records.Insert(0, record);
		if (records.Count > maxStatCount)
			records.RemoveRange(maxStatCount, records.Count - maxStatCount);
		stats = records.ToArray();
		statCount = stats.Length;

		SaveStatistics();
	}

	public void LoadStatistics()
	{
		stats = new PlayerStatistic[0];
		statCount = 0;
		// With no file, stats stays empty and statCount stays 0.
		if (!File.Exists(Global.GetDocumentsPath() + Global.statisticsFile))
			return;

		FileStream fileStream = new FileStream(Global.GetDocumentsPath() + Global.statisticsFile, FileMode.Open);
		BinaryReader binaryReader = new BinaryReader(fileStream);
		stats = new PlayerStatistic[binaryReader.ReadInt32()];
		for (int i = 0; i < stats.Length; i++)
		{
			stats[i] = new PlayerStatistic();
			stats[i].firstCountry = (TeamCountry)binaryReader.ReadInt32();
			stats[i].secondCountry = (TeamCountry)binaryReader.ReadInt32();
			stats[i].firstType = (PlayerType)binaryReader.ReadInt32();
			stats[i].secondType = (PlayerType)binaryReader.ReadInt32();
			stats[i].isTournamentGame = binaryReader.ReadBoolean();
			stats[i].finishTime = DateTime.FromBinary(binaryReader.ReadInt64());
			// The file holds one length per record, and the second side's array reuses it. Both
			// sides' scores are stored interleaved, end by end.
			stats[i].firstScore = new int[binaryReader.ReadInt32()];
			stats[i].secondScore = new int[stats[i].firstScore.Length];
			for (int end = 0; end < stats[i].firstScore.Length; end++)
			{
				stats[i].firstScore[end] = binaryReader.ReadInt32();
				stats[i].secondScore[end] = binaryReader.ReadInt32();
			}
		}
		statCount = stats.Length;
		binaryReader.Close();
		fileStream.Close();
	}

	public void SaveStatistics()
	{
		// FileMode.Create replaces any existing file, so the file holds only the current list.
		FileStream fileStream = new FileStream(Global.GetDocumentsPath() + Global.statisticsFile, FileMode.Create);
		BinaryWriter binaryWriter = new BinaryWriter(fileStream);
		binaryWriter.Write(statCount);
		for (int i = 0; i < statCount; i++)
		{
			binaryWriter.Write((int)stats[i].firstCountry);
			binaryWriter.Write((int)stats[i].secondCountry);
			binaryWriter.Write((int)stats[i].firstType);
			binaryWriter.Write((int)stats[i].secondType);
			binaryWriter.Write(stats[i].isTournamentGame);
			// ToBinary keeps the DateTime kind, and FromBinary restores it on load.
			binaryWriter.Write(stats[i].finishTime.ToBinary());
			binaryWriter.Write(stats[i].firstScore.Length);
			for (int end = 0; end < stats[i].firstScore.Length; end++)
			{
				binaryWriter.Write(stats[i].firstScore[end]);
				binaryWriter.Write(stats[i].secondScore[end]);
			}
		}
		binaryWriter.Close();
		fileStream.Close();
	}
}
