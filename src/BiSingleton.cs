/*
 * Gives each MonoBehaviour type T one shared, lazily found or created instance. Access first looks
 * for an existing object of type T and, if none is found, builds a new GameObject carrying T.
 * Awake claims the slot for the first object that wakes, and destroying that object empties the
 * slot and blocks any further creation.
 */
using UnityEngine;


public class BiSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    protected static T _instance;

    /// <summary>
    /// Shared by all users of the same T, since each closed generic type has its own statics.
    /// </summary>
    public static bool isQuit = false;

    public static bool isCreate
    {
        get
        {
            return _instance != null;
        }
    }

	/// <summary>
	/// Returns the same value as !isCreate.
	/// </summary>
	public static bool isNull
	{
		get
		{
			if (_instance == null)
				return true;

			return false;
		}
	}

    public static T Instance
    {
        get
        {

            // After the held instance is destroyed, isQuit stays true for good, so Instance can return
            // null rather than recreate.
            if (_instance == null && isQuit == false)
            {
                _instance = FindObjectOfType(typeof(T)) as T;
                if (_instance == null)
                {
                    // The new object is named after T, for example "Temp Instance of UIMgr".
                    _instance = new GameObject("Temp Instance of " + typeof(T).ToString(), typeof(T)).GetComponent<T>();
                }
            }

            return _instance;
        }
    }

    /// <summary>
    /// Same lookup and creation as the Instance getter.
    /// </summary>
    public static T GetInstance()
    {
        if (_instance == null && isQuit == false)
        {
            _instance = FindObjectOfType(typeof(T)) as T;
            if (_instance == null)
            {
                _instance = new GameObject("Temp Instance of " + typeof(T).ToString(), typeof(T)).GetComponent<T>();
            }
        }

        return _instance;
    }

    void Awake()
    {
        if (_instance == null)
        {
            // A later duplicate does not replace the held instance, but it still runs Init.
            _instance = this as T;
        }

        Init();
    }

    public virtual void Quit()
    {
    }

    public virtual void Init()
    {
    }

    void OnApplicationQuit()
    {
        Quit();
    }

    void OnDestroy()
    {
        // Only the instance holding the slot clears the shared instance.
        if (_instance == this as T)
        {
            isQuit = true;
            _instance = default(T);
        }
    }

}
