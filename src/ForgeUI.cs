using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

#if UNITY_EDITOR
using UnityEditor;
#endif

class ForgeUI : GamePopupUI
{
    private Dictionary<string, bool> ForgeUI_bClicked = new Dictionary<string, bool>();
    private Transform ServerEventEnchentIcon = null;
    private Transform ServerEventEquipShopIcon = null;


    // override funcs

    public override bool IsFullUI()
    {
        return true;
    }

    public override void Init()
    {
        BtnSet();

        base.Init();

        if (transform.FindChild("Btn_Rhm-Kind/Rhm1/Event") != null)
        {
            ServerEventEnchentIcon = transform.FindChild("Btn_Rhm-Kind/Rhm1/Event");
        }

        if (transform.FindChild("Btn_Rhm-Kind/Rhm5/Event") != null)
        {
            ServerEventEquipShopIcon = transform.FindChild("Btn_Rhm-Kind/Rhm5/Event");
        }

        LiveEventInfo();

        // 이전에 클릭한 버튼이른지 바로미터 체크
        SetForgeUIbClickedDicBtnList(transform.FindChild("Btn_Rhm-Kind").gameObject);

        RebuildByForgeUIbClickedList();
    }

    private void BtnSet()
    {
        Transform Asset = transform.FindChild("Asset");

        Transform KindBtn = transform.FindChild("Btn_Rhm-Kind");

        GameObject Gem = transform.FindChild("Asset/Gem/GemButton").gameObject;
        GameObject Gold = transform.FindChild("Asset/Gold/GoldButton").gameObject;

        SetChildBtn(Asset.gameObject);
        SetChildBtn(KindBtn.gameObject);

        UIEventListenerSM.Get(Gem).onClick = OnClick;
        UIEventListenerSM.Get(Gold).onClick = OnClick;
    }

    public override void OnTranslation()
    {
        base.OnTranslation();

        if (transform.FindChild("Title/Label") != null)
        {
            transform.FindChild("Title/Label").GetComponent<UILabel>().text = BiLocalization.Get(100875);
        }
        if (transform.FindChild("Btn_Rhm-Kind/Rhm1/Sprite") != null)
        {
            transform.FindChild("Btn_Rhm-Kind/Rhm1/Sprite").GetComponent<UILabel>().text = BiLocalization.Get(100841);
        }
        if (transform.FindChild("Btn_Rhm-Kind/Rhm2/Sprite") != null)
        {
            transform.FindChild("Btn_Rhm-Kind/Rhm2/Sprite").GetComponent<UILabel>().text = BiLocalization.Get(100879);
        }
        if (transform.FindChild("Btn_Rhm-Kind/Rhm3/Sprite") != null)
        {
            transform.FindChild("Btn_Rhm-Kind/Rhm3/Sprite").GetComponent<UILabel>().text = BiLocalization.Get(100878);
        }
        if (transform.FindChild("Btn_Rhm-Kind/Rhm4/Sprite") != null)
        {
            transform.FindChild("Btn_Rhm-Kind/Rhm4/Sprite").GetComponent<UILabel>().text = BiLocalization.Get(100863);
        }
        if (transform.FindChild("Btn_Rhm-Kind/Rhm5/Sprite") != null)
        {
            transform.FindChild("Btn_Rhm-Kind/Rhm5/Sprite").GetComponent<UILabel>().text = BiLocalization.Get(100854);
        }
        
        transform.FindChild("Asset/Dialbox/Label").GetComponent<UILabel>().text = BiLocalization.Get(100889);
        transform.FindChild("Asset/P_MessageBox/Message").GetComponent<UILabel>().text = BiLocalization.Get(201120);
        transform.FindChild("Guide/Word").GetComponent<UILabel>().text = BiLocalization.Get(201310);
        transform.FindChild("Guide/Name").GetComponent<UILabel>().text = BiLocalization.Get(100877);
    }

    public override void OnClick(GameObject go)
    {
        switch (go.name)
        {
            case "Rhm1":
                #region TUTORIAL
                if (TutorialManager.Instance.bTutorialMode && TutorialManager.Instance.Step == (int)TutorialStepType.OPEN_ENCHANT)
                {
                    TutorialManager.Instance.SendFINISHED_thisState();
                }
                #endregion

                BiSingleton<UIMgr>.Instance.OpenPopUp("EnchentEquipUI", true);
                SaveForgeUIbClickedList(go);
                break;
            case "Rhm2":
                #region TUTORIAL
                if (TutorialManager.Instance.bTutorialMode && TutorialManager.Instance.Step == (int)TutorialStepType.OPEN_ITEM_MIX)
                {
                    TutorialManager.Instance.SendFINISHED_thisState();
                }
                #endregion

                BiSingleton<UIMgr>.Instance.OpenPopUp("ItemMixUI", true);
                SaveForgeUIbClickedList(go);
                break;
            case "Rhm3":
                #region TUTORIAL
                if (TutorialManager.Instance.bTutorialMode && TutorialManager.Instance.Step == (int)TutorialStepType.OPEN_WORK)
                {
                    TutorialManager.Instance.SendFINISHED_thisState();
                }
                #endregion

                BiSingleton<UIMgr>.Instance.OpenPopUp("WorkEquipUI", true);
                SaveForgeUIbClickedList(go);
                break;
            case "Rhm4":
                #region TUTORIAL
                if (TutorialManager.Instance.bTutorialMode && TutorialManager.Instance.Step == (int)TutorialStepType.OPEN_EVOLUTION)
                {
                    TutorialManager.Instance.SendFINISHED_thisState();
                }
                #endregion

                BiSingleton<UIMgr>.Instance.OpenPopUp("EvolutionEquipUI", true);
                SaveForgeUIbClickedList(go);
                break;
            case "Rhm5":
                BiSingleton<UIMgr>.Instance.OpenPopUp("EquipShopUI", true);
                SaveForgeUIbClickedList(go);
                break;
        }
        base.OnClick(go);
    }


    // UI bool save system

    public void SetForgeUIbClickedDicBtnList(GameObject parant)
    {
        ForgeUI_bClicked.Clear();
        for (int i = 0; i < parant.transform.childCount; ++i)
        {
            string tempName = parant.transform.GetChild(i).gameObject.name;
            bool tempBool = (BiUtil.GetInt("ForgeUI_bClicked_" + tempName + i, 0) == 1) ? true : false;
            ForgeUI_bClicked.Add(tempName + i, tempBool);
        }
    }

    public bool GetForgeUIbClickedList(GameObject obj)
    {
        bool result = false;
        if (ForgeUI_bClicked.ContainsKey(obj.name + UIEventListenerSM.Get(obj).Count))
        {
            ForgeUI_bClicked.TryGetValue(obj.name + UIEventListenerSM.Get(obj).Count, out result);
        }
        return result;
    }

    public void SaveForgeUIbClickedList(GameObject obj)
    {
        if (ForgeUI_bClicked.ContainsKey(obj.name + UIEventListenerSM.Get(obj).Count))
        {
            bool temp = false;
            ForgeUI_bClicked.TryGetValue(obj.name + UIEventListenerSM.Get(obj).Count, out temp);
            if (!temp)
            {
                temp = true;
                ForgeUI_bClicked.Remove(obj.name + UIEventListenerSM.Get(obj).Count);
                ForgeUI_bClicked.Add(obj.name + UIEventListenerSM.Get(obj).Count, temp);
                BiUtil.SetInt("ForgeUI_bClicked_" + obj.name + UIEventListenerSM.Get(obj).Count, (temp) ? 1 : 0);
                RebuildByForgeUIbClickedList();
            }
            
        }
    }

    private void RebuildByForgeUIbClickedList()
    {
        LockBtnByClanLevel();
    }

    
    // lack button by clan level func
    private void LockBtnByClanLevel()
    {
        // 3클랜레벨 부터 강화 가능
        if (NetDataManager.Instance.userData.ClanLV >= 3 || TutorialManager.Instance.bTutorialMode)
        {
            transform.FindChild("Btn_Rhm-Kind/Rhm1").GetComponent<BoxCollider>().enabled = true;
            transform.FindChild("Btn_Rhm-Kind/Rhm1/Lock").gameObject.SetActive(false);
        }
        else
        {
            transform.FindChild("Btn_Rhm-Kind/Rhm1").GetComponent<BoxCollider>().enabled = false;
            transform.FindChild("Btn_Rhm-Kind/Rhm1/Lock").gameObject.SetActive(true);
        }
        // 5클랜레벨 부터 조합, 작업 가능
        if (NetDataManager.Instance.userData.ClanLV >= 5 || TutorialManager.Instance.bTutorialMode)
        {
            transform.FindChild("Btn_Rhm-Kind/Rhm2").GetComponent<BoxCollider>().enabled = true;
            transform.FindChild("Btn_Rhm-Kind/Rhm3").GetComponent<BoxCollider>().enabled = true;
            transform.FindChild("Btn_Rhm-Kind/Rhm2/Lock").gameObject.SetActive(false);
            transform.FindChild("Btn_Rhm-Kind/Rhm3/Lock").gameObject.SetActive(false);
        }
        else
        {
            transform.FindChild("Btn_Rhm-Kind/Rhm2").GetComponent<BoxCollider>().enabled = false;
            transform.FindChild("Btn_Rhm-Kind/Rhm3").GetComponent<BoxCollider>().enabled = false;
            transform.FindChild("Btn_Rhm-Kind/Rhm2/Lock").gameObject.SetActive(true);
            transform.FindChild("Btn_Rhm-Kind/Rhm3/Lock").gameObject.SetActive(true);
        }
        // 6클랜레벨 부터 진화 가능
        if (NetDataManager.Instance.userData.ClanLV >= 6 || TutorialManager.Instance.bTutorialMode)
        {
            transform.FindChild("Btn_Rhm-Kind/Rhm4").GetComponent<BoxCollider>().enabled = true;
            transform.FindChild("Btn_Rhm-Kind/Rhm4/Lock").gameObject.SetActive(false);
        }
        else
        {
            transform.FindChild("Btn_Rhm-Kind/Rhm4").GetComponent<BoxCollider>().enabled = false;
            transform.FindChild("Btn_Rhm-Kind/Rhm4/Lock").gameObject.SetActive(true);
        }
    }

    // Hud On Messages

    public override void OnRecvEvent(string eventName, object param, object param2)
    {
        switch (eventName)
        {
            case "GAME_LiveEventInfo":
                LiveEventInfo();
                break;
        }
        base.OnRecvEvent(eventName, param, param2);
    }


    // live event info func
    private void LiveEventInfo()
    {
        if (NetDataManager.Instance.EventChk != null)
        {
            Net.EventList[] el = NetDataManager.Instance.EventChk.eventList;

            if (ServerEventEnchentIcon != null)
            {
                ServerEventEnchentIcon.gameObject.SetActive(false);
            }

            if (ServerEventEquipShopIcon != null)
            {
                 ServerEventEquipShopIcon.gameObject.SetActive(false);
            }
        }
    }
}
