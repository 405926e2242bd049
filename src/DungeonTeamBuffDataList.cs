/*
 * Loads team buff rows from CSV into a dictionary keyed by Code, localizing name and text through
 * BiLocalization. GetData returns the matching TeamBuffData, or null when the code is absent.
 */
using UnityEngine;
using System.Collections.Generic;

public class TeamBuffData
{
    public int code;
    public string teamBuffName = string.Empty;
    public string teamBuffDesc = string.Empty;
    public int time;
}

public class DungeonTeamBuffData : TableData
{

    Dictionary<int, TeamBuffData> _Data = new Dictionary<int, TeamBuffData>();

    public DungeonTeamBuffData(string fileName)
        : base(fileName)
    {
    }

    public override void Load(byte[] table)
    {
        CSVReader reader = new CSVReader(table, ',');
        reader.ReadHeader();
        _Data.Clear();

        while (reader.Read())
        {
            TeamBuffData data = new TeamBuffData();
            data.code = int.Parse(reader.GetString("Code"));
            data.teamBuffName = BiLocalization.Get(reader.GetString("Name"));
            data.teamBuffDesc = BiLocalization.Get(reader.GetString("Txt"));
            // BuffTime is read only when the row has more than three values; shorter rows leave
            // time at 0.
            if (reader.value.Length > 3)
            {
                data.time = int.Parse(reader.GetString("BuffTime"));
            }

            // A repeated Code makes Dictionary.Add throw and stops the load.
            _Data.Add(data.code, data);

        }
    }
    public TeamBuffData GetData(int code)
    {
        if (_Data.ContainsKey(code))
            return _Data[code];
        return null;
    }
}
