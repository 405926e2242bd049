using System.Collections.Generic;

/// <summary>
/// One quest row of the quest table. m_map is the scene the quest plays in and m_file the map data
/// inside the MapData bundle ("MapData/" + m_file).
/// </summary>
public class QuestData
{
	public const int MAX_REWARD = 4;
	public const int MAX_GOAL = 3;

	public int m_questID;
	public string m_name;
	public string m_questintro;
	public int questGrade;
	public int questType;
	public int LastQuest;
	public int MobLevel;
	public int apCost;
	public int boossid;
	public int m_rewardexp;
	public int m_rewardgold;
	public int[] m_reward = new int[MAX_REWARD];
	public string Map_Name;
	public string m_map;
	public string m_file;
	public string Intro;            // intro scene played before the boss quest
	public int m_BgSoundID;
	public string[] m_VillageQoal_string = new string[MAX_GOAL];
	public string[] m_DungeonQoal_string = new string[MAX_GOAL];
}

/// <summary>
/// The quest table (DataLoader.m_QuestDataList), keyed by Code.
/// </summary>
public class QuestDataList : TableData
{
	public Dictionary<int, QuestData> _DataMap = new Dictionary<int, QuestData>();

	public QuestDataList(string fileName)
		: base(fileName)
	{
	}

	public override void Load(byte[] table)
	{
		CSVReader reader = new CSVReader(table, SPLIT_TOKEN_COMMA);
		reader.ReadHeader();
		_DataMap.Clear();

		while (reader.Read())
		{
			if (reader.GetString("Code") == string.Empty)
				continue;

			QuestData data = new QuestData();
			data.m_questID = reader.GetInt("Code");
			data.m_name = BiLocalization.Get(reader.GetString("Name"));
			data.m_questintro = BiLocalization.Get(reader.GetString("Txt"));
			data.questGrade = reader.GetInt("Grade");
			data.questType = reader.GetInt("Type");
			data.LastQuest = reader.GetInt("LastQuest");
			data.MobLevel = reader.GetInt("MobLevel");
			data.apCost = reader.GetInt("ApCost");
			data.boossid = reader.GetInt("BossId");
			data.m_rewardexp = reader.GetInt("RewardExp");
			data.m_rewardgold = reader.GetInt("RewardGold");
			for (int i = 0; i < QuestData.MAX_REWARD; ++i)
			{
				data.m_reward[i] = reader.GetInt("Reward" + (i + 1).ToString());
			}
			data.Map_Name = BiLocalization.Get(reader.GetString("MapName"));
			data.m_map = reader.GetString("Map");
			data.m_file = reader.GetString("File");
			data.Intro = reader.GetString("IntroScene");
			data.m_BgSoundID = reader.GetInt("BgSound");
			for (int i = 0; i < QuestData.MAX_GOAL; ++i)
			{
				string n = (i + 1).ToString();
				data.m_VillageQoal_string[i] = BiLocalization.Get(reader.GetString("VillageGoal" + n));
				data.m_DungeonQoal_string[i] = BiLocalization.Get(reader.GetString("DungeonGoal" + n));
			}

			// On a duplicate Code the first row wins.
			if (!_DataMap.ContainsKey(data.m_questID))
				_DataMap.Add(data.m_questID, data);
		}
	}

	/// <summary>
	/// Null for an unknown code.
	/// </summary>
	public QuestData GetData(int questID)
	{
		QuestData data;
		if (_DataMap.TryGetValue(questID, out data))
			return data;
		return null;
	}

	/// <summary>
	/// The first quest (in table order) whose boss is the given monster; null when none.
	/// </summary>
	public QuestData GetDataFromBossId(int bossID)
	{
		foreach (QuestData data in _DataMap.Values)
		{
			if (data.boossid == bossID)
				return data;
		}
		return null;
	}
}
