using System.Collections.Generic;

/// <summary>
/// The chat filter table (DataLoader.m_ChatFilter): one forbidden word per line under a "Word"
/// header. Chat text and new names containing a word are filtered (ChattingUI, LoginUI).
/// </summary>
public class ChatFilterList : TableData
{
	private List<string> _Words = new List<string>();

	public ChatFilterList(string fileName)
		: base(fileName)
	{
	}

	public override void Load(byte[] table)
	{
		CSVReader reader = new CSVReader(table, SPLIT_TOKEN_COMMA);
		reader.ReadHeader();
		_Words.Clear();

		while (reader.Read())
		{
			string word = reader.GetString("Word").Trim();
			// Empty words would match every text, so they are skipped.
			if (word.Length == 0 || _Words.Contains(word))
				continue;
			_Words.Add(word);
		}
	}

	/// <summary>
	/// A new list each call: callers add their own words to it (LoginUI) without changing the table.
	/// </summary>
	public List<string> GetStrList()
	{
		return new List<string>(_Words);
	}
}
