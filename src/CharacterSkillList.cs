using System;
using System.Collections.Generic;

/// <summary>
/// The active skills of one hero class (one job), in table order.
/// </summary>
public class CharacterSkill
{
	public gamemanager.Job_Type job;
	public skillinfo[] skills = new skillinfo[0];

	private Dictionary<int, skillinfo> _ById = new Dictionary<int, skillinfo>();
	private Dictionary<string, skillinfo> _ByName = new Dictionary<string, skillinfo>();

	public CharacterSkill(gamemanager.Job_Type job)
	{
		this.job = job;
	}

	public void Add(skillinfo info)
	{
		// On a duplicate id or engname the first row wins.
		if (_ById.ContainsKey(info.id))
			return;
		_ById.Add(info.id, info);
		if (!string.IsNullOrEmpty(info.engname) && !_ByName.ContainsKey(info.engname))
			_ByName.Add(info.engname, info);

		skillinfo[] grown = new skillinfo[skills.Length + 1];
		Array.Copy(skills, grown, skills.Length);
		grown[skills.Length] = info;
		skills = grown;
	}

	/// <summary>
	/// The table row (shared: clone it before changing it); null for an id this job does not have.
	/// </summary>
	public skillinfo GetSkill(int id)
	{
		skillinfo info;
		if (_ById.TryGetValue(id, out info))
			return info;
		return null;
	}

	/// <summary>
	/// The table row by engname; null when this job has no such skill.
	/// </summary>
	public skillinfo GetSkill(string engname)
	{
		skillinfo info;
		if (engname != null && _ByName.TryGetValue(engname, out info))
			return info;
		return null;
	}
}

/// <summary>
/// The hero skill tables (DataLoader.m_CharacterSkill): the active skill table, split by its
/// CharType column (the Job_Type number) into one CharacterSkill per job, and the passive skill
/// table. A skill's level comes from the skill level table (DataLoader.m_SkillLevelList) through
/// CalcSkillInfo.
/// </summary>
public class CharacterSkillList : TableData
{
	private Dictionary<gamemanager.Job_Type, CharacterSkill> _JobMap = new Dictionary<gamemanager.Job_Type, CharacterSkill>();

	public PassiveSkillList m_PassiveSkillList;

	public CharacterSkillList(string fileName, string passiveFileName)
		: base(fileName)
	{
		m_PassiveSkillList = new PassiveSkillList(passiveFileName);
	}

	/// <summary>
	/// Loads the active table by name, then the passive table.
	/// </summary>
	public override bool Load()
	{
		bool active = base.Load();
		bool passive = m_PassiveSkillList.Load();
		return active && passive;
	}

	public override void Load(byte[] table)
	{
		CSVReader reader = new CSVReader(table, SPLIT_TOKEN_COMMA);
		reader.ReadHeader();
		_JobMap.Clear();

		while (reader.Read())
		{
			if (reader.GetString("Code") == string.Empty)
				continue;

			skillinfo info = new skillinfo();
			info.id = reader.GetInt("Code");
			info.name = BiLocalization.Get(reader.GetString("Name"));
			info.engname = reader.GetString("EngName");
			info.iconname = reader.GetString("Icon");
			info.ParentID = reader.GetInt("ParentID");
			info.intro = BiLocalization.Get(reader.GetString("Txt"));
			info.intro2 = BiLocalization.Get(reader.GetString("Txt2"));
			info.price = reader.GetInt("Price");
			info.Rune = reader.GetString("Rune");
			info.CharType = reader.GetInt("CharType");

			info.Cooltime = reader.GetFloat("CoolTime");
			info.ConsumeValue[0] = reader.GetInt("Consume1");
			info.ConsumeValue[1] = reader.GetInt("Consume2");

			info.DamageRate = reader.GetFloat("DamageRate");
			info.DamageType = (E_DAMAGE_TYPE)reader.GetInt("DamageType");
			info.KnockBackDist = reader.GetInt("KnockDist");
			info.Down = reader.GetFloat("DownPw");

			for (int i = 0; i < skillinfo.MAX_SKILL_EFFECT; ++i)
			{
				string effect = "Effect" + (i + 1).ToString();
				info.eEffectType[i] = (E_SKILL_EFFECT_TYPE)reader.GetInt(effect);
				info.nEffectValue[i] = reader.GetFloat(effect + "Value");
				info.nEffectLifeTime[i] = reader.GetFloat(effect + "Time");
				info.nEffectTic[i] = reader.GetFloat(effect + "Tic");
				info.TargetType[i] = (E_SKILL_TARGET_TYPE)reader.GetInt(effect + "Target");
			}

			info.AddEffect = (E_ADD_EFFECT)reader.GetInt("AddEffect");
			info.AddEffectValue = reader.GetInt("AddEffectValue");
			info.AddEffectPower = reader.GetInt("AddEffectPower");
			info.AddEffectRange = reader.GetInt("AddEffectRange");

			info.fSpeed = reader.GetFloat("ObSpeed");
			info.fLifeTime = reader.GetFloat("ObTime");
			info.fDamageTick = reader.GetFloat("AtkTic");

			info.eAddObEffectType = (E_SKILL_EFFECT_TYPE)reader.GetInt("AddObEffect");
			info.AddObEffectValue = reader.GetInt("AddObEffectValue");
			info.AddObEffectLifeTime = reader.GetFloat("AddObEffectTime");
			info.AddObTargetType = (E_SKILL_TARGET_TYPE)reader.GetInt("AddObTarget");
			info.AddObDamageType = (E_DAMAGE_TYPE)reader.GetInt("AddObDamageType");
			info.AddObAttackRange = reader.GetFloat("AddObAtkArea");

			info.attackrange[0] = reader.GetFloat("AtkRangeMin");
			info.attackrange[1] = reader.GetFloat("AtkRangeMax");

			gamemanager.Job_Type job = (gamemanager.Job_Type)info.CharType;
			CharacterSkill set;
			if (!_JobMap.TryGetValue(job, out set))
			{
				set = new CharacterSkill(job);
				_JobMap.Add(job, set);
			}
			set.Add(info);
		}
	}

	/// <summary>
	/// The skills of the local player's job (the selected character's before a player exists).
	/// </summary>
	public CharacterSkill GetCharacterSkill()
	{
		gamemanager.Job_Type job = gamemanager.Job_Type.IS_JOB_GUARDIAN;
		if (gamemanager.Instance != null)
		{
			if (gamemanager.Instance.localplayer != null)
				job = gamemanager.Instance.localplayer.player;
			else
				job = (gamemanager.Job_Type)gamemanager.Instance.m_selectedcharacter;
		}
		return GetCharacterSkill(job);
	}

	/// <summary>
	/// The skills of a job; a job with no rows gives an empty set, never null.
	/// </summary>
	public CharacterSkill GetCharacterSkill(gamemanager.Job_Type job)
	{
		CharacterSkill set;
		if (!_JobMap.TryGetValue(job, out set))
		{
			set = new CharacterSkill(job);
			_JobMap.Add(job, set);
		}
		return set;
	}

	public CharacterSkill GetCharacterSkill(int job)
	{
		return GetCharacterSkill((gamemanager.Job_Type)job);
	}

	/// <summary>
	/// By job name as in gamemanager.jobname ("Guardian", "Mage", ...) or the Job_Type name.
	/// </summary>
	public CharacterSkill GetCharacterSkill(string jobname)
	{
		if (gamemanager.Instance != null && gamemanager.Instance.jobname != null)
		{
			int index = Array.IndexOf(gamemanager.Instance.jobname, jobname);
			if (index > 0)
				return GetCharacterSkill(index);
		}
		foreach (gamemanager.Job_Type job in Enum.GetValues(typeof(gamemanager.Job_Type)))
		{
			string name = job.ToString();
			if (string.Equals(name, jobname, StringComparison.OrdinalIgnoreCase)
				|| string.Equals(name, "IS_JOB_" + jobname, StringComparison.OrdinalIgnoreCase))
				return GetCharacterSkill(job);
		}
		return GetCharacterSkill(0);
	}

	/// <summary>
	/// The table row of a job's skill by id; null when the job has no such skill.
	/// </summary>
	public skillinfo GetSkillInfo(gamemanager.Job_Type job, int id)
	{
		return GetCharacterSkill(job).GetSkill(id);
	}

	/// <summary>
	/// The table row of a job's skill by engname; null when the job has no such skill.
	/// </summary>
	public skillinfo GetSkillInfo(gamemanager.Job_Type job, string engname)
	{
		return GetCharacterSkill(job).GetSkill(engname);
	}

	/// <summary>
	/// A copy of the player's skill at the level the player holds it (Player.m_DicSkillSlotLevel,
	/// level 1 when the player has no entry); null when the player's job has no such skill.
	/// </summary>
	public skillinfo GetSkillInfoByLevel(Player player, string engname)
	{
		if (player == null)
			return null;
		skillinfo info = GetSkillInfo(player.player, engname);
		if (info == null)
			return null;

		int level = 1;
		if (player.m_DicSkillSlotLevel != null)
		{
			int owned;
			if (player.m_DicSkillSlotLevel.TryGetValue(engname, out owned))
				level = owned;
		}

		skillinfo leveled = info.Clone();
		CalcSkillInfo(leveled, level);
		return leveled;
	}

	/// <summary>
	/// Sets the info's level values from the skill level table: at a level the table lists for the
	/// skill, DamageRate and the three effect values take that level's numbers. Levels the table does
	/// not list (and level 0, not owned) leave the info as it is. Change a clone, not the table row.
	/// </summary>
	public void CalcSkillInfo(skillinfo info, int level)
	{
		if (info == null || level <= 0 || DataLoader.m_SkillLevelList == null)
			return;
		SkillLevel data = DataLoader.m_SkillLevelList.GetData(info.id);
		if (data == null)
			return;

		float damageRate;
		if (data.DamageRate.TryGetValue(level, out damageRate))
			info.DamageRate = damageRate;

		float[] effectValue;
		if (data.EffectValue.TryGetValue(level, out effectValue))
		{
			for (int i = 0; i < skillinfo.MAX_SKILL_EFFECT && i < effectValue.Length; ++i)
			{
				info.nEffectValue[i] = effectValue[i];
			}
		}
	}

	/// <summary>
	/// The passive skill by code; null for an unknown code.
	/// </summary>
	public PassiveSkillInfo GetPassiveSkill(int code)
	{
		return m_PassiveSkillList.GetData(code);
	}
}
