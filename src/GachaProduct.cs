/*
 * Describes gacha products and loads them from CSV into a dictionary keyed by index. GetData
 * returns the product for a key or null, and GetCount gives how many distinct indices were stored.
 */
using UnityEngine;
using System.Collections.Generic;

public class GachaProduct
{
    public int index;           // 순서
    public string target;        // 아이템 코드
    public int Count;           // 생성 개수
    public int price;           // 가격 ( 1회 / 10회 / 100회 가챠 금액)
    public byte gachaType;       // 펫, 템
    public byte gachaOption;     // 일반 / 강화 / 업그레이드
}

public class GachaProductList : TableData
{
    public Dictionary<int, GachaProduct> _DataMap = new Dictionary<int, GachaProduct>();

    public GachaProductList(string fileName)
        : base(fileName)
    {
    }

    public override void Load(byte[] table)
    {
        CSVReader reader = new CSVReader(table, ',');
        reader.ReadHeader();

        _DataMap.Clear();

        while (reader.Read())
        {
            // Rows with an empty index cell are skipped before parsing.
            if (reader.GetString("index") == string.Empty)
                continue;

            GachaProduct data;

            data = new GachaProduct();
            data.index = int.Parse(reader.GetString("index"));
            data.target = reader.GetString("productname");
            data.Count = int.Parse(reader.GetString("count"));
            data.price = int.Parse(reader.GetString("price"));
            // The parsed int is cast to byte, so only 0–255 survive intact; in the default
            // unchecked context 256 becomes 0.
            data.gachaType = (byte)int.Parse(reader.GetString("gachatype"));
            data.gachaOption = (byte)int.Parse(reader.GetString("gachaoption"));
            // When an index repeats, the first row is kept and later ones are dropped without
            // error.
            if (!_DataMap.ContainsKey(data.index))
            {
                _DataMap.Add(data.index, data);
            }

        }
    }


    public GachaProduct GetData(int SkillUID)
    {
        if (_DataMap.ContainsKey(SkillUID))
        {
            return _DataMap[SkillUID];
        }
        return null;
    }
    public int GetCount()
    {
        return this._DataMap.Count;
    }
}
