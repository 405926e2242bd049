/*
 * Loads NPC rows holding an id, a name and a file from CSV into a dictionary keyed by id. GetData
 * returns the NpcData or null, and GetCount the number stored. The name is kept as read, without
 * localization.
 */
using System.Collections.Generic;

public class NpcData
{
    public int id;
    public string name;
    public string file;
}

public class NpcDataList : TableData
{
    private Dictionary<int, NpcData> _NpcDataMap = new Dictionary<int, NpcData>();

    public NpcDataList(string fileName)
        : base(fileName)
    {
    }

    public override void Load(byte[] table)
    {
        CSVReader reader = new CSVReader(table, ',');
        reader.ReadHeader();
        _NpcDataMap.Clear();

        while (reader.Read())
        {
            NpcData data = new NpcData();
            data.id = int.Parse(reader.GetString("id"));
            data.name = reader.GetString("name");
            data.file = reader.GetString("file");
            // A repeated id makes Dictionary.Add throw and stops the load.
            _NpcDataMap.Add(data.id, data);
        }
    }

    public NpcData GetData(int NpcUID)
    {
        if (_NpcDataMap.ContainsKey(NpcUID))
        {
            return _NpcDataMap[NpcUID];
        }
        return null;
    }

    public int GetCount()
    {
        return this._NpcDataMap.Count;
    }

}
