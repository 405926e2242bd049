/*
 * Drives a popup that shows one item's details: icon, grade art, name, owner job, price, level
 * requirement, stat lines, gem options and sockets. It also shows up to four action buttons and,
 * for inventory lists, left/right arrows that move through the items. A caller sets flags such as
 * mIsBuy, mIsEquip, mIsCompare, mCullLev and mCompareInvenItem, then calls an InitItem overload.
 * That overload shows the info line and calls SetDefailInfo. The inventory form of SetDefailInfo
 * draws the catalog Item first, then writes level-scaled stats, gem options and sockets over it.
 * OnClick moves mCurrentIndex and redraws, or runs the chosen ButtonInfo callback and closes the
 * popup.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// UI popup for showing the item details (like "item description" popup in RPGs).
/// </summary>
public class ItemDetailUI : UIContainer
{
    /// <summary>
    /// Callback for an action button. It gets the clicked button's label text and the inventory
    /// item on display, which is null when the popup holds no inventory item at mCurrentIndex.
    /// </summary>
    public delegate void onButtonEvent(string buttonNamem, Net.InventoryItem item);
    public delegate void onCloseEvent();

    /// <summary>
    /// Describes one action button. Its array index in the array passed to SetDefailInfo picks
    /// which Btn_N child it drives.
    /// </summary>
    public class ButtonInfo
    {
        /// <summary>
        /// enableClick defaults to true. Passing false keeps the button visible but turns off its
        /// collider, so it can't be clicked.
        /// </summary>
        public ButtonInfo(string name, onButtonEvent onButtonEvent, bool enableClick = true)
        {
            this.name = name;
            this.onButtonEvent = onButtonEvent;
            this.enableClick = enableClick;
        }
        /// <summary>
        /// Text written onto the button's Label child.
        /// </summary>
        public string name;
        public onButtonEvent onButtonEvent;
        public bool enableClick = true;
    }

    // collection of buttons we are using
    List<GameObject> mButton = new List<GameObject>();
    /// <summary>
    /// Button set-up taken from the first SetDefailInfo call that passes a non-null array. Later
    /// calls keep using it, and OnClick indexes it with the listener Count of the clicked button.
    /// </summary>
    ButtonInfo[] mButtonInfo;
    /// <summary>
    /// Left/right arrow objects. Only the single-item InitItem overloads hide them, so the list
    /// overload leaves paging available.
    /// </summary>
    GameObject mBeforeButton;
    GameObject mNextButton;

    /// <summary>
    /// Items the arrows page through. mCurrentIndex points into this list.
    /// </summary>
    List<Net.InventoryItem> mInvenItem = new List<Net.InventoryItem>();
    Dictionary<float, string> mainValueList = new Dictionary<float, string>();
    
    /// <summary>
    /// When true, the shown price is ten times the item's price.
    /// </summary>
    public bool mIsBuy;
    public bool mIsEquip;
    /// <summary>
    /// Stat differences are drawn only when this is true and mCompareInvenItem's code is found in
    /// gamemanager's item list.
    /// </summary>
    public bool mIsCompare = false;
    /// <summary>
    /// Level the required level is checked against. Zero means every requirement is drawn in the
    /// green colors.
    /// </summary>
    public int mCullLev = 0;
    public Net.InventoryItem mCompareInvenItem = null;

    private int mCurrentIndex = 0;

    /// <summary>
    /// Finds the back button, the arrow group and up to four kind buttons, and wires their clicks
    /// to OnClick before base.Init runs.
    /// </summary>
    public override void Init()
    {
        Transform t = transform.FindChild("Btn_back");
        UIEventListenerSM.Get(t.gameObject).onClick = OnClick;

        Transform direction = transform.FindChild("Btn_Direction");
        // The arrows are looked up under Btn_Direction and kept so the InitItem overloads can show
        // or hide them.
        SetChildBtn(direction.gameObject);
        mBeforeButton = direction.FindChild("Btn_Left").gameObject;
        mNextButton = direction.FindChild("Btn_Right").gameObject;

        Transform ButtonGroup = transform.FindChild("Btn_Kind");
        // get buttons maximum 4
        for (int i = 0; i < 4; i++)
        {
            // Kind buttons are found by the names Btn_0 to Btn_3, and mButton keeps them in that
            // order.
            Transform buttonTransform = ButtonGroup.FindChild("Btn_" + i.ToString());
            // if a transform exists, add a button
            if (buttonTransform != null)
            {
                mButton.Add(buttonTransform.gameObject);
            }

            // Each kind button is renamed "Button" so OnClick can handle all of them in one switch
            // case.
            buttonTransform.gameObject.name = "Button";	// set the name
            // Count stores the button's index. OnClick reads it back to choose the matching
            // ButtonInfo.
            UIEventListenerSM.Get(buttonTransform.gameObject).Count = i;	// set the UIEventListener count
            UIEventListenerSM.Get(buttonTransform.gameObject).onClick = OnClick;	// register callback
        }

        // call the base Init() function
        base.Init();
    }

    /// <summary>
    /// Writes localized text for the level-limit caption, and puts one localized string on every
    /// Btn_Kind child named "Button". If this runs after SetDefailInfo, it overwrites the
    /// ButtonInfo names on those labels.
    /// </summary>
    public override void OnTranslation()
    {
        base.OnTranslation();
        transform.FindChild("Item/Lab_Limit").GetComponent<UILabel>().text = BiLocalization.Get(201241); //Lv
        for (int i = 0; i < transform.FindChild("Btn_Kind").GetChildCount(); i++)
        {
            // The check on "Button" picks out the kind buttons Init renamed and skips any other
            // children of Btn_Kind.
            if (transform.FindChild("Btn_Kind").GetChild(i).name != "Button")
                continue;

            transform.FindChild("Btn_Kind").GetChild(i).FindChild("Label").GetComponent<UILabel>().text = BiLocalization.Get(100374);//Equip
        }
    }
        


    // called when the button is clicked
    public override void OnClick(GameObject go)
    {
        // UIEventListener's Count variable
        int count = UIEventListenerSM.Get(go).Count;

        switch (go.name)
        {
            case "Btn_Left":
                // Paging wraps around. With 3 items, Left at index 0 goes to 2, and Right at index
                // 2 goes back to 0.
                --mCurrentIndex;
                if (mCurrentIndex < 0)
                    mCurrentIndex = mInvenItem.Count - 1;
                // Redraws with mButtonInfo. Because it is already set, the button set-up stays the
                // same and only the item contents change.
                SetDefailInfo(mInvenItem[mCurrentIndex], mButtonInfo);
                break;
            case "Btn_Right":
                ++mCurrentIndex;
                if (mCurrentIndex >= mInvenItem.Count)
                    mCurrentIndex = 0;
                SetDefailInfo(mInvenItem[mCurrentIndex], mButtonInfo);
                break;
            case "Button":
                // get name of the clicked button
                UILabel buttonLabel = go.GetComponentInChildren<UILabel>();
                // Calls the button's callback with its label text and the current item. When
                // mInvenItem is shorter than the index, as after the catalog-Item InitItem, the
                // item passed is null. The popup closes right after the callback returns.
                mButtonInfo[count].onButtonEvent((buttonLabel.text), (mInvenItem.Count > mCurrentIndex ? mInvenItem[mCurrentIndex] : null) );

                BiSingleton<UIMgr>.Instance.ClosePopUpPopUp(this);
                break;
            case "Btn_back":
                // Closing while a GachaUI is the current popup clears GachaUI.TryReGacha before
                // the popup goes.
                if (BiSingleton<UIMgr>.Instance.currentPopup as GachaUI != null)
                {
                    GachaUI.TryReGacha = false;
                }
                
                BiSingleton<UIMgr>.Instance.ClosePopUpPopUp(this);
                break;
        }

        // base.OnClick runs for every click, after the case handling above.
        base.OnClick(go);
    }

    /// <summary>
    /// Shows a pageable list. It copies the array into mInvenItem and shows the info line. It then
    /// finds the starting item with IndexOf, which uses the list's equality check, and draws that
    /// item.
    /// </summary>
    public void InitItem(Net.InventoryItem[] invenItemList, Net.InventoryItem currnetItemList, ButtonInfo[] buttonInfo, string info = "")
    {
        // Reset before AddRange, so items from an earlier call don't stay in the list.
        mInvenItem.Clear();
        mCurrentIndex = 0;
        mInvenItem.AddRange(invenItemList);
        InitInfo(info);
        mCurrentIndex = mInvenItem.IndexOf(currnetItemList);
        SetDefailInfo(invenItemList[mCurrentIndex], buttonInfo);
    }

    /// <summary>
    /// Draws the parts that depend only on the catalog Item. The inventory overload calls this
    /// first and then replaces the status labels, the name and the sockets. On its own, it shows
    /// unscaled base stats and hides all sockets.
    /// </summary>
    private void SetDefailInfo(Item item, ButtonInfo[] buttonInfo)
    {
        // A null item leaves the popup as it was, and buttonInfo is not applied either.
        if (item == null)
            return;

        // Buttons are set up only once. All four are hidden, then the first buttonInfo.Length are
        // shown with their names. This assumes buttonInfo has no more entries than mButton.
        if (mButtonInfo == null && buttonInfo != null)
        {
            mButtonInfo = buttonInfo;
            for (int i = 0; i < mButton.Count; i++)
            {
                mButton[i].SetActive(false);
            }
            for (int i = 0; i < buttonInfo.Length; i++)
            {
                mButton[i].SetActive(true);
                UILabel label = mButton[i].transform.FindChild("Label").GetComponent<UILabel>();
                label.text = buttonInfo[i].name;

                // A disabled entry keeps its button visible but turns off its collider, so no
                // click reaches OnClick.
                if (!buttonInfo[i].enableClick)
                    mButton[i].collider.enabled = false;
            }
        }
        else if (buttonInfo == null && mButtonInfo == null)
        {
            for (int i = 0; i < mButton.Count; i++)
            {
                mButton[i].SetActive(false);
            }
        }

        // Grnade logo
        string sprite = gamemanager.Instance.GetSpriteNameByGrade(item.grade);
        UISprite UIgreade = transform.FindChild("Item/Grade").GetComponent<UISprite>();
        if (UIgreade != null)
            UIgreade.spriteName = sprite;

        string tempJob = string.Empty;
        // Maps the owner job to its localized name. A job not listed here leaves the label empty.
        switch (item.ownerjob)
        {
            case gamemanager.Job_Type.IS_JOB_GUARDIAN:
                tempJob = BiLocalization.Get(100012);
                break;
            case gamemanager.Job_Type.IS_JOB_MAGE:
                tempJob = BiLocalization.Get(100013);
                break;
            case gamemanager.Job_Type.IS_JOB_BERSERKER:
                tempJob = BiLocalization.Get(100014);
                break;
            case gamemanager.Job_Type.IS_JOB_HUNTER:
                tempJob = BiLocalization.Get(100015);
                break;
            case gamemanager.Job_Type.IS_JOB_BULKAN:
                tempJob = BiLocalization.Get(100016);
                break;
            case gamemanager.Job_Type.IS_JOB_BORIS:
                tempJob = BiLocalization.Get(100017);
                break;
            case gamemanager.Job_Type.IS_JOB_TAO:
                tempJob = BiLocalization.Get(100018);
                break;
            case gamemanager.Job_Type.IS_JOB_IKAILE:
                tempJob = BiLocalization.Get(100019);
                break;
            case gamemanager.Job_Type.IS_JOB_ANGELICA:
                tempJob = BiLocalization.Get(100020);
                break;
            case gamemanager.Job_Type.IS_JOB_ANI:
                tempJob = BiLocalization.Get(100021);
                break;
            case gamemanager.Job_Type.IS_JOB_EORR:
                tempJob = BiLocalization.Get(100022);
                break;
            case gamemanager.Job_Type.IS_JOB_FRANCIS:
                tempJob = BiLocalization.Get(100023);
                break;
            case gamemanager.Job_Type.IS_JOB_MASHA:
                tempJob = BiLocalization.Get(100024);
                break;
            case gamemanager.Job_Type.IS_JOB_MONLO:
                tempJob = BiLocalization.Get(100025);
                break;
            case gamemanager.Job_Type.IS_JOB_PARKON:
                tempJob = BiLocalization.Get(100026);
                break;
            case gamemanager.Job_Type.IS_JOB_ROLIN:
                tempJob = BiLocalization.Get(100027);
                break;
        }
        // Buy mode shows ten times the price, cut to an int. A price of 12.5 shows 125 when buying
        // and 12 otherwise.
        int price = mIsBuy ? (int)(item.price * 10) : (int)item.price;
        transform.FindChild("Status/Lab_Job").GetComponent<UILabel>().text = tempJob;

        // Both branches use the same rule. With a requirement above zero, the caption and number
        // turn green if mCullLev is 0 or at least the requirement, and orange-red otherwise. For
        // example, a requirement of 30 with mCullLev 25 is drawn orange-red, and with mCullLev 0
        // it is drawn green. A requirement of 0 or less blanks both labels.
        if (mIsEquip)
        {
            if(item.limitlevel > 0)
            {
                if(mCullLev == 0 || item.limitlevel <= mCullLev)
                {
                    transform.FindChild("Item/Lab_Limit").GetComponent<UILabel>().gradientTop = new Color32(195, 253, 32, 255);
                    transform.FindChild("Item/Lab_Limit").GetComponent<UILabel>().gradientBottom = new Color32(16, 214, 0, 255);
                    transform.FindChild("Item/Lab_Level").GetComponent<UILabel>().gradientTop = new Color32(195, 253, 32, 255);
                    transform.FindChild("Item/Lab_Level").GetComponent<UILabel>().gradientBottom = new Color32(16, 214, 0, 255);
                }
                else
                {
                    transform.FindChild("Item/Lab_Limit").GetComponent<UILabel>().gradientTop = new Color32(255, 99, 0, 255);
                    transform.FindChild("Item/Lab_Limit").GetComponent<UILabel>().gradientBottom = new Color32(243, 21, 7, 255);
                    transform.FindChild("Item/Lab_Level").GetComponent<UILabel>().gradientTop = new Color32(255, 99, 0, 255);
                    transform.FindChild("Item/Lab_Level").GetComponent<UILabel>().gradientBottom = new Color32(243, 21, 7, 255);
                }
                transform.FindChild("Item/Lab_Limit").GetComponent<UILabel>().text = BiLocalization.Get(201241);
                transform.FindChild("Item/Lab_Level").GetComponent<UILabel>().text = item.limitlevel.ToString();
            }
            else
            {
                transform.FindChild("Item/Lab_Limit").GetComponent<UILabel>().text = string.Empty;
                transform.FindChild("Item/Lab_Level").GetComponent<UILabel>().text = string.Empty;
            }
        }
        else
        {
            if (item.limitlevel > 0)
            {
                if (mCullLev == 0 || item.limitlevel <= mCullLev)
                {
                    transform.FindChild("Item/Lab_Limit").GetComponent<UILabel>().gradientTop = new Color32(195, 253, 32, 255);
                    transform.FindChild("Item/Lab_Limit").GetComponent<UILabel>().gradientBottom = new Color32(16, 214, 0, 255);
                    transform.FindChild("Item/Lab_Level").GetComponent<UILabel>().gradientTop = new Color32(195, 253, 32, 255);
                    transform.FindChild("Item/Lab_Level").GetComponent<UILabel>().gradientBottom = new Color32(16, 214, 0, 255);
                }
                else
                {
                    transform.FindChild("Item/Lab_Limit").GetComponent<UILabel>().gradientTop = new Color32(255, 99, 0, 255);
                    transform.FindChild("Item/Lab_Limit").GetComponent<UILabel>().gradientBottom = new Color32(243, 21, 7, 255);
                    transform.FindChild("Item/Lab_Level").GetComponent<UILabel>().gradientTop = new Color32(255, 99, 0, 255);
                    transform.FindChild("Item/Lab_Level").GetComponent<UILabel>().gradientBottom = new Color32(243, 21, 7, 255);
                }
                transform.FindChild("Item/Lab_Limit").GetComponent<UILabel>().text = BiLocalization.Get(201241);
                transform.FindChild("Item/Lab_Level").GetComponent<UILabel>().text = item.limitlevel.ToString();
            }
            else
            {
                transform.FindChild("Item/Lab_Limit").GetComponent<UILabel>().text = string.Empty;
                transform.FindChild("Item/Lab_Level").GetComponent<UILabel>().text = string.Empty;
            }
        }

        transform.FindChild("Status/Price/Price_Count").GetComponent<UILabel>().text = price.ToString();
        // The icon texture path is "Icon/" plus the item's icon file name.
        transform.FindChild("Item/Texture").GetComponent<UITexture>().mainTexture = LoadTexture("Icon/" + item.iconfilename);
        UISprite bg = transform.FindChild("Top/Grade").GetComponent<UISprite>();
        // Picks the header background by grade. A grade not listed here keeps whatever sprite was
        // already set.
        switch (item.grade)
        {
            case (int)Item.GradeType.None:
                bg.spriteName = string.Empty;
                break;
            case (int)Item.GradeType.D:
                bg.spriteName = "Bg_ClassD";
                break;
            case (int)Item.GradeType.C:
                bg.spriteName = "Bg_ClassC";
                break;
            case (int)Item.GradeType.B:
                bg.spriteName = "Bg_ClassB";
                break;
            case (int)Item.GradeType.A:
                bg.spriteName = "Bg_ClassA";
                break;
            case (int)Item.GradeType.S:
                bg.spriteName = "Bg_ClassS";
                break;
            case (int)Item.GradeType.SS:
                bg.spriteName = "Bg_ClassSS";
                break;
        }

    
        transform.FindChild("Top/Name").GetComponent<UILabel>().text = item.name;
        transform.FindChild("Status/Lab_Word0").GetComponent<UILabel>().text = item.introduce.ToString();

        // Stat names, kept index-aligned with Contents and ContentsConpare. Entry i of each array
        // describes the same stat, so all three must keep the same order and length.
        string[] Text = { BiLocalization.Get(100223), BiLocalization.Get(100224), BiLocalization.Get(100225)
                        , BiLocalization.Get(100226), BiLocalization.Get(100317), BiLocalization.Get(100228)
                        , BiLocalization.Get(100318), BiLocalization.Get(100231), BiLocalization.Get(100319)
                        , BiLocalization.Get(100716), BiLocalization.Get(100320), BiLocalization.Get(100321)
                        , BiLocalization.Get(100322), BiLocalization.Get(100323), BiLocalization.Get(201247) };
        // Raw catalog stat values, not scaled by item level, in the same order as Text.
        float[] Contents = {   item.Str, item.Dex, item.Int
                             , item.Vit, item.AllStat, item.Cri
                             , item.CriAtk, item.Dod, item.Allre
                             , item.MoveSpeed, item.ExpUp, item.GoldUp
                             , item.BossAtk, item.LifeArb, item.AttackSpeed };
        string m_attak = string.Empty;
        string m_defence = string.Empty;
        // Difference suffix for each stat. It stays empty when there is no comparison or the
        // difference is exactly zero, so nothing is added after the value.
        string[] ContentsConpare = {string.Empty, string.Empty , string.Empty
                                   , string.Empty, string.Empty , string.Empty
                                   , string.Empty, string.Empty , string.Empty
                                   , string.Empty, string.Empty , string.Empty
                                   , string.Empty, string.Empty, string.Empty };

        Item comparItem = null;
        // The compare item is looked up by code. If the code is missing, comparItem stays null and
        // no differences are shown.
        if(mCompareInvenItem != null)
            gamemanager.Instance.itemlist.TryGetValue(mCompareInvenItem.code, out comparItem);
        

        if (mIsCompare && comparItem != null)
        {
            // The compare item's attack, defence and stats are scaled by its own ItemLV. In this
            // overload they are checked against this item's raw values.
            float comparatk = UIBehaviour.SetStatus(comparItem.attak, mCompareInvenItem.ItemLV);
            float comparedef = UIBehaviour.SetStatus(comparItem.defence, mCompareInvenItem.ItemLV);
            float[] bf = { UIBehaviour.SetStatus(comparItem.Str, mCompareInvenItem.ItemLV), UIBehaviour.SetStatus(comparItem.Dex, mCompareInvenItem.ItemLV), UIBehaviour.SetStatus(comparItem.Int, mCompareInvenItem.ItemLV), UIBehaviour.SetStatus(comparItem.Vit, mCompareInvenItem.ItemLV), UIBehaviour.SetStatus(comparItem.AllStat, mCompareInvenItem.ItemLV)
                          , UIBehaviour.SetStatus(comparItem.Cri, mCompareInvenItem.ItemLV), UIBehaviour.SetStatus(comparItem.CriAtk, mCompareInvenItem.ItemLV), UIBehaviour.SetStatus(comparItem.Dod, mCompareInvenItem.ItemLV), UIBehaviour.SetStatus(comparItem.Allre, mCompareInvenItem.ItemLV)
                          , UIBehaviour.SetStatus(comparItem.MoveSpeed, mCompareInvenItem.ItemLV), UIBehaviour.SetStatus(comparItem.ExpUp, mCompareInvenItem.ItemLV), UIBehaviour.SetStatus(comparItem.GoldUp, mCompareInvenItem.ItemLV)
                          , UIBehaviour.SetStatus(comparItem.BossAtk, mCompareInvenItem.ItemLV), UIBehaviour.SetStatus(comparItem.LifeArb, mCompareInvenItem.ItemLV), UIBehaviour.SetStatus(comparItem.AttackSpeed, mCompareInvenItem.ItemLV) };

            if (item.attak - comparatk > 0)
            {
                // Differences use label color tags: a grey sign, then the amount to two decimals.
                // It is green for a gain and orange for a loss, and a loss is shown as a positive
                // number after "-". For example, attack 120 against 100.5 gives a green "+19.50",
                // and 90 against 100 gives an orange "-10.00".
                m_attak = new StringBuilder().AppendFormat("[c1c1c1]+[8fdc3c]{0:0.00}[c1c1c1]", item.attak - comparatk).ToString();
            }
            else if (item.attak - comparatk < 0)
            {
                m_attak = new StringBuilder().AppendFormat("[c1c1c1]-[ff7800]{0:0.00}[c1c1c1]", (item.attak - comparatk) * -1).ToString();
            }

            if (item.defence - comparedef > 0)
            {
                m_defence = new StringBuilder().AppendFormat("[c1c1c1]+[8fdc3c]{0:0.00}[c1c1c1]", (item.defence - comparedef)).ToString();
            }
            else if (item.defence - comparedef < 0)
            {
                m_defence = new StringBuilder().AppendFormat("[c1c1c1]-[ff7800]{0:0.00}[c1c1c1]", (item.defence - comparedef) * -1).ToString();
            }

            for (int i = 0; i < Contents.Length; ++i)
            {
                if (Contents[i] - bf[i] > 0)
                {
                    ContentsConpare[i] = new StringBuilder().AppendFormat("[c1c1c1]+[8fdc3c]{0:0.00}[c1c1c1]", Contents[i] - bf[i]).ToString();
                }
                else if (Contents[i] - bf[i] < 0)
                {
                    ContentsConpare[i] = new StringBuilder().AppendFormat("[c1c1c1]-[ff7800]{0:0.00}[c1c1c1]", (Contents[i] - bf[i]) * -1).ToString();
                }
            }
        }

        // Both status columns are cleared first, so non-equipment items end up with empty stat
        // columns.
        Transform status = transform.FindChild("Status");
        status.FindChild("Lab_StatusName0").GetComponent<UILabel>().text = string.Empty;
        status.FindChild("Lab_Status0").GetComponent<UILabel>().text = string.Empty;
        status.FindChild("Lab_StatusName1").GetComponent<UILabel>().text = string.Empty;
        status.FindChild("Lab_Status1").GetComponent<UILabel>().text = string.Empty;

        // if a weapon
        if (item.type == Item.ItemType.Equi)
        {
            // Attack takes the first line when it is above zero. Otherwise defence takes it if
            // above zero, and each value gets its difference suffix.
            if (item.attak > 0)
            {
                status.FindChild("Lab_StatusName0").GetComponent<UILabel>().text = BiLocalization.Get(100300); // Attack
                status.FindChild("Lab_Status0").GetComponent<UILabel>().text = item.attak.ToString() + m_attak;
            }
            else if (item.defence > 0)
            {
                status.FindChild("Lab_StatusName0").GetComponent<UILabel>().text = BiLocalization.Get(100301); // Defence
                status.FindChild("Lab_Status0").GetComponent<UILabel>().text = item.defence.ToString() + m_defence;
            }
        
            int ind = 0;
            for (int i = 0; i < Contents.Length; ++i)
            {
                if (Contents[i] > 0)
                {
                    // The first positive stat replaces the empty first line only when there is
                    // neither attack nor defence. Every other stat is added on a new line. With
                    // attack 0, defence 50 and a positive Str, the name column reads the defence
                    // name, then the Str name on the next line.
                    if (ind == 0 && item.attak <= 0 && item.defence <= 0)
                    { 
                        status.FindChild("Lab_StatusName0").GetComponent<UILabel>().text = Text[i];
                        status.FindChild("Lab_Status0").GetComponent<UILabel>().text = Contents[i].ToString() + ContentsConpare[i];
                    }
                    else
                    {
                        status.FindChild("Lab_StatusName0").GetComponent<UILabel>().text += "\n" + Text[i];
                        status.FindChild("Lab_Status0").GetComponent<UILabel>().text += "\n" + Contents[i].ToString() + ContentsConpare[i];
                    }
                    ind++;
                }
            }
        }

        // All three socket slots are hidden here. The inventory overload turns them on again for
        // equipment.
        for (int i = 0; i < 3; i++)
        {
            Transform socket = transform.FindChild("Material/Material" + i.ToString());
            socket.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Draws an inventory item: its count, level-scaled stats, gem options with comparisons, the
    /// +level suffix on the name, and the sockets. If the code is not in gamemanager's item list it
    /// returns at once, and the popup keeps showing its previous contents.
    /// </summary>
    private void SetDefailInfo(Net.InventoryItem invenItem, ButtonInfo[] buttonInfo)
    {
        if (!gamemanager.Instance.itemlist.ContainsKey(invenItem.code))
            return;

        Item item = gamemanager.Instance.itemlist[invenItem.code];

        // The count label is cleared first and filled only for non-equipment. A stack of 2 shows
        // "x2".
        transform.FindChild("Item/Lab_Count").GetComponent<UILabel>().text = string.Empty;
        // show count "x 2" if a consumable item
        if (item.type != Item.ItemType.Equi)
        {
            transform.FindChild("Item/Lab_Count").GetComponent<UILabel>().text = "x" + invenItem.Count;
        }

        // Must run before the code below. It sets grade, job, price, level and icon, and it clears
        // the status columns and hides the sockets that this method then fills again.
        SetDefailInfo(item, buttonInfo);

        string[] Text = { BiLocalization.Get(100223), BiLocalization.Get(100224), BiLocalization.Get(100225)
                        , BiLocalization.Get(100226), BiLocalization.Get(100317), BiLocalization.Get(100228)
                        , BiLocalization.Get(100318), BiLocalization.Get(100231), BiLocalization.Get(100319)
                        , BiLocalization.Get(100716), BiLocalization.Get(100320), BiLocalization.Get(100321)
                        , BiLocalization.Get(100322), BiLocalization.Get(100323), BiLocalization.Get(201247) };
        // Same stat order as Text, but each value is scaled by this item's ItemLV through
        // UIBehaviour.SetStatus.
        float[] Contents = {   UIBehaviour.SetStatus(item.Str, invenItem.ItemLV), UIBehaviour.SetStatus(item.Dex, invenItem.ItemLV), UIBehaviour.SetStatus(item.Int, invenItem.ItemLV)
                             , UIBehaviour.SetStatus(item.Vit, invenItem.ItemLV), UIBehaviour.SetStatus(item.AllStat, invenItem.ItemLV), UIBehaviour.SetStatus(item.Cri, invenItem.ItemLV)
                             , UIBehaviour.SetStatus(item.CriAtk, invenItem.ItemLV), UIBehaviour.SetStatus(item.Dod, invenItem.ItemLV), UIBehaviour.SetStatus(item.Allre, invenItem.ItemLV)
                             , UIBehaviour.SetStatus(item.MoveSpeed, invenItem.ItemLV), UIBehaviour.SetStatus(item.ExpUp, invenItem.ItemLV), UIBehaviour.SetStatus(item.GoldUp, invenItem.ItemLV)
                             , UIBehaviour.SetStatus(item.BossAtk, invenItem.ItemLV), UIBehaviour.SetStatus(item.LifeArb, invenItem.ItemLV), UIBehaviour.SetStatus(item.AttackSpeed, invenItem.ItemLV) };

        // The four option ids. Each is looked up in DataLoader.m_ItemOptionList, and ids that give
        // null are skipped.
        int[] JamValue = { invenItem.Option1, invenItem.Option2, invenItem.Option3, invenItem.Option4 };
        string m_attak = string.Empty;
        string m_defence = string.Empty;
        string[] ContentsConpare = {string.Empty, string.Empty , string.Empty
                                   , string.Empty, string.Empty , string.Empty
                                   , string.Empty, string.Empty , string.Empty
                                   , string.Empty, string.Empty , string.Empty
                                   , string.Empty, string.Empty, string.Empty };
        // Names and value texts of the options found, packed from index 0 in the order found, so
        // gaps in the option ids leave no empty rows.
        string[] JamText = { string.Empty, string.Empty , string.Empty , string.Empty };
        string[] jamStats = { string.Empty, string.Empty , string.Empty, string.Empty };

        Item comparItem = null;
        if (mCompareInvenItem != null)
            gamemanager.Instance.itemlist.TryGetValue(mCompareInvenItem.code, out comparItem);

        if (mIsCompare && comparItem != null)
        {
            float comparatk = UIBehaviour.SetStatus(comparItem.attak, mCompareInvenItem.ItemLV);
            float comparedef = UIBehaviour.SetStatus(comparItem.defence, mCompareInvenItem.ItemLV);
            float[] bf = { UIBehaviour.SetStatus(comparItem.Str, mCompareInvenItem.ItemLV), UIBehaviour.SetStatus(comparItem.Dex, mCompareInvenItem.ItemLV), UIBehaviour.SetStatus(comparItem.Int, mCompareInvenItem.ItemLV), UIBehaviour.SetStatus(comparItem.Vit, mCompareInvenItem.ItemLV), UIBehaviour.SetStatus(comparItem.AllStat, mCompareInvenItem.ItemLV)
                          , UIBehaviour.SetStatus(comparItem.Cri, mCompareInvenItem.ItemLV), UIBehaviour.SetStatus(comparItem.CriAtk, mCompareInvenItem.ItemLV), UIBehaviour.SetStatus(comparItem.Dod, mCompareInvenItem.ItemLV), UIBehaviour.SetStatus(comparItem.Allre, mCompareInvenItem.ItemLV)
                          , UIBehaviour.SetStatus(comparItem.MoveSpeed, mCompareInvenItem.ItemLV), UIBehaviour.SetStatus(comparItem.ExpUp, mCompareInvenItem.ItemLV), UIBehaviour.SetStatus(comparItem.GoldUp, mCompareInvenItem.ItemLV)
                          , UIBehaviour.SetStatus(comparItem.BossAtk, mCompareInvenItem.ItemLV), UIBehaviour.SetStatus(comparItem.LifeArb, mCompareInvenItem.ItemLV), UIBehaviour.SetStatus(comparItem.AttackSpeed, mCompareInvenItem.ItemLV) };

            // The compare item's option ids. Options are matched by Name, not by slot position.
            int[] bfJamValue = { mCompareInvenItem.Option1, mCompareInvenItem.Option2, mCompareInvenItem.Option3, mCompareInvenItem.Option4 };
            // 장비 비교.
            if (UIBehaviour.SetStatus(item.attak, invenItem.ItemLV) - comparatk > 0)
            {
                // Here both sides are level-scaled: this item by its ItemLV and the compare item
                // by its own.
                m_attak = new StringBuilder().AppendFormat("[c1c1c1]+[8fdc3c]{0:0.00}[c1c1c1]", UIBehaviour.SetStatus(item.attak, invenItem.ItemLV) - comparatk).ToString();
            }
            else if (UIBehaviour.SetStatus(item.attak, invenItem.ItemLV) - comparatk < 0)
            {
                m_attak = new StringBuilder().AppendFormat("[c1c1c1]-[ff7800]{0:0.00}[c1c1c1]", (UIBehaviour.SetStatus(item.attak, invenItem.ItemLV) - comparatk) * -1).ToString();
            }

            if (UIBehaviour.SetStatus(item.defence, invenItem.ItemLV) - comparedef > 0)
            {
                m_defence = new StringBuilder().AppendFormat("[c1c1c1]+[8fdc3c]{0:0.00}[c1c1c1]", UIBehaviour.SetStatus(item.defence, invenItem.ItemLV) - comparedef).ToString();
            }
            else if (UIBehaviour.SetStatus(item.defence, invenItem.ItemLV) - comparedef < 0)
            {
                m_defence = new StringBuilder().AppendFormat("[c1c1c1]-[ff7800]{0:0.00}[c1c1c1]", (UIBehaviour.SetStatus(item.defence, invenItem.ItemLV) - comparedef) * -1).ToString();
            }

            for (int i = 0; i < Contents.Length; ++i)
            {
                if (Contents[i] - bf[i] > 0)
                {
                    ContentsConpare[i] = new StringBuilder().AppendFormat("[c1c1c1]+[8fdc3c]{0:0.00}[c1c1c1]", Contents[i] - bf[i]).ToString();
                }
                else if (Contents[i] - bf[i] < 0)
                {
                    ContentsConpare[i] = new StringBuilder().AppendFormat("[c1c1c1]-[ff7800]{0:0.00}[c1c1c1]", (Contents[i] - bf[i]) * -1).ToString();
                }
            }

            //잠 비교.
            int ind = 0;
            for (int i = 0; i < JamValue.Length; ++i)
            {
                ItemOption temp = DataLoader.m_ItemOptionList.GetData(JamValue[i]);
                ItemOption bfTemp = null;
                if (temp != null)
                {
                    JamText[ind] = temp.Name;
                    // The option value is JamValue1 times 0.01, scaled by ItemLV. A JamValue1 of
                    // 500 passes 5 to SetStatus. ValueTxt is added after it as a suffix unless
                    // ValueTxt is the string "0".
                    jamStats[ind] = temp.ValueTxt != "0" ? UIBehaviour.SetStatus(temp.JamValue1 * 0.01f, invenItem.ItemLV) + temp.ValueTxt : UIBehaviour.SetStatus(temp.JamValue1 * 0.01f, invenItem.ItemLV).ToString();
                    // Takes the first option on the compare item whose Name equals this one. If
                    // none matches, the value is shown with no difference.
                    for (int j = 0; j < bfJamValue.Length; ++j)
                    {
                        ItemOption value = DataLoader.m_ItemOptionList.GetData(bfJamValue[j]);
                        if (value != null)
                        {
                            if (string.Compare(temp.Name, value.Name) == 0)
                            {
                                bfTemp = value;
                                break;
                            }
                        }
                    }

                    if (bfTemp != null)
                    {
                        // The difference scales each side by its own item's level. It is added to
                        // the value text with the same green and orange coloring as the stats.
                        float bfvalue = UIBehaviour.SetStatus(temp.JamValue1 * 0.01f, invenItem.ItemLV) - UIBehaviour.SetStatus(bfTemp.JamValue1 * 0.01f, mCompareInvenItem.ItemLV);
                        if (bfvalue > 0)
                        {
                            jamStats[ind] += new StringBuilder().AppendFormat("[c1c1c1]+[8fdc3c]{0:0.00}[c1c1c1]", bfvalue).ToString();
                        }
                        else if (bfvalue < 0)
                        {
                            jamStats[ind] += new StringBuilder().AppendFormat("[c1c1c1]-[ff7800]{0:0.00}[c1c1c1]", bfvalue * -1).ToString();
                        }
                    }
                    ind++;
                }
            }
        }
        else
        {
            // Without a comparison, options are still packed and formatted the same way, just with
            // no difference suffix.
            int ind = 0;
            for (int i = 0; i < JamValue.Length; ++i)
            {
                ItemOption temp = DataLoader.m_ItemOptionList.GetData(JamValue[i]);
                if (temp != null)
                {
                    JamText[ind] = temp.Name;
                    jamStats[ind] = temp.ValueTxt != "0" ? UIBehaviour.SetStatus(temp.JamValue1 * 0.01f, invenItem.ItemLV) + temp.ValueTxt : UIBehaviour.SetStatus(temp.JamValue1 * 0.01f, invenItem.ItemLV).ToString();
                    ind++;
                }
            }
        }

        Transform status = transform.FindChild("Status");
        status.FindChild("Lab_StatusName0").GetComponent<UILabel>().text = string.Empty;
        status.FindChild("Lab_Status0").GetComponent<UILabel>().text = string.Empty;
        status.FindChild("Lab_StatusName1").GetComponent<UILabel>().text = string.Empty;
        status.FindChild("Lab_Status1").GetComponent<UILabel>().text = string.Empty;
        // if the selected item is a weapon
        if (item.type == Item.ItemType.Equi)
        {
            // Attack and defence are checked by their level-scaled values here, unlike the raw
            // values used in the catalog overload.
            if (UIBehaviour.SetStatus(item.attak, invenItem.ItemLV) > 0)
            {
                status.FindChild("Lab_StatusName0").GetComponent<UILabel>().text = BiLocalization.Get(100300); // Attack
                status.FindChild("Lab_Status0").GetComponent<UILabel>().text = UIBehaviour.SetStatus(item.attak, invenItem.ItemLV) + m_attak;
            }
            else if (UIBehaviour.SetStatus(item.defence, invenItem.ItemLV) > 0)
            {
                status.FindChild("Lab_StatusName0").GetComponent<UILabel>().text = BiLocalization.Get(100301); // Defence
                status.FindChild("Lab_Status0").GetComponent<UILabel>().text = UIBehaviour.SetStatus(item.defence, invenItem.ItemLV) + m_defence;
            }

            string textSave = string.Empty;
            int ind = 0;
            for (int i = 0; i < Contents.Length; ++i)
            {
                if (Contents[i] > 0)
                {
                    // Same first-line rule as in the catalog overload: a stat replaces the first
                    // line only when scaled attack and scaled defence are both zero or less.
                    if (ind == 0 && UIBehaviour.SetStatus(item.attak, invenItem.ItemLV) <= 0 && UIBehaviour.SetStatus(item.defence, invenItem.ItemLV) <= 0)
                    {
                        status.FindChild("Lab_StatusName0").GetComponent<UILabel>().text = Text[i];
                        status.FindChild("Lab_Status0").GetComponent<UILabel>().text = Contents[i].ToString() + ContentsConpare[i];
                    }
                    else
                    {
                        status.FindChild("Lab_StatusName0").GetComponent<UILabel>().text += "\n" + Text[i];
                        status.FindChild("Lab_Status0").GetComponent<UILabel>().text += "\n" + Contents[i].ToString() + ContentsConpare[i];
                    }
                    textSave = status.FindChild("Lab_StatusName0").GetComponent<UILabel>().text;
                    ind++;
                }
            }

            // Options go in the second column, one per line. Because entries are packed from index
            // 0, only the first entry has no leading newline.
            for (int i = 0; i < JamText.Length; ++i)
            {
                if (!string.IsNullOrEmpty(JamText[i]))
                {
                    status.FindChild("Lab_StatusName1").GetComponent<UILabel>().text += i == 0 ? JamText[i] : "\n" + JamText[i];
                    status.FindChild("Lab_Status1").GetComponent<UILabel>().text += i == 0 ? jamStats[i] : "\n" + jamStats[i];
                }
            }

        }

        // A level above zero adds a suffix to the name. With maxLevel 10, ItemLV 3 shows "+3", and
        // ItemLV 10 or more shows "+Max". Level 0 keeps the plain name set by the catalog
        // overload.
        if (invenItem.ItemLV != 0)
        {
            if (item.maxLevel > invenItem.ItemLV)
                transform.FindChild("Top/Name").GetComponent<UILabel>().text = item.name + " +" + invenItem.ItemLV;
            else
                transform.FindChild("Top/Name").GetComponent<UILabel>().text = item.name + " +Max";
        }
            

        // if a weapon, show attached materials
        if (item.type == Item.ItemType.Equi)
        {
            // Each socket value is read as a code: -2 hides the slot, -1 shows it locked with a
            // blank icon, 0 shows it empty, and any other value is an item code whose icon and
            // text are shown.
            int[] socketList = { invenItem.Socket1, invenItem.Socket2, invenItem.Socket3 };
            for (int i = 0; i < socketList.Length; i++)
            {
                Transform socket = transform.FindChild("Material/Material" + i.ToString());

                // The slot is turned on first, because the catalog overload hid every slot and
                // each case below assumes it is visible, apart from -2.
                socket.gameObject.SetActive(true);
                switch (socketList[i])
                {
                    case -2:	// disabled
                        socket.gameObject.SetActive(false);
                        break;
                    case -1:	// locked
                        socket.FindChild("Lock").gameObject.SetActive(true);
                        socket.FindChild("Texture").GetComponent<UITexture>().mainTexture = LoadTexture("Icon/NoneIcon");
                        socket.FindChild("Lab_Word1").GetComponent<UILabel>().text = string.Empty;
                        break;
                    case 0:	// empty
                        socket.FindChild("Lock").gameObject.SetActive(false);
                        socket.FindChild("Texture").GetComponent<UITexture>().mainTexture = LoadTexture("Icon/NoneIcon");
                        socket.FindChild("Lab_Word1").GetComponent<UILabel>().text = string.Empty;
                        break;
                    default:
                        socket.FindChild("Lock").gameObject.SetActive(false);
                        int itemCode = socketList[i];
                        // The socketed item is read with the indexer, not TryGetValue, so its code
                        // is expected to be in the list.
                        Item attachedItem = gamemanager.Instance.itemlist[itemCode];
                        socket.FindChild("Texture").GetComponent<UITexture>().mainTexture = LoadTexture("Icon/" + attachedItem.iconfilename);
                        socket.FindChild("Lab_Word1").GetComponent<UILabel>().text = attachedItem.introduce.ToString();
                        break;
                }
            }
        }
    }

    /// <summary>
    /// A null or empty info string hides the Top/Info panel. Any other string shows the panel and
    /// puts the text into its Info label.
    /// </summary>
    private void InitInfo(string info)
    {
        Transform _info = transform.FindChild("Top/Info");
        if (string.IsNullOrEmpty(info))
        {
            _info.gameObject.SetActive(false);
            return;
        }
        _info.gameObject.SetActive(true);
        UILabel contents = _info.FindChild("Info").GetComponent<UILabel>();
            contents.text = info;
    }

    /// <summary>
    /// Shows a catalog Item with no inventory entry. It hides the arrows and leaves mInvenItem as
    /// it is, so action callbacks get null unless that list already has an entry at index 0.
    /// </summary>
    public void InitItem(Item item, ButtonInfo[] buttonInfo, string info = "")
    {
        mBeforeButton.SetActive(false);
        mNextButton.SetActive(false);
        mCurrentIndex = 0;
        InitInfo(info);
        SetDefailInfo(item, buttonInfo);
    }

    /// <summary>
    /// Shows one inventory item without paging. It appends the item to mInvenItem, resets
    /// mCurrentIndex to 0 and draws entry 0, which is the first item in the list, not always the
    /// one just added.
    /// </summary>
    public void InitItem(Net.InventoryItem invenItem, ButtonInfo[] buttonInfo = null, string info = "")
    {
        mBeforeButton.SetActive(false);
        mNextButton.SetActive(false);
        mCurrentIndex = 0;
        InitInfo(info);
        mInvenItem.Add(invenItem);
        SetDefailInfo(mInvenItem[0], buttonInfo);
    }
}
