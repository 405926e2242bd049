/*
 * Loads monster rows from CSV into a public dictionary keyed by Index. Each MonsterData holds a
 * localized name, file name, stats, grade, skills, rewards and summon settings, with stats taken
 * from one column per E_ENEMY_STAT member. GetData looks up by id, GetDataByName by the EName
 * column, and GetCount gives the number stored.
 */
using System;
using System.Collections.Generic;

public class MonsterData
{
    public int id;
    public string name;
    public string file;

    public int Rank;

    public float distant;
    /// <summary>
    /// Holds up to 23 stats, one per E_ENEMY_STAT member in enum order; Load stops at 23 and leaves
    /// unfilled slots at 0.
    /// </summary>
    public float[] eEneymyStat = new float[23];
    public int DamageEffectType;

    public E_ENEMY_GRADE eGrade;

    public int AvoidChance;

    /// <summary>
    /// skillid[0] through skillid[4] come from skill1Id through skill5Id, and PassiveSkill takes
    /// Passive1Id to Passive3Id the same way.
    /// </summary>
    public int[] skillid = new int[5];
    // 패시브
    public int[] PassiveSkill = new int[3];
    public int exp;
    public int Gold;

    // 드랍 확률
    public float dropchance;

    // 유물
    public int RelicID;
    public int Hitsound;
    // 넉백치
    public float BlowChance;

    // 소환 몬스터 
    public int SummonMobID;
    // 소환 갯수
    public int SummonMobCnt;
}

public class MonsterDataList : TableData
{
    public Dictionary<int, MonsterData> _monsterDataMap = new Dictionary<int, MonsterData>();
    public MonsterDataList(string fileName)
        : base(fileName)
    {
    }

    public override void Load(byte[] table)
    {
        CSVReader reader = new CSVReader(table, ',');
        reader.ReadHeader();
        _monsterDataMap.Clear();

        while (reader.Read())
        {
            MonsterData data = new MonsterData();
            data.id = int.Parse(reader.GetString("Index"));
            data.name = BiLocalization.Get(reader.GetString("Name"));
            data.file = reader.GetString("EName");

            data.Rank = int.Parse(reader.GetString("Rank"));

            int index = 0;
            // Enum.GetValues returns members sorted by value, and each member's name is used as
            // the column header. Renaming or reordering E_ENEMY_STAT therefore changes which
            // column lands in which slot.
            foreach (E_ENEMY_STAT stat in Enum.GetValues(typeof(E_ENEMY_STAT)))
            {
                if (index >= 23)
                    break;

                data.eEneymyStat[index] = Convert.ToSingle(reader.GetString(stat.ToString()));
                index++;
            }

            // Distant goes through int.Parse even though distant is a float, so the cell must be a
            // whole number; 1.5 would throw.
            data.distant = int.Parse(reader.GetString("Distant"));

            data.DamageEffectType = int.Parse(reader.GetString("Eftype"));
            data.eGrade = (E_ENEMY_GRADE)(int.Parse(reader.GetString("MonGrade")));

            data.AvoidChance = int.Parse(reader.GetString("AvoidChance"));
            data.skillid[0] = int.Parse(reader.GetString("skill1Id"));
            data.skillid[1] = int.Parse(reader.GetString("skill2Id"));
            data.skillid[2] = int.Parse(reader.GetString("skill3Id"));
            data.skillid[3] = int.Parse(reader.GetString("skill4Id"));
            data.skillid[4] = int.Parse(reader.GetString("skill5Id"));
            data.PassiveSkill[0] = int.Parse(reader.GetString("Passive1Id"));
            data.PassiveSkill[1] = int.Parse(reader.GetString("Passive2Id"));
            data.PassiveSkill[2] = int.Parse(reader.GetString("Passive3Id"));
            data.exp = int.Parse(reader.GetString("Exp"));
            data.Gold = int.Parse(reader.GetString("Gold"));
            data.dropchance = float.Parse(reader.GetString("DropChance"));
            data.RelicID = int.Parse(reader.GetString("RelicID"));
            data.Hitsound = int.Parse(reader.GetString("HitSound"));
            data.BlowChance = float.Parse(reader.GetString("BlowChance"));
            data.SummonMobID = int.Parse(reader.GetString("SummonMobID"));
            data.SummonMobCnt = int.Parse(reader.GetString("SummonMobCount"));

            // A repeated Index keeps its first row and drops the rest without error.
            if (!_monsterDataMap.ContainsKey(data.id))
            {
                _monsterDataMap.Add(data.id, data);
            }
        }
    }

    public MonsterData GetData(int MonsterUID)
    {
        int BossUID = MonsterUID;
        if (_monsterDataMap.ContainsKey(BossUID))
        {
            return _monsterDataMap[BossUID];
        }
        return null;
    }

    public MonsterData GetDataByName(string name)
    {
        // Scans the whole dictionary and returns the first monster whose file equals the name, or
        // null.
        foreach (KeyValuePair<int, MonsterData> data in _monsterDataMap)
        {
            if (data.Value.file == name)
                return data.Value;
        }
        return null;
    }

    public int GetCount()
    {
        return _monsterDataMap.Count;
    }
}
