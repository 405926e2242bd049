/*
 * Defines a VIP level row with need and total values, bonus text and three icon/text pairs.
 * VipLevelList loads a comma-separated table of these rows into a dictionary keyed by Level,
 * clearing earlier data first.
 */
using UnityEngine;
using System.Collections.Generic;

public class VipLevel
{
	public int Level;
	public int Need;
	public int All;
	public string BonusTxt;
	public string GetIcon1;
	public string GetIcon2;
	public string GetIcon3;
	public string GetTxt1;
	public string GetTxt2;
	public string GetTxt3;
	
}


public class VipLevelList : TableData 
{
	private int m_DataCount;

	private Dictionary<int, VipLevel> _Data = new Dictionary<int, VipLevel>();
#region Override Method

	public VipLevelList(string fileName)
		: base(fileName)
	{

	}

	public override void Load(byte[] table)
	{
		CSVReader reader = new CSVReader(table, SPLIT_TOKEN_COMMA);
		reader.ReadHeader();
		_Data.Clear();
		// Each row must give Level, Need and All as integers, or int.Parse throws; the other
		// columns are copied as text. A repeated Level throws from Dictionary.Add.
		while (reader.Read())
		{
			VipLevel data = new VipLevel();
			data.Level = int.Parse(reader.GetString("Level"));
			data.Need = int.Parse(reader.GetString("Need"));
			data.All = int.Parse(reader.GetString("All"));
			data.BonusTxt = reader.GetString("BonusTxt");
			data.GetIcon1 = reader.GetString("GetIcon1");
			data.GetIcon2 = reader.GetString("GetIcon2");
			data.GetIcon3 = reader.GetString("GetIcon3");
			data.GetTxt1 = reader.GetString("GetTxt1");
			data.GetTxt2 = reader.GetString("GetTxt2");
			data.GetTxt3 = reader.GetString("GetTxt3");
            
			_Data.Add(data.Level, data);
		}
	}
	/// <summary>
	/// Looks a row up by level; a missing level returns null rather than throwing.
	/// </summary>
	public VipLevel GetData(int NpcUID)
	{
		if (_Data.ContainsKey(NpcUID))
		{
			return _Data[NpcUID];
		}

		return null;
	}
#endregion
}
