/*
 * Loads guide rows, each a clan level, an image name and up to six talk lines, into a dictionary
 * keyed by row position. Valid GetData keys run from 0 to GetCount() - 1, and any other key
 * returns null.
 */
using System.Collections.Generic;

public class Guide
{
    public int ClanLv;
    public string Image;
    public List<string> LstTalk = new List<string>();
}

public class GuideData : TableData
{
    private Dictionary<int, Guide> _Data = new Dictionary<int, Guide>();

    private int m_DataCount = 0;

    public GuideData(string fileName)
        : base(fileName)
    {
    }

    public override void Load(byte[] table)
    {
        CSVReader reader = new CSVReader(table, ',');
        reader.ReadHeader();
        _Data.Clear();
        int i = 0;
        while (reader.Read())
        {
            Guide data = new Guide();
            data.ClanLv = int.Parse(reader.GetString("ClanLv"));
            data.Image = reader.GetString("Image");
            // Only non-empty talk cells are added, so gaps close up: Talk1 "a", Talk2 empty and
            // Talk3 "b" give LstTalk ["a", "b"].
            if (reader.GetString("Talk1") != string.Empty)
                data.LstTalk.Add(reader.GetString("Talk1"));

            if (reader.GetString("Talk2") != string.Empty)
                data.LstTalk.Add(reader.GetString("Talk2"));

            if (reader.GetString("Talk3") != string.Empty)
                data.LstTalk.Add(reader.GetString("Talk3"));

            if (reader.GetString("Talk4") != string.Empty)
                data.LstTalk.Add(reader.GetString("Talk4"));

            if (reader.GetString("Talk5") != string.Empty)
                data.LstTalk.Add(reader.GetString("Talk5"));

            if (reader.GetString("Talk6") != string.Empty)
                data.LstTalk.Add(reader.GetString("Talk6"));

            // The key is the running row counter, not ClanLv, so the first data row is 0, the
            // second 1, and so on.
            _Data.Add(i, data);
            i++;

        }
    }
    public int GetCount()
    {
        return _Data.Count;
    }

    public Guide GetData(int UID)
    {
        if (_Data.ContainsKey(UID))
            return _Data[UID];

        return null;
    }
}
