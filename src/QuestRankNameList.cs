using System.Collections.Generic;

/// <summary>
/// The title of one quest rank (page) and the clan level that opens it.
/// </summary>
public class QuestRankName
{
	public int Type;
	public int Rank;
	public short OpenLv;
	public string Txt;
}

/// <summary>
/// The quest rank name table (DataLoader.m_QuestRankNameList). Type 1 rows are the normal quest
/// pages, 2 the challenge pages and 3 the elite pages, each keyed by Rank (the page index).
/// </summary>
public class QuestRankNameList : TableData
{
	public const int TYPE_NORMAL = 1;
	public const int TYPE_CHALLENGE = 2;
	public const int TYPE_ELITE = 3;

	public Dictionary<int, QuestRankName> m_DicNormal = new Dictionary<int, QuestRankName>();
	public Dictionary<int, QuestRankName> m_DicChallenge = new Dictionary<int, QuestRankName>();
	public Dictionary<int, QuestRankName> m_DicElite = new Dictionary<int, QuestRankName>();

	public QuestRankNameList(string fileName)
		: base(fileName)
	{
	}

	public override void Load(byte[] table)
	{
		CSVReader reader = new CSVReader(table, SPLIT_TOKEN_COMMA);
		reader.ReadHeader();
		m_DicNormal.Clear();
		m_DicChallenge.Clear();
		m_DicElite.Clear();

		while (reader.Read())
		{
			if (reader.GetString("Type") == string.Empty)
				continue;

			QuestRankName data = new QuestRankName();
			data.Type = reader.GetInt("Type");
			data.Rank = reader.GetInt("Rank");
			data.OpenLv = (short)reader.GetInt("OpenLv");
			data.Txt = BiLocalization.Get(reader.GetString("Txt"));

			Dictionary<int, QuestRankName> dic = GetDic(data.Type);
			// Rows of an unknown Type are dropped; on a duplicate Rank the first row wins.
			if (dic != null && !dic.ContainsKey(data.Rank))
				dic.Add(data.Rank, data);
		}
	}

	private Dictionary<int, QuestRankName> GetDic(int type)
	{
		switch (type)
		{
			case TYPE_NORMAL: return m_DicNormal;
			case TYPE_CHALLENGE: return m_DicChallenge;
			case TYPE_ELITE: return m_DicElite;
		}
		return null;
	}

	/// <summary>
	/// Null for an unknown type or rank.
	/// </summary>
	public QuestRankName GetData(int type, int rank)
	{
		Dictionary<int, QuestRankName> dic = GetDic(type);
		QuestRankName data;
		if (dic != null && dic.TryGetValue(rank, out data))
			return data;
		return null;
	}
}
