/*
 * Builds a four-tab achievement popup (daily, weekly, hero, secret) from the static achievement
 * table, the player's progress counters and the server's list of claimed rewards, and lets the
 * player claim rewards. Init loads three progress records and flattens them into per-tab counter
 * lists. SetAchievePanel then rebuilds each tab's rows, and SortByCanRecieve reorders them and
 * sets the tab's New badge. Each row's reward button carries its build index, which OnClick hands
 * to RecieveReward; that finds the achievement in the selected tab's dictionary, marks it claimed
 * locally and rebuilds that tab. The counter lists must be filled before any panel is built,
 * because rows index into them by table row number.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Init and OnClick do their own work and then call the base version; OnTranslation does not call
/// the base.
/// </summary>
public class AchieveUI : GamePopupUI
{
    /// <summary>
    /// The numeric values 0 to 3 are used as suffixes in the child names "View&lt;n&gt;" and
    /// "Achievement&lt;n&gt;". SelectType maps them to the table's Type codes: Day 4, Week 1, Hero
    /// 2, Secret 3.
    /// </summary>
    public enum AchieveType
    {
        Day,
        Week,
        Hero,
        Secret,
    }

    /// <summary>
    /// Progress records loaded once in Init. The binary lists below are copied from them, so a
    /// later change to a record is not seen until the matching Set...Binary method runs again.
    /// </summary>
    private dayInfo mDayinfo;
    private weekInfo mWeekinfo;
    private AchieveInfo mAchieveinfo;

    /// <summary>
    /// Row objects currently shown on each tab. SetAchievePanel destroys and refills only the list
    /// of the tab it rebuilds, and OnTranslation and SortByCanRecieve walk these lists.
    /// </summary>
    private List<GameObject> mDayObjList = new List<GameObject>();
    private List<GameObject> mWeekObjList = new List<GameObject>();
    private List<GameObject> mHeroObjList = new List<GameObject>();
    private List<GameObject> mSecretObjList = new List<GameObject>();

    /// <summary>
    /// Progress counters in a fixed order. SetAchievePanel reads a row's counter at an index
    /// derived from its table row number, so the order of the Adds in the Set...Binary methods has
    /// to follow the table.
    /// </summary>
    private List<int> dayBinaryInfo = new List<int>();
    private List<int> weekBinaryInfo = new List<int>();
    private List<int> heroBinaryInfo = new List<int>();
    private List<int> SecreteBinaryInfo = new List<int>();

    /// <summary>
    /// Keyed by a row's build index (otherNum), which is also stored on that row's reward button.
    /// RecieveReward uses the key from the clicked button to find the achievement to claim.
    /// </summary>
    private Dictionary<int, AchievementData.Achievement> dayAchievements
        = new Dictionary<int, AchievementData.Achievement>();
    private Dictionary<int, AchievementData.Achievement> weekAchievements
        = new Dictionary<int, AchievementData.Achievement>();
    private Dictionary<int, AchievementData.Achievement> heroAchievements
        = new Dictionary<int, AchievementData.Achievement>();
    private Dictionary<int, AchievementData.Achievement> secretAchievements
        = new Dictionary<int, AchievementData.Achievement>();

    /// <summary>
    /// Holds -1 until Init selects the Day tab. RecieveReward uses it both to pick the dictionary
    /// and to choose which tab to rebuild.
    /// </summary>
    private int mSelectTab = -1;

    public override void Init()
    {
        Transform back = transform.FindChild("Btn_Back");
        UIEventListenerSM.Get(back.gameObject).onClick = OnClick;

        Transform leftTab = transform.FindChild("Btn_View");
        SetChildBtn(leftTab.gameObject);

        // The Set...Binary calls below copy from these records, so loading must come first.
        mWeekinfo = AchivementManager.Instance.LoadWeekData();
        mDayinfo = AchivementManager.Instance.LoadDayData();
        mAchieveinfo = AchivementManager.Instance.LoadAchieveData();

        // Selecting the tab first sets mSelectTab and leaves only Achievement0 visible before any
        // rows are created.
        SetAchieveBtnTab((int)AchieveType.Day);

        // Every counter list must be filled before any SetAchievePanel call, since rows index into
        // them directly and an empty list throws on the first lookup.
        SetDayBinary();
        SetWeekBinary();
        SetHeroBinary();
        SetSecreteBinary();

        // Each call also sorts its tab and runs OnTranslation, so the labels are filled four times
        // here.
        SetAchievePanel((int)AchieveType.Day);
        SetAchievePanel((int)AchieveType.Week);
        SetAchievePanel((int)AchieveType.Hero);
        SetAchievePanel((int)AchieveType.Secret);

        // The Google achievement and leaderboard buttons are shown only for a Google account.
        // OnClick checks the account type again before opening either screen.
        if (NetDataManager.Instance.AccountType == (int)NetDefaultKeyValue.GOOGLEACCOUNT)
        {
            leftTab.FindChild("GoogleAchieve").gameObject.SetActive(true);
            leftTab.FindChild("GoogleLeaderBoard").gameObject.SetActive(true);
        }
        else
        {
            leftTab.FindChild("GoogleAchieve").gameObject.SetActive(false);
            leftTab.FindChild("GoogleLeaderBoard").gameObject.SetActive(false);
        }
        base.Init();
    }

    /// <summary>
    /// Sets the tab captions, and the fixed reward captions on every row of all four lists, from
    /// localization keys. SetAchievePanel calls this after each rebuild so freshly instantiated
    /// rows get their text.
    /// </summary>
    public override void OnTranslation()
    {
        transform.FindChild("Btn_View/View0/Label").GetComponent<UILabel>().text = BiLocalization.Get(100673);
        transform.FindChild("Btn_View/View1/Label").GetComponent<UILabel>().text = BiLocalization.Get(100678);
        transform.FindChild("Btn_View/View2/Label").GetComponent<UILabel>().text = BiLocalization.Get(100674);
        transform.FindChild("Btn_View/View3/Label").GetComponent<UILabel>().text = BiLocalization.Get(100675);

        transform.FindChild("Btn_View/GoogleLeaderBoard/Label").GetComponent<UILabel>().text = BiLocalization.Get(100676);
        transform.FindChild("Btn_View/GoogleAchieve/Label").GetComponent<UILabel>().text = BiLocalization.Get(100672);

        // Each tab gets the same three labels per row. The reward-name label gets a trailing
        // colon; the two button captions do not.
        for (int i = 0; i < mDayObjList.Count; i++)
        {
            mDayObjList[i].transform.FindChild("Label/Lab_RewardName0").GetComponent<UILabel>().text = BiLocalization.Get(100498) + ":";

            mDayObjList[i].transform.FindChild("Btn_Reward/Reward0/Lab_RewardOn").GetComponent<UILabel>().text = BiLocalization.Get(100498);
            mDayObjList[i].transform.FindChild("Btn_Reward/Reward1/Lab_RewardOff").GetComponent<UILabel>().text = BiLocalization.Get(100498);
        }

        for (int i = 0; i < mWeekObjList.Count; i++)
        {
            mWeekObjList[i].transform.FindChild("Label/Lab_RewardName0").GetComponent<UILabel>().text = BiLocalization.Get(100498) + ":";

            mWeekObjList[i].transform.FindChild("Btn_Reward/Reward0/Lab_RewardOn").GetComponent<UILabel>().text = BiLocalization.Get(100498);
            mWeekObjList[i].transform.FindChild("Btn_Reward/Reward1/Lab_RewardOff").GetComponent<UILabel>().text = BiLocalization.Get(100498);
        }

        for (int i = 0; i < mHeroObjList.Count; i++)
        {
            mHeroObjList[i].transform.FindChild("Label/Lab_RewardName0").GetComponent<UILabel>().text = BiLocalization.Get(100498) + ":";

            mHeroObjList[i].transform.FindChild("Btn_Reward/Reward0/Lab_RewardOn").GetComponent<UILabel>().text = BiLocalization.Get(100498);
            mHeroObjList[i].transform.FindChild("Btn_Reward/Reward1/Lab_RewardOff").GetComponent<UILabel>().text = BiLocalization.Get(100498);
        }

        for (int i = 0; i < mSecretObjList.Count; i++)
        {
            mSecretObjList[i].transform.FindChild("Label/Lab_RewardName0").GetComponent<UILabel>().text = BiLocalization.Get(100498) + ":";

            mSecretObjList[i].transform.FindChild("Btn_Reward/Reward0/Lab_RewardOn").GetComponent<UILabel>().text = BiLocalization.Get(100498);
            mSecretObjList[i].transform.FindChild("Btn_Reward/Reward1/Lab_RewardOff").GetComponent<UILabel>().text = BiLocalization.Get(100498);
        }
    }

    /// <summary>
    /// Rebuilds one tab. It destroys the tab's old rows, then walks the achievement table from row
    /// 1 to GetCount(). It instantiates a row for each entry whose Type matches the tab and whose
    /// OpenClanLv the player's clan level has reached.
    /// </summary>
    private void SetAchievePanel(int type)
    {
        // This is the ListPanel container under the tab's "Achievement<type>" object; new rows are
        // parented to it.
        GameObject prefab = transform.FindChild("Achievement" + type + "/ClipingPanel/ListPanel").gameObject;

        // Only the list and dictionary of the tab being rebuilt are cleared, so the other tabs
        // keep their rows.
        if (type == (int)AchieveType.Week)
        {
            foreach (GameObject _item in mWeekObjList)
            {
                DestroyObject(_item.gameObject);
            }
            mWeekObjList.Clear();
            weekAchievements.Clear();
        }
        else if (type == (int)AchieveType.Hero)
        {
            foreach(GameObject _item in mHeroObjList)
            {
                DestroyObject(_item.gameObject);
            }
            mHeroObjList.Clear();
            heroAchievements.Clear();
        }
        else if (type == (int)AchieveType.Secret)
        {
            foreach (GameObject _item in mSecretObjList)
            {
                DestroyObject(_item.gameObject);
            }
            mSecretObjList.Clear();
            secretAchievements.Clear();
        }
        else if (type == (int)AchieveType.Day)
        {
            foreach (GameObject _item in mDayObjList)
            {
                DestroyObject(_item.gameObject);
            }
            mDayObjList.Clear();
            dayAchievements.Clear();
        }

        // otherNum counts the rows actually created on this tab and gives each one its slot and
        // key. heroNum counts the hero groups passed so far on every tab, so it stays aligned with
        // heroBinaryInfo.
        int count = DataLoader.m_Achievement.GetCount();
        int heroNum = 0;
	    int otherNum = 0;

        // The header has no increment. The bottom of the loop advances i by 5 for a hero group and
        // by 1 otherwise, and the secret-skip path advances i itself.
        for (int i = 1; i < count + 1;)
        {
            // GetData is called with 1-based row numbers, from 1 to count inclusive.
            AchievementData.Achievement _achievement = DataLoader.m_Achievement.GetData(i);

            // A row that fails this test creates nothing, but it still advances i and, for a hero
            // row, heroNum.
            if (this.SelectType(type, _achievement.Type) && _achievement.OpenClanLv <= NetDataManager.Instance.userData.ClanLV)
            {
                bool isAchieve = false;
                bool alreadyRecieve = false;

                // A code missing from the server list counts as not claimed. An AlreadyRecive of 1
                // or more counts as claimed, and the scan stops at the first matching code.
                for (int j = 0; j < NetDataManager.Instance.AchieveRewardList.achieverewardlist.Length; j++)
                {
                    if (NetDataManager.Instance.AchieveRewardList.achieverewardlist[j].Code == _achievement.Code)
                    {
                        if (NetDataManager.Instance.AchieveRewardList.achieverewardlist[j].AlreadyRecive >= 1)
                        {
                            alreadyRecieve = true;
                        }
                        break;
                    }
                }

                int num = 0;

                // Weekly counters are indexed by row - 1, so table row 1 reads weekBinaryInfo[0].
                // Weekly, secret and daily rows set isAchieve, so a claimed one is drawn as
                // cleared.
                if (_achievement.Type == 1)//주간
                {
                    num = weekBinaryInfo[i - 1];
                    isAchieve = true;
                }
                else if (_achievement.Type == 2)//영웅
                {
                    // If there are fewer hero counters than hero groups, this break ends the whole
                    // table walk, and no later rows are built for this tab.
                    if(heroBinaryInfo.Count <= heroNum)
                        break;

                    // One counter covers a group of five consecutive rows, one row per level.
                    num = heroBinaryInfo[heroNum];

                    // Moves _achievement through the five levels and stops at the first level that
                    // is not reached or not claimed; that level becomes the row shown. Example:
                    // level values 10, 20, 30, 40, 50, counter 25, only level 1 claimed. Level 1
                    // passes, and level 2 is reached but unclaimed, so level 2 is shown as
                    // claimable. isAchieve is set only when all five levels are reached and
                    // claimed.
                    for (int jj = 0; jj < 5; jj++)//영웅업적 5레벨
                    {
                        _achievement = DataLoader.m_Achievement.GetData(i + jj);
                        // A level counts as reached when its Value is at most the counter.
                        if (_achievement.Value <= num)
                        {
                            alreadyRecieve = false;
                            for (int j = 0; j < NetDataManager.Instance.AchieveRewardList.achieverewardlist.Length; j++)
                            {
                                if (NetDataManager.Instance.AchieveRewardList.achieverewardlist[j].Code == _achievement.Code)
                                {
                                    if (NetDataManager.Instance.AchieveRewardList.achieverewardlist[j].AlreadyRecive >= 1)
                                    {
                                        alreadyRecieve = true;
                                    }
                                    break;
                                }
                            }
                            // A reached and claimed level lets the loop move on to the next level.
                            // A reached but unclaimed level stops the loop here, so that level is
                            // the one offered.
                            if (alreadyRecieve)
                            {
                                if (jj == 4)
                                {
                                    isAchieve = true;
                                }
                            }
                            else
                            {
                                break;
                            }
                        }
                        else
                        {
                            // When a level is above the counter, alreadyRecieve keeps the previous
                            // level's result. In the example above with level 2 also claimed,
                            // level 3 is shown with the flag still set, so it is drawn with the
                            // inactive Reward1 button rather than as cleared.
                            break;
                        }
                    }
                }
                else if (_achievement.Type == 3)//비밀
                {
                    // Maps table row i to counter i - 154, so row 154 reads the first secret
                    // counter.
                    num = SecreteBinaryInfo[i - 154];
                    isAchieve = true;
                }
                else if (_achievement.Type == 4)//일일
                {
                    // Maps table row i to counter i - 174, so row 174 reads dayBinaryInfo[0].
                    num = dayBinaryInfo[i - 174];
                    isAchieve = true;
                }

                // A secret row stays hidden until its counter reaches Value. Skipping does not
                // touch otherNum, so the rows that are shown keep consecutive slots.
                if (_achievement.Type == 3)
                {
                    if (_achievement.Value > num)
                    {
                        i++;
                        continue;
                    }
                }

                // Each row is a fresh instance of the AchievementList resource. Rows start 100
                // units apart in build order, and SortByCanRecieve later moves them.
                GameObject fb = (GameObject)Instantiate(Resources.Load("UIRenewal/AchievementList"));

                fb.transform.parent = prefab.transform;
                fb.transform.localPosition = new Vector3(0, otherNum * -100, 0);
                fb.transform.localScale = Vector3.one;

                // Called with the new row's transform and the name of this popup's layer.
                BiUtil.LayerChange(fb.transform, LayerMask.LayerToName(this.gameObject.layer));

                // The row's name and trophy both follow the table Type; weekly and daily rows
                // share Trophy2.
                if (_achievement.Type == 1)//주간
                {
                    fb.name = "weekList";
                }
                else if (_achievement.Type == 2)//영웅
                {
                    fb.name = "heroList";
                }
                else if (_achievement.Type == 3)//비밀
                {
                    fb.name = "secretList";
                }
                else if (_achievement.Type == 4)//일일
                {
                    fb.name = "dailyList";
                }

                Transform tro = fb.transform.FindChild("Trophy");

                // All trophy variants are turned off first, so that for Type 1 to 4 exactly one is
                // left on.
                for (int j = 0; j < tro.childCount; j++)
                {
                    tro.GetChild(j).gameObject.SetActive(false);
                }

                if (_achievement.Type == 1)//주간
                {
                    tro.FindChild("Trophy2").gameObject.SetActive(true);
                }
                else if (_achievement.Type == 2)//영웅
                {
                    tro.FindChild("Trophy1").gameObject.SetActive(true);
                }
                else if (_achievement.Type == 3)//비밀
                {
                    tro.FindChild("Trophy0").gameObject.SetActive(true);
                }
                else if (_achievement.Type == 4)//일일
                {
                    tro.FindChild("Trophy2").gameObject.SetActive(true);
                }

                fb.transform.FindChild("Label/Lab_Name").GetComponent<UILabel>().text = _achievement.Name;

                fb.transform.FindChild("Label/Lab_Text").GetComponent<UILabel>().text = _achievement.Txt;

                fb.transform.FindChild("Label/Lab_RewardName0").gameObject.SetActive(true);

                Transform icon = fb.transform.FindChild("Icon");

                // All icons are hidden first, so only the icon for this reward type remains
                // visible.
                for (int j = 0; j < icon.childCount; j++)
                {
                    icon.GetChild(j).gameObject.SetActive(false);
                }

                // Currency reward types show a fixed icon and the amount held in Reward. Any other
                // type treats Reward as a key into the game's item list.
                switch (_achievement.RewardType)
                {
                    case (int)ITEM_TYPE.GOLD:
                        icon.FindChild("Gold").gameObject.SetActive(true);
                        fb.transform.FindChild("Label/Lab_Reward0").GetComponent<UILabel>().text = _achievement.Reward.ToString();
                        break;
                    case (int)ITEM_TYPE.GEM:
                        icon.FindChild("Gem").gameObject.SetActive(true);
                        fb.transform.FindChild("Label/Lab_Reward0").GetComponent<UILabel>().text = _achievement.Reward.ToString();
                        break;
                    case (int)ITEM_TYPE.SPICA:
                        icon.FindChild("WCoin").gameObject.SetActive(true);
                        fb.transform.FindChild("Label/Lab_Reward0").GetComponent<UILabel>().text = _achievement.Reward.ToString();
                        break;
                    case (int)ITEM_TYPE.HEART:
                        icon.FindChild("Heart").gameObject.SetActive(true);
                        fb.transform.FindChild("Label/Lab_Reward0").GetComponent<UILabel>().text = _achievement.Reward.ToString();
                        break;
                    case (int)ITEM_TYPE.BP:
                        icon.FindChild("ACoin").gameObject.SetActive(true);
                        fb.transform.FindChild("Label/Lab_Reward0").GetComponent<UILabel>().text = _achievement.Reward.ToString();
                        break;
                    case (int)ITEM_TYPE.TICKET_UNIVERSAL:
                        icon.FindChild("UCoin").gameObject.SetActive(true);
                        fb.transform.FindChild("Label/Lab_Reward0").GetComponent<UILabel>().text = _achievement.Reward.ToString();
                        break;
                    default:
                        // An item whose icon file is mailPartner or mailEquip uses a built-in
                        // icon. Any other item loads its texture from Icon/<iconfilename>. Item
                        // rewards show no amount text.
                        if (gamemanager.Instance.itemlist.ContainsKey(_achievement.Reward))
                        {
                            Item item = gamemanager.Instance.itemlist[_achievement.Reward];
                            if (string.Compare(item.iconfilename, "mailPartner") == 0 || string.Compare(item.iconfilename, "mailEquip") == 0)
                            {
                                if (string.Compare(item.iconfilename, "mailPartner") == 0)
                                {
                                    icon.FindChild("Partner").gameObject.SetActive(true);
                                }
                                else if (string.Compare(item.iconfilename, "mailEquip") == 0)
                                {
                                    icon.FindChild("Equip").gameObject.SetActive(true);
                                }
                            }
                            else
                            {
                                icon.FindChild("Item").gameObject.SetActive(true);
                                icon.FindChild("Item").GetComponent<UITexture>().mainTexture =
                                    LoadTexture("Icon/" + item.iconfilename);
                            }

                            fb.transform.FindChild("Label/Lab_Reward0").GetComponent<UILabel>().text = string.Empty;
                        }
                        else
                        {
                            // A Reward with no matching item hides the reward caption and leaves
                            // the amount empty.
                            fb.transform.FindChild("Label/Lab_RewardName0").gameObject.SetActive(false);
                            fb.transform.FindChild("Label/Lab_Reward0").GetComponent<UILabel>().text = string.Empty;
                        }
                        break;
                }
                // Clan experience is shown on every row as "+" followed by the number.
                fb.transform.FindChild("Label/Lab_Reward1").GetComponent<UILabel>().text = "+" + _achievement.ClanExp.ToString();

                UISlider bar1 = fb.transform.FindChild("Progress Bar").GetComponent<UISlider>();
                // CountType 1 rows show only done or not done: "1/1" once the counter reaches
                // Value, otherwise "0/1".
                if (_achievement.CountType == 1)
                {
                    int n = 0;
                    if (num >= _achievement.Value)
                    {
                        n = 1;
                    }
                    fb.transform.FindChild("Label/Lab_Value").GetComponent<UILabel>().text = n.ToString() + "/" + 1;

                    // The bar is hidden (alpha 0) while the counter is 0 or below, and shown
                    // otherwise.
                    if (num > 0)//Clear 업적
                    {
                        float temp = n / (float)1;
                        bar1.value = temp;
                        bar1.alpha = 1;
                    }
                    else
                    {
                        bar1.alpha = 0;
                    }

                }
                else
                {
                    // Other rows show raw progress; for example, counter 3 with Value 10 gives
                    // "3/10" and a bar value of 0.3.
                    fb.transform.FindChild("Label/Lab_Value").GetComponent<UILabel>().text =
                        (num).ToString() + "/" + _achievement.Value.ToString();

                    if (num > 0)
                    {
                        float temp = num / (float)_achievement.Value;
                        bar1.value = temp;
                        bar1.alpha = 1;
                    }
                    else
                    {
                        bar1.alpha = 0;
                    }
                }

                // The reward button's state is read later by SortByCanRecieve. Collider enabled
                // means claimable, toggle on means claimed and cleared, and both off covers every
                // other case.
                Transform Btn_Obj = fb.transform.FindChild("Btn_Reward");

                for (int j = 0; j < Btn_Obj.childCount; j++)
                {
                    Btn_Obj.GetChild(j).gameObject.SetActive(false);
                }
                // The sprite and toggle are reset because the branches below set them only in some
                // cases.
                fb.transform.FindChild("Progress Bar/Foreground0").GetComponent<UISprite>().spriteName = "Progress_Achieve0";
                Btn_Obj.GetComponent<UIToggle>().value = false;

                if (alreadyRecieve)
                {
                    // A claimed row cannot be clicked again.
                    Btn_Obj.GetComponent<Collider>().enabled = false;

                    if (isAchieve)
                    {
                        // A cleared row shows the Bg_Clear texture, or its _DE variant when the
                        // build language is DE. It also forces the label and bar to full, whatever
                        // the counter.
                        string _path = "Bg_Clear";
                        BiLocalizationLanguage tmpLanguage = PackageBuildMgr.sLocalizationLanguage;
                        if (tmpLanguage == BiLocalizationLanguage.DE)
                        {
                            _path += "_DE";
                        }

                        Btn_Obj.FindChild("Clear").GetComponent<UITexture>().mainTexture = LoadTexture("Icon/" + _path);
                        Btn_Obj.FindChild("Clear").gameObject.SetActive(true);
                        Btn_Obj.GetComponent<UIToggle>().value = true;

                        fb.transform.FindChild("Label/Lab_Value").GetComponent<UILabel>().text =
                                _achievement.Value.ToString() + "/" + _achievement.Value.ToString();
                        bar1.value = 1;
                        bar1.alpha = 1;
                    }
                    else
                    {
                        // Claimed but not cleared, which only a hero row can reach, shows the
                        // inactive Reward1 button.
                        Btn_Obj.FindChild("Reward1").gameObject.SetActive(true);
                    }
                }
                else
                {
                    // An unclaimed, reached row becomes clickable, and its bar switches to the
                    // Progress_Achieve2 sprite.
                    if (_achievement.Value <= num)
                    {
                        Btn_Obj.GetComponent<Collider>().enabled = true;
                        fb.transform.FindChild("Progress Bar/Foreground0").GetComponent<UISprite>().spriteName = "Progress_Achieve2";
                        Btn_Obj.FindChild("Reward0").gameObject.SetActive(true);
                    }
                    else
                    {
                        Btn_Obj.GetComponent<Collider>().enabled = false;
                        Btn_Obj.FindChild("Reward1").gameObject.SetActive(true);
                    }
                }

                // The build index is stored on the button's listener so OnClick can pass it to
                // RecieveReward. Sorting only moves rows, so the index stays valid afterwards.
                UIEventListenerSM.Get(Btn_Obj.gameObject).Count = otherNum;
                UIEventListenerSM.Get(Btn_Obj.gameObject).onClick = OnClick;

                // The dictionary is chosen by tab and the object list by Type; SelectType
                // guarantees both refer to the same tab.
                if (type == (int)AchieveType.Week)
                {
                    weekAchievements.Add(otherNum, _achievement);
                }
                else if (type == (int)AchieveType.Hero)
                {
                    heroAchievements.Add(otherNum, _achievement);
                }
                else if (type == (int)AchieveType.Secret)
                {
                    secretAchievements.Add(otherNum, _achievement);
                }
                else if (type == (int)AchieveType.Day)
                {
                    dayAchievements.Add(otherNum, _achievement);
                }

                if (_achievement.Type == 1)//주간
                {
                    mWeekObjList.Add(fb);
                }
                else if (_achievement.Type == 2)//영웅
                {
                    mHeroObjList.Add(fb);
                }
                else if (_achievement.Type == 3)//비밀
                {
                    mSecretObjList.Add(fb);
                }
                else if (_achievement.Type == 4)//일일
                {
                    mDayObjList.Add(fb);
                }

                // Incremented only for rows actually created, so keys and initial slots have no
                // gaps.
                otherNum++;
            }


            // Runs for every hero group, selected or not, so heroBinaryInfo stays matched to
            // groups on all tabs. After the level loop, _achievement here may be a later level of
            // the group.
            if (_achievement.Type == 2)
            {
                heroNum++;
            }

            if (_achievement.Type == 2)
            {
                i = i + 5;
            }
            else
            {
                i++;
            }
        }
        // Sorting reads the button states set above, so it must come after the build.
        // OnTranslation then labels the new rows.
        SortByCanRecieve(type);
        OnTranslation();
    }

    /// <summary>
    /// Reorders one tab's rows into three bands, keeping build order within each band: claimable
    /// first, then in progress or claimed but not cleared, then cleared. It restacks them 100 units
    /// apart from y = 0. Example: rows A cleared, B claimable, C in progress end up with B at 0, C
    /// at -100 and A at -200.
    /// </summary>
    private void SortByCanRecieve(int type)
    {
        if (type == (int)AchieveType.Day)
        {
            List<GameObject> arr = new List<GameObject>();
            for (int i = 0; i < mDayObjList.Count; i++)
            {
                if (mDayObjList[i].transform.FindChild("Btn_Reward").GetComponent<Collider>().enabled)
                {
                    arr.Add(mDayObjList[i]);
                }
            }

            // The New badge goes on when at least one row is claimable. It is set at this point
            // because arr holds only the claimable band here.
            if (arr.Count > 0)
            {
                transform.FindChild("Btn_View/View0/New").gameObject.SetActive(true);
            }
            else
            {
                transform.FindChild("Btn_View/View0/New").gameObject.SetActive(false);
            }

            // Second band: rows that are neither clickable nor toggled on.
            for (int i = 0; i < mDayObjList.Count; i++)
            {
                if (!mDayObjList[i].transform.FindChild("Btn_Reward").GetComponent<Collider>().enabled &&
                    !mDayObjList[i].transform.FindChild("Btn_Reward").GetComponent<UIToggle>().value)
                {
                    arr.Add(mDayObjList[i]);
                }
            }

            // Last band: rows whose toggle is on, which SetAchievePanel sets only for cleared
            // rows.
            for (int i = 0; i < mDayObjList.Count; i++)
            {
                if (mDayObjList[i].transform.FindChild("Btn_Reward").GetComponent<UIToggle>().value)
                {
                    arr.Add(mDayObjList[i]);
                }
            }

            // The three tests are disjoint and cover every state SetAchievePanel produces, so arr
            // holds every row once and the stack has no gaps.
            for (int i = 0; i < arr.Count; i++)
            {
                arr[i].transform.localPosition = new Vector3(0, i * -100, 0);
            }
        }
        else if (type == (int)AchieveType.Week)
        {
            // Same three-band ordering for the weekly tab, updating View1's badge.
            List<GameObject> arr = new List<GameObject>();
            for (int i = 0; i < mWeekObjList.Count; i++)
            {
                if (mWeekObjList[i].transform.FindChild("Btn_Reward").GetComponent<Collider>().enabled)
                {
                    arr.Add(mWeekObjList[i]);
                }
            }

            if (arr.Count > 0)
            {
                transform.FindChild("Btn_View/View1/New").gameObject.SetActive(true);
            }
            else
            {
                transform.FindChild("Btn_View/View1/New").gameObject.SetActive(false);
            }

            for (int i = 0; i < mWeekObjList.Count; i++)
            {
                if (!mWeekObjList[i].transform.FindChild("Btn_Reward").GetComponent<Collider>().enabled &&
                    !mWeekObjList[i].transform.FindChild("Btn_Reward").GetComponent<UIToggle>().value)
                {
                    arr.Add(mWeekObjList[i]);
                }
            }

            for (int i = 0; i < mWeekObjList.Count; i++)
            {
                if (mWeekObjList[i].transform.FindChild("Btn_Reward").GetComponent<UIToggle>().value)
                {
                    arr.Add(mWeekObjList[i]);
                }
            }

            for (int i = 0; i < arr.Count; i++)
            {
                arr[i].transform.localPosition = new Vector3(0, i * -100, 0);
            }
        }
        else if (type == (int)AchieveType.Hero)
        {
            // Same three-band ordering for the hero tab, updating View2's badge.
            List<GameObject> arr = new List<GameObject>();
            for (int i = 0; i < mHeroObjList.Count; i++)
            {
                if (mHeroObjList[i].transform.FindChild("Btn_Reward").GetComponent<Collider>().enabled)
                {
                    arr.Add(mHeroObjList[i]);
                }
            }

            if (arr.Count > 0)
            {
                transform.FindChild("Btn_View/View2/New").gameObject.SetActive(true);
            }
            else
            {
                transform.FindChild("Btn_View/View2/New").gameObject.SetActive(false);
            }

            for (int i = 0; i < mHeroObjList.Count; i++)
            {
                if (!mHeroObjList[i].transform.FindChild("Btn_Reward").GetComponent<Collider>().enabled &&
                    !mHeroObjList[i].transform.FindChild("Btn_Reward").GetComponent<UIToggle>().value)
                {
                    arr.Add(mHeroObjList[i]);
                }
            }

            for (int i = 0; i < mHeroObjList.Count; i++)
            {
                if (mHeroObjList[i].transform.FindChild("Btn_Reward").GetComponent<UIToggle>().value)
                {
                    arr.Add(mHeroObjList[i]);
                }
            }

            for (int i = 0; i < arr.Count; i++)
            {
                arr[i].transform.localPosition = new Vector3(0, i * -100, 0);
            }
        }
        else if (type == (int)AchieveType.Secret)
        {
            // Same three-band ordering for the secret tab, updating View3's badge.
            List<GameObject> arr = new List<GameObject>();
            for (int i = 0; i < mSecretObjList.Count; i++)
            {
                if (mSecretObjList[i].transform.FindChild("Btn_Reward").GetComponent<Collider>().enabled)
                {
                    arr.Add(mSecretObjList[i]);
                }
            }

            if (arr.Count > 0)
            {
                transform.FindChild("Btn_View/View3/New").gameObject.SetActive(true);
            }
            else
            {
                transform.FindChild("Btn_View/View3/New").gameObject.SetActive(false);
            }

            for (int i = 0; i < mSecretObjList.Count; i++)
            {
                if (!mSecretObjList[i].transform.FindChild("Btn_Reward").GetComponent<Collider>().enabled &&
                    !mSecretObjList[i].transform.FindChild("Btn_Reward").GetComponent<UIToggle>().value)
                {
                    arr.Add(mSecretObjList[i]);
                }
            }

            for (int i = 0; i < mSecretObjList.Count; i++)
            {
                if (mSecretObjList[i].transform.FindChild("Btn_Reward").GetComponent<UIToggle>().value)
                {
                    arr.Add(mSecretObjList[i]);
                }
            }

            for (int i = 0; i < arr.Count; i++)
            {
                arr[i].transform.localPosition = new Vector3(0, i * -100, 0);
            }
        }
    }

    /// <summary>
    /// Daily counters in table order. SetAchievePanel reads entry row - 174, so the first Add
    /// serves table row 174 and each later Add serves the next row.
    /// </summary>
    private void SetDayBinary()
    {
        dayBinaryInfo.Clear();

        dayBinaryInfo.Add(mDayinfo.ChallengeClear);
        dayBinaryInfo.Add(mDayinfo.RaidBossClear);
        dayBinaryInfo.Add(mDayinfo.ArenaClear);
        dayBinaryInfo.Add(mDayinfo.ReChargeGold);
        dayBinaryInfo.Add(mDayinfo.DungeonClear);
        dayBinaryInfo.Add(mDayinfo.EliteClear);
        // This entry keeps its slot so that the entries after it stay aligned with their rows.
        dayBinaryInfo.Add(mDayinfo.Empty);
        dayBinaryInfo.Add(mDayinfo.UnderDungeonClear);
        dayBinaryInfo.Add(mDayinfo.EnhenceEquip);
        dayBinaryInfo.Add(mDayinfo.EnhencePartner);
        dayBinaryInfo.Add(mDayinfo.SummonPartner);
        dayBinaryInfo.Add(mDayinfo.SummonEquip);
    }

    /// <summary>
    /// Weekly counters; entry n serves table row n + 1.
    /// </summary>
    private void SetWeekBinary()
    {
        weekBinaryInfo.Clear();

        weekBinaryInfo.Add(mWeekinfo.BattleWin);
        weekBinaryInfo.Add(mWeekinfo.DungeonClear);
        weekBinaryInfo.Add(mWeekinfo.RaidBossClear);
        weekBinaryInfo.Add(mWeekinfo.WorldBossCnt);
        weekBinaryInfo.Add(mWeekinfo.Mix20);
        weekBinaryInfo.Add(mWeekinfo.PetEnchent30);
        weekBinaryInfo.Add(mWeekinfo.ItemEnchent50);
        weekBinaryInfo.Add(mWeekinfo.SSItemGet);
    }

    /// <summary>
    /// One counter per hero group of five rows. The n-th Add serves the n-th hero group met in
    /// table order, whichever tab is being built.
    /// </summary>
    private void SetHeroBinary()
    {
        heroBinaryInfo.Clear();

        heroBinaryInfo.Add(mAchieveinfo.GuardianLv);
        heroBinaryInfo.Add(mAchieveinfo.MageLv);
        heroBinaryInfo.Add(mAchieveinfo.BerserkerLv);
        heroBinaryInfo.Add(mAchieveinfo.HunterLv);
        heroBinaryInfo.Add(mAchieveinfo.ClanLv);
        heroBinaryInfo.Add(mAchieveinfo.one_RankClear);
        heroBinaryInfo.Add(mAchieveinfo.two_RankClear);
        heroBinaryInfo.Add(mAchieveinfo.three_RankClear);
        heroBinaryInfo.Add(mAchieveinfo.four_RankClear);
        heroBinaryInfo.Add(mAchieveinfo.five_RankClear);
        heroBinaryInfo.Add(mAchieveinfo.six_RankClear);
        heroBinaryInfo.Add(mAchieveinfo.HoildomCnt);
        heroBinaryInfo.Add(mAchieveinfo.MixCnt);
        heroBinaryInfo.Add(mAchieveinfo.PetLv60);
        heroBinaryInfo.Add(mAchieveinfo.PetEnchentSuccess);
        heroBinaryInfo.Add(mAchieveinfo.PetEnchentFail);
        heroBinaryInfo.Add(mAchieveinfo.ItemEnchentSuccess);
        heroBinaryInfo.Add(mAchieveinfo.ItemEnchentFail);
        heroBinaryInfo.Add(mAchieveinfo.PetCollect);
        heroBinaryInfo.Add(mAchieveinfo.SItemCollect);
        heroBinaryInfo.Add(mAchieveinfo.SSItemCollect);
        heroBinaryInfo.Add(mAchieveinfo.RaidBossClear);
        heroBinaryInfo.Add(mAchieveinfo.WorldBossCnt);
        heroBinaryInfo.Add(mAchieveinfo.ArenaLossCnt);
        heroBinaryInfo.Add(mAchieveinfo.ArenaVictoryCnt);
        heroBinaryInfo.Add(mAchieveinfo.RewardGoldCollect);
        heroBinaryInfo.Add(mAchieveinfo.PrimiumPtCollect);
        heroBinaryInfo.Add(mAchieveinfo.SummonPiece);
        heroBinaryInfo.Add(mAchieveinfo.FacePartner);
    }

    /// <summary>
    /// Secret counters; the n-th Add, counting from 0, serves table row 154 + n.
    /// </summary>
    private void SetSecreteBinary()
    {
        SecreteBinaryInfo.Clear();

        SecreteBinaryInfo.Add(mAchieveinfo.AllCharLv);
        SecreteBinaryInfo.Add(mAchieveinfo.Login365);
        SecreteBinaryInfo.Add(mAchieveinfo.BossZombieClear);
        SecreteBinaryInfo.Add(mAchieveinfo.BakuClear);
        SecreteBinaryInfo.Add(mAchieveinfo.GrafellClear);
        SecreteBinaryInfo.Add(mAchieveinfo.AresheClear);
        SecreteBinaryInfo.Add(mAchieveinfo.RaFruzeClear);
        SecreteBinaryInfo.Add(mAchieveinfo.BeraClear);
        SecreteBinaryInfo.Add(mAchieveinfo.MagronClear);
        SecreteBinaryInfo.Add(mAchieveinfo.JargonClear);
        SecreteBinaryInfo.Add(mAchieveinfo.JomaClear);
        SecreteBinaryInfo.Add(mAchieveinfo.ArkmaClear);
        SecreteBinaryInfo.Add(mAchieveinfo.TartosClear);
        SecreteBinaryInfo.Add(mAchieveinfo.AstradClear);
        SecreteBinaryInfo.Add(mAchieveinfo.EndarasaClear);
        SecreteBinaryInfo.Add(mAchieveinfo.KargassClear);
        SecreteBinaryInfo.Add(mAchieveinfo.RakusanClear);
        SecreteBinaryInfo.Add(mAchieveinfo.ViperClear);
        SecreteBinaryInfo.Add(mAchieveinfo.Arena300Win);
        SecreteBinaryInfo.Add(mAchieveinfo.RpGetS);
    }

    /// <summary>
    /// Shows the check image and content panel of the selected tab, hides the other three, and
    /// records the choice in mSelectTab for RecieveReward.
    /// </summary>
    private void SetAchieveBtnTab(int select)
    {
        mSelectTab = select;

        // Four tabs, matching AchieveType values 0 to 3 and the View<i> and Achievement<i> child
        // names.
        for (int i = 0; i < 4; i++)
        {
            GameObject check = transform.FindChild("Btn_View/View" + i + "/CheckImage").gameObject;
            GameObject achieve = transform.FindChild("Achievement" + i).gameObject;
            if (select == i)
            {
                if (!check.activeInHierarchy)
                {
                    check.SetActive(true);
                }
                if (!achieve.activeInHierarchy)
                {
                    achieve.SetActive(true);
                }
            }
            else
            {
                if (check.activeInHierarchy)
                {
                    check.SetActive(false);
                }
                if (achieve.activeInHierarchy)
                {
                    achieve.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Claims the reward for the row with build index _index on the selected tab. It then marks
    /// that code claimed in the local server list, so the rebuild sees it without fresh data, and
    /// rebuilds that tab.
    /// </summary>
    private void RecieveReward(int _index)
    {
        // The index must come from a row of the selected tab; a key that is not in that dictionary
        // throws KeyNotFoundException.
        if (mSelectTab == (int)AchieveType.Week)
        {
            AchivementManager.Instance.RecieveReward(weekAchievements[_index]);

            for (int i = 0; i < NetDataManager.Instance.AchieveRewardList.achieverewardlist.Length; i++)
            {
                if (NetDataManager.Instance.AchieveRewardList.achieverewardlist[i].Code == weekAchievements[_index].Code)
                {
                    // Only the first entry with a matching code is updated, which is the same
                    // entry SetAchievePanel's lookup stops at.
                    NetDataManager.Instance.AchieveRewardList.achieverewardlist[i].AlreadyRecive = 1;
                    break;
                }
            }
        }
        else if (mSelectTab == (int)AchieveType.Hero)
        {
            AchivementManager.Instance.RecieveReward(heroAchievements[_index]);

            for (int i = 0; i < NetDataManager.Instance.AchieveRewardList.achieverewardlist.Length; i++)
            {
                if (NetDataManager.Instance.AchieveRewardList.achieverewardlist[i].Code == heroAchievements[_index].Code)
                {
                    NetDataManager.Instance.AchieveRewardList.achieverewardlist[i].AlreadyRecive = 1;
                    break;
                }
            }
        }
        else if (mSelectTab == (int)AchieveType.Secret)
        {
            AchivementManager.Instance.RecieveReward(secretAchievements[_index]);

            for (int i = 0; i < NetDataManager.Instance.AchieveRewardList.achieverewardlist.Length; i++)
            {
                if (NetDataManager.Instance.AchieveRewardList.achieverewardlist[i].Code == secretAchievements[_index].Code)
                {
                    NetDataManager.Instance.AchieveRewardList.achieverewardlist[i].AlreadyRecive = 1;
                    break;
                }
            }
        }
        else if (mSelectTab == (int)AchieveType.Day)
        {
            AchivementManager.Instance.RecieveReward(dayAchievements[_index]);

            for (int i = 0; i < NetDataManager.Instance.AchieveRewardList.achieverewardlist.Length; i++)
            {
                if (NetDataManager.Instance.AchieveRewardList.achieverewardlist[i].Code == dayAchievements[_index].Code)
                {
                    NetDataManager.Instance.AchieveRewardList.achieverewardlist[i].AlreadyRecive = 1;
                    break;
                }
            }
        }

        // The rebuild destroys the clicked row and re-sorts the tab, which also refreshes its New
        // badge.
        SetAchievePanel(mSelectTab);
        AchivementManager.Instance.UpdateGameUI();
    }

    /// <summary>
    /// Dispatches on the clicked object's name. Every click, including ones with no branch here
    /// such as Btn_Back, then goes on to base.OnClick.
    /// </summary>
    public override void OnClick(GameObject go)
    {
        if (go.name == "View0")
        {
            SetAchieveBtnTab((int)AchieveType.Day);
        }
        else if (go.name == "View1")
        {
            SetAchieveBtnTab((int)AchieveType.Week);
        }
        else if (go.name == "View2")
        {
            SetAchieveBtnTab((int)AchieveType.Hero);
        }
        else if (go.name == "View3")
        {
            SetAchieveBtnTab((int)AchieveType.Secret);
        }
        else if (go.name == "GoogleAchieve")
        {
            if (NetDataManager.Instance.AccountType == (int)NetDefaultKeyValue.GOOGLEACCOUNT)
            {
                GoogleManager.Instance.ShowAchievementsUI();
            }
        }
        else if (go.name == "GoogleLeaderBoard")
        {
            if (NetDataManager.Instance.AccountType == (int)NetDefaultKeyValue.GOOGLEACCOUNT)
            {
                GoogleManager.Instance.ShowLeaderboardUI();
            }
        }
        else if (go.name == "Btn_Reward")
        {
            // The button is deactivated before claiming so it cannot be clicked again; the rebuild
            // then replaces the whole row.
            go.SetActive(false);
            // Count holds the row's build index, set in SetAchievePanel.
            this.RecieveReward(UIEventListenerSM.Get(go).Count);
        }
        base.OnClick(go);
        return;
    }

    /// <summary>
    /// Maps a tab to the table's Type code. A value outside AchieveType matches nothing, so
    /// SetAchievePanel builds no rows for it.
    /// </summary>
    private bool SelectType(int Type, int targetType)
    {
        switch (Type)
        {
            case (int)AchieveType.Day:
                return 4 == targetType;
            case (int)AchieveType.Week:
                return 1 == targetType;
            case (int)AchieveType.Hero:
                return 2 == targetType;
            case (int)AchieveType.Secret:
                return 3 == targetType;
        }
        return false;
    }

    /// <summary>
    /// Adds nothing to the base behaviour.
    /// </summary>
    public override void Close()
    {
        base.Close();
    }
}
