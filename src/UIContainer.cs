/*
 * Base behaviour for NGUI-style panels: Unity's Awake puts the object on the UI layer, hides it,
 * then runs the Init and OnTranslation hooks, and Update forwards every frame to Loop. Subclasses
 * override the empty virtual hooks for clicks, drags, packets and reconnects. The button helpers
 * route child clicks to OnClick, with the child's index stored in Count. The generic subclass adds
 * a per-type static instance that Init registers and OnApplicationQuit clears.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(UIPanel))]
public class UIContainer : TextureLoader {

    public delegate void deletgateClose();
    public deletgateClose onClose;

    /// <summary>
    /// The object is deactivated before Init runs, so the panel starts hidden and Update, and so
    /// Loop, does not run until something activates it.
    /// </summary>
    void Awake()
    {
        gameObject.layer = LayerMask.NameToLayer("UI");
        gameObject.SetActive(false);

        Init();
        OnTranslation();
    }

    void OnDestroy()
    {
        Quit();
    }

    public virtual bool IsCloseEnable()
    {
        return true;
    }

    void Update()
    {
        Loop();
    }

    public void OnPress(bool pressed)
    {
        Debug.LogWarning("confusing Base OnPress");
    }

    public void OnClick()
    {
        Debug.LogWarning("confusing Base OnClick");
    }

    public virtual void OnClick(GameObject go)
    {
    }

    public virtual void OnDrag(GameObject go, Vector2 delta)
    {

    }
    public virtual void OnPress(GameObject go, bool state)
    {

    }

    public virtual void OnRecvEvent(string eventName, object param, object param2)
    {
    }

    public virtual bool IsFullUI()
    {
        return false;
    }

    /// <summary>
    /// The button is renamed to btnName, so one OnClick override can branch on the name and read
    /// EventCount from the listener's Count.
    /// </summary>
    public void SetBtnOBJ(GameObject OBJ, string btnName , int EventCount = 0)
    {
        OBJ.name = btnName;
        UIEventListenerSM.Get(OBJ).onClick = OnClick;
        UIEventListenerSM.Get(OBJ).Count = EventCount;
    }

    public void SetBtnOBJ2(GameObject OBJ, int EventCount)
    {
        UIEventListenerSM.Get(OBJ).onClick = OnClick;
        UIEventListenerSM.Get(OBJ).Count = EventCount;
    }

    /// <summary>
    /// Binds only children that carry a Collider. This uses += rather than =, so each extra call on
    /// the same parent adds the handler once more.
    /// </summary>
    public void SetChildBtn(GameObject parant)
    {
        for (int ii = 0; ii < parant.transform.childCount; ++ii)
        {
            GameObject go = parant.transform.GetChild(ii).gameObject;

            if (go.GetComponent<Collider>() != null)
            {
                UIEventListenerSM.Get(go.gameObject).onClick += OnClick;
            }
        }
    }

    /// <summary>
    /// Looks for children named BtnName plus an index from 0 to childCount-1, e.g. Btn0 and Btn1
    /// for two children. Each match is renamed to plain BtnName with its index kept in Count, so a
    /// second call with the same name finds nothing.
    /// </summary>
    public void SetChildBtn(GameObject parant, string BtnName)
    {
        for (int ii = 0; ii < parant.transform.childCount; ++ii)
        {
            if (parant.transform.FindChild(BtnName + ii) != null)
            {
                GameObject go = parant.transform.FindChild(BtnName + ii).gameObject;

                if (go.GetComponent<Collider>() != null)
                {
                    go.name = BtnName;
                    UIEventListenerSM.Get(go.gameObject).onClick = OnClick;
                    UIEventListenerSM.Get(go.gameObject).Count = ii;
                }
            }
        }
    }

    /// <summary>
    /// Same numbered lookup as SetChildBtn, but with no Collider check, and the matched objects are
    /// returned in index order.
    /// </summary>
    public List<GameObject> SetChildBtnList(GameObject Parant, string BtnName)// UI Setting
    {
        List<GameObject> ListParant = new List<GameObject>();
        for (int ii = 0; ii < Parant.transform.childCount; ++ii)
        {
            if (Parant.transform.FindChild(BtnName + ii) != null)
            {
                GameObject go = Parant.transform.FindChild(BtnName + ii).gameObject;
                go.name = BtnName;
                UIEventListenerSM.Get(go).onClick = OnClick;
                UIEventListenerSM.Get(go).Count = ii;
                ListParant.Add(go);
            }
        }
        return ListParant;
    }

    /// <summary>
    /// Keeps the numbered name such as Btn2, so the children can be found again by a later call.
    /// </summary>
    public List<GameObject> SetChildBtnList2(GameObject Parant, string BtnName)// UI Setting
    {
        List<GameObject> ListParant = new List<GameObject>();
        for (int ii = 0; ii < Parant.transform.childCount; ++ii)
        {
            if (Parant.transform.FindChild(BtnName + ii) != null)
            {
                GameObject go = Parant.transform.FindChild(BtnName + ii).gameObject;
                go.name = BtnName + ii;
                UIEventListenerSM.Get(go).onClick = OnClick;
                UIEventListenerSM.Get(go).Count = ii;
                ListParant.Add(go);
            }
        }
        return ListParant;
    }

    /// <summary>
    /// Destroys every object in the list, then empties it, so the caller's list can be refilled.
    /// </summary>
    public void ClearListOBJ(List<GameObject> ListPanel)
    {
        for (int ii = 0; ii < ListPanel.Count; ++ii)
        {
            Destroy(ListPanel[ii].gameObject);
        }
        ListPanel.Clear();
    }

    public virtual void Open()
    {
       OnUserInfoReset();
    }

    /// <summary>
    /// Clears textures without raising onClose; Close does both.
    /// </summary>
    public virtual void Quit()
    {
        ClearTexture();
    }

    public virtual void Close()
    {
        ClearTexture();

        if (onClose != null)
            onClose();
    }

    public virtual void Init()
    {
    }

    public virtual void Loop()
    {
    }

    public virtual void Reset()
    {

    }

    public virtual void Diconnected()
    {

    }

    public virtual bool IsReconnectEnable()
    {
        return true;
    }

    public virtual void OnRecivePacket(int packet)
    {

    }

    public virtual void OnErrorPacket(short id, short errorDetail)
    {

    }

    public virtual void OnResetTime()
    {
    }

    public virtual void OnUserInfoReset()
    {
        // Leaves the labels unchanged when user data has not arrived yet.
        if (transform == null || NetDataManager.Instance == null || NetDataManager.Instance.userData == null)
            return;

        string Gold = NetDataManager.Instance.userData.Gold.ToString();
        string Gem = NetDataManager.Instance.userData.Cash.ToString();
        // The third value is shown against a fixed cap, e.g. 250 becomes "250/1000".
        string Heart = NetDataManager.Instance.userData.Rpiont.ToString() + "/1000";

        if (transform.FindChild("Asset/Gold/Label") != null)
            transform.FindChild("Asset/Gold/Label").GetComponent<UILabel>().text = Gold;
        if (transform.FindChild("Asset/Gem/Label") != null)
            transform.FindChild("Asset/Gem/Label").GetComponent<UILabel>().text = Gem;
        if (transform.FindChild("Asset/Heart/Label") != null)
            transform.FindChild("Asset/Heart/Label").GetComponent<UILabel>().text = Heart;


        // The Dialbox node is shown only when bDoubleCubic is exactly 1 and hidden for any other
        // value.
        if (transform.FindChild("Asset/Dialbox") != null)
        {
            if (NetDataManager.Instance.bDoubleCubic == 1)
                transform.FindChild("Asset/Dialbox").gameObject.SetActive(true);
            else
                transform.FindChild("Asset/Dialbox").gameObject.SetActive(false);
        }
    }

    public virtual void OnTranslation()
    {
    }
}

public class UIContainerSingleton<T> : UIContainer where T : UIContainer
{
    protected static T _instance;

    public static bool isCreate
    {
        get { return _instance == null ? false : true; }
    }

    /// <summary>
    /// Returns the registered instance, or else the first scene object of type T, or else a new
    /// GameObject with T added. Adding T runs its Awake and Init, which registers it.
    /// </summary>
    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = (T)FindObjectOfType(typeof(T));
                if (_instance == null)
                {
                    _instance = new GameObject("Temp Instance of " + typeof(T).ToString(), typeof(T)).GetComponent<T>();
                }
            }
            return _instance;
        }
    }

    public override void Init()
    {
        // Only the first instance to initialise is kept; later ones do not replace it.
        if (_instance == null)
        {
            _instance = this as T;
        }

        base.Init();
    }

    /// <summary>
    /// This declaration hides UIContainer.Quit rather than overriding it. OnDestroy still reaches
    /// the base Quit and its ClearTexture, while OnApplicationQuit calls this empty one.
    /// </summary>
    public virtual void Quit()
    {
    }

    /// <summary>
    /// Resetting the static field makes isCreate false again, and the next Instance read searches
    /// or creates anew.
    /// </summary>
    void OnApplicationQuit()
    {
        Quit();

        _instance = null;
    }
}
