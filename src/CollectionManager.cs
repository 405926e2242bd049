using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Which partners the player has ever owned (the partner book). The record is CollectInfo's byte
/// per partner, in the order of the partner table, as a 400-byte buffer: the server keeps it
/// (PacketCollectSetReq / PacketCollectGetAns.Collectbuffer) and the device keeps the same bytes
/// in Base64 under "NewCollectPet".
/// </summary>
public class CollectionManager : BiSingleton<CollectionManager>
{
	public const string PREFS_KEY = "NewCollectPet";
	public const int BUFFER_SIZE = 400;

	CollectBinaryInfo mCollect = new CollectBinaryInfo();
	bool mLoaded;

	// Kept across scene loads, as the other managers are: the collection answer arrives while the lobby loads.
	public override void Init()
	{
		DontDestroyOnLoad(gameObject);
		base.Init();
	}

	/// <summary>
	/// True when the device holds a record, so it is sent to the server rather than fetched.
	/// </summary>
	public bool IsLocalPetCollection()
	{
		return BiUtil.HasKey(PREFS_KEY);
	}

	/// <summary>
	/// Reads the device's record into memory and returns it as the 400-byte buffer to send.
	/// </summary>
	public byte[] Load()
	{
		byte[] stored = null;
		if (BiUtil.HasKey(PREFS_KEY))
		{
			try
			{
				stored = Convert.FromBase64String(BiUtil.GetString(PREFS_KEY));
			}
			catch (FormatException)
			{
				stored = null;
			}
		}

		mCollect = new CollectBinaryInfo();
		mLoaded = true;
		if (stored != null)
		{
			int count = Math.Min(stored.Length, mCollect.collect.CollectList.Length);
			Array.Copy(stored, mCollect.collect.CollectList, count);
		}
		return ToBuffer();
	}

	byte[] ToBuffer()
	{
		byte[] buffer = new byte[BUFFER_SIZE];
		Array.Copy(mCollect.collect.CollectList, buffer, Math.Min(BUFFER_SIZE, mCollect.collect.CollectList.Length));
		return buffer;
	}

	void Save()
	{
		BiUtil.SetString(PREFS_KEY, Convert.ToBase64String(ToBuffer()));
		PlayerPrefs.Save();
	}

	/// <summary>
	/// The partner's position in the partner table, or -1 for an unknown code.
	/// </summary>
	static int PetIndex(int petCode)
	{
		if (DataLoader.m_PetDataList == null)
			return -1;
		int index = 0;
		foreach (int code in DataLoader.m_PetDataList._DataMap.Keys)
		{
			if (code == petCode)
				return index;
			index++;
		}
		return -1;
	}

	/// <summary>
	/// Marks a partner as collected and keeps the record on the device; the record goes to the
	/// server with the next PacketCollectSetReq (at login and logout).
	/// </summary>
	public void NewPetCollection(int petCode)
	{
		if (!mLoaded)
			Load();
		int index = PetIndex(petCode);
		if (index < 0 || index >= mCollect.collect.CollectList.Length)
			return;
		if (mCollect.collect.CollectList[index] != 0)
			return;
		mCollect.collect.CollectList[index] = 1;
		Save();
	}

	public bool IsCollected(int petCode)
	{
		if (!mLoaded)
			Load();
		int index = PetIndex(petCode);
		return index >= 0 && index < mCollect.collect.CollectList.Length && mCollect.collect.CollectList[index] != 0;
	}
}
