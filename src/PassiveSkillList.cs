/*
 * Builds a lookup of passive skills from a comma-separated table. Load replaces the map's contents
 * with one PassiveSkillInfo per row, keyed by its Code, and GetData looks one up, giving null for
 * an unknown code.
 */
using System.Collections.Generic;

/// <summary>
/// The passive skill table, keyed by Code (part of DataLoader.m_CharacterSkill).
/// </summary>
public class PassiveSkillList : TableData
{
	public Dictionary<int, PassiveSkillInfo> _DataMap = new Dictionary<int, PassiveSkillInfo>();

	public PassiveSkillList(string fileName)
		: base(fileName)
	{
	}

	public override void Load(byte[] table)
	{
		CSVReader reader = new CSVReader(table, SPLIT_TOKEN_COMMA);
		reader.ReadHeader();
		// Clearing first makes a second Load replace the table rather than merge into it.
		_DataMap.Clear();

		while (reader.Read())
		{
			// Rows without a Code are dropped before any other column is parsed.
			if (reader.GetString("Code") == string.Empty)
				continue;

			PassiveSkillInfo info = new PassiveSkillInfo();
			info.id = reader.GetInt("Code");
			info.name = BiLocalization.Get(reader.GetString("Name"));
			info.engname = reader.GetString("EngName");
			info.iconname = reader.GetString("Icon");
			info.intro = BiLocalization.Get(reader.GetString("Txt"));
			info.tiername = BiLocalization.Get(reader.GetString("TierName"));
			info.tiericon = reader.GetString("TierIcon");
			info.price = reader.GetInt("Price");
			info.type = reader.GetInt("Type");
			info.addvalue = reader.GetFloat("AddValue");

			// A duplicate Code keeps the first row; later rows with that Code are dropped without
			// error.
			if (!_DataMap.ContainsKey(info.id))
				_DataMap.Add(info.id, info);
		}
	}

	public PassiveSkillInfo GetData(int code)
	{
		PassiveSkillInfo info;
		if (_DataMap.TryGetValue(code, out info))
			return info;
		return null;
	}
}
