/*
 * Describes a mix recipe (a result item code, up to five material codes and counts, a price and a
 * mix type) and loads recipes from CSV into a public dictionary keyed by ItemCode. GetData returns
 * a recipe or null.
 */
using UnityEngine;
using System.Collections.Generic;

public class MixItemData
{
    public enum E_MiX_TYPE
    {
        Ring = 1,
        Necklace = 2,
        Gem = 3,
        Evo = 4,
    }

    public int code;
    /// <summary>
    /// Slot i of metCode pairs with slot i of metCount, filled from the Mtr(i+1) and Mtr(i+1)Qt
    /// columns.
    /// </summary>
    public int[] metCode = new int[5];
    public int[] metCount = new int[5];
    public int Price;
    public E_MiX_TYPE eMixType = E_MiX_TYPE.Ring;
}
public class MixItemDataList : TableData
{
    /// <summary>
    /// The field shares the MixItemData name with the class. Inside this class, MixItemData.Clear
    /// and MixItemData.Add resolve to the field, while MixItemData.E_MiX_TYPE resolves to the
    /// nested enum.
    /// </summary>
    public Dictionary<int, MixItemData> MixItemData = new Dictionary<int, MixItemData>();

    private int m_DataCount = 0;

    public MixItemDataList(string fileName)
        : base(fileName)
    {
    }

    public override void Load(byte[] table)
    {
        CSVReader reader = new CSVReader(table, ',');
        reader.ReadHeader();

        MixItemData.Clear();

        while (reader.Read())
        {
            // Rows with an empty ItemCode are skipped before any parsing.
            if (reader.GetString("ItemCode") == string.Empty)
                continue;
            MixItemData data;
            data = new MixItemData();
            data.code = int.Parse(reader.GetString("ItemCode"));
            data.metCode[0] = int.Parse(reader.GetString("Mtr1"));
            data.metCount[0] = int.Parse(reader.GetString("Mtr1Qt"));
            data.metCode[1] = int.Parse(reader.GetString("Mtr2"));
            data.metCount[1] = int.Parse(reader.GetString("Mtr2Qt"));
            data.metCode[2] = int.Parse(reader.GetString("Mtr3"));
            data.metCount[2] = int.Parse(reader.GetString("Mtr3Qt"));
            data.metCode[3] = int.Parse(reader.GetString("Mtr4"));
            data.metCount[3] = int.Parse(reader.GetString("Mtr4Qt"));
            data.metCode[4] = int.Parse(reader.GetString("Mtr5"));
            data.metCount[4] = int.Parse(reader.GetString("Mtr5Qt"));
            data.Price = int.Parse(reader.GetString("Price"));
            // Type is cast without a range check, so a value outside 1–4 is stored as an unnamed
            // E_MiX_TYPE.
            data.eMixType = (MixItemData.E_MiX_TYPE)(int.Parse(reader.GetString("Type")));
            // A repeated ItemCode makes Dictionary.Add throw and stops the load.
            MixItemData.Add(data.code, data);

        }
    }

    public MixItemData GetData(int NpcUID)
    {
        if (MixItemData.ContainsKey(NpcUID))
        {
            return MixItemData[NpcUID];
        }
        return null;
    }
}
