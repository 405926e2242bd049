/*
 * A popup that shows the benefits of VIP levels 1 to 10. It refills them from DataLoader's VIP
 * level table on every Open, and its charge button swaps it for the cash shop popup.
 */
using UnityEngine;

internal class VipUI : GamePopupUI
{
    private int mVipLV = 1;

    public override void Init()
    {
        // Wires the buttons in both panels: the top-level BtnPanel and the one under AniPanel.
        GameObject closebtn = transform.FindChild("BtnPanel").gameObject;
        SetChildBtn(closebtn);

        GameObject btnPanel = transform.FindChild("AniPanel/BtnPanel").gameObject;
        SetChildBtn(btnPanel);

        base.Init();
    }

    public override void Open()
    {
        // The data is refilled on every Open, not only once in Init.
        SetVIPData();

        base.Open();
    }

    private void SetVIPData()
    {
        // Covers levels 1 through 10, and each level needs a Script/vip child with that number;
        // level 4, for example, fills Script/vip4.
        for (int i = 1; i < 11; i++)
        {
            VipLevel data =  DataLoader.m_VipLevelList.GetData(i);

            GameObject vipInfo = transform.FindChild("Script/vip" +i).gameObject;
            vipInfo.transform.FindChild("Label1").GetComponent<UILabel>().text = data.BonusTxt;

            // Both level labels show the same level number.
            vipInfo.transform.FindChild("VipLv0").GetComponent<UILabel>().text = i.ToString();
            vipInfo.transform.FindChild("VipLv1").GetComponent<UILabel>().text = i.ToString();

            // A table value of "0" marks an empty entry. Icons then fall back to NoneIcon and
            // texts to an empty label; any other value is used as an icon file under Icon/ or as
            // the text itself.
            if (data.GetIcon1 != "0")
                vipInfo.transform.FindChild("icon1").GetComponent<UITexture>().mainTexture = LoadTexture("Icon/" + data.GetIcon1);
            else
                vipInfo.transform.FindChild("icon1").GetComponent<UITexture>().mainTexture = LoadTexture("Icon/NoneIcon");

            if (data.GetIcon2 != "0")
                vipInfo.transform.FindChild("icon2").GetComponent<UITexture>().mainTexture = LoadTexture("Icon/" + data.GetIcon2);
            else
                vipInfo.transform.FindChild("icon2").GetComponent<UITexture>().mainTexture = LoadTexture("Icon/NoneIcon");

            if (data.GetIcon3 != "0")
                vipInfo.transform.FindChild("icon3").GetComponent<UITexture>().mainTexture = LoadTexture("Icon/" + data.GetIcon3);
            else
                vipInfo.transform.FindChild("icon3").GetComponent<UITexture>().mainTexture = LoadTexture("Icon/NoneIcon");

            if(data.GetTxt1!="0")
                vipInfo.transform.FindChild("txt1").GetComponent<UILabel>().text = data.GetTxt1;
            else
                vipInfo.transform.FindChild("txt1").GetComponent<UILabel>().text = string.Empty;

            if (data.GetTxt2 != "0")
                vipInfo.transform.FindChild("txt2").GetComponent<UILabel>().text = data.GetTxt2;
            else
                vipInfo.transform.FindChild("txt2").GetComponent<UILabel>().text = string.Empty;

            if (data.GetTxt3 != "0")
                vipInfo.transform.FindChild("txt3").GetComponent<UILabel>().text = data.GetTxt3;
            else
                vipInfo.transform.FindChild("txt3").GetComponent<UILabel>().text = string.Empty;
        }
    }

    public override void OnClick(GameObject go)
    {
        int index = UIEventListenerSM.Get(go).Count;

        switch (go.name)
        {
            case "BtnCharge":
                // Opens CashShopUI before closing this popup, so the charge button replaces one
                // popup with the other.
                UIMgr.Instance.OpenPopUp("CashShopUI", true);
                UIMgr.Instance.ClosePopUp(this);
                break;
        }
        base.OnClick(go);
    }
}
