using System.Collections.Generic;

/// <summary>
/// The partner active skill table (DataLoader.m_PatnerActiveSkillDataList), keyed by Code. A row
/// describes the skill at level 1; DamageUP and BuffUP are the per-level additions, so
/// GetData(id, lv) returns a copy with Damage + DamageUP*(lv-1) and BuffValue[i] + BuffUP[i]*(lv-1),
/// the same way the partner UI prices a level (price + (lv-1)*UpPrice).
/// </summary>
public class PatnerActiveSkillDataList : TableData
{
	public Dictionary<int, PatnerActiveSkillData> _DataMap = new Dictionary<int, PatnerActiveSkillData>();

	public PatnerActiveSkillDataList(string fileName)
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

			PatnerActiveSkillData data = new PatnerActiveSkillData();
			data.ID = reader.GetInt("Code");
			data.SkillName = BiLocalization.Get(reader.GetString("Name"));
			data.PatnerName = BiLocalization.Get(reader.GetString("PatnerName"));
			data.EngName = reader.GetString("EngName");
			data.IconName = reader.GetString("Icon");
			data.Txt = BiLocalization.Get(reader.GetString("Txt"));
			data.PatnerType = reader.GetInt("PatnerType");
			data.SkillType = reader.GetInt("SkillType");
			data.eTargetType = (E_PET_SKILL_TARGET)reader.GetInt("TargetType");
			data.AtkAngle = reader.GetFloat("AtkAngle");
			data.Runtype = reader.GetInt("RunType");
			data.RunCount = reader.GetInt("RunCount");
			data.RunCondition = reader.GetFloat("RunCondition");
			data.Damage = reader.GetFloat("Damage");
			data.DamageType = reader.GetInt("DamageType");
			data.KnockDist = reader.GetFloat("KnockDist");
			data.DownPw = reader.GetFloat("DownPw");
			data.SubBuff = reader.GetInt("SubBuff");
			data.SubBuffValue = reader.GetFloat("SubBuffValue");
			data.SubBuffPw = reader.GetFloat("SubBuffPw");
			data.AtkAreaOffset = reader.GetInt("AtkAreaOffset");
			data.AtkArea = reader.GetFloat("AtkArea");
			data.ObSpeed = reader.GetFloat("ObSpeed");
			data.ObTime = reader.GetFloat("ObTime");
			data.AtkTic = reader.GetFloat("AtkTic");
			for (int i = 0; i < 3; ++i)
			{
				string buff = "Buff" + (i + 1).ToString();
				data.Buff[i] = reader.GetInt(buff);
				data.BuffValue[i] = reader.GetFloat(buff + "Value");
				data.BuffTime[i] = reader.GetFloat(buff + "Time");
				data.BuffTic[i] = reader.GetFloat(buff + "Tic");
				data.BuffTarget[i] = reader.GetInt(buff + "Target");
				data.BuffUP[i] = reader.GetFloat(buff + "UP");
			}
			data.DamageUP = reader.GetFloat("DamageUP");
			data.skillrange = reader.GetFloat("SkillRange");
			data.SkillRunText = BiLocalization.Get(reader.GetString("RunTxt"));
			data.bDamageMotion = reader.GetInt("DamMotion");
			data.price = reader.GetInt("Price");
			data.UpPrice = reader.GetInt("UpPrice");

			// On a duplicate Code the first row wins.
			if (!_DataMap.ContainsKey(data.ID))
				_DataMap.Add(data.ID, data);
		}
	}

	/// <summary>
	/// The table row itself (level 1); null for an unknown id.
	/// </summary>
	public PatnerActiveSkillData GetData(int id)
	{
		PatnerActiveSkillData data;
		if (_DataMap.TryGetValue(id, out data))
			return data;
		return null;
	}

	/// <summary>
	/// A copy of the row raised to the given skill level (levels below 1 count as 1); null for an
	/// unknown id.
	/// </summary>
	public PatnerActiveSkillData GetData(int id, int level)
	{
		PatnerActiveSkillData data = GetData(id);
		if (data == null)
			return null;

		PatnerActiveSkillData leveled = data.Clone();
		int steps = level > 1 ? level - 1 : 0;
		leveled.Damage = data.Damage + data.DamageUP * steps;
		for (int i = 0; i < 3; ++i)
		{
			leveled.BuffValue[i] = data.BuffValue[i] + data.BuffUP[i] * steps;
		}
		return leveled;
	}
}
