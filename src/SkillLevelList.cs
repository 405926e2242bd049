using System.Collections.Generic;

/// <summary>
/// The level steps of one hero skill: for each level the table lists, the skill's DamageRate and
/// its three effect values at that level (read by CharacterSkillList.CalcSkillInfo).
/// </summary>
public class SkillLevel
{
	public int id;
	public Dictionary<int, float> DamageRate = new Dictionary<int, float>();
	public Dictionary<int, float[]> EffectValue = new Dictionary<int, float[]>();
}

/// <summary>
/// The skill level table (DataLoader.m_SkillLevelList): one row per skill Code and level Lv,
/// gathered into one SkillLevel per Code.
/// </summary>
public class SkillLevelList : TableData
{
	private Dictionary<int, SkillLevel> _DataMap = new Dictionary<int, SkillLevel>();

	public SkillLevelList(string fileName)
		: base(fileName)
	{
	}

	public override void Load(byte[] table)
	{
		CSVReader reader = new CSVReader(table, SPLIT_TOKEN_COMMA);
		reader.ReadHeader();
		_DataMap.Clear();

		while (reader.Read())
		{
			if (reader.GetString("Code") == string.Empty)
				continue;

			int code = reader.GetInt("Code");
			int level = reader.GetInt("Lv");

			SkillLevel data;
			if (!_DataMap.TryGetValue(code, out data))
			{
				data = new SkillLevel();
				data.id = code;
				_DataMap.Add(code, data);
			}

			// On a duplicate Code and Lv the first row wins.
			if (data.DamageRate.ContainsKey(level))
				continue;

			data.DamageRate.Add(level, reader.GetFloat("DamageRate"));
			float[] effect = new float[skillinfo.MAX_SKILL_EFFECT];
			for (int i = 0; i < effect.Length; ++i)
			{
				effect[i] = reader.GetFloat("Effect" + (i + 1).ToString() + "Value");
			}
			data.EffectValue.Add(level, effect);
		}
	}

	/// <summary>
	/// Null for a skill with no level rows.
	/// </summary>
	public SkillLevel GetData(int code)
	{
		SkillLevel data;
		if (_DataMap.TryGetValue(code, out data))
			return data;
		return null;
	}
}
