/*
 * Loads monster passive skill rows from CSV into a dictionary keyed by Code, converting numbers
 * with System.Convert; GetData returns the entry for an id or null. Name, Iconfilename and Txt are
 * stored as read, without BiLocalization.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MonsterPassiveSkillData
{
    public int id;
    public string Name;
    public string IconfileName;
    public string Info;
    public int BuffType;

    public int DamageType;           // 속성
    public int Buff;                 // 버프 종류

    public float BuffArea;             // 버프 범위
    public int BuffValue;            // 버프 수치
    public float BuffTime;             // 버프 타임
}

public class MonsterPassiveSkillDataList : TableData
{
    private Dictionary<int, MonsterPassiveSkillData> DataMap = new Dictionary<int, MonsterPassiveSkillData>();

    public MonsterPassiveSkillDataList(string fileName)
        : base(fileName)
    {
    }

    public override void Load(byte[] table)
    {
        CSVReader reader = new CSVReader(table, ',');
        // Read is called once before ReadHeader, the same order MonsterSkillDataList and
        // LoadingUIPetList use.
        reader.Read();
        reader.ReadHeader();
        DataMap.Clear();

        while (reader.Read())
        {
            // Rows holding a single value are skipped before any conversion.
            if (reader.value.Length == 1)
                continue;
            MonsterPassiveSkillData data;

            data = new MonsterPassiveSkillData();
            data.id = System.Convert.ToInt32(reader.GetString("Code"));
            data.Name = reader.GetString("Name");
            data.IconfileName = reader.GetString("Iconfilename");
            data.Info = reader.GetString("Txt");
            data.BuffType = System.Convert.ToInt32(reader.GetString("BuffType"));
            data.Buff = System.Convert.ToInt32(reader.GetString("Buff"));
            // BuffArea and BuffTime are converted as floats; the other numeric columns must hold
            // whole numbers for Convert.ToInt32.
            data.BuffArea = System.Convert.ToSingle(reader.GetString("BuffArea"));
            data.BuffValue = System.Convert.ToInt32(reader.GetString("BuffValue"));
            data.BuffTime = System.Convert.ToSingle(reader.GetString("BuffTime"));
            data.DamageType = System.Convert.ToInt32(reader.GetString("DamageType"));

            // A repeated Code makes Dictionary.Add throw and stops the load.
            DataMap.Add(data.id, data);
        }
    }

    public MonsterPassiveSkillData GetData(int ID)
    {
        if (DataMap.ContainsKey(ID))
        {
            return DataMap[ID];
        }
        return null;

    }
}
