using System.Collections.Generic;

/// <summary>
/// One sound: its id and the clip name under Resources/Data/Sounds/.
/// </summary>
public class SoundData
{
	public int id;
	public string name;
}

/// <summary>
/// The sound table (DataLoader.m_SoundDataList), keyed by id.
/// </summary>
public class SoundDataList : TableData
{
	private Dictionary<int, SoundData> _Data = new Dictionary<int, SoundData>();

	public SoundDataList(string fileName)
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
			if (reader.GetString("id") == string.Empty)
				continue;

			SoundData data = new SoundData();
			data.id = reader.GetInt("id");
			data.name = reader.GetString("name");
			if (!_Data.ContainsKey(data.id))
				_Data.Add(data.id, data);
		}
	}

	/// <summary>
	/// Null for an unknown id.
	/// </summary>
	public SoundData GetData(int id)
	{
		SoundData data;
		if (_Data.TryGetValue(id, out data))
			return data;
		return null;
	}
}
