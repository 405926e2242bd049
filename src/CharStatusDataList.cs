using System;
using System.Collections.Generic;

/// <summary>
/// The hero status table (DataLoader.m_CharStatusDataList): one row per job (the Job_Type
/// number). The Ability columns are named after eSTATUS_ABILITY_TYPE without its "eABL_" prefix
/// (Str, Dex, Vit, Int, KnockDist, DownPW, StunP, KnocP, PoisP, PearP, Fre, Ire, Tre, Pre, Hre, Dre).
/// </summary>
public class CharStatusDataList : TableData
{
	private Dictionary<int, CharStatusData> _Data = new Dictionary<int, CharStatusData>();

	public CharStatusDataList(string fileName)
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
			if (reader.GetString("Job") == string.Empty)
				continue;

			CharStatusData data = new CharStatusData();
			data.job = reader.GetInt("Job");
			for (int i = 0; i < (int)eSTATUS_ABILITY_TYPE.eABL_MAX; ++i)
			{
				string column = ((eSTATUS_ABILITY_TYPE)i).ToString().Replace("eABL_", string.Empty);
				data.Ability[i] = reader.GetInt(column);
			}
			data.StrengthIncPerLevel = reader.GetInt("StrInc");
			data.AgilityIncPerLevel = reader.GetInt("DexInc");
			data.VitalityIncPerLevel = reader.GetInt("VitInc");
			data.IntelligencIncPerLevel = reader.GetInt("IntInc");
			data.Weight = reader.GetInt("Weight");
			data.BlowChance = reader.GetInt("BlowChance");
			data.AtkRange = reader.GetFloat("AtkRange");
			data.AtkDelay = reader.GetFloat("AtkDelay");
			data.HitSound = reader.GetInt("HitSound");

			if (!_Data.ContainsKey(data.job))
				_Data.Add(data.job, data);
		}
	}

	/// <summary>
	/// Null for a job the table does not have.
	/// </summary>
	public CharStatusData GetData(int job)
	{
		CharStatusData data;
		if (_Data.TryGetValue(job, out data))
			return data;
		return null;
	}
}
