using System.IO;
using UnityEngine;

/// <summary>
/// Base of every table the game loads by name (DataLoader's lists, LocalizationDataList, ...).
/// The subclass parses the bytes in Load(byte[]); Load() finds the bytes of the table named
/// _baseFileName: first in the patched table bundle (persistentDataPath/Table/Table.unity3d, the
/// bundle PatchMgr downloads), else as a TextAsset from Resources. A table found in neither place is
/// left as it is, and the log says so.
/// </summary>
public abstract class TableData
{
	protected const char SPLIT_TOKEN_COMMA = ',';

	/// <summary>
	/// The patched bundle's key for AssetBundleManager (persistentDataPath/&lt;key&gt;.unity3d).
	/// </summary>
	public const string PATCH_BUNDLE = "Table/Table";

	protected string _baseFileName;

	public TableData(string fileName)
	{
		_baseFileName = fileName;
	}

	public string FileName
	{
		get { return _baseFileName; }
	}

	public abstract void Load(byte[] table);

	/// <summary>
	/// Loads the named table. Returns false when no file of that name was found.
	/// </summary>
	public virtual bool Load()
	{
		byte[] bytes = ReadTable(_baseFileName);
		if (bytes == null)
		{
			Debug.Log("TableData: no table \"" + _baseFileName + "\"");
			return false;
		}
		Load(bytes);
		return true;
	}

	/// <summary>
	/// The bytes of a table by name, from the patched bundle when there is one, else from Resources;
	/// null when neither has it.
	/// </summary>
	public static byte[] ReadTable(string fileName)
	{
		if (string.IsNullOrEmpty(fileName))
			return null;

		if (File.Exists(Path.Combine(Application.persistentDataPath, PATCH_BUNDLE + ".unity3d")))
		{
			AssetBundle bundle = AssetBundleManager.loadassetbundle(PATCH_BUNDLE);
			if (bundle != null)
			{
				TextAsset patched = bundle.Load(Path.GetFileName(fileName)) as TextAsset;
				if (patched != null)
					return patched.bytes;
			}
		}

		TextAsset asset = Resources.Load(fileName) as TextAsset;
		if (asset != null)
			return asset.bytes;
		return null;
	}
}
