/*
 * Keeps map entries, each an id with a scene file and an object data file, in a dictionary that
 * GetData reads by id and GetCount counts.
 */
using System.Collections.Generic;

public class MapData
{
    public int id;
    public string scenefile;
    public string objectdatafile;        
}

public class MapDataList : TableData
{
    private Dictionary<int, MapData> _MapDataMap = new Dictionary<int, MapData>();
        
    public MapDataList(string fileName)
        : base(fileName)
    {
    }

    public override void Load(byte[] table)
    {
    }

    /// <summary>
    /// Returns null for an id that is not stored.
    /// </summary>
    public MapData GetData(int MonsterUID)
    {
        if (_MapDataMap.ContainsKey(MonsterUID))
        {
            return _MapDataMap[MonsterUID];
        }
        return null;
    }

    public int GetCount()
    {
        return this._MapDataMap.Count;
    }

}
