/*
 * Reads a one-row CSV of global tuning numbers into public int fields: charge values, max-fill
 * counts and gold parameters. Callers read the fields after Load has run; before that every field
 * is 0.
 */
using UnityEngine;

public class DefineData : TableData
{
    public DefineData(string fileName) : base(fileName) { }
    public int m_ChargeAp;
    public int m_ChargeBp;
    public int m_ChargeSp;

    public int m_MaxFillCntAp;
    public int m_MaxFillCntBp;
    public int m_MaxFillCntSp;

    public int m_ChargeGoldParm1;
    public int m_ChargeGoldParm2;
    public int m_ChargeGoldParm3;

    public override void Load(byte[] table)
    {
        CSVReader reader = new CSVReader(table, ',');
        reader.ReadHeader();
        // Only the first row after the header is read, and later rows are ignored. An empty or
        // non-numeric cell in that row makes int.Parse throw.
        reader.Read();

        m_ChargeAp = int.Parse(reader.GetString("ChargeAp"));
        m_ChargeBp = int.Parse(reader.GetString("ChargeBp"));
        m_ChargeSp = int.Parse(reader.GetString("ChargeSp"));

        m_MaxFillCntAp = int.Parse(reader.GetString("MaxFillCntAp"));
        m_MaxFillCntBp = int.Parse(reader.GetString("MaxFillCntBp"));
        m_MaxFillCntSp = int.Parse(reader.GetString("MaxFillCntSp"));

        m_ChargeGoldParm1 = int.Parse(reader.GetString("ChargeGoldParm1"));
        m_ChargeGoldParm2 = int.Parse(reader.GetString("ChargeGoldParm2"));
        m_ChargeGoldParm3 = int.Parse(reader.GetString("ChargeGoldParm3"));
    }
}
