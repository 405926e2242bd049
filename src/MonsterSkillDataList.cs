/*
 * Loads monster skill rows from CSV into a dictionary keyed by id, one MobSkillData per row, and
 * GetData returns the entry for an id or null. Each row gives run settings, targeting, damage, a
 * sub-buff, attack area and projectile values, and three buff slots.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Column names differ from field names: runvalue comes from RunCondition, runmaxcount from
/// RunCount, SearchRange from TagetSerch, damagerate from Damage and attackrage from AtkArea.
/// </summary>
public class MobSkillData
{
	public int id;
	public string skillname;
	public string animationname;
	public string iconfile;
	public int runtype;
	public float runvalue;
	public float runchance;
	public float runmaxcount;	
	public float movespeedToAction;
	public int targettype;
	public float SearchRange;
	public float damagerate;	
	public int damagetype;
	public float knockbackdist;
	public float down;	
	public int addeffecttype;
	public float addeffectvalue;
	public float addeffectPower;	
	public float attackrage;
	public float bulletspeed;
	public float lifetime;	
	public float attacktick;
    public int bDamageMotion;

	/// <summary>
	/// The five buff arrays are parallel: indices 0, 1 and 2 hold the Buff1, Buff2 and Buff3
	/// columns, e.g. effectvalue[1] comes from Buff2Value and effecttarget[1] from Buff2Target.
	/// </summary>
	public int[] effecttype = new int[3];
	public float[] effectvalue = new float[3];
	public float[] effectlifetime = new float[3];
	public float[] effecttic = new float[3];
	public int[] effecttarget = new int[3];
}

public class MonsterSkillDataList : TableData
{
	private Dictionary<int, MobSkillData> DataMap = new Dictionary<int, MobSkillData>();

	public MonsterSkillDataList(string fileName)
		: base(fileName)
	{
	}

	public override void Load(byte[] table)
	{
		CSVReader reader = new CSVReader(table, ',');
        // Read is called once before ReadHeader, matching MonsterPassiveSkillDataList.
        reader.Read();
		reader.ReadHeader();
		DataMap.Clear();

		while (reader.Read())
		{
			// Rows holding a single value are skipped before any conversion.
			if (reader.value.Length == 1)
				continue;
			MobSkillData data;

			data = new MobSkillData();
			data.id = System.Convert.ToInt32(reader.GetString("id"));
			data.skillname = reader.GetString("Name");
			data.animationname = reader.GetString("Animation");
			data.iconfile = reader.GetString("Icon");
			data.runtype = System.Convert.ToInt32(reader.GetString("RunType"));
			data.runvalue = System.Convert.ToSingle(reader.GetString("RunCondition"));
			data.runchance = System.Convert.ToSingle(reader.GetString("RunChance"));
			data.runmaxcount = System.Convert.ToSingle(reader.GetString("RunCount"));
			data.movespeedToAction = System.Convert.ToSingle(reader.GetString("MoveSpeed"));
			data.targettype =  System.Convert.ToInt32(reader.GetString("TargetType"));
			data.SearchRange = System.Convert.ToSingle(reader.GetString("TagetSerch"));
			data.damagerate = System.Convert.ToSingle(reader.GetString("Damage"));
			data.damagetype = System.Convert.ToInt32(reader.GetString("DamageType"));
			data.knockbackdist = System.Convert.ToSingle(reader.GetString("KnockDist"));
			data.down = System.Convert.ToSingle(reader.GetString("DownPw"));
			data.addeffecttype = System.Convert.ToInt32(reader.GetString("SubBuff"));
			data.addeffectvalue = System.Convert.ToSingle(reader.GetString("SubBuffValue"));
			data.addeffectPower =  System.Convert.ToSingle(reader.GetString("SubBuffPw"));
			data.attackrage =  System.Convert.ToSingle(reader.GetString("AtkArea"));
			data.bulletspeed = System.Convert.ToSingle(reader.GetString("ObSpeed"));
			data.lifetime = System.Convert.ToSingle(reader.GetString("ObTime"));
			data.attacktick = System.Convert.ToSingle(reader.GetString("AtkTic"));

			// A non-numeric cell, including an empty one, makes System.Convert throw, which stops
			// the load and keeps only the rows added so far.
			data.effecttype[0] = System.Convert.ToInt32(reader.GetString("Buff1"));
            data.effectvalue[0] = System.Convert.ToSingle(reader.GetString("Buff1Value"));
            data.effectlifetime[0] = System.Convert.ToSingle(reader.GetString("Buff1Time"));
            data.effecttic[0] = System.Convert.ToSingle(reader.GetString("Buff1Tic"));
            data.effecttarget[0] = System.Convert.ToInt32(reader.GetString("Buff1Target"));

            data.effecttype[1] = System.Convert.ToInt32(reader.GetString("Buff2"));
            data.effectvalue[1] = System.Convert.ToSingle(reader.GetString("Buff2Value"));
            data.effectlifetime[1] = System.Convert.ToSingle(reader.GetString("Buff2Time"));
            data.effecttic[1] = System.Convert.ToSingle(reader.GetString("Buff2Tic"));
            data.effecttarget[1] = System.Convert.ToInt32(reader.GetString("Buff2Target"));

            data.effecttype[2] = System.Convert.ToInt32(reader.GetString("Buff3"));
            data.effectvalue[2] = System.Convert.ToSingle(reader.GetString("Buff3Value"));
            data.effectlifetime[2] = System.Convert.ToSingle(reader.GetString("Buff3Time"));
            data.effecttic[2] = System.Convert.ToSingle(reader.GetString("Buff3Tic"));
            data.effecttarget[2] = System.Convert.ToInt32(reader.GetString("Buff3Target"));

            data.bDamageMotion = System.Convert.ToInt32(reader.GetString("DamMotion"));


            // The duplicate check comes after all conversions, so a repeated id still has to
            // convert cleanly. The first row with that id is then kept and later ones are dropped.
            if (DataMap.ContainsKey(data.id))
            {
                continue;
            }
            DataMap.Add(data.id, data);

		}
	}

    public MobSkillData GetData(int ID)
    {
        if (DataMap.ContainsKey(ID))
        {
            return DataMap[ID];
        }
        return null;
    }
}
