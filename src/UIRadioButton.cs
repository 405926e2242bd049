using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A group of toggles of which one is chosen; the choice is the toggle's index in the order they
/// were added and is kept under a BiUtil key (OptionUI's shadow choice: CircleLight 0,
/// CharacterLight 1, NoneLight 2, as gamemanager.shadowoption reads it).
/// </summary>
public class UIRadioButton
{
	List<GameObject> mToggles = new List<GameObject>();
	string mKey;
	int mSelect;

	public int Select { get { return mSelect; } }

	public void AddToogle(GameObject go)
	{
		if (go != null && !mToggles.Contains(go))
			mToggles.Add(go);
	}

	/// <summary>
	/// Reads the stored choice under key and shows it.
	/// </summary>
	public void Init(string key)
	{
		mKey = key;
		mSelect = BiUtil.GetInt(key);
		if (mSelect < 0 || mSelect >= mToggles.Count)
			mSelect = 0;
		Refresh();
	}

	/// <summary>
	/// If go is one of the group's toggles, chooses it, stores the choice and returns true.
	/// </summary>
	public bool OkClick(GameObject go)
	{
		int index = mToggles.IndexOf(go);
		if (index < 0)
			return false;

		mSelect = index;
		if (!string.IsNullOrEmpty(mKey))
		{
			BiUtil.SetInt(mKey, mSelect);
			PlayerPrefs.Save();
		}
		Refresh();
		return true;
	}

	void Refresh()
	{
		for (int i = 0; i < mToggles.Count; i++)
		{
			UIToggle toggle = mToggles[i].GetComponent<UIToggle>();
			if (toggle != null)
				toggle.value = (i == mSelect);
		}
	}
}
