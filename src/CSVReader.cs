/*
 * Reads delimited text from a byte array one line at a time, comma separated by default, and
 * exposes the current row as split fields. Callers construct it with data, call ReadHeader once to
 * map column names to indexes, then loop on Read and fetch fields by header name or by index. Name
 * lookups return an empty string or zero when no header was read, when the name is unknown, or
 * when the row is too short. The first two cases also drop the reader, so every later Read returns
 * false.
 */
using System;
using System.Collections.Generic;
using System.IO;

// csv reader, ',' 단위로 나눈 리스트를 반환.
public class CSVReader
{
    public string[] value;
    Dictionary<string, int> m_dHeaders;
    StreamReader stringReader = null;

    char m_Split;

    public CSVReader()
    {

    }
    public CSVReader(byte[] data, char split = ',')
    {
        // 데이터가 없을때.
        if (data == null)
        {
            // With null data no reader is made, so Read returns false from the first call.
            return;
        }
        MemoryStream ms = new MemoryStream(data);
        stringReader = new StreamReader(ms);
        m_dHeaders = new Dictionary<string, int>();
        m_Split = split;
    }

    public void ReadHeader()
    {
        string buffer = stringReader.ReadLine();
        // The split is on the single separator char, with no quote handling. Example: "id,,name"
        // maps id to 0 and name to 2; empty names are skipped, and a repeated name makes
        // Dictionary.Add throw.
        string[] arrHeaders = buffer.Split(m_Split);
        for (int i = 0; i < arrHeaders.Length; ++i)
        {
            if (arrHeaders[i] == string.Empty)
            {
                continue;
            }
            m_dHeaders.Add(arrHeaders[i], i);
        }
    }

    public bool Read()
    {
        if (stringReader == null)
        {
            return false;
        }
        string buffer = stringReader.ReadLine();
        if (buffer != null)
        {
            // value is replaced on each successful Read and keeps the previous row once the input
            // ends.
            value = buffer.Split(m_Split);
            return true;
        }
        else
        {
            return false;
        }
    }

    public string GetString(string KeyValue)
    {
        if (UsedNotReadHeader())
        {
            return string.Empty;
        }
        return HaveKeValueCheck(KeyValue);
    }

    public int GetInt(string KeyValue)
    {
        if (UsedNotReadHeader())
        {
            return 0;
        }

        string temp = HaveKeValueCheck(KeyValue);
        if (temp == string.Empty || temp == null)
        {
            return 0;
        }

        // Empty text gives 0; any other text goes to int.Parse, which throws FormatException on
        // non-numeric text.
        return int.Parse(temp);
    }

    public float GetFloat(string KeyValue)
    {
        if (UsedNotReadHeader())
        {
            return 0f;
        }
        string temp = HaveKeValueCheck(KeyValue);
        if (temp == string.Empty || temp == null)
        {
            return 0f;
        }
        return float.Parse(temp);
    }

    bool UsedNotReadHeader()
    {
        if (m_dHeaders.Count == 0)
        {
            // Dropping the reader here ends all further reading, because Read returns false once
            // stringReader is null.
            stringReader = null;
            return true;
        }
        return false;
    }

    string HaveKeValueCheck(string KeyValue)
    {
        int temp = 0;
        if (m_dHeaders.TryGetValue(KeyValue, out temp) == true)
        {
            // A row with fewer fields than the header index gives an empty string, which the
            // numeric getters turn into 0.
            if(value.Length > temp)
            {
                return value[temp];
            }
            else
            {
                return string.Empty;
            }
        }
        else
        {
            // An unknown column name also ends reading, for the same reason as in
            // UsedNotReadHeader.
            stringReader = null;
            return string.Empty;
        }
    }
    /// <summary>
    /// The index getters bypass the header map and throw IndexOutOfRangeException for an index past
    /// the end of the row.
    /// </summary>
    public string GetString(int iIndex)
    {
        return value[iIndex];
    }
    public int GetInt(int iIndex)
    {
        string temp = value[iIndex];
        if (temp == string.Empty || temp == null)
        {
            return 0;
        }
        return int.Parse(temp);
    }

    public float GetFloat(int iIndex)
    {
        string temp = value[iIndex];
        if (temp == string.Empty || temp == null)
        {
            return 0f;
        }
        return float.Parse(temp);
    }
}
