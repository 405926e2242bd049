using System.Collections.Generic;

/// <summary>
/// One loading-screen tip.
/// </summary>
public class TipData
{
	public int Code;
	public string Txt;
}

/// <summary>
/// The loading tip table (DataLoader.m_TipData), keyed by row order from 0 (as GuideData), so keys
/// run from 0 to GetCount() - 1.
/// </summary>
public class TipDataList : TableData
{
	private Dictionary<int, TipData> _Data = new Dictionary<int, TipData>();

	public TipDataList(string fileName)
		: base(fileName)
	{
	}

	public override void Load(byte[] table)
	{
		CSVReader reader = new CSVReader(table, SPLIT_TOKEN_COMMA);
		reader.ReadHeader();
		_Data.Clear();

		int i = 0;
		while (reader.Read())
		{
			if (reader.GetString("Code") == string.Empty)
				continue;

			TipData data = new TipData();
			data.Code = reader.GetInt("Code");
			data.Txt = BiLocalization.Get(reader.GetString("Txt"));
			_Data.Add(i, data);
			i++;
		}
	}

	public int GetCount()
	{
		return _Data.Count;
	}

	/// <summary>
	/// Null outside 0 .. GetCount() - 1.
	/// </summary>
	public TipData GetData(int index)
	{
		TipData data;
		if (_Data.TryGetValue(index, out data))
			return data;
		return null;
	}
}
