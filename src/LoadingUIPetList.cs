/*
 * Loads loading-screen pet entries that have an image, and GetPetData picks one at random on each
 * call.
 */
using UnityEngine;
using System.Collections.Generic;

public class LoadingUIPetList : TableData
{
	private List<LoaindgUIPetData> m_PetList = new List<LoaindgUIPetData>();

	public LoadingUIPetList(string fileName) : base(fileName)
	{

	}

	public override void Load(byte[] table)
	{
		CSVReader reader = new CSVReader(table, ',');
		reader.Read();
		reader.ReadHeader();
		m_PetList.Clear();

		while (reader.Read())
		{
			LoaindgUIPetData data;
		
			data = new LoaindgUIPetData();
			data.code = reader.GetInt("Code");
			data.texture = reader.GetString("image");

			// Rows with a null or empty image are left out, so they can never be picked.
			if (!string.IsNullOrEmpty(data.texture))
			{
				m_PetList.Add(data);
			}
		}
	}

	public LoaindgUIPetData GetPetData()
	{
		if (m_PetList.Count == 0)
		{
			return default(LoaindgUIPetData);
		}

		// Random.Range with int arguments excludes the upper bound, so with 4 entries the index is
		// 0 to 3.
		return m_PetList[UnityEngine.Random.Range(0, m_PetList.Count)];
	}
}
