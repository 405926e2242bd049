/*
 * SkillTree pairs a base skill with a list of skill entries. SkillUI registers its buttons and
 * keeps a "clicked once" flag for each child of the slot panel, stored through BiUtil under
 * publish type + "_" + GateWayIDX + "_SkillUI_bClicked_" + slot name, so flags are separate per
 * publish type and gateway. RebuildBySkillUIbClicked shows a slot's "new" child while its flag is
 * false; Save sets a flag, Reset clears all of them, and both then rebuild.
 */
using UnityEngine;
using System.Collections.Generic;




/// <summary>
/// baseSkill starts null and skillInfoList starts empty.
/// </summary>
class SkillTree
{
    public skillinfo baseSkill;
    
    public List<skillinfo> skillInfoList = new List<skillinfo>();
}

internal class SkillUI : GamePopupUI
{
    Dictionary<string, bool> SkillUI_bClicked = new Dictionary<string, bool>();

    /// <summary>
    /// Both panels are registered, then the flags are loaded, then the badges are built, all before
    /// base.Init.
    /// </summary>
    public override void Init()
    {
        GameObject objBtn = this.transform.FindChild("BtnPanel").gameObject;
        SetChildBtn(objBtn);
        GameObject objSlot = this.transform.FindChild("StartPanel/BtnPanel/SlotPanel").gameObject;
        SetChildBtn(objSlot);
        SetSkillUIbClickedDicBtn(objSlot);
        RebuildBySkillUIbClicked();

        base.Init();
    }

    public override void OnClick(GameObject go)
    {
        int count = UIEventListenerSM.Get(go).Count;

        base.OnClick(go);
    }
    /// <summary>
    /// 스킬 확장하기위한 SkillUIbClicked Dictionary 초기화입니다.
    /// </summary>
    public void SetSkillUIbClickedDicBtn(GameObject parant)
    {
        // Cleared first so a second Init does not make Add throw; two slot children sharing a name
        // would still throw.
        SkillUI_bClicked.Clear();
        for (int i = 0; i < parant.transform.childCount; i++)
        {
            string sKey = parant.transform.GetChild(i).gameObject.name;
            bool bData = 1 == BiUtil.GetInt(DqGlobal.ePublishType.ToString() + "_" + NetDataManager.Instance.GateWayIDX.ToString() + "_SkillUI_bClicked_" + sKey, 0) ? true : false;
            SkillUI_bClicked.Add(sKey, bData);
        }
    }

    /// <summary>
    /// SkillUI_bClicked ui 클릭여부 를 반환합니다. Key는 ui의 name 입니다. 미리 Dictionary에 값을 set 해서 사용하세요
    /// </summary>
    /// <param name="obj"></param>
    /// <returns></returns>
    public bool GetSkillUIbClicked(GameObject obj)
    {
        bool result = false;
        if (SkillUI_bClicked.ContainsKey(obj.name)) SkillUI_bClicked.TryGetValue(obj.name, out result);
        return result;
    }

    /// <summary>
    /// 스킬 확장하기위한 SkillUIbClicked 저장입니다.
    /// </summary>
    public void SaveSkillUIbClicked(GameObject obj)
    {
        // Writes 1 and rebuilds only on the false-to-true change, so repeat saves of a marked slot
        // do nothing.
        if (SkillUI_bClicked.ContainsKey(obj.name))
        {
            bool old_data = false;
            SkillUI_bClicked.TryGetValue(obj.name, out old_data);
            if (false == old_data)
            {
                old_data = true;
                SkillUI_bClicked.Remove(obj.name);
                SkillUI_bClicked.Add(obj.name, old_data);
                BiUtil.SetInt(DqGlobal.ePublishType.ToString() + "_" + NetDataManager.Instance.GateWayIDX.ToString() + "_SkillUI_bClicked_" + obj.name, old_data ? 1 : 0);
                RebuildBySkillUIbClicked();
            }
        }
    }

    /// <summary>
    /// 스킬 클릭여부 리셋
    /// </summary>
    void ResetSkillUIbClicked()
    {
        // Only slots that are current children, are in the map and are marked true are set back to
        // false and stored as 0; the badges are rebuilt once at the end either way.
        Transform Btn_downBack = this.transform.FindChild("StartPanel/BtnPanel/SlotPanel");
        for (int i = 0; i < Btn_downBack.childCount; i++)
        {
            string sKey = Btn_downBack.GetChild(i).gameObject.name;
            if (SkillUI_bClicked.ContainsKey(sKey))
            {
                bool bData = false;
                SkillUI_bClicked.TryGetValue(sKey, out bData);
                if (bData)
                {
                    bData = false;
                    SkillUI_bClicked.Remove(sKey);
                    SkillUI_bClicked.Add(sKey, bData);
                    BiUtil.SetInt(DqGlobal.ePublishType.ToString() + "_" + NetDataManager.Instance.GateWayIDX.ToString() + "_SkillUI_bClicked_" + sKey, bData ? 1 : 0);
                }
            }
        }
        RebuildBySkillUIbClicked();
    }

    void RebuildBySkillUIbClicked()
    {
        Transform Btn_downBack = this.transform.FindChild("StartPanel/BtnPanel/SlotPanel");

        // Slots without a "new" child are skipped, and slot names missing from the map count as
        // not clicked, so their badge shows.
        for (int i = 0; i < Btn_downBack.childCount; i++)
        {
            if (GetSkillUIbClicked(Btn_downBack.GetChild(i).gameObject))
            {
                if (null != Btn_downBack.GetChild(i).FindChild("new"))
                {
                    Btn_downBack.GetChild(i).FindChild("new").gameObject.SetActive(false);
                }
            }
            else
            {
                if (null != Btn_downBack.GetChild(i).FindChild("new"))
                {
                    Btn_downBack.GetChild(i).FindChild("new").gameObject.SetActive(true);
                }
            }
        }
    }
}
