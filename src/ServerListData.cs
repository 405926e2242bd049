using System.Collections.Generic;

/// <summary>
/// The server (season) name table (DataLoader.m_ServerListData): the name shown for a season
/// number in the server select screen.
/// </summary>
public class ServerListData : TableData
{
	private Dictionary<int, string> _Names = new Dictionary<int, string>();

	public ServerListData(string fileName)
		: base(fileName)
	{
	}

	public override void Load(byte[] table)
	{
		CSVReader reader = new CSVReader(table, SPLIT_TOKEN_COMMA);
		reader.ReadHeader();
		_Names.Clear();

		while (reader.Read())
		{
			if (reader.GetString("Season") == string.Empty)
				continue;

			int season = reader.GetInt("Season");
			string name = BiLocalization.Get(reader.GetString("Name"));
			if (!_Names.ContainsKey(season))
				_Names.Add(season, name);
		}
	}

	/// <summary>
	/// The season's name; the season number as text when the table has no name for it.
	/// </summary>
	public string GetServerName(int season)
	{
		string name;
		if (_Names.TryGetValue(season, out name))
			return name;
		return season.ToString();
	}
}
