/*
 * Parses a comma-separated achievement table into Achievement records kept in a dictionary keyed
 * by Index, then serves lookups by Index or by Code. Each call to Load clears and rebuilds the
 * dictionary, so the getters see only the most recently loaded table.
 */
using UnityEngine;
using System.Collections.Generic;

public class AchievementData : TableData
{
    private Dictionary<int, Achievement> _Data = new Dictionary<int, Achievement>();

    public AchievementData(string fileName) : base(fileName) { }

    #region override
    /// <summary>
    /// Every numeric column goes through int.Parse, so a blank or non-numeric cell throws and ends
    /// the load partway. Name and Txt store what BiLocalization.Get returns for the cell, and
    /// GlobalGoogleId is read from the column named GlobalId.
    /// </summary>
    public override void Load(byte[] table)
    {
        CSVReader reader = new CSVReader(table, ',');

        reader.ReadHeader();
        _Data.Clear();
        while (reader.Read())
        {
            Achievement data = new Achievement();

            data.Index = int.Parse(reader.GetString("Index"));
            data.Code = int.Parse(reader.GetString("Code"));
            data.Type = int.Parse(reader.GetString("Type"));
            data.Name = BiLocalization.Get(reader.GetString("Name"));
            data.Txt = BiLocalization.Get(reader.GetString("Txt"));
            data.Value = int.Parse(reader.GetString("Value"));
            data.Reward = int.Parse(reader.GetString("Reward"));
            data.RewardType = int.Parse(reader.GetString("RewardType"));
            data.GoogleId = reader.GetString("GoogleId");
            data.GlobalGoogleId = reader.GetString("GlobalId");
            string tt = reader.GetString("ClanExp");
            data.ClanExp = int.Parse(reader.GetString("ClanExp"));

            data.OpenClanLv = int.Parse(reader.GetString("OpenClanLv"));

            data.CountType = int.Parse(reader.GetString("CountType"));
            // Dictionary.Add throws on a repeated Index, so each row's Index must be unique.
            _Data.Add(data.Index, data);

        }
    }
    #endregion

    public int GetCount()
    {
        return _Data.Count;
    }

    public Achievement GetData(int NpcUID)
    {
        if (_Data.ContainsKey(NpcUID))
            return _Data[NpcUID];
        else
            return null;
    }

    /// <summary>
    /// Scans all records in turn. If several share a Code, the first one the dictionary enumerates
    /// is returned; if none match, the result is null.
    /// </summary>
    public Achievement GetDatabyCode(int NpcUCODE)
    {
        foreach (Achievement data in _Data.Values)
        {
            if (data.Code == NpcUCODE)
                return data;
        }
        return null;
    }


    public class Achievement
    {
        public int Index;
        public int Code;
        public int Type;
        public string Name;
        public string Txt;
        public int Value;
        public int Reward;
        public int RewardType;
        public string GoogleId;
        public string GlobalGoogleId;
        public int ClanExp;
        public int OpenClanLv;
        public int CountType;
    }
}
