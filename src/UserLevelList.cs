/*
 * Loads a comma-separated level table into a dictionary keyed by level, and looks rows up by
 * level.
 */
using UnityEngine;
using System.Collections.Generic;

public class UserLevelList : TableData 
{
	private int m_DataCount;

	private Dictionary<int, UserLevel> _Data = new Dictionary<int, UserLevel>();
#region Override Method

	public UserLevelList(string fileName)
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
			UserLevel data = new UserLevel();
			data.level = int.Parse(reader.GetString("level"));
			data.need = int.Parse(reader.GetString("need"));
			data.all = int.Parse(reader.GetString("all"));

			// Dictionary.Add throws on a duplicate level and int.Parse throws on a non-numeric
			// cell. Load clears earlier data first, so a reload replaces it.
			_Data.Add(data.level, data);
		}
	}
	/// <summary>
	/// Returns null when the level is not in the table.
	/// </summary>
	public UserLevel GetData(int NpcUID)
	{
		if (_Data.ContainsKey(NpcUID))
		{
			return _Data[NpcUID];
		}

		return null;
	}
#endregion
}
