/*
 * Loads enemy team rows from CSV into a dictionary keyed by Code. Each row gives a localized team
 * name, five enemy codes, a floor, map data and a scene name, and GetData returns the TeamData for
 * a code or null. Load clears the dictionary first, so a reload replaces rather than merges.
 */
using UnityEngine;
using System.Collections.Generic;

public class TeamData
{
    public int code;
    public string teamName = string.Empty;
    public List<int> petCode = new List<int>();
    public int floor;
    public string mapData = string.Empty;
    public string sceneName = string.Empty;
}

public class DungeonTeamData : TableData
{

    Dictionary<int, TeamData> _Data = new Dictionary<int, TeamData>();

    public DungeonTeamData(string fileName)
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
            // Rows with an empty Code are skipped before any parsing, so they never reach
            // int.Parse.
            if (reader.GetString("Code") == string.Empty)
                continue;
            TeamData data = new TeamData();
            data.code = int.Parse(reader.GetString("Code"));
            data.teamName = BiLocalization.Get(reader.GetString("TeamName"));
            // Enemy1 through Enemy5 are appended in column order, so petCode[0] is Enemy1 and
            // petCode[4] is Enemy5; every one must be an integer.
            data.petCode.Add(int.Parse(reader.GetString("Enemy1")));
            data.petCode.Add(int.Parse(reader.GetString("Enemy2")));
            data.petCode.Add(int.Parse(reader.GetString("Enemy3")));
            data.petCode.Add(int.Parse(reader.GetString("Enemy4")));
            data.petCode.Add(int.Parse(reader.GetString("Enemy5")));
            data.floor = int.Parse(reader.GetString("Floor"));
            data.mapData = reader.GetString("MapData");
            data.sceneName = reader.GetString("Scene");

            _Data.Add(data.code, data);

        }
    }
    public TeamData GetData(int code)
    {
        if (_Data.ContainsKey(code))
            return _Data[code];
        return null;
    }
}
