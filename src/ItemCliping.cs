/*
 * Builds a horizontal, self-centering row of item cards from an ItemInfo array and reports which
 * card the player chose. Init removes earlier cards, wires the sibling Btn_Select button and
 * instantiates one Resources prefab per item; mItemInfo and mItemOBJ are filled in the same order,
 * so index i in one matches index i in the other. Centering a card, by drag or by tap, stores its
 * index and shows its description, and Btn_Select then passes that index to onSelectedItem.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemCliping : MonoBehaviour
{
    /// <summary>
    /// Raised by Btn_Select with the pressed button and the index of the card centered last, which
    /// is 0 until any card has been centered.
    /// </summary>
    public delegate void delegateSelectedItem(GameObject obj, int selectindex);
    public delegateSelectedItem onSelectedItem = null;

    /// <summary>What a draw is paid for; the name is GachaTempData.target ("인연" partner bond, "큐빅" cubic).</summary>
    public enum CashItem { 인연, 큐빅 }

    /// <summary>
    /// Display data for one card; soldOut and itemEA default to 0 when omitted.
    /// </summary>
    public class ItemInfo
    {
        public string name;
        public string cost;
        public string iconName;
        public string imageName;
        public string discrip;
        public string day;
        public string dayleft;
        public EVENT eEvent;
        public bool isActive;
        public byte soldOut;
        public int itemEA;

        public ItemInfo(
            EVENT eEvent,
            string name,
            string cost,
            string iconName,
            string imageName,
            string discrip,
            string day,
            string dayleft,
            bool isActive,
            byte soldOut = 0,
            int itemEA = 0)
        {
            this.eEvent = eEvent;
            this.name = name;
            this.cost = cost;
            this.iconName = iconName;
            this.imageName = imageName;
            this.discrip = discrip;
            this.day = day;
            this.dayleft = dayleft;
            this.isActive = isActive;
            this.soldOut = soldOut;
            this.itemEA = itemEA;
        }
    }

    private List<ItemInfo> mItemInfo = new List<ItemInfo>();

    private string mResourcePath;
    private List<GameObject> mItemOBJ = new List<GameObject>();
    private int mSelectCount = 0;

    private UILabel mDiscrip;

    private bool mEnable = true;

    /// <summary>
    /// path names a Resources prefab. Each earlier card is removed by destroying the parent of its
    /// stored OBJPanel, which is the instantiated prefab root, so calling Init again replaces the
    /// row instead of appending to it.
    /// </summary>
    public void Init(string path, ItemInfo[] itemList)
    {
        mResourcePath = path;
        mItemInfo.Clear();

        for (int i = 0; i < mItemOBJ.Count; i++)
        {
            Object.Destroy(mItemOBJ[i].transform.parent.gameObject);
        }
        mItemOBJ.Clear();

        mItemInfo.AddRange(itemList);
        SetBtn();
        mDiscrip = transform.parent.FindChild("Discrip").GetComponent<UILabel>();
        InitListPannel();
    }

    /// <summary>
    /// Only the OBJPanel colliders are toggled, so cards stop taking taps while Btn_Select's
    /// collider is left as it is.
    /// </summary>
    public void Enable(bool flag)
    {
        mEnable = flag;

        for (int i = 0; i < mItemOBJ.Count; i++)
        {
            mItemOBJ[i].collider.enabled = flag;
        }
    }

    private void SetBtn()
    {
        Transform trans = transform.parent.FindChild("Btn_Select");
        // Assignment rather than += leaves a single handler on the button after repeated Init
        // calls.
        UIEventListenerSM.Get(trans.gameObject).onClick = OnClick;
    }

    private void InitListPannel()
    {
        GameObject trans = transform.FindChild("ListPanel").gameObject;
        for (int i = 0; i < mItemInfo.Count; i++)
        {
            GameObject go = (GameObject)Object.Instantiate(Resources.Load(mResourcePath));
            go.transform.parent = trans.transform;

            // Cards sit 350 units apart in local x: item 0 at 0, item 2 at 700.
            go.transform.localPosition = new Vector3(350 * i, 0, 0);
            go.transform.localScale = Vector3.one;
            BiUtil.LayerChange(go.transform, LayerMask.LayerToName(gameObject.layer));

            go.GetComponent<DragScaleManager>().onCenter += OnCenter;
            go.GetComponent<DragScaleManager>().PosCheck();

            GameObject instObj = go.transform.FindChild("OBJPanel").gameObject;
            // The card's index is stored on its listener, and OnClickOBJPanel reads it back to
            // know which ItemInfo was tapped.
            UIEventListenerSM.Get(instObj).Count = i;
            UIEventListenerSM.Get(instObj).onClick += OnClick;
            mItemOBJ.Add(instObj);
            ResetItemData(i, instObj);
        }

        // The centering component is added to ListPanel only when missing, then offset by the
        // panel's own local y and recentered once all cards exist.
        UICenterOnChildSM centerChild = trans.GetComponent<UICenterOnChildSM>();
        if (trans.GetComponent<UICenterOnChildSM>() == null)
        {
            centerChild = trans.AddComponent<UICenterOnChildSM>();
        }

        centerChild.AddCenter = new Vector2(0, trans.transform.localPosition.y);
        centerChild.Recenter();
    }

    /// <summary>
    /// Every item whose event equals fromEvent is switched to toEvent, then every card, changed or
    /// not, is refreshed from its ItemInfo by matching index.
    /// </summary>
    public void ResetEventInfo(EVENT fromEvent, EVENT toEvent)
    {
        for (int i = 0; i < mItemInfo.Count; i++)
        {
            if (mItemInfo[i].eEvent == fromEvent)
                mItemInfo[i].eEvent = toEvent;
            ResetItemData(i, mItemOBJ[i]);
        }
    }

    /// <summary>
    /// state is the item index, used for both mItemInfo and obj. Lab_Sub0 shows dayleft followed by
    /// a localized word, and Lab_Sub1 is visible only for BONUS events.
    /// </summary>
    private void ResetItemData(int state, GameObject obj)
    {
        obj.transform.FindChild("Sub/Lab_Sub0").GetComponent<UILabel>().text = mItemInfo[state].dayleft + " " + BiLocalization.Get(100419);
        switch(mItemInfo[state].eEvent)
        {
            case EVENT.BONUS:
                obj.transform.FindChild("Sub/Lab_Sub1").gameObject.SetActive(true);
                break;
            default:
                obj.transform.FindChild("Sub/Lab_Sub1").gameObject.SetActive(false);
                break;
        }
        // Both branches use a white gradient top; the Bg_Gem1 price icon gets a gold bottom
        // (244,209,36), and any other icon gets a grey one (180,180,180).
        if (mItemInfo[state].imageName == "Bg_Gem1")
        {
            obj.transform.FindChild("Lab_Name").GetComponent<UILabel>().applyGradient = true;
            obj.transform.FindChild("Lab_Name").GetComponent<UILabel>().gradientTop = new Color( 255 / 255f, 255 / 255f, 255 / 255f);
            obj.transform.FindChild("Lab_Name").GetComponent<UILabel>().gradientBottom = new Color(244 / 255f, 209 / 255f, 36 / 255f);
        }
        else
        {
            obj.transform.FindChild("Lab_Name").GetComponent<UILabel>().applyGradient = true;
            obj.transform.FindChild("Lab_Name").GetComponent<UILabel>().gradientTop = new Color(255 / 255f, 255 / 255f, 255 / 255f);
            obj.transform.FindChild("Lab_Name").GetComponent<UILabel>().gradientBottom = new Color(180 / 255f, 180 / 255f, 180 / 255f);
        }

        obj.transform.FindChild("Lab_Name").GetComponent<UILabel>().text = mItemInfo[state].name;
        obj.transform.FindChild("Price0/Label").GetComponent<UILabel>().text = mItemInfo[state].cost;

        UISprite sprite = obj.transform.FindChild("Bg_Figure").GetComponent<UISprite>();
        UISprite imageSprite = obj.transform.FindChild("Price0/Gem").GetComponent<UISprite>();

        // The sprites are set only when the UISprite component exists, while the labels above have
        // no such check.
        if (sprite != null)
        {
            sprite.spriteName = mItemInfo[state].iconName;
        }

        if (imageSprite != null)
        {
            imageSprite.spriteName = mItemInfo[state].imageName;
        }
    }

    private void OnClick(GameObject go)
    {
        switch (go.name)
        {
            case "OBJPanel":
                OnClickOBJPanel(go);
                break;
            case "Btn_Select":
                OnClickSelect(go);
                break;
        }
    }

    private void OnClickSelect(GameObject obj)
    {
        if (onSelectedItem != null)
        {
            onSelectedItem(obj, mSelectCount);
        }
    }

    /// <summary>
    /// A tapped card is reset to local zero, centered through ListPanel's UICenterOnChildSM and
    /// then selected through OnCenter with its stored index, the same method DragScaleManager's
    /// onCenter calls.
    /// </summary>
    private void OnClickOBJPanel(GameObject clickObj)
    {
        GameObject trans = transform.FindChild("ListPanel").gameObject;
        clickObj.transform.localPosition = Vector3.zero;
        trans.GetComponent<UICenterOnChildSM>().CenterOn(clickObj.transform);
        clickObj.transform.localScale = Vector3.one;
        int state = UIEventListenerSM.Get(clickObj).Count;
        OnCenter(state);
    }

    /// <summary>
    /// state must be a valid index into mItemInfo, and it becomes the index Btn_Select reports.
    /// </summary>
    private void OnCenter(int state)
    {
        mSelectCount = state;
        mDiscrip.text = mItemInfo[state].discrip;
    }

    /// <summary>
    /// Returns the list itself, so changes made by a caller affect later Enable and ResetEventInfo
    /// calls.
    /// </summary>
    public List<GameObject> GetListItemObj()
    {
        return mItemOBJ;
    }
}
