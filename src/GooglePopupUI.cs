/*
 * Runs a popup with Achievements, Leaderboard and Close buttons. Init hands the BtnPanel child to
 * SetChildBtn before the base setup. OnTranslation fills the heading and the two button labels
 * from BiLocalization. OnClick routes each press, by the button object's name, to GoogleManager or
 * to UIMgr to close this popup.
 */
using UnityEngine;

class GooglePopupUI : UIContainer {

    // 구분하기위해 Object에 명칭을 넣어주도록한다. (오브젝트 명칭을 바꾸면..안됨.)
    public override void Init()
    {
        GameObject btnPanel = transform.FindChild("BtnPanel").gameObject;
        SetChildBtn(btnPanel);
        base.Init();    
    }

    public override void OnTranslation()
    {
        // L 배경에 들어갈 문구
        transform.FindChild("LabelPanel/Text").GetComponent<UILabel>().text = BiLocalization.Get(110007); //"GoogleService";

        // BtnPanel
        transform.FindChild("BtnPanel/Achievements/Label").GetComponent<UILabel>().text = BiLocalization.Get(100677); //Achievements
        transform.FindChild("BtnPanel/Leaderboard/Label").GetComponent<UILabel>().text = BiLocalization.Get(100676); //Leaderboard

        base.OnTranslation();
    }

    // 어치브먼트 UI 열기
    void OpenAchievements()
    {
        GoogleManager.Instance.ShowAchievementsUI();
    }

    // 리더보드UI 열기
    void OpenLeaderBoader()
    {
        GoogleManager.Instance.ShowLeaderboardUI();
    }

    /// <summary>
    /// Matching is by GameObject name, so renaming Achievements, Leaderboard or Close in the scene
    /// stops that button from acting; base.OnClick still runs for every name, matched or not.
    /// </summary>
    public override void OnClick(GameObject go)
    {
        switch (go.name)
        {
            case "Achievements":
                OpenAchievements();
                break;
            case "Leaderboard":
                OpenLeaderBoader();
                break;
            case "Close":
                BiSingleton<UIMgr>.Instance.ClosePopUpPopUp(this);
                break;
        }

        base.OnClick(go);
    }
}
