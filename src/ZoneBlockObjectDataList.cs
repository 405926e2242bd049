/*
 * Loads a comma-separated table of id, name and file rows into a dictionary keyed by id. It
 * provides lookup by id and a row count.
 */
using UnityEngine;
using System.Collections.Generic;

public class ZoneBlockObjectData
{
	public int id;
	public string name;
	public string file;
}


public class ZoneBlockObjectDataList : TableData 
{
	private Dictionary<int, ZoneBlockObjectData> _ZoneBlockObjectDataMap = new Dictionary<int, ZoneBlockObjectData>();

	#region Override Method

	public ZoneBlockObjectDataList(string fileName)
		: base(fileName)
	{

	}

	public override void Load(byte[] table)
	{
		CSVReader reader = new CSVReader(table, SPLIT_TOKEN_COMMA);
		reader.ReadHeader();
		_ZoneBlockObjectDataMap.Clear();
		while (reader.Read())
		{
            ZoneBlockObjectData data = new ZoneBlockObjectData();
			data.id = int.Parse(reader.GetString("id"));
			// The name comes from the capitalized "Name" column, while the other headers are
			// lowercase.
			data.name = reader.GetString("Name");
			data.file = reader.GetString("file");
            // A duplicate id throws. Load clears the map first, so a reload starts empty.
            _ZoneBlockObjectDataMap.Add(data.id, data);
		}
	}
	/// <summary>
	/// Returns null for an unknown id.
	/// </summary>
	public ZoneBlockObjectData GetData(int NpcUID)
	{
		if (_ZoneBlockObjectDataMap.ContainsKey(NpcUID))
		{
			return _ZoneBlockObjectDataMap[NpcUID];
		}

		return null;
	}
	public int GetCount()
	{
		return _ZoneBlockObjectDataMap.Count;
	}
#endregion
}
