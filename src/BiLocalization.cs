/*
 * Keeps one localization instance alive across scene loads and fills
 * DataLoader.m_LocalizationDataList from the LocalizationData resource. After each load it raises
 * the static OnLocalize delegate so subscribed widgets refresh their text. Lookups go through Get,
 * which only uses the table once an instance has woken.
 */
using UnityEngine;

public class BiLocalization : MonoBehaviour
{
	static private BiLocalization Instance;
    public delegate void deletgateOnLocalize();
	
    public static deletgateOnLocalize OnLocalize = null;

   public static bool isCanUse
    {
        get
        {
            if(Instance != null)
            {
                return true;
            }
            return false;
        }
    }

    void Awake()
    {
        // Only the first instance becomes Instance; later copies stay in the scene but are never
        // used.
        if (Instance == null)
        {
            Instance = this;

            DontDestroyOnLoad(gameObject);
        }
    }


    #region Method

    static public void FirstLoad()
    {
        DataLoader.m_LocalizationDataList.Reset();
        TextAsset binFile = Resources.Load("LocalizationData") as TextAsset;
        DataLoader.m_LocalizationDataList.Load(binFile.bytes);

        if (OnLocalize != null)
        {
            OnLocalize();
        }
    }
    static public void Clear()
    {
        DataLoader.m_LocalizationDataList.Reset();
    }
    /// <summary>
    /// Unlike FirstLoad, this also loads the LocalizeTable data after the resource bytes, before
    /// notifying subscribers.
    /// </summary>
    static public void Reset()
    {
        DataLoader.m_LocalizationDataList.Reset();
        TextAsset binFile = Resources.Load("LocalizationData") as TextAsset;
        DataLoader.m_LocalizationDataList.Load(binFile.bytes);

        DataLoader.m_LocalizationDataList.ReadyToLoad("LocalizeTable");
        DataLoader.m_LocalizationDataList.Load();
        if (OnLocalize != null)
        {
            OnLocalize();
        }
    }
    /// <summary>
    /// Before any instance exists, returns the key as text, so 100700 shows as "100700".
    /// </summary>
    static public string Get(int key)
    {
        string retValue = string.Empty;
        if (isCanUse)
        {
            retValue = DataLoader.m_LocalizationDataList.GetString(key);
        }
        else
        {
             retValue = key.ToString();
        }
       

        return retValue;
    }

    /// <summary>
    /// Returns empty when no instance exists or text is empty. Text that is not an integer, such as
    /// "Hello", makes Convert.ToInt32 throw and is returned unchanged.
    /// </summary>
    static public string Get(string text)
    {
        string retValue = string.Empty;
        if (isCanUse)
        {
            if (text != string.Empty)
            {
                try
                {
                    int key = System.Convert.ToInt32(text);
                    retValue = DataLoader.m_LocalizationDataList.GetString(key);
                }
                catch (System.Exception)
                {
                    retValue = text;
                }
            }
        }

        return retValue;
    }

    #endregion
}
