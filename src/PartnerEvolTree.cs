using System.Collections.Generic;

/// <summary>
/// One step of the partner evolution tree: the partner code and the code it evolves into.
/// </summary>
public class PartnerEvol
{
	public int code;
	public int nextCode;
}

/// <summary>
/// The partner evolution table (DataLoader.m_PartnerEvolTree), keyed by Code.
/// </summary>
public class PartnerEvolTree : TableData
{
	private Dictionary<int, PartnerEvol> _Data = new Dictionary<int, PartnerEvol>();

	public PartnerEvolTree(string fileName)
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
			if (reader.GetString("Code") == string.Empty)
				continue;

			PartnerEvol data = new PartnerEvol();
			data.code = reader.GetInt("Code");
			data.nextCode = reader.GetInt("NextCode");
			if (!_Data.ContainsKey(data.code))
				_Data.Add(data.code, data);
		}
	}

	/// <summary>
	/// Null for a partner with no next step.
	/// </summary>
	public PartnerEvol GetData(int code)
	{
		PartnerEvol data;
		if (_Data.TryGetValue(code, out data))
			return data;
		return null;
	}
}
