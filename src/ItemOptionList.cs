/*
 * Loads item option rows from CSV into a dictionary keyed by ItemCode, with Name localized through
 * BiLocalization and ValueTxt kept as read. GetData returns the entry or null.
 */
using System.Collections.Generic;

public class ItemOption
{
	public int ItemCode;
	public string Name;
	public int JamValue1;
    public string ValueTxt;
}

public class ItemOptionList : TableData
{
	private Dictionary<int, ItemOption> _Data = new Dictionary<int, ItemOption>();

	private int m_DataCount = 0;

	public ItemOptionList(string fileName)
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
			ItemOption data = new ItemOption();
			data.ItemCode = int.Parse(reader.GetString("ItemCode"));
			data.Name = BiLocalization.Get(reader.GetString("Name"));
			data.JamValue1 = int.Parse(reader.GetString("JamValue1"));
			data.ValueTxt = reader.GetString("ValueTxt"); 

			// A repeated ItemCode makes Dictionary.Add throw, leaving only the rows read so far in
			// the dictionary.
			_Data.Add(data.ItemCode, data);
		}
	}

	public ItemOption GetData(int NpcUID)
	{
		if (_Data.ContainsKey(NpcUID))
			return _Data[NpcUID];

		return null;
	}
}
