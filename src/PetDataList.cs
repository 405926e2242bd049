using System;
using System.Collections.Generic;

/// <summary>
/// One partner (pet) row of the partner table. Skill arrays hold three slots, matching the
/// Skill1..Skill3 columns.
/// </summary>
public class PetData
{
	public enum E_MAIN_STAT
	{
		Strong = 0,
		Dex,
		Vit,
		Int,
	}

	public const int MAX_SKILL = 3;

	public int ID;
	public string Name;
	public string EngName;          // model name: Data/Pet/P_<EngName>
	public string iconFileName;
	public int Grade;               // 1 D, 2 C, 3 B, 4 A, 5 S, 6 SS (as gamemanager.GetSpriteNameByGrade)
	public short maxLevel;
	public int Style;
	public int PetType;
	public int jobType;
	public int Price;
	public int AtkAtt;              // E_DAMAGE_TYPE of its attack
	public E_MAIN_STAT eMainStats;
	public string RewardAppearText;

	public int[] SkillID = new int[MAX_SKILL];
	public string[] SkillName = new string[MAX_SKILL];
	public string[] SkillText = new string[MAX_SKILL];

	public float AtkDelay;
	public float AtkRange;
	public float AtkMinRange;
	public float MoveSpeed;
	public float Life;
	public float DownP;
	public float KnockDist;
	public float DownPw;
	public float Wgt;
	public float StunP;

	public int Str;
	public int Dex;
	public int Vit;
	public int Int;
	public int Atk;
	public int Def;
	public int Dod;
	public int CriticalChance;

	public int Fre;
	public int Ire;
	public int Tre;
	public int Pre;
	public int Hre;
	public int Dre;

	// growth per level
	public float UpStr;
	public float UpDex;
	public float UpVit;
	public float UpAtk;
	public float UpDef;

	// divisors of the enemy-side scaling (Pet.cs)
	public int enemyAtk;
	public int enemyDef;
	public int enemyHP;

	public int HItSound;

	/// <summary>
	/// The grade's letter, or null for a grade outside 1..6.
	/// </summary>
	public string getGrade()
	{
		switch (Grade)
		{
			case 1: return "D";
			case 2: return "C";
			case 3: return "B";
			case 4: return "A";
			case 5: return "S";
			case 6: return "SS";
		}
		return null;
	}
}

/// <summary>
/// The partner table (DataLoader.m_PetDataList), keyed by Code.
/// </summary>
public class PetDataList : TableData
{
	public Dictionary<int, PetData> _DataMap = new Dictionary<int, PetData>();

	public PetDataList(string fileName)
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
			// Rows with an empty Code are skipped, so blank lines are allowed.
			if (reader.GetString("Code") == string.Empty)
				continue;

			PetData data = new PetData();
			data.ID = reader.GetInt("Code");
			data.Name = BiLocalization.Get(reader.GetString("Name"));
			data.EngName = reader.GetString("EngName");
			data.iconFileName = reader.GetString("Icon");
			data.Grade = reader.GetInt("Grade");
			data.maxLevel = (short)reader.GetInt("MaxLevel");
			data.Style = reader.GetInt("Style");
			data.PetType = reader.GetInt("PetType");
			data.jobType = reader.GetInt("JobType");
			data.Price = reader.GetInt("Price");
			data.AtkAtt = reader.GetInt("AtkAtt");
			data.eMainStats = (PetData.E_MAIN_STAT)reader.GetInt("MainStat");
			data.RewardAppearText = BiLocalization.Get(reader.GetString("RewardTxt"));

			for (int i = 0; i < PetData.MAX_SKILL; ++i)
			{
				string n = (i + 1).ToString();
				data.SkillID[i] = reader.GetInt("Skill" + n + "Id");
				data.SkillName[i] = BiLocalization.Get(reader.GetString("Skill" + n + "Name"));
				data.SkillText[i] = BiLocalization.Get(reader.GetString("Skill" + n + "Txt"));
			}

			data.AtkDelay = reader.GetFloat("AtkDelay");
			data.AtkRange = reader.GetFloat("AtkRange");
			data.AtkMinRange = reader.GetFloat("AtkMinRange");
			data.MoveSpeed = reader.GetFloat("MoveSpeed");
			data.Life = reader.GetFloat("Life");
			data.DownP = reader.GetFloat("DownP");
			data.KnockDist = reader.GetFloat("KnockDist");
			data.DownPw = reader.GetFloat("DownPw");
			data.Wgt = reader.GetFloat("Wgt");
			data.StunP = reader.GetFloat("StunP");

			data.Str = reader.GetInt("Str");
			data.Dex = reader.GetInt("Dex");
			data.Vit = reader.GetInt("Vit");
			data.Int = reader.GetInt("Int");
			data.Atk = reader.GetInt("Atk");
			data.Def = reader.GetInt("Def");
			data.Dod = reader.GetInt("Dod");
			data.CriticalChance = reader.GetInt("Cri");

			data.Fre = reader.GetInt("Fre");
			data.Ire = reader.GetInt("Ire");
			data.Tre = reader.GetInt("Tre");
			data.Pre = reader.GetInt("Pre");
			data.Hre = reader.GetInt("Hre");
			data.Dre = reader.GetInt("Dre");

			data.UpStr = reader.GetFloat("UpStr");
			data.UpDex = reader.GetFloat("UpDex");
			data.UpVit = reader.GetFloat("UpVit");
			data.UpAtk = reader.GetFloat("UpAtk");
			data.UpDef = reader.GetFloat("UpDef");

			data.enemyAtk = reader.GetInt("EnemyAtk");
			data.enemyDef = reader.GetInt("EnemyDef");
			data.enemyHP = reader.GetInt("EnemyHP");
			data.HItSound = reader.GetInt("HitSound");

			// On a duplicate Code the first row wins.
			if (!_DataMap.ContainsKey(data.ID))
				_DataMap.Add(data.ID, data);
		}
	}

	/// <summary>
	/// Null for an unknown code.
	/// </summary>
	public PetData GetData(int code)
	{
		PetData data;
		if (_DataMap.TryGetValue(code, out data))
			return data;
		return null;
	}

	public int GetCount()
	{
		return _DataMap.Count;
	}

	/// <summary>
	/// True when both codes are known partners built on the same model (EngName): the same partner
	/// at another grade or evolution. Two unknown codes are not the same pet.
	/// </summary>
	public bool IsSamePet(int code1, int code2)
	{
		PetData a = GetData(code1);
		PetData b = GetData(code2);
		if (a == null || b == null)
			return false;
		if (a.ID == b.ID)
			return true;
		return !string.IsNullOrEmpty(a.EngName) && a.EngName == b.EngName;
	}
}
