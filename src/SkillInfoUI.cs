/*
 * Runs a skill window with two tabs. The active tab uses Itembox3 and the passive tab uses
 * Itembox4, and each box is driven by a SkillBase component added in Init. The View2 and View3
 * buttons switch tabs through SetActionInventory, which shows one box, hides the other, moves the
 * check mark and opens that box's SkillBase with TabState 0 or 1. Open always starts on the active
 * tab. OnTranslation fills the localized labels of both boxes.
 */
using System.Text;
using UnityEngine;

class SkillInfoUI : UIContainer
{
    /// <summary>
    /// ET_MAX is the tab count and sizes both arrays. Indices 0 and 1 pair each tab with its box
    /// and its button.
    /// </summary>
    public enum E_TOGGLE
    {
        ET_ACTIVE,
        ET_PASSIVE,
        ET_MAX,
    };

    /// <summary>
    /// Indexed by E_TOGGLE: element 0 holds Itembox3 and element 1 holds Itembox4.
    /// </summary>
    private GameObject[] mInventory = new GameObject[(int)E_TOGGLE.ET_MAX];
    private GameObject[] mButton = new GameObject[(int)E_TOGGLE.ET_MAX];
    private E_TOGGLE mToggle = E_TOGGLE.ET_ACTIVE;

    private GameObject mcurrentInventory = null;

    private UIModel mUIModel;

    public override void Init()
    {
        // BtnSet fills mButton, which SetActionInventory reads when Open later runs.
        BtnSet();
        mInventory[0] = transform.FindChild("Itembox3").gameObject;
        mInventory[1] = transform.FindChild("Itembox4").gameObject;

        // SkillBase is added at runtime rather than found, and SetActionInventory later fetches it
        // again with GetComponent.
        SkillBase skillItemBox = transform.FindChild("Itembox3").gameObject.AddComponent<SkillBase>();
        skillItemBox.Init();

        SkillBase skillItemBox1 = transform.FindChild("Itembox4").gameObject.AddComponent<SkillBase>();
        skillItemBox1.Init();
        base.Init();
    }

    public override void Open()
    {
        SetActionInventory(E_TOGGLE.ET_ACTIVE);
        base.Open();
    }

    public override void Close()
    {
        UIModel.Delete(mUIModel);
        mUIModel = null;

        base.Close();
    }

    public override void OnTranslation()
    {
        transform.FindChild("View/View2/Label").GetComponent<UILabel>().text = BiLocalization.Get(100687);
        transform.FindChild("View/View3/Label").GetComponent<UILabel>().text = BiLocalization.Get(100686);

        // AppendFormat appends a colon to the localized text, so a label text X becomes "X:".
        transform.FindChild("Itembox3/Label/Status/Status_Name/Name0").GetComponent<UILabel>().text = new StringBuilder().AppendFormat("{0}:", BiLocalization.Get(100689)).ToString();
        // Name1 may be absent from a box, so it is checked before being filled. The Itembox4 block
        // below repeats the same steps.
        if (transform.FindChild("Itembox3/Label/Status/Status_Name/Name1") != null)
            transform.FindChild("Itembox3/Label/Status/Status_Name/Name1").GetComponent<UILabel>().text = new StringBuilder().AppendFormat("{0}:", BiLocalization.Get(201264)).ToString();
        // Only children named SkillList get the localized prefix; other children of SkillBox are
        // skipped.
        for (int i = 0; i < transform.FindChild("Itembox3/SkillBox").GetChildCount(); i++)
        {
            if (transform.FindChild("Itembox3/SkillBox").GetChild(i).name == "SkillList")
            {
                transform.FindChild("Itembox3/SkillBox").GetChild(i).FindChild("Spe").GetComponent<UILabel>().text = new StringBuilder().AppendFormat("{0}:", BiLocalization.Get(100641)).ToString();//내용
            }
        }
        transform.FindChild("Itembox3/Btn_Learn/Learn").GetComponent<UILabel>().text = BiLocalization.Get(100691);//습득

        transform.FindChild("Itembox4/Label/Status/Status_Name/Name0").GetComponent<UILabel>().text = new StringBuilder().AppendFormat("{0}:", BiLocalization.Get(100689)).ToString();
        if (transform.FindChild("Itembox4/Label/Status/Status_Name/Name1") != null)
            transform.FindChild("Itembox4/Label/Status/Status_Name/Name1").GetComponent<UILabel>().text = new StringBuilder().AppendFormat("{0}:", BiLocalization.Get(201264)).ToString();
        for (int i = 0; i < transform.FindChild("Itembox4/SkillBox").GetChildCount(); i++)
        {
            if (transform.FindChild("Itembox4/SkillBox").GetChild(i).name == "SkillList")
            {
                transform.FindChild("Itembox4/SkillBox").GetChild(i).FindChild("Spe").GetComponent<UILabel>().text = new StringBuilder().AppendFormat("{0}:", BiLocalization.Get(100641)).ToString();//내용
            }
        }
        transform.FindChild("Itembox4/Btn_Learn/Learn").GetComponent<UILabel>().text = BiLocalization.Get(100691);//습득
    }

    private void BtnSet()
    {
        GameObject TopBtnPanel = transform.FindChild("Asset").gameObject;
        SetChildBtn(TopBtnPanel);

        mButton[0] = transform.FindChild("View/View2").gameObject;
        UIEventListenerSM.Get(mButton[0]).onClick = OnClick;

        mButton[1] = transform.FindChild("View/View3").gameObject;
        UIEventListenerSM.Get(mButton[1]).onClick = OnClick;
    }

    private void SetActionInventory(E_TOGGLE eType)
    {
        // Turns on the check image only for the chosen tab's button. The second loop does the same
        // for the boxes, so only one box is visible.
        for (int i = 0; i < (int)E_TOGGLE.ET_MAX; i++)
        {
            if (i == (int)eType)
            {
                Transform checkImage = mButton[i].transform.FindChild("CheckImage");
                checkImage.gameObject.SetActive(true);
            }
            else
            {
                Transform checkImage = mButton[i].transform.FindChild("CheckImage");
                checkImage.gameObject.SetActive(false);
            }
        }
        for (int i = 0; i < (int)E_TOGGLE.ET_MAX; i++)
        {
            if (i == (int)eType)
                mInventory[i].gameObject.SetActive(true);
            else
                mInventory[i].gameObject.SetActive(false);
        }
        mcurrentInventory = mInventory[(int)eType];
        mToggle = eType;

        // TabState is set to 0 for active and 1 for passive before Open, so Open sees the value
        // for its own tab.
        switch (eType)
        {
            case E_TOGGLE.ET_ACTIVE:
                {
                    SkillBase skillItemBox = mInventory[(int)eType].GetComponent<SkillBase>();
                    skillItemBox.TabState = 0;
                    skillItemBox.Open();
                    break;
                }
            case E_TOGGLE.ET_PASSIVE:
                {
                    SkillBase skillItemBox1 = mInventory[(int)eType].GetComponent<SkillBase>();
                    skillItemBox1.TabState = 1;
                    skillItemBox1.Open();
                    break;
                }
        }
    }

    public override void OnClick(GameObject go)
    {
        int index = UIEventListenerSM.Get(go).Count;

        switch (go.name)
        {
            case "Btn_back":
                BiSingleton<UIMgr>.Instance.ClosePopUpPopUp(this);
                break;
            case "View2":
                {
                    // In tutorial mode at step TS_CHK5, pressing the active tab reports the step
                    // finished before switching tabs.
                    if (TutorialManager.Instance.bTutorialMode == true && TutorialManager.Instance.Step == (int)TutorialManager.eTutorialStep.TS_CHK5)
                    {
                        TutorialManager.Instance.SendFINISHED_thisState();
                    }

                    SetActionInventory(E_TOGGLE.ET_ACTIVE);
                }
                break;
            case "View3":
                SetActionInventory(E_TOGGLE.ET_PASSIVE);
                break;
        }
        base.OnClick(go);
    }
}
