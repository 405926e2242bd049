using System.Collections.Generic;

/// <summary>
/// One clan (account) level: the experience it needs, the hero level cap, friend slots, action
/// points and relic slots it gives, and the text shown on reaching it ("0" or empty for none).
/// </summary>
public class ClanLevel
{
	public int level;
	public int need;
	public int all;
	public int MaxCharLv;
	public int friend;
	public int ap;
	public int relic;
	public string Txt;
}

/// <summary>
/// The clan level table (DataLoader.m_ClanLevelList), keyed by level.
/// </summary>
public class ClanLevelList : TableData
{
	private SortedDictionary<int, ClanLevel> _Data = new SortedDictionary<int, ClanLevel>();

	public ClanLevelList(string fileName)
		: base(fileName)
	{
	}

	public override void Load(byte[] table)
	{
		CSVReader reader = new CSVReader(table, SPLIT_TOKEN_COMMA);
		reader.ReadHeader();
		_Data.Clear();

		while (reader.Read())
		{
			if (reader.GetString("level") == string.Empty)
				continue;

			ClanLevel data = new ClanLevel();
			data.level = reader.GetInt("level");
			data.need = reader.GetInt("need");
			data.all = reader.GetInt("all");
			data.MaxCharLv = reader.GetInt("MaxCharLv");
			data.friend = reader.GetInt("Friend");
			data.ap = reader.GetInt("Ap");
			data.relic = reader.GetInt("Relic");
			data.Txt = BiLocalization.Get(reader.GetString("Txt"));

			if (!_Data.ContainsKey(data.level))
				_Data.Add(data.level, data);
		}
	}

	/// <summary>
	/// Null for a level the table does not have.
	/// </summary>
	public ClanLevel GetData(int level)
	{
		ClanLevel data;
		if (_Data.TryGetValue(level, out data))
			return data;
		return null;
	}

	/// <summary>
	/// The lowest clan level whose relic (hallow) slot count reaches the given slot number; 0 when no
	/// level opens it.
	/// </summary>
	public int GetHallowOpenLev(int slot)
	{
		foreach (ClanLevel data in _Data.Values)
		{
			if (data.relic >= slot)
				return data.level;
		}
		return 0;
	}
}
