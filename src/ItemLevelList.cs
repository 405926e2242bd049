/*
 * Loads level rows holding need and all values into a dictionary keyed by level; GetData returns
 * the row for a level or null.
 */
using System.Collections.Generic;

public class LevelData
{
	public int level;
	public int need;
	public int all;
}

public class ItemLevelList : TableData
{
	private Dictionary<int, LevelData> _Data = new Dictionary<int, LevelData>();

	private int m_DataCount = 0;

	public ItemLevelList(string fileName)
		: base(fileName)
	{
	}

	public override void Load(byte[] table)
	{
		CSVReader reader = new CSVReader(table, ',');
		reader.ReadHeader();
		_Data.Clear();

		while (reader.Read())
		{
			LevelData data = new LevelData();
			data.level = int.Parse(reader.GetString("level"));
			data.need = int.Parse(reader.GetString("need"));
			data.all = int.Parse(reader.GetString("all"));
			
			// A repeated level makes Dictionary.Add throw and stops the load.
			_Data.Add(data.level, data);
		}
	}

	public LevelData GetData(int NpcUID)
	{
		if (_Data.ContainsKey(NpcUID))
			return _Data[NpcUID];

		return null;
	}
}
