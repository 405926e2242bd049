/*
 * Drives a skill shop and loadout panel: it groups the server's buy list into skill trees, shows
 * which trees the local player owns, lets the player pick a tree and an entry within it, and sends
 * a learn request. Data comes in through a chain: RequsetData asks for the buy list and then for
 * the owned-skill lists, and each answer reaches OnRecivePacket, which rebuilds the views and
 * calls RequsetData again until both caches in NetDataManager are filled, when Reset redraws
 * everything. TabState switches every method between the active lists (trees of five) and the
 * passive lists (trees of four). The selection fields buyBaseSelectState and buySubSelectState are
 * shared by the click handler, the redraw methods and the learn request. BtnSet must run before
 * any redraw, because the row and slot lists it fills are indexed everywhere else.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Gets LoadTexture through its base class, and every icon update here calls it with a path under
/// "Icon/".
/// </summary>
internal class SkillBase : TextureLoader
{
    /// <summary>
    /// Row objects of the SkillBox list, collected by BtnSet; row j shows tree j of skilBuyList.
    /// </summary>
    protected List<GameObject> skillBuyListOBJ = new List<GameObject>();
    /// <summary>
    /// Plus buttons of those rows, in row order; a row without a Btn_Plus child adds nothing, so an
    /// index here can differ from the row index when any row lacks one.
    /// </summary>
    protected List<GameObject> skillBuyListPlusOBJ = new List<GameObject>();
    /// <summary>
    /// Slot objects of the selected tree; the active tab uses all of them, and the passive tab
    /// hides slot 4.
    /// </summary>
    protected List<GameObject> skillTreeOBJ = new List<GameObject>();
    /// <summary>
    /// Icon holders of the battle loadout, redrawn by MyBattleSkillReset.
    /// </summary>
    protected List<GameObject> battleSkillOBJ = new List<GameObject>();
    /// <summary>
    /// Trees built by skillBuyListDataSet, each holding its first skill as baseSkill plus all its
    /// entries: five per tree on the active tab, four on the passive tab.
    /// </summary>
    protected List<SkillTree> skilBuyList = new List<SkillTree>();
    /// <summary>
    /// Skill infos for the local player's nonzero owned codes on the current tab, rebuilt by
    /// MySkillListDataSet.
    /// </summary>
    protected List<skillinfo> mylinfoList = new List<skillinfo>();
    /// <summary>
    /// Battle slot codes for the current tab, copied from NetDataManager by BattleSkillSet; 0 marks
    /// an empty slot.
    /// </summary>
    protected List<int> battleSkillList = new List<int>();
    /// <summary>
    /// Index of the selected tree in skilBuyList, or -1 when there are no rows.
    /// </summary>
    protected int buyBaseSelectState;
    /// <summary>
    /// Index of the selected entry within that tree; -1 tells Reset to pick one from the owned
    /// code.
    /// </summary>
    protected int buySubSelectState = -1;
    /// <summary>
    /// Battle slot that BattleSkillSave writes into.
    /// </summary>
    protected int myBattleSkillState;
    /// <summary>
    /// 0 selects the active lists and 1 the passive lists.
    /// </summary>
    public int TabState;
    /// <summary>
    /// Set when a learn answer arrives, so that the next owned-list answer also puts the learned
    /// skill into a battle slot.
    /// </summary>
    private bool isLearnAfter;

    /// <summary>
    /// Puts the owned skill whose ParentID is the selected tree's base skill into battle slot
    /// myBattleSkillState, after clearing every slot that already held that code so it appears
    /// once. Example: battleSkillList [7, 0, 0] with owned code 7 and myBattleSkillState 2 becomes
    /// [0, 0, 7]. Does nothing when no tree is selected or no owned skill has that ParentID.
    /// </summary>
    private void BattleSkillSave()
    {
        if (this.buyBaseSelectState != -1)
        {
            int index;
            // Every tree built by skillBuyListDataSet has a non-null baseSkill, so baseSkills
            // lines up with skilBuyList by index.
            List<skillinfo> baseSkills = new List<skillinfo>();
            for (index = 0; index < this.skilBuyList.Count; index++)
            {
                if (this.skilBuyList[index].baseSkill != null)
                {
                    baseSkills.Add(this.skilBuyList[index].baseSkill);
                }
            }
            int ownedIndex = -1;
            for (index = 0; index < this.mylinfoList.Count; index++)
            {
                // The first owned skill whose ParentID equals the base skill's id wins.
                if (this.mylinfoList[index].ParentID == baseSkills[this.buyBaseSelectState].id)
                {
                    ownedIndex = index;
                    break;
                }
            }
            if (ownedIndex == -1)
            {
                return;
            }
            if (this.TabState == 0)
            {
                for (index = 0; index < this.battleSkillList.Count; index++)
                {
                    if (this.battleSkillList[index] == this.mylinfoList[ownedIndex].id)
                    {
                        this.battleSkillList[index] = 0;
                    }
                }
                // The List indexer throws ArgumentOutOfRangeException unless myBattleSkillState is
                // below battleSkillList.Count.
                this.battleSkillList[this.myBattleSkillState] = this.mylinfoList[ownedIndex].id;
            }
            else
            {
                for (index = 0; index < this.battleSkillList.Count; index++)
                {
                    if (this.battleSkillList[index] == this.mylinfoList[ownedIndex].id)
                    {
                        this.battleSkillList[index] = 0;
                    }
                }
                this.battleSkillList[this.myBattleSkillState] = this.mylinfoList[ownedIndex].id;
            }
            // Redraws the loadout icons and then reloads the battle list through BattleSkillSet.
            this.MyBattleSkillReset();
            this.BattleSkillSet();
        }
    }

    /// <summary>
    /// Copies the local player's battle slot codes for the current tab out of NetDataManager and
    /// redraws them. A new List is built, so later edits to battleSkillList leave the stored list
    /// unchanged.
    /// </summary>
    private void BattleSkillSet()
    {
        if (this.TabState == 0)
        {
            // An empty dictionary leaves battleSkillList and the icons as they were.
            if (NetDataManager.Instance.BattleActiveSkillCode.Count == 0)
            {
                return;
            }
            // Once the dictionary has any entry, the local player's key must be among them, or the
            // lookup throws KeyNotFoundException.
            this.battleSkillList = new List<int>(NetDataManager.Instance.BattleActiveSkillCode[gamemanager.Instance.localplayer.player]);
        }
        else
        {
            if (NetDataManager.Instance.BattlePasiveSkillCode.Count == 0)
            {
                return;
            }
            this.battleSkillList = new List<int>(NetDataManager.Instance.BattlePasiveSkillCode[gamemanager.Instance.localplayer.player]);
        }
        this.MyBattleSkillReset();
    }

    /// <summary>
    /// Finds the panel's buttons, rows and slots under fixed child paths and wires their clicks to
    /// OnClick. Every list it fills is indexed by the other methods, so it has to run before Reset,
    /// TabChange or any click.
    /// </summary>
    public void BtnSet()
    {
        GameObject go = this.transform.FindChild("Btn_Learn").gameObject;
        // Assigning with = replaces any earlier handler on the learn button.
        UIEventListenerSM.Get(go).onClick = new UIEventListener.VoidDelegate(this.OnClick);
        GameObject mySkill = this.transform.FindChild("My_Skill").gameObject;
        this.skillTreeOBJ = this.SetChildBtnList(mySkill, "SkillTreeIcon");
        GameObject skillBox = this.transform.FindChild("SkillBox").gameObject;
        this.skillBuyListOBJ = this.SetChildBtnList(skillBox, "SkillList");
        // Cleared first so a second call rebuilds the list instead of appending to it.
        this.skillBuyListPlusOBJ.Clear();
        for (int i = 0; i < this.skillBuyListOBJ.Count; i++)
        {
            Transform plusButton = this.skillBuyListOBJ[i].transform.FindChild("Btn_Plus");
            if (plusButton != null)
            {
                UIEventListenerSM.Get(plusButton.gameObject).onClick = new UIEventListener.VoidDelegate(this.OnClick);
                // Count carries the row index, which OnClick reads back as the tree to select.
                UIEventListenerSM.Get(plusButton.gameObject).Count = i;
                this.skillBuyListPlusOBJ.Add(plusButton.gameObject);
            }
        }
        // The battle loadout starts hidden, but its rows are still collected on the next lines,
        // because a child lookup by name does not depend on the active state.
        this.transform.FindChild("BattleSkill").gameObject.SetActive(false);
        GameObject battleSkill = this.transform.FindChild("BattleSkill").gameObject;
        this.battleSkillOBJ = this.SetChildBtnList(battleSkill, "SkillList");
    }

    public void Init()
    {
        // Only wires the UI; no data is requested here.
        this.BtnSet();
    }

    /// <summary>
    /// Returns the owned code on the current tab that matches code, or 0 when none does. Active
    /// codes match when they are equal or share the character at string index 3, and passive codes
    /// must also share the character at index 2. Example on the active tab: code 1203 and owned
    /// 1213 both have '3' at index 3, so 1213 is returned. Every nonzero code compared must have at
    /// least four decimal digits, or the string indexing throws IndexOutOfRangeException.
    /// </summary>
    private int HaveSkillCheck(int code)
    {
        bool isOwned = false;
        if (this.TabState == 0)
        {
            for (int i = 0; i < NetDataManager.Instance.myActiveSkillCode[gamemanager.Instance.localplayer.player].Count; i++)
            {
                // Zero slots are empty and skipped.
                if (NetDataManager.Instance.myActiveSkillCode[gamemanager.Instance.localplayer.player][i] != 0)
                {
                    if (NetDataManager.Instance.myActiveSkillCode[gamemanager.Instance.localplayer.player][i] == code)
                    {
                        isOwned = true;
                    }
                    else if (NetDataManager.Instance.myActiveSkillCode[gamemanager.Instance.localplayer.player][i] != code)
                    {
                        if (NetDataManager.Instance.myActiveSkillCode[gamemanager.Instance.localplayer.player][i].ToString()[3] == code.ToString()[3])
                        {
                            // code is replaced by the owned one, so later slots are compared
                            // against the replaced code.
                            code = NetDataManager.Instance.myActiveSkillCode[gamemanager.Instance.localplayer.player][i];
                            isOwned = true;
                        }
                    }
                }
            }
        }
        else
        {
            for (int j = 0; j < NetDataManager.Instance.myPasiveSkillCode[gamemanager.Instance.localplayer.player].Count; j++)
            {
                if (NetDataManager.Instance.myPasiveSkillCode[gamemanager.Instance.localplayer.player][j] != 0)
                {
                    if (NetDataManager.Instance.myPasiveSkillCode[gamemanager.Instance.localplayer.player][j] == code)
                    {
                        isOwned = true;
                    }
                    else if (NetDataManager.Instance.myPasiveSkillCode[gamemanager.Instance.localplayer.player][j] != code)
                    {
                        if (NetDataManager.Instance.myPasiveSkillCode[gamemanager.Instance.localplayer.player][j].ToString()[2] == code.ToString()[2])
                        {
                            if (NetDataManager.Instance.myPasiveSkillCode[gamemanager.Instance.localplayer.player][j].ToString()[3] == code.ToString()[3])
                            {
                                code = NetDataManager.Instance.myPasiveSkillCode[gamemanager.Instance.localplayer.player][j];
                                isOwned = true;
                            }
                        }
                    }
                }
            }
        }
        if (!isOwned)
        {
            code = 0;
        }
        return code;
    }

    /// <summary>
    /// Prepares the panel each time it is shown. Tutorial step 5 builds local data instead of
    /// asking the server. Any other case drops the cached buy list and owned lists so that
    /// RequsetData sends fresh requests.
    /// </summary>
    public void Open()
    {
        // A learn answer from an earlier visit must not trigger a battle-slot save on this one.
        this.isLearnAfter = false;
        if (TutorialManager.Instance.bTutorialMode)
        {
            if (TutorialManager.Instance.Step == 5)
            {
                // Each character skill becomes one buy entry at ReqLV 1 and price 0, in the order
                // of the skills array, and skillBuyListDataSet later groups them into trees of
                // five in that order.
                NetDataManager.Instance.skillActiveBuyList.Clear();
                NetDataManager.Instance.myActiveSkillCode.Remove(gamemanager.Instance.localplayer.player);
                NetDataManager.Instance.myActiveSkillLevel.Remove(gamemanager.Instance.localplayer.player);
                List<int> skillCodes = new List<int>();
                for (int i = 0; i < DataLoader.m_CharacterSkill.GetCharacterSkill().skills.Length; i++)
                {
                    skillCodes.Add(DataLoader.m_CharacterSkill.GetCharacterSkill().skills[i].id);
                }
                for (int j = 0; j < skillCodes.Count; j++)
                {
                    Net.BuySkillList buySkill = new Net.BuySkillList {
                        SkillCode = skillCodes[j],
                        ReqLV = 1,
                        Price = 0,
                        MaxLV = 4
                    };
                    NetDataManager.Instance.skillActiveBuyList.Add(buySkill);
                }
                // The owned codes and the owned levels each get their own list, so writing a level
                // (as NewOkPopUpClickOn does) leaves the matching code slot as it is.
                List<int> emptySlots = new List<int>();
                // Four zero codes mean no base skill is owned in any of the first four trees.
                emptySlots.Add(0);
                emptySlots.Add(0);
                emptySlots.Add(0);
                emptySlots.Add(0);
                NetDataManager.Instance.myActiveSkillCode.Add(gamemanager.Instance.localplayer.player, emptySlots);
                NetDataManager.Instance.myActiveSkillLevel.Add(gamemanager.Instance.localplayer.player, new List<int>(emptySlots));
            }
            // Tutorial steps other than 5 redraw from whatever is already cached.
            this.Reset();
        }
        else
        {
            // With the buy list just cleared, RequsetData sends that request and returns false, so
            // the redraw waits for OnRecivePacket rather than happening here.
            NetDataManager.Instance.skillActiveBuyList.Clear();
            NetDataManager.Instance.myActiveSkillCode.Remove(gamemanager.Instance.localplayer.player);
            NetDataManager.Instance.myPasiveSkillCode.Remove(gamemanager.Instance.localplayer.player);
            if (this.RequsetData())
            {
                this.Reset();
            }
        }
    }

    /// <summary>
    /// Dispatches on go.name, which SetChildBtnList and BtnSet set to the plain row, slot or button
    /// name, and on the index stored in Count. A tree slot changes only the entry selection, a list
    /// row selects a tree and moves to its owned entry, the plus button sends a learn request at
    /// once, and the learn button asks for confirmation first.
    /// </summary>
    public void OnClick(GameObject go)
    {
        int count = UIEventListenerSM.Get(go).Count;
        if (go.name == "SkillTreeIcon")
        {
            // There is no range check, so count must be a valid index into skillTreeOBJ and into
            // the selected tree's entries.
            this.buySubSelectState = count;
            this.SkillTreeReset();
            Vector3 localPosition = this.skillTreeOBJ[this.buySubSelectState].transform.localPosition;
            GameObject selectMark = this.transform.FindChild("My_Skill/Select").gameObject;
            // The tree mark follows the slot along x and keeps its own y and z.
            selectMark.transform.localPosition = new Vector3(localPosition.x, selectMark.transform.localPosition.y, selectMark.transform.localPosition.z);
            selectMark.SetActive(true);
        }
        else if (go.name == "SkillList")
        {
            // In tutorial step 5, clicking a row finishes that tutorial state before the selection
            // changes.
            if (TutorialManager.Instance.bTutorialMode && (TutorialManager.Instance.Step == 5))
            {
                TutorialManager.Instance.SendFINISHED_thisState();
            }
            this.buyBaseSelectState = count;
            this.buySubSelectState = 0;
            // Owned code slot j belongs to tree j, so the slot at buyBaseSelectState is compared
            // with each entry of the chosen tree; with no match the selection stays on entry 0.
            if (this.TabState == 0)
            {
                for (int i = 0; i < this.skilBuyList[this.buyBaseSelectState].skillInfoList.Count; i++)
                {
                    if (NetDataManager.Instance.myActiveSkillCode[gamemanager.Instance.localplayer.player][this.buyBaseSelectState] == this.skilBuyList[this.buyBaseSelectState].skillInfoList[i].id)
                    {
                        this.buySubSelectState = i;
                        break;
                    }
                }
            }
            else
            {
                for (int j = 0; j < this.skilBuyList[this.buyBaseSelectState].skillInfoList.Count; j++)
                {
                    if (NetDataManager.Instance.myPasiveSkillCode[gamemanager.Instance.localplayer.player][this.buyBaseSelectState] == this.skilBuyList[this.buyBaseSelectState].skillInfoList[j].id)
                    {
                        this.buySubSelectState = j;
                        break;
                    }
                }
            }
            this.SkillTreeReset();
            Vector3 localPosition = this.skillBuyListOBJ[this.buyBaseSelectState].transform.localPosition;
            GameObject selectMark = this.transform.FindChild("SkillBox/Select").gameObject;
            // The list mark follows the row along y only.
            selectMark.transform.localPosition = new Vector3(selectMark.transform.localPosition.x, localPosition.y, selectMark.transform.localPosition.z);
            selectMark.SetActive(true);
            localPosition = this.skillTreeOBJ[this.buySubSelectState].transform.localPosition;
            selectMark = this.transform.FindChild("My_Skill/Select").gameObject;
            selectMark.transform.localPosition = new Vector3(localPosition.x, selectMark.transform.localPosition.y, selectMark.transform.localPosition.z);
            selectMark.SetActive(true);
        }
        else if (go.name == "Btn_Plus")
        {
            // A Count of -1 is ignored, and plus buttons do nothing in tutorial mode.
            if ((count != -1) && !TutorialManager.Instance.bTutorialMode)
            {
                this.buyBaseSelectState = count;
                // The plus button always works on the tree's base entry, entry 0.
                this.buySubSelectState = 0;
                this.SkillTreeReset();
                Vector3 localPosition = this.skillBuyListOBJ[this.buyBaseSelectState].transform.localPosition;
                GameObject selectMark = this.transform.FindChild("SkillBox/Select").gameObject;
                selectMark.transform.localPosition = new Vector3(selectMark.transform.localPosition.x, localPosition.y, selectMark.transform.localPosition.z);
                selectMark.SetActive(true);
                localPosition = this.skillTreeOBJ[this.buySubSelectState].transform.localPosition;
                selectMark = this.transform.FindChild("My_Skill/Select").gameObject;
                selectMark.transform.localPosition = new Vector3(localPosition.x, selectMark.transform.localPosition.y, selectMark.transform.localPosition.z);
                selectMark.SetActive(true);
                skillinfo info = null;
                // Active buy entries are laid out five per tree, so tree 2, entry 3 reads entry
                // 13.
                int nAssistSkillCnt = this.buyBaseSelectState * 5;
                nAssistSkillCnt += this.buySubSelectState;
                info = DataLoader.m_CharacterSkill.GetCharacterSkill().GetSkill(NetDataManager.Instance.skillActiveBuyList[nAssistSkillCnt].SkillCode);
                if ((info != null) && (this.buySubSelectState != 0))
                {
                    for (int i = 0; i < NetDataManager.Instance.myActiveSkillCode[gamemanager.Instance.localplayer.player].Count; i++)
                    {
                        if (NetDataManager.Instance.myActiveSkillCode[gamemanager.Instance.localplayer.player][i] != 0)
                        {
                            skillinfo ownedInfo = DataLoader.m_CharacterSkill.GetCharacterSkill().GetSkill(NetDataManager.Instance.myActiveSkillCode[gamemanager.Instance.localplayer.player][i]);
                            // This compares references, not ids, so it depends on GetSkill
                            // returning the same object for the same code.
                            if ((ownedInfo != null) && (info == ownedInfo))
                            {
                                // When the chosen entry is already owned, message 100560 is shown
                                // and nothing is sent.
                                BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100560), null);
                                return;
                            }
                        }
                    }
                }
                this.RequesetLeanSkill();
            }
        }
        else if (go.name == "Btn_Learn")
        {
            // Nothing happens while no tree is selected.
            if (this.buyBaseSelectState != -1)
            {
                skillinfo info = null;
                if (this.TabState == 0)
                {
                    int nAssistSkillCnt = this.buyBaseSelectState * 5;
                    nAssistSkillCnt += this.buySubSelectState;
                    info = DataLoader.m_CharacterSkill.GetCharacterSkill().GetSkill(NetDataManager.Instance.skillActiveBuyList[nAssistSkillCnt].SkillCode);
                    if ((info != null) && (this.buySubSelectState != 0))
                    {
                        for (int i = 0; i < NetDataManager.Instance.myActiveSkillCode[gamemanager.Instance.localplayer.player].Count; i++)
                        {
                            if (NetDataManager.Instance.myActiveSkillCode[gamemanager.Instance.localplayer.player][i] != 0)
                            {
                                skillinfo ownedInfo = DataLoader.m_CharacterSkill.GetCharacterSkill().GetSkill(NetDataManager.Instance.myActiveSkillCode[gamemanager.Instance.localplayer.player][i]);
                                if ((ownedInfo != null) && (info == ownedInfo))
                                {
                                    BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100560), null);
                                    return;
                                }
                            }
                        }
                    }
                }
                else if (this.TabState == 1)
                {
                    // Passive buy entries are laid out four per tree, so tree 2, entry 3 reads
                    // entry 11.
                    int nAssistSkillCnt = this.buyBaseSelectState * 4;
                    nAssistSkillCnt += this.buySubSelectState;
                    info = this.PassiveSkillinfoLoad(NetDataManager.Instance.skillPasiveBuyList[nAssistSkillCnt].SkillCode);
                    for (int j = 0; j < NetDataManager.Instance.myPasiveSkillCode[gamemanager.Instance.localplayer.player].Count; j++)
                    {
                        if (NetDataManager.Instance.myPasiveSkillCode[gamemanager.Instance.localplayer.player][j] != 0)
                        {
                            skillinfo ownedInfo = this.PassiveSkillinfoLoad(NetDataManager.Instance.myPasiveSkillCode[gamemanager.Instance.localplayer.player][j]);
                            // A passive entry counts as owned when an owned passive skill has the
                            // same name, even under a different code.
                            if (((info != null) && (ownedInfo != null)) && (info.name == ownedInfo.name))
                            {
                                BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100560), null);
                                return;
                            }
                        }
                    }
                }
                // The tutorial state is finished here when the popup opens, and NewOkPopUpClickOn
                // finishes a state again on OK.
                if (TutorialManager.Instance.bTutorialMode && (TutorialManager.Instance.Step == 5))
                {
                    TutorialManager.Instance.SendFINISHED_thisState();
                }
                // info is null when the skill lookup fails, or when TabState is neither 0 nor 1;
                // this line then throws NullReferenceException.
                string str = info.name + "\n\n" + BiLocalization.Get(100561);
                // The learn request is sent only from NewOkPopUpClickOn, when OK is pressed.
                BiSingleton<UIMgr>.Instance.OpenOKCancelPopup(str, new OkPopupUI.OkPopUpClickOn(this.NewOkPopUpClickOn));
            }
        }
    }

    /// <summary>
    /// Redraws the battle loadout icons from battleSkillList. Every holder is first reset to the
    /// empty icon, and then each nonzero code that resolves on the current tab gets its own icon.
    /// Codes past the last holder are skipped, and gamemanager.PassiveSkillSet is called at the end
    /// whatever the tab.
    /// </summary>
    private void MyBattleSkillReset()
    {
        int i;
        for (i = 0; i < this.battleSkillOBJ.Count; i++)
        {
            UITexture icon = this.battleSkillOBJ[i].transform.FindChild("Skill").GetComponent<UITexture>();
            icon.mainTexture = base.LoadTexture("Icon/NoneIcon");
        }
        for (i = 0; i < this.battleSkillList.Count; i++)
        {
            if (this.battleSkillList[i] != 0)
            {
                skillinfo info = null;
                if (this.TabState == 0)
                {
                    info = DataLoader.m_CharacterSkill.GetCharacterSkill().GetSkill(this.battleSkillList[i]);
                }
                else
                {
                    info = this.PassiveSkillinfoLoad(this.battleSkillList[i]);
                }
                if (info != null)
                {
                    if (i < this.battleSkillOBJ.Count)
                    {
                        UITexture icon = this.battleSkillOBJ[i].transform.FindChild("Skill").GetComponent<UITexture>();
                        icon.mainTexture = base.LoadTexture("Icon/" + info.iconname);
                    }
                    continue;
                }
            }
        }
        gamemanager.Instance.PassiveSkillSet();
    }

    /// <summary>
    /// Rebuilds mylinfoList from the local player's owned codes on the current tab, skipping zero
    /// slots and codes with no skill data, so its positions do not follow the owned slots. Any
    /// TabState other than 0 or 1 leaves the list empty. The owned list for the local player must
    /// exist in NetDataManager, or the dictionary lookup throws.
    /// </summary>
    private void MySkillListDataSet()
    {
        this.mylinfoList.Clear();
        if (this.TabState == 0)
        {
            for (int i = 0; i < NetDataManager.Instance.myActiveSkillCode[gamemanager.Instance.localplayer.player].Count; i++)
            {
                if (NetDataManager.Instance.myActiveSkillCode[gamemanager.Instance.localplayer.player][i] != 0)
                {
                    skillinfo item = DataLoader.m_CharacterSkill.GetCharacterSkill().GetSkill(NetDataManager.Instance.myActiveSkillCode[gamemanager.Instance.localplayer.player][i]);
                    if (item != null)
                    {
                        this.mylinfoList.Add(item);
                    }
                }
            }
        }
        else if (this.TabState == 1)
        {
            for (int j = 0; j < NetDataManager.Instance.myPasiveSkillCode[gamemanager.Instance.localplayer.player].Count; j++)
            {
                if (NetDataManager.Instance.myPasiveSkillCode[gamemanager.Instance.localplayer.player][j] != 0)
                {
                    skillinfo info = this.PassiveSkillinfoLoad(NetDataManager.Instance.myPasiveSkillCode[gamemanager.Instance.localplayer.player][j]);
                    if (info != null)
                    {
                        this.mylinfoList.Add(info);
                    }
                }
            }
        }
    }

    /// <summary>
    /// In the tutorial, confirming sets the first owned level to 1 locally and sends no request.
    /// </summary>
    private void NewOkPopUpClickOn(OkPopupUI.Button state)
    {
        // Cancel or any other button does nothing, and outside tutorial step 5 OK sends the learn
        // request for the current selection.
        if (state == OkPopupUI.Button.OK)
        {
            if (TutorialManager.Instance.bTutorialMode && (TutorialManager.Instance.Step == 5))
            {
                // Slot 0 is written whatever buyBaseSelectState is, and Reset then redraws with
                // that level.
                NetDataManager.Instance.myActiveSkillLevel[gamemanager.Instance.localplayer.player][0] = 1;
                this.Reset();
                TutorialManager.Instance.SendFINISHED_thisState();
            }
            else
            {
                this.RequesetLeanSkill();
            }
        }
    }

    private void OnDisable()
    {
        // Removing a newly created delegate works because delegates compare by target and method,
        // so packets are handled only while the panel is enabled.
        Networker.Instance.onResivePacket -= new Networker.OnResivePacket(this.OnRecivePacket);
    }

    private void OnEnable()
    {
        // Pairs with OnDisable so that each enable adds one subscription.
        Networker.Instance.onResivePacket += new Networker.OnResivePacket(this.OnRecivePacket);
    }

    /// <summary>
    /// Continues the request chain started by RequsetData. A buy-list answer regroups the trees and
    /// asks for the owned lists. An owned-list answer rebuilds every view and, after a learn, puts
    /// the learned skill into a battle slot. A learn answer drops the caches and starts the chain
    /// again.
    /// </summary>
    public void OnRecivePacket(int packet)
    {
        if (Net.PacketSkillBuyListAns.getid() == packet)
        {
            // The trees are regrouped before RequsetData, which may call Reset and read
            // skilBuyList.
            this.skillBuyListDataSet();
            if (this.RequsetData())
            {
                // When RequsetData finds both owned lists cached it has already redrawn, so only
                // the learn button is refreshed.
                this.ResetLeanSkillButtonActive();
            }
        }
        else if (Net.PacketSkillOwnListAns.getid() == packet)
        {
            // mylinfoList must be filled here before BattleSkillSave searches it below.
            this.MySkillListDataSet();
            this.RequsetData();
            this.BattleSkillSet();
            this.SkillTreeReset();
            this.SkillBuyListReset();
            this.ResetLeanSkillButtonActive();
            // After a learn, the learned skill goes into the battle slot with the same index as
            // its tree.
            if (this.isLearnAfter)
            {
                this.isLearnAfter = false;
                this.myBattleSkillState = this.buyBaseSelectState;
                this.BattleSkillSave();
            }
        }
        else if (Net.PacketSkillLearnAns.getid() == packet)
        {
            // The flag lasts through the two round trips that follow: RequsetData sees the cleared
            // buy list and requests it, and the owned lists are requested once that answer
            // arrives.
            this.isLearnAfter = true;
            NetDataManager.Instance.skillActiveBuyList.Clear();
            NetDataManager.Instance.myActiveSkillCode.Remove(gamemanager.Instance.localplayer.player);
            NetDataManager.Instance.myPasiveSkillCode.Remove(gamemanager.Instance.localplayer.player);
            this.RequsetData();
        }
    }

    /// <summary>
    /// Turns a passive skill record into a skillinfo so the passive tab can share the active tab's
    /// code paths. It returns null for an unknown code, and a new object on every call, so two
    /// calls never give the same reference.
    /// </summary>
    private skillinfo PassiveSkillinfoLoad(int code)
    {
        PassiveSkillInfo info = DataLoader.m_CharacterSkill.GetPassiveSkill(code);
        if (info == null)
        {
            return null;
        }
        // Prices read as 0 during the tutorial.
        return new skillinfo { id = info.id, name = info.name, engname = info.engname, iconname = info.iconname, intro = info.intro, price = TutorialManager.Instance.bTutorialMode ? 0 : info.price };
    }

    /// <summary>
    /// Sends a learn request for the selected entry of the selected tree, so buySubSelectState must
    /// be within the tree. The answer arrives in OnRecivePacket as PacketSkillLearnAns.
    /// </summary>
    private void RequesetLeanSkill()
    {
        if (this.buyBaseSelectState != -1)
        {
            int skillCode = 0;
            if (this.TabState == 0)
            {
                // An active upgrade cannot be learned before the tree's base slot holds a code, so
                // message 100562 is shown instead.
                if ((this.buySubSelectState != 0) && (NetDataManager.Instance.myActiveSkillCode[gamemanager.Instance.localplayer.player][this.buyBaseSelectState] == 0))
                {
                    BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100562), null);
                    return;
                }
                int nAssistSkillCnt = this.buyBaseSelectState * 5;
                nAssistSkillCnt += this.buySubSelectState;
                // Example: tree 1, entry 2 reads active buy entry 7.
                skillCode = NetDataManager.Instance.skillActiveBuyList[nAssistSkillCnt].SkillCode;
            }
            else
            {
                int index = this.buyBaseSelectState * 4;
                index += this.buySubSelectState;
                skillCode = NetDataManager.Instance.skillPasiveBuyList[index].SkillCode;
            }
            Net.PacketSkillLearnReq packet = new Net.PacketSkillLearnReq {
                CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX
            };
            packet.LearnSkillCode = skillCode;
            Networker.Instance.mIOCPClient.send(packet, false);
        }
    }

    /// <summary>
    /// Rebuilds the trees and the owned list, settles the selection, and redraws through TabChange.
    /// When rows exist and no entry is chosen yet, it picks the entry matching the selected tree's
    /// owned code, or else entry 0, and it always resets the battle slot to 0. With no rows both
    /// selections become -1 and both select marks are hidden.
    /// </summary>
    public void Reset()
    {
        this.skillBuyListDataSet();
        this.MySkillListDataSet();
        if (this.skillBuyListOBJ.Count > 0)
        {
            if (this.buySubSelectState == -1)
            {
                // Guards the lookup when buyBaseSelectState lies past the rebuilt list.
                if (this.skilBuyList.Count > this.buyBaseSelectState)
                {
                    for (int i = 0; i < this.skilBuyList[this.buyBaseSelectState].skillInfoList.Count; i++)
                    {
                        if (NetDataManager.Instance.myActiveSkillCode[gamemanager.Instance.localplayer.player][this.buyBaseSelectState] == this.skilBuyList[this.buyBaseSelectState].skillInfoList[i].id)
                        {
                            this.buySubSelectState = i;
                            break;
                        }
                    }
                }
                if (this.buySubSelectState == -1)
                {
                    // Entry 0 is chosen so that the later indexing into skillTreeOBJ has a valid
                    // index.
                    this.buySubSelectState = 0;
                }
            }
            this.myBattleSkillState = 0;
        }
        else
        {
            this.buyBaseSelectState = -1;
            this.buySubSelectState = -1;
            this.myBattleSkillState = 0;
        }
        this.TabChange();
        if (this.skillBuyListOBJ.Count > 0)
        {
            // The list mark is placed at row myBattleSkillState, which was just set to 0, so it
            // lands on the first row.
            Vector3 localPosition = this.skillBuyListOBJ[this.myBattleSkillState].transform.localPosition;
            GameObject selectMark = this.transform.FindChild("SkillBox/Select").gameObject;
            selectMark.transform.localPosition = new Vector3(selectMark.transform.localPosition.x, localPosition.y, selectMark.transform.localPosition.z);
            selectMark.SetActive(true);
            localPosition = this.skillTreeOBJ[this.buySubSelectState].transform.localPosition;
            selectMark = this.transform.FindChild("My_Skill/Select").gameObject;
            selectMark.transform.localPosition = new Vector3(localPosition.x, selectMark.transform.localPosition.y, selectMark.transform.localPosition.z);
            selectMark.SetActive(true);
        }
        else
        {
            GameObject selectMark = this.transform.FindChild("SkillBox/Select").gameObject;
            selectMark.SetActive(false);
            selectMark = this.transform.FindChild("My_Skill/Select").gameObject;
            selectMark.SetActive(false);
        }
        this.ResetLeanSkillButtonActive();
    }

    /// <summary>
    /// Shows the learn button only when the selected entry can be learned now. For an active base
    /// entry, the owned level must be below the cap LV - ReqLV + 1: with character level 10 and
    /// ReqLV 8 the cap is 3, so level 2 shows the button and level 3 hides it. An active upgrade
    /// needs the base slot filled, no owned skill matching the entry, and the base entry's ReqLV
    /// met. A passive entry needs only that its code is not owned and the ReqLV is met.
    /// </summary>
    private void ResetLeanSkillButtonActive()
    {
        Transform learnButton = this.transform.FindChild("Btn_Learn");
        if (learnButton != null)
        {
            int nAssistSkillCnt;
            if (this.TabState == 0)
            {
                nAssistSkillCnt = this.buyBaseSelectState * 5;
                Net.BuySkillList baseEntry = NetDataManager.Instance.skillActiveBuyList[nAssistSkillCnt];
                int index = 0;
                for (int j = 0; j < NetDataManager.Instance.myActiveSkillCode[gamemanager.Instance.localplayer.player].Count; j++)
                {
                    if (NetDataManager.Instance.myActiveSkillCode[gamemanager.Instance.localplayer.player][j] == baseEntry.SkillCode)
                    {
                        index = j;
                        break;
                    }
                }
                // True while the character is still below the base entry's required level.
                bool _bIsReqLV = (baseEntry.ReqLV > NetDataManager.Instance.playCharacter.LV) ? true : false;
                if (this.buySubSelectState == 0)
                {
                    // Owned levels are stored by tree position, like owned codes.
                    int ownedLevel = NetDataManager.Instance.myActiveSkillLevel[gamemanager.Instance.localplayer.player][this.buyBaseSelectState];
                    int levelCap = (NetDataManager.Instance.playCharacter.LV - baseEntry.ReqLV) + 1;
                    if (!_bIsReqLV && (ownedLevel < levelCap))
                    {
                        learnButton.gameObject.SetActive(true);
                    }
                    else
                    {
                        learnButton.gameObject.SetActive(false);
                    }
                }
                else
                {
                    bool notOwned = true;
                    nAssistSkillCnt = this.buyBaseSelectState * 5;
                    nAssistSkillCnt += this.buySubSelectState;
                    skillinfo info = DataLoader.m_CharacterSkill.GetCharacterSkill().GetSkill(NetDataManager.Instance.skillActiveBuyList[nAssistSkillCnt].SkillCode);
                    for (int k = 0; k < NetDataManager.Instance.myActiveSkillCode[gamemanager.Instance.localplayer.player].Count; k++)
                    {
                        if (NetDataManager.Instance.myActiveSkillCode[gamemanager.Instance.localplayer.player][k] != 0)
                        {
                            skillinfo ownedInfo = DataLoader.m_CharacterSkill.GetCharacterSkill().GetSkill(NetDataManager.Instance.myActiveSkillCode[gamemanager.Instance.localplayer.player][k]);
                            // This is a reference comparison, so when both lookups return null
                            // they count as equal and the button is hidden.
                            if (info == ownedInfo)
                            {
                                notOwned = false;
                                break;
                            }
                        }
                    }
                    // The Count check keeps the index in range when there are fewer owned slots
                    // than trees.
                    if ((((NetDataManager.Instance.myActiveSkillCode[gamemanager.Instance.localplayer.player].Count > this.buyBaseSelectState) && (NetDataManager.Instance.myActiveSkillCode[gamemanager.Instance.localplayer.player][this.buyBaseSelectState] != 0)) && notOwned) && !_bIsReqLV)
                    {
                        learnButton.gameObject.SetActive(true);
                    }
                    else
                    {
                        learnButton.gameObject.SetActive(false);
                    }
                }
            }
            else if (this.TabState == 1)
            {
                nAssistSkillCnt = this.buyBaseSelectState * 4;
                Net.BuySkillList baseEntry = NetDataManager.Instance.skillPasiveBuyList[nAssistSkillCnt];
                bool _bIsReqLV = (baseEntry.ReqLV > NetDataManager.Instance.playCharacter.LV) ? true : false;
                bool notOwned = true;
                nAssistSkillCnt = this.buyBaseSelectState * 4;
                nAssistSkillCnt += this.buySubSelectState;
                for (int i = 0; i < NetDataManager.Instance.myPasiveSkillCode[gamemanager.Instance.localplayer.player].Count; i++)
                {
                    if (NetDataManager.Instance.myPasiveSkillCode[gamemanager.Instance.localplayer.player][i] != 0)
                    {
                        if (NetDataManager.Instance.skillPasiveBuyList[nAssistSkillCnt].SkillCode == NetDataManager.Instance.myPasiveSkillCode[gamemanager.Instance.localplayer.player][i])
                        {
                            notOwned = false;
                            break;
                        }
                    }
                }
                if (notOwned && !_bIsReqLV)
                {
                    learnButton.gameObject.SetActive(true);
                }
                else
                {
                    learnButton.gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Moves the list mark to the selected row; buyBaseSelectState must be a valid row whenever
    /// rows exist.
    /// </summary>
    private void ResetLeanSkillSelectImage()
    {
        if (this.skillBuyListOBJ.Count != 0)
        {
            GameObject selectMark = this.transform.FindChild("SkillBox/Select").gameObject;
            Vector3 localPosition = this.skillBuyListOBJ[this.buyBaseSelectState].transform.localPosition;
            selectMark.transform.localPosition = new Vector3(selectMark.transform.localPosition.x, localPosition.y, selectMark.transform.localPosition.z);
            selectMark.SetActive(true);
        }
    }

    /// <summary>
    /// Shows or hides a tree's plus button with the same level-cap rule used for the base entry in
    /// ResetLeanSkillButtonActive. It reads the active lists and hides the button on other tabs.
    /// </summary>
    private void ResetPluseSkillbuttonActive(GameObject _go, int _buylistindex)
    {
        if (this.TabState != 0)
        {
            _go.gameObject.SetActive(false);
            return;
        }
        // Example: _buylistindex 3 reads active buy entry 15, the base of the fourth tree.
        int index = _buylistindex * 5;
        Net.BuySkillList baseEntry = NetDataManager.Instance.skillActiveBuyList[index];
        int ownedSlot = 0;
        for (int i = 0; i < NetDataManager.Instance.myActiveSkillCode[gamemanager.Instance.localplayer.player].Count; i++)
        {
            if (NetDataManager.Instance.myActiveSkillCode[gamemanager.Instance.localplayer.player][i] == baseEntry.SkillCode)
            {
                ownedSlot = i;
                break;
            }
        }
        bool _bIsReqLV = (baseEntry.ReqLV > NetDataManager.Instance.playCharacter.LV) ? true : false;
        int ownedLevel = NetDataManager.Instance.myActiveSkillLevel[gamemanager.Instance.localplayer.player][_buylistindex];
        // Example: character level 6 and ReqLV 6 give a cap of 1, so the button shows only while
        // the owned level is 0.
        int levelCap = (NetDataManager.Instance.playCharacter.LV - baseEntry.ReqLV) + 1;
        if (!_bIsReqLV && (ownedLevel < levelCap))
        {
            _go.gameObject.SetActive(true);
        }
        else
        {
            _go.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Collects children named BtnName followed by 0, 1, 2 and so on up to childCount - 1, renames
    /// each to the plain BtnName so OnClick can match it, and stores the suffix in Count. A missing
    /// suffix leaves a gap: with SkillList0 and SkillList2 present, the list holds two objects
    /// whose Count values are 0 and 2. Only children with a Collider get a click handler.
    /// </summary>
    public List<GameObject> SetChildBtnList(GameObject Parant, string BtnName)
    {
        List<GameObject> buttons = new List<GameObject>();
        for (int i = 0; i < Parant.transform.childCount; i++)
        {
            if (Parant.transform.FindChild(BtnName + i) != null)
            {
                GameObject child = Parant.transform.FindChild(BtnName + i).gameObject;
                child.name = BtnName;
                if (child.GetComponent<Collider>() != null)
                {
                    UIEventListenerSM.Get(child).onClick += new UIEventListener.VoidDelegate(this.OnClick);
                    UIEventListenerSM.Get(child).Count = i;
                }
                buttons.Add(child);
            }
        }
        return buttons;
    }

    /// <summary>
    /// Redraws the tree rows. Every row is hidden, and then each row that has a tree with a base
    /// skill is filled and shown again. A row whose base required level is above the character
    /// level gets the Black overlay, the "_gr" icon and a gray tint. On the active tab the name
    /// shows the owned level and the status label names the owned upgrade, or text 100563 when
    /// nothing or only the base is owned; on the passive tab the owned code, or else the base code,
    /// picks the tier name and icon.
    /// </summary>
    private void SkillBuyListReset()
    {
        Transform skillBox = base.transform.FindChild("SkillBox");
        for (int i = 0; i < this.skillBuyListOBJ.Count; i++)
        {
            this.skillBuyListOBJ[i].SetActive(false);
        }
        for (int j = 0; j < this.skilBuyList.Count; j++)
        {
            if (this.skillBuyListOBJ.Count > j)
            {
                if (this.skillBuyListOBJ[j] != null)
                {
                    if (this.skilBuyList[j].baseSkill == null)
                    {
                        this.skillBuyListOBJ[j].transform.FindChild("Skill/Skill").GetComponent<UITexture>().mainTexture = base.LoadTexture("Icon/None");
                        this.skillBuyListOBJ[j].transform.FindChild("Name0").GetComponent<UILabel>().text = string.Empty;
                    }
                    else
                    {
                        if ((this.skillBuyListPlusOBJ.Count > j) && (this.skillBuyListPlusOBJ[j] != null))
                        {
                            this.ResetPluseSkillbuttonActive(this.skillBuyListPlusOBJ[j], j);
                        }
                        int index = 0;
                        Net.BuySkillList baseEntry = new Net.BuySkillList();
                        if (this.TabState == 0)
                        {
                            // A tree whose base entry would lie past the buy list leaves its row
                            // hidden.
                            index = j * 5;
                            if (index >= NetDataManager.Instance.skillActiveBuyList.Count)
                            {
                                continue;
                            }
                            baseEntry = NetDataManager.Instance.skillActiveBuyList[index];
                        }
                        else if (this.TabState == 1)
                        {
                            index = j * 4;
                            if (index >= NetDataManager.Instance.skillPasiveBuyList.Count)
                            {
                                continue;
                            }
                            baseEntry = NetDataManager.Instance.skillPasiveBuyList[index];
                        }
                        bool isLevelMet = (baseEntry.ReqLV <= NetDataManager.Instance.playCharacter.LV) ? true : false;
                        if (isLevelMet)
                        {
                            this.skillBuyListOBJ[j].transform.FindChild("Black").gameObject.SetActive(false);
                        }
                        else
                        {
                            this.skillBuyListOBJ[j].transform.FindChild("Black").gameObject.SetActive(true);
                        }
                        UITexture icon = this.skillBuyListOBJ[j].transform.FindChild("Skill/Skill").GetComponent<UITexture>();
                        bool isOwned = false;
                        if (NetDataManager.Instance.myActiveSkillCode[gamemanager.Instance.localplayer.player].Count <= j)
                        {
                            isOwned = false;
                        }
                        else if (this.TabState == 0)
                        {
                            if (NetDataManager.Instance.myActiveSkillCode[gamemanager.Instance.localplayer.player][j] != 0)
                            {
                                isOwned = true;
                            }
                        }
                        else if (NetDataManager.Instance.myPasiveSkillCode[gamemanager.Instance.localplayer.player][j] != 0)
                        {
                            isOwned = true;
                        }
                        if (!isLevelMet)
                        {
                            string filepath = this.skilBuyList[j].baseSkill.iconname + "_gr";
                            icon.mainTexture = base.LoadTexture("Icon/" + filepath);
                        }
                        else
                        {
                            icon.mainTexture = base.LoadTexture("Icon/" + this.skilBuyList[j].baseSkill.iconname);
                        }
                        // Gray tint for rows whose required level is not met, white otherwise.
                        Color color = isLevelMet ? Color.white : Color.gray;
                        icon.color = color;
                        skillinfo info = this.skilBuyList[j].baseSkill;
                        if (this.TabState == 0)
                        {
                            int id = this.skilBuyList[j].baseSkill.id;
                            int ownedLevel = NetDataManager.Instance.myActiveSkillLevel[gamemanager.Instance.localplayer.player][j];
                            SkillLevel data = DataLoader.m_SkillLevelList.GetData(id);
                            if (ownedLevel > 0)
                            {
                                this.skillBuyListOBJ[j].transform.FindChild("Name0").GetComponent<UILabel>().text = info.name + " Lv" + ownedLevel;
                            }
                            else
                            {
                                this.skillBuyListOBJ[j].transform.FindChild("Name0").GetComponent<UILabel>().text = info.name;
                            }
                            string upgradeName = BiLocalization.Get(100563);
                            for (int i = 0; i < this.skilBuyList[j].skillInfoList.Count; i++)
                            {
                                if (NetDataManager.Instance.myActiveSkillCode[gamemanager.Instance.localplayer.player][j] == this.skilBuyList[j].skillInfoList[i].id)
                                {
                                    upgradeName = this.skilBuyList[j].skillInfoList[i].name;
                                    icon.mainTexture = base.LoadTexture("Icon/" + this.skilBuyList[j].skillInfoList[i].iconname);
                                    // SkillTreeReset runs here for each row with a matching owned
                                    // code, redrawing the tree panel for the current selection.
                                    this.SkillTreeReset();
                                    break;
                                }
                            }
                            // Owning the base itself shows the same text as owning nothing.
                            if (NetDataManager.Instance.myActiveSkillCode[gamemanager.Instance.localplayer.player][j] == this.skilBuyList[j].baseSkill.id)
                            {
                                upgradeName = BiLocalization.Get(100563);
                            }
                            this.skillBuyListOBJ[j].transform.FindChild("SpeStatus").GetComponent<UILabel>().gameObject.SetActive(true);
                            this.skillBuyListOBJ[j].transform.FindChild("SpeStatus").GetComponent<UILabel>().text = upgradeName;
                        }
                        else
                        {
                            int code = baseEntry.SkillCode;
                            // A passive slot above 0 shows the owned code's tier; otherwise the
                            // base entry's tier is shown.
                            if (NetDataManager.Instance.myPasiveSkillCode[gamemanager.Instance.localplayer.player][j] > 0)
                            {
                                code = NetDataManager.Instance.myPasiveSkillCode[gamemanager.Instance.localplayer.player][j];
                            }
                            PassiveSkillInfo passiveSkill = DataLoader.m_CharacterSkill.GetPassiveSkill(code);
                            if (passiveSkill != null)
                            {
                                this.skillBuyListOBJ[j].transform.FindChild("Name0").GetComponent<UILabel>().text = passiveSkill.tiername;
                                if (NetDataManager.Instance.myPasiveSkillCode[gamemanager.Instance.localplayer.player][j] == 0)
                                {
                                    this.skillBuyListOBJ[j].transform.FindChild("SpeStatus").GetComponent<UILabel>().gameObject.SetActive(true);
                                    this.skillBuyListOBJ[j].transform.FindChild("SpeStatus").GetComponent<UILabel>().text = BiLocalization.Get(100563);
                                }
                                else
                                {
                                    this.skillBuyListOBJ[j].transform.FindChild("SpeStatus").GetComponent<UILabel>().gameObject.SetActive(true);
                                    this.skillBuyListOBJ[j].transform.FindChild("SpeStatus").GetComponent<UILabel>().text = passiveSkill.name;
                                }
                                icon.mainTexture = base.LoadTexture("Icon/" + passiveSkill.tiericon);
                            }
                        }
                        this.skillBuyListOBJ[j].SetActive(true);
                    }
                }
                continue;
            }
        }
    }

    /// <summary>
    /// Redraws the slot icons of the selected tree and the detail labels for the selected entry.
    /// Slot 4 is shown on the active tab and hidden on the passive tab, whose trees have four
    /// entries. Each icon starts empty and then gets the full icon when its entry is the tree's
    /// owned one (or, on the active tab, for slot 0 whenever the base slot is filled), or the "_gr"
    /// icon otherwise. The labels show name with level, required level, price and the intro text
    /// filled with CalcSkillInfo's numbers, and then the list mark and learn button are refreshed.
    /// </summary>
    private void SkillTreeReset()
    {
        int i;
        for (i = 0; i < this.skillTreeOBJ.Count; i++)
        {
            if (this.TabState == 0)
            {
                if (i == 4)
                {
                    this.skillTreeOBJ[i].SetActive(true);
                }
            }
            else if ((this.TabState == 1) && (i == 4))
            {
                this.skillTreeOBJ[i].SetActive(false);
            }
        }
        int slotCount = (this.TabState == 1) ? 4 : this.skillTreeOBJ.Count;
        for (i = 0; i < this.skillTreeOBJ.Count; i++)
        {
            Transform skillSlot = this.skillTreeOBJ[i].transform.FindChild("Skill");
            UITexture texture = skillSlot.GetComponent<UITexture>();
            texture.mainTexture = base.LoadTexture("Icon/NoneIcon");
            if (this.buyBaseSelectState == -1)
            {
                // With no tree selected every slot stays empty.
                continue;
            }
            if ((this.TabState == 1) && (i == 4))
            {
                break;
            }
            // Icons stay empty until the active owned list for the local player has arrived.
            if (!NetDataManager.Instance.myActiveSkillCode.ContainsKey(gamemanager.Instance.localplayer.player))
            {
                continue;
            }
            if (this.TabState == 0)
            {
                if ((i == 0) && (NetDataManager.Instance.myActiveSkillCode[gamemanager.Instance.localplayer.player][this.buyBaseSelectState] != 0))
                {
                    texture.mainTexture = base.LoadTexture("Icon/" + this.skilBuyList[this.buyBaseSelectState].skillInfoList[i].iconname);
                }
                else if (NetDataManager.Instance.myActiveSkillCode[gamemanager.Instance.localplayer.player][this.buyBaseSelectState] == this.skilBuyList[this.buyBaseSelectState].skillInfoList[i].id)
                {
                    texture.mainTexture = base.LoadTexture("Icon/" + this.skilBuyList[this.buyBaseSelectState].skillInfoList[i].iconname);
                }
                else
                {
                    string filepath = this.skilBuyList[this.buyBaseSelectState].skillInfoList[i].iconname + "_gr";
                    texture.mainTexture = base.LoadTexture("Icon/" + filepath);
                }
            }
            else if (NetDataManager.Instance.myPasiveSkillCode[gamemanager.Instance.localplayer.player][this.buyBaseSelectState] == this.skilBuyList[this.buyBaseSelectState].skillInfoList[i].id)
            {
                texture.mainTexture = base.LoadTexture("Icon/" + this.skilBuyList[this.buyBaseSelectState].skillInfoList[i].iconname);
            }
            else
            {
                string filepath = this.skilBuyList[this.buyBaseSelectState].skillInfoList[i].iconname + "_gr";
                texture.mainTexture = base.LoadTexture("Icon/" + filepath);
            }
        }
        string _skillName = string.Empty;
        string levelText = string.Empty;
        string _intro = string.Empty;
        int price = 0;
        int reqLevel = 0;
        if ((this.buyBaseSelectState != -1) && (this.buySubSelectState != -1))
        {
            // CalcSkillInfo gets the result of Clone, not the entry stored in skilBuyList,
            // together with the owned level; passive entries get level 0.
            skillinfo _info = this.skilBuyList[this.buyBaseSelectState].skillInfoList[this.buySubSelectState].Clone();
            int lev = 0;
            if (this.TabState == 0)
            {
                lev = NetDataManager.Instance.myActiveSkillLevel[gamemanager.Instance.localplayer.player][this.buyBaseSelectState];
            }
            DataLoader.m_CharacterSkill.CalcSkillInfo(_info, lev);
            if (_info != null)
            {
                _skillName = _info.name;
                _intro = _info.intro;
                price = _info.price;
                if (lev > 0)
                {
                    levelText = "Lv." + lev.ToString();
                }
                int nAssistSkillCnt = 0;
                Net.BuySkillList buyEntry = null;
                if (this.TabState == 0)
                {
                    nAssistSkillCnt = this.buyBaseSelectState * 5;
                    nAssistSkillCnt += this.buySubSelectState;
                    buyEntry = NetDataManager.Instance.skillActiveBuyList[nAssistSkillCnt];
                    // On the active tab the buy entry's price replaces the skill's price, and the
                    // passive tab keeps the skill's own price.
                    price = buyEntry.Price;
                    // Example: ReqLV 5 with owned level 2 shows 7.
                    reqLevel = buyEntry.ReqLV + lev;
                }
                else if (this.TabState == 1)
                {
                    nAssistSkillCnt = this.buyBaseSelectState * 4;
                    nAssistSkillCnt += this.buySubSelectState;
                    buyEntry = NetDataManager.Instance.skillPasiveBuyList[nAssistSkillCnt];
                    reqLevel = buyEntry.ReqLV;
                }
            }
            Transform labelRoot = this.transform.FindChild("Label");
            if (labelRoot != null)
            {
                labelRoot.FindChild("Lab_Name").GetComponent<UILabel>().text = _skillName + levelText;
                labelRoot.FindChild("Lab_Name").GetComponent<UILabel>().MakePixelPerfect();
                labelRoot.gameObject.SetActive(true);
                labelRoot.FindChild("Status/Status_Count/Count0").GetComponent<UILabel>().text = reqLevel.ToString();
                // Negative prices are shown as 0.
                if (price < 0)
                {
                    price = 0;
                }
                labelRoot.FindChild("Status/Status_Count/Count1").GetComponent<UILabel>().text = price.ToString();
                // With a nonzero DamageRate the intro's {0} is the rate and {1} to {3} are the
                // three effect values; otherwise {0} to {2} are the effect values. nEffectValue
                // needs at least three entries.
                if (_info.DamageRate != 0f)
                {
                    StringBuilder builder = new StringBuilder().AppendFormat(_intro, new object[] { _info.DamageRate, _info.nEffectValue[0], _info.nEffectValue[1], _info.nEffectValue[2] });
                    string wordText = builder.ToString();
                    labelRoot.FindChild("Status/Word").GetComponent<UILabel>().text = wordText;
                }
                else
                {
                    StringBuilder builder = new StringBuilder().AppendFormat(_intro, new object[] { _info.nEffectValue[0], _info.nEffectValue[1], _info.nEffectValue[2] });
                    string wordText = builder.ToString();
                    labelRoot.FindChild("Status/Word").GetComponent<UILabel>().text = wordText;
                }
            }
            this.ResetLeanSkillSelectImage();
            this.ResetLeanSkillButtonActive();
        }
    }

    /// <summary>
    /// Button state 0 empties every battle slot and then calls BattleSkillSet; any other state
    /// changes nothing.
    /// </summary>
    private void SkillRemovePopUpClickOn(int state)
    {
        if (state == 0)
        {
            for (int i = 0; i < this.battleSkillList.Count; i++)
            {
                this.battleSkillList[i] = 0;
            }
            this.BattleSkillSet();
        }
    }

    /// <summary>
    /// Redraws the rows, the tree panel and the battle loadout for the current tab and hides the
    /// tree mark, while any TabState other than 0 or 1 redraws nothing. skilBuyList must already
    /// match TabState, as Reset makes sure by rebuilding it first.
    /// </summary>
    protected void TabChange()
    {
        if (this.TabState == 0)
        {
            this.SkillBuyListReset();
            this.SkillTreeReset();
            GameObject selectMark = this.transform.FindChild("My_Skill/Select").gameObject;
            selectMark.SetActive(false);
            // BattleSkillSet redraws through MyBattleSkillReset only when stored data exists, and
            // the next call covers the case where it returned early.
            this.BattleSkillSet();
            this.MyBattleSkillReset();
        }
        else if (this.TabState == 1)
        {
            this.SkillBuyListReset();
            this.SkillTreeReset();
            GameObject selectMark = this.transform.FindChild("My_Skill/Select").gameObject;
            selectMark.SetActive(false);
            this.BattleSkillSet();
            this.MyBattleSkillReset();
        }
    }

    /// <summary>
    /// Groups the current tab's buy list into trees: consecutive entries whose skill data resolves
    /// are packed five at a time (active) or four at a time (passive), and the first of each group
    /// becomes baseSkill. Entries without data are skipped without advancing the group, and a last
    /// group shorter than the size is dropped: 12 resolved active entries give two trees and leave
    /// two unused. Tree positions match the base*5 or base*4 offsets used elsewhere only while
    /// every entry resolves.
    /// </summary>
    private void skillBuyListDataSet()
    {
        this.skilBuyList.Clear();
        int groupCount = 0;
        SkillTree tree = new SkillTree();
        if (this.TabState == 0)
        {
            for (int i = 0; i < NetDataManager.Instance.skillActiveBuyList.Count; i++)
            {
                skillinfo info = DataLoader.m_CharacterSkill.GetCharacterSkill().GetSkill(NetDataManager.Instance.skillActiveBuyList[i].SkillCode);
                if (info != null)
                {
                    if (groupCount == 0)
                    {
                        // Each group starts a new SkillTree, and the tree is added only once it is
                        // full.
                        tree = new SkillTree {
                            baseSkill = info
                        };
                    }
                    tree.skillInfoList.Add(info);
                    groupCount++;
                    if (groupCount == 5)
                    {
                        groupCount = 0;
                        this.skilBuyList.Add(tree);
                    }
                    continue;
                }
            }
        }
        else
        {
            for (int j = 0; j < NetDataManager.Instance.skillPasiveBuyList.Count; j++)
            {
                skillinfo info = this.PassiveSkillinfoLoad(NetDataManager.Instance.skillPasiveBuyList[j].SkillCode);
                if (info != null)
                {
                    if (groupCount == 0)
                    {
                        tree = new SkillTree {
                            baseSkill = info
                        };
                    }
                    tree.skillInfoList.Add(info);
                    groupCount++;
                    if (groupCount == 4)
                    {
                        groupCount = 0;
                        this.skilBuyList.Add(tree);
                    }
                    continue;
                }
            }
        }
    }

    /// <summary>
    /// Fetches what is missing, one request per call: the active buy list first, by the character's
    /// Job, then the owned lists with Readtype 1 if the local player's active or passive entry is
    /// absent. It returns false after sending a request. When both are cached it redraws through
    /// Reset and returns true. Each answer comes back through OnRecivePacket, which calls this
    /// again.
    /// </summary>
    private bool RequsetData()
    {
        if (NetDataManager.Instance.skillActiveBuyList.Count == 0)
        {
            Net.PacketSkillBuyListReq packet = new Net.PacketSkillBuyListReq {
                Job = NetDataManager.Instance.playCharacter.Job
            };
            Networker.Instance.mIOCPClient.send(packet, false);
            return false;
        }
        if (!NetDataManager.Instance.myActiveSkillCode.ContainsKey(gamemanager.Instance.localplayer.player) || !NetDataManager.Instance.myPasiveSkillCode.ContainsKey(gamemanager.Instance.localplayer.player))
        {
            Net.PacketSkillOwnListReq ownListPacket = new Net.PacketSkillOwnListReq {
                CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX,
                Readtype = 1
            };
            Networker.Instance.mIOCPClient.send(ownListPacket, false);
            return false;
        }
        this.Reset();
        return true;
    }
}
