/*
 * Full-screen shop hub whose buttons under "Btn_Rhm-Kind" open sub-shop popups, each with a
 * "clicked once" flag stored through BiUtil under "ShopUI_bClicked_" plus the button name. Init
 * registers the buttons and then loads one flag per child of Btn_Rhm-Kind. Clicking a tracked
 * button (all but the coupon button) marks its flag, writes it to storage and calls
 * RebuildByShopUIbClicked, which calls LockBtnByClanLevel.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;
using System;

internal class ShopUI : GamePopupUI
{
    #region CallBack
    /// <summary>
    /// Keyed by button name, this map holds the stored clicked state; only names loaded in Init can
    /// be saved.
    /// </summary>
    Dictionary<string, bool> ShopUI_bClicked = new Dictionary<string, bool>();
    public override bool IsFullUI()
    {
        return true;
    }

    public override void Init()
    {
        BtnSet();

        base.Init();

        // The flags load after base.Init, from the children present at that time.
        SetShopUIbClickedDicBtn(transform.FindChild("Btn_Rhm-Kind").gameObject);
        RebuildByShopUIbClicked();
    }
    
    public override void OnTranslation()
    {
        base.OnTranslation();

        //Bottom gui
        transform.FindChild("Asset/Dialbox/Label").GetComponent<UILabel>().text = BiLocalization.Get(100889);
        transform.FindChild("Guide/Name").GetComponent<UILabel>().text = BiLocalization.Get(101055);
        transform.FindChild("Guide/Word").GetComponent<UILabel>().text = BiLocalization.Get(201311);

        if (transform.FindChild("Title/Label") != null)
            transform.FindChild("Title/Label").GetComponent<UILabel>().text = BiLocalization.Get(100798);
        if (transform.FindChild("Btn_Rhm-Kind/Rhm1/Sprite") != null)
            transform.FindChild("Btn_Rhm-Kind/Rhm1/Sprite").GetComponent<UILabel>().text = BiLocalization.Get(100813);    //akaroru
        if (transform.FindChild("Btn_Rhm-Kind/Rhm2/Sprite") != null)
            transform.FindChild("Btn_Rhm-Kind/Rhm2/Sprite").GetComponent<UILabel>().text = BiLocalization.Get(100416);  //월드가챠
        if (transform.FindChild("Btn_Rhm-Kind/Rhm3/Sprite") != null)
            transform.FindChild("Btn_Rhm-Kind/Rhm3/Sprite").GetComponent<UILabel>().text = BiLocalization.Get(101102);
        if (transform.FindChild("Btn_Rhm-Kind/Rhm4/Sprite") != null)
            transform.FindChild("Btn_Rhm-Kind/Rhm4/Sprite").GetComponent<UILabel>().text = BiLocalization.Get(100803);
        // Rhm5 is read from its "Label" child without a null check, so that child must exist.
        transform.FindChild("Btn_Rhm-Kind/Rhm5/Label").GetComponent<UILabel>().text = BiLocalization.Get(101058);
        if (transform.FindChild("Btn_Rhm-Kind/Rhm6/Sprite") != null)
            transform.FindChild("Btn_Rhm-Kind/Rhm6/Sprite").GetComponent<UILabel>().text = BiLocalization.Get(100854);
    }



    public override void OnClick(GameObject go)
    {
        // Rhm1 saves its flag before opening its popup, while Rhm2, 3, 4 and 6 save after opening;
        // Rhm5 (coupon) never saves a flag.
        switch (go.name)
        {
            case "Rhm1": // 아카로루
                SaveShopUIbClicked(go);
                BiSingleton<UIMgr>.Instance.OpenPopUp("CubicShopUI", _Update: true);
                break;
            case "Rhm2": // 월드가차
                // During tutorial step 4, opening the gacha advances the tutorial state.
                if (TutorialManager.Instance.bTutorialMode && TutorialManager.Instance.Step == 4) {
                    TutorialManager.Instance.SendFINISHED_thisState();
                }
                BiSingleton<UIMgr>.Instance.OpenPopUp("GachaUI", _Update: true);
                SaveShopUIbClicked(go);
                break;
            case "Rhm3": // 교환소
                BiSingleton<UIMgr>.Instance.OpenPopUp("ExChangeUI", _Update: true);
                SaveShopUIbClicked(go);
                break;
            case "Rhm4": // 재료소모품/독점소모품
                BiSingleton<UIMgr>.Instance.OpenPopUp("ConsumableShopUI", _Update: true);
                SaveShopUIbClicked(go);
                break;
            case "Rhm5": // 쿠폰
                CouponUI.Call();
                break;
            case "Rhm6":

                BiSingleton<UIMgr>.Instance.OpenPopUp("EquipShopUI", _Update: true);
                SaveShopUIbClicked(go);
                break;
        }


        // Every click, handled or not, is also passed to the base class.
        base.OnClick(go);
    }
    
    #endregion

    #region Network

    private static Dictionary<string, int> dicbtn_lock;
    #endregion

    #region Func
    private void BtnSet() {
        //Back
        Transform Asset = transform.FindChild("Asset");
        Transform Back = transform.FindChild("Btn_Rhm-Kind");
        //BigGem, RediGold
        GameObject BigGem = transform.FindChild("Asset/Gem/GemButton").gameObject;
        GameObject RediGold = transform.FindChild("Asset/Gold/GoldButton").gameObject;

        SetChildBtn(Asset.gameObject);
        SetChildBtn(Back.gameObject);

        UIEventListenerSM.Get(BigGem).onClick = OnClick;
        UIEventListenerSM.Get(RediGold).onClick = OnClick;
    }

    /// <summary>
    /// 상점 확장하기위한 ShopUIbClicked Dictionary 초기화입니다.
    /// </summary>
    public void SetShopUIbClickedDicBtn(GameObject parant)
    {
        // Clearing first lets Init run again without Add throwing on existing keys; two children
        // with the same name would still make Add throw.
        ShopUI_bClicked.Clear();
        for (int i = 0; i < parant.transform.childCount; i++)
        {
            string sKey = parant.transform.GetChild(i).gameObject.name;
            // Only a stored value of exactly 1 counts as clicked; a missing key defaults to 0.
            bool bData = 1 == BiUtil.GetInt("ShopUI_bClicked_" + sKey, 0) ? true : false;
            ShopUI_bClicked.Add(sKey, bData);
        }
    }

    /// <summary>
    /// ShopUI_bClicked ui 클릭여부 를 반환합니다. Key는 ui의 name 입니다. 미리 Dictionary에 값을 set 해서 사용하세요
    /// </summary>
    /// <param name="obj"></param>
    /// <returns></returns>
    public bool GetShopUIbClicked(GameObject obj)
    {
        // Names not in the map return false.
        bool result = false;
        if (ShopUI_bClicked.ContainsKey(obj.name)) ShopUI_bClicked.TryGetValue(obj.name, out result);
        return result;
    }

    /// <summary>
    /// 상점 확장하기위한 ShopUIbClicked 저장입니다.
    /// </summary>
    public void SaveShopUIbClicked(GameObject obj)
    {
        // Only the false-to-true change writes 1 to storage and rebuilds, so repeat clicks on a
        // marked button do nothing; Remove followed by Add just replaces the value.
        if (ShopUI_bClicked.ContainsKey(obj.name))
        {
            bool old_data = false;
            ShopUI_bClicked.TryGetValue(obj.name, out old_data);
            if (false == old_data)
            {
                old_data = true;
                ShopUI_bClicked.Remove(obj.name);
                ShopUI_bClicked.Add(obj.name, old_data);
                BiUtil.SetInt("ShopUI_bClicked_" + obj.name, old_data ? 1 : 0);
                RebuildByShopUIbClicked();
            }
        }
    }

    void LockBtnByClanLevel()
    {
    }

    void RebuildByShopUIbClicked()
    {
        LockBtnByClanLevel();
    }

    #endregion
}
