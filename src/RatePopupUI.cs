/// <summary>
/// Rating prompt that offers a rating action, a support mail draft, or a deferral. IsOpen uses
/// PlayerPrefs to decide whether the prompt is due: once when the current quest matches the stored
/// RateUsStep quest id, and again after a stored RateTime has passed. Rating stores int.MaxValue in
/// RateUsStep, which makes IsOpen return false from then on. Closing a quest-triggered prompt
/// schedules the next one seven days later.
/// </summary>
class RatePopupUI : UIContainer
{
    bool m_RateUs;
    bool m_IsQuest;

    public bool isQuest
    {
        set { m_IsQuest = value; }
    }

    public override void Init()
    {
        base.SetChildBtn(transform.FindChild("BtnPanel").gameObject);
        base.Init();
    }

    public override void Open()
    {
        base.Open();
    }

    /// <summary>
    /// Returns false, so the generic close check never allows closing this popup.
    /// </summary>
    public override bool IsCloseEnable()
    {
        return false;
    }

    public static bool IsOpen()
    {
        if (gamemanager.Instance.currentQuest == null)
            return false;

        // 1010 is the default when no step has been stored yet.
        int sent_quest_id = UnityEngine.PlayerPrefs.GetInt("RateUsStep", 1010);
        if (sent_quest_id == int.MaxValue)
            return false;

        if (sent_quest_id == gamemanager.Instance.currentQuest.m_questID)
        {
            // Overwriting the step with -1 keeps this quest from matching again, so later calls
            // fall through to the RateTime check.
            UnityEngine.PlayerPrefs.SetInt("RateUsStep", -1);
            UnityEngine.PlayerPrefs.Save();
            return true;
        }

        string dateTime = UnityEngine.PlayerPrefs.GetString("RateTime");
        if (dateTime.Length == 0)
            return false;

        System.DateTime pretime;
        if (!System.DateTime.TryParse(dateTime, out pretime))
            return false;
        System.DateTime nowtime = System.DateTime.Now;

        // Negative ticks mean the stored time is earlier than now, so the deferral has expired.
        if ((pretime - System.DateTime.Now).Ticks < 0)
            return true;

        return false;
    }

    public override void OnTranslation()
    {
        var hearPrefix = new System.Text.StringBuilder().AppendFormat("{0} ♥", BiLocalization.Get(110000)).ToString();
        this.transform.FindChild("LabelPanel/Text").GetComponent<UILabel>().text = hearPrefix;
        this.transform.FindChild("LabelPanel/Title").GetComponent<UILabel>().text = BiLocalization.Get(110001);
        this.transform.FindChild("BtnPanel/FeedBack/Label").GetComponent<UILabel>().text = BiLocalization.Get(110002);
        this.transform.FindChild("BtnPanel/RateUs/Label").GetComponent<UILabel>().text = BiLocalization.Get(110003);

        base.OnTranslation();
    }


    string MyEscapeURL (string url)
    {
        // EscapeURL encodes spaces as plus signs, which a mailto link would show literally, so
        // they are turned into %20.
        return UnityEngine.WWW.EscapeURL(url).Replace("+", "%20");
    }
    public override void OnClick(UnityEngine.GameObject go)
    {
        int count = UIEventListenerSM.Get(go).Count;
        switch (go.name)
        {
            case "FeedBack":
                {
                    string address = "support_en@game.example";
                    // The localization language picks the support address; any other language
                    // keeps the first one.
                    switch (PackageBuildMgr.sLocalizationLanguage)
                    {
                        case BiLocalizationLanguage.US: address = "support_en@game.example";  break;
                        case BiLocalizationLanguage.DE: address = "support_de@game.example"; break;
                        case BiLocalizationLanguage.FR: address = "support_fr@game.example"; break;
                    }
                    string subject = MyEscapeURL(BiLocalization.Get(110004));
                    string body = MyEscapeURL(BiLocalization.Get(110005));

                    UnityEngine.Application.OpenURL("mailto:"+address+"?subject="+subject+"&body="+body);
                }
                break;

            case "RateUs":
                RateUs();
                break;

            case "Close":
                {
                    if (m_IsQuest)
                    {
                        System.DateTime nowtime = System.DateTime.Now;
                        // 604800 seconds is seven days. The date is stored in the current
                        // culture's default string form, which IsOpen parses back with TryParse.
                        nowtime = nowtime.AddSeconds(604800);
                        string dateTime = nowtime.ToString();

                        UnityEngine.PlayerPrefs.SetString("RateTime", dateTime);
                        UnityEngine.PlayerPrefs.Save();
                    }

                    UIMgr.Instance.ClosePopUpPopUp(this);
                }
                break;
        }
        base.OnClick(go);
    }

    public override void OnRecivePacket(int packet)
    {
        // A comment reward answer also triggers the rating action.
        if (packet == Net.PacketCommnetRewardAns.getid())
        {
            RateUs();
        }

        base.OnRecivePacket(packet);
    }

    void RateUs()
    {
        BiUtil.LinkMarket();
        m_RateUs = true;
        UnityEngine.PlayerPrefs.SetInt("RateUsStep", int.MaxValue);
        UnityEngine.PlayerPrefs.Save();
    }
}
