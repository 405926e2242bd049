/*
 * Holds localized strings keyed by integer ID for the language in
 * PackageBuildMgr.sLocalizationLanguage, and also defines the daily login event table. The string
 * table uses '|' as separator, and only the column for that language is taken from each row.
 * GetString then turns IDs into text. Load adds to what is already stored and does not clear it;
 * Reset empties the ID-to-text map.
 */
using System;
using System.Collections.Generic;

public class LocalizationData
{
    public int ID;
    public string Language;
}

public class LocalizationDataList : TableData
{
    private Dictionary<int, string> _Data = new Dictionary<int, string>();
    private Dictionary<string, int> _DataString = new Dictionary<string, int>();

    public LocalizationDataList(string fileName)
        : base(fileName)
    {
    }

    public void Reset()
    {
        _Data.Clear();
    }

    public void ReadyToLoad(string fileName)
    {
        // _baseFileName is inherited from TableData; this only changes the stored file name and
        // loads nothing.
        _baseFileName = fileName;
    }

    public override void Load(byte[] table)
    {
        BiLocalizationLanguage eLocalizationLanguage = PackageBuildMgr.sLocalizationLanguage;
        // An empty byte array loads nothing and leaves earlier entries untouched.
        if (0 < table.Length)
        {
            
            CSVReader reader = new CSVReader(table, '|');
            reader.ReadHeader();
            int i = 0;
            while (reader.Read())
            {
                i++;
                LocalizationData data = new LocalizationData();
                // Rows whose ID cell is not an integer are skipped.
                if (int.TryParse(reader.GetString("ID"), out data.ID) == false)
                    continue;

                switch (eLocalizationLanguage)
                {
                    case BiLocalizationLanguage.KOR:
                        data.Language = reader.GetString(ColumnsName.KOR.ToString());
                        break;
                    case BiLocalizationLanguage.US:
                        data.Language = reader.GetString(ColumnsName.US.ToString());
                        break;
                    case BiLocalizationLanguage.FR:
                        data.Language = reader.GetString(ColumnsName.FR.ToString());
                        break;
                    case BiLocalizationLanguage.DE:
                        data.Language = reader.GetString(ColumnsName.DE.ToString());
                        break;
                    // Any other language falls back to the KOR column.
                    default:
                        data.Language = reader.GetString(ColumnsName.KOR.ToString());
                        break;
                }

                // When an ID repeats, the first text stored for it is kept, including text from an
                // earlier Load that was not followed by Reset.
                if (_Data.ContainsKey(data.ID) == false)
                    _Data.Add(data.ID, data.Language);
            }
        }
    }

    public string GetString(int StrKEY)
    {
        if (_Data.ContainsKey(StrKEY))
        {
            string Value = _Data[StrKEY];

            if (string.IsNullOrEmpty(Value))
                return string.Empty;

            return Value;
        }
        // An unknown ID returns its own digits, e.g. 1203 gives "1203". A known ID with null or
        // empty text returns string.Empty.
        return StrKEY.ToString();
    }

    public int GetStringKey(string StrKEY)
    {
        if (_DataString.ContainsKey(StrKEY))
            return _DataString[StrKEY];

        // Strings not found in _DataString map to 0.
        return 0;
    }
}

public class LoginEvent
{
    public enum E_TYPE
    {
        gold,
        cubic,
        item_summon,
        pet_summon,
        none,
        Stemina,
        Item,
        /// <summary>
        /// Gold is an alias of gold, both 0; the other members count up from there: cubic 1,
        /// item_summon 2, pet_summon 3, none 4, Stemina 5, Item 6.
        /// </summary>
        Gold = gold,
    }
    public int day;
    public E_TYPE eType;
    public int reward;
    public string txt;
}
public class LoginEventList : TableData
{
    public Dictionary<int, LoginEvent> m_DicLoginEvent = new Dictionary<int, LoginEvent>();

    private int m_DataCount = 0;

    public LoginEventList(string fileName)
        : base(fileName)
    {
    }

    public override void Load(byte[] table)
    {
        CSVReader reader = new CSVReader(table, ',');
        reader.ReadHeader();
        m_DicLoginEvent.Clear();

        while (reader.Read())
        {
            LoginEvent data = new LoginEvent();
            data.day = int.Parse(reader.GetString("Day"));
            data.eType = (LoginEvent.E_TYPE)(int.Parse(reader.GetString("Type")));
            data.reward = int.Parse(reader.GetString("Reward"));
            data.txt = BiLocalization.Get(reader.GetString("Txt"));

            // DType moves the day into its own block of 100: Day 5 with DType 1 gives key 5, and
            // with DType 2 gives 105.
            int NewDay = int.Parse(reader.GetString("DType"));
            data.day += (NewDay - 1) * 100;

            // A key that is already present keeps its first row.
            if (!m_DicLoginEvent.ContainsKey(data.day))
            {
                m_DicLoginEvent.Add(data.day, data);
            }
        }
    }

    public LoginEvent GetData(int key)
    {
        if (m_DicLoginEvent.ContainsKey(key))
            return m_DicLoginEvent[key];

        return null;
    }
}
