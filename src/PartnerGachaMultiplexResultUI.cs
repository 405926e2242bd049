/*
 * Shows the results of a multi-pull partner draw as up to eleven result cards. InitData stores the
 * draw type, grade and price data, fills the cards from the network item list through
 * SetResultObjData, then starts the Play coroutine that reveals the cards in sequence. The action
 * button is shown or hidden depending on whether onReGacha was set before InitData, and it is
 * given a currency sprite and price chosen by the draw target. Clicking it runs onReGacha once and
 * closes the popup, and Close runs onClose once.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using Net;


public class PartnerGachaMultiplexResultUI : UIContainer {

    public delegate void onCloseEvent();
    /// <summary>
    /// Close invokes this and then clears it, so each assignment fires at most once.
    /// </summary>
    public onCloseEvent onClose = null;

    public delegate void onReGachaEvent();
    /// <summary>
    /// Assign before InitData, which reads it to decide whether the action button is visible;
    /// Action clears it after the single call.
    /// </summary>
    public onReGachaEvent onReGacha = null;

    /// <summary>
    /// Static, so the values from the latest InitData are shared by every instance of this popup.
    /// </summary>
    public static int mGachaType;
    public static int mGachaGrade;
    /// <summary>
    /// Needs at least eleven entries: Init and Play index 0 to 10, and SetResultObjData writes one
    /// entry per received item.
    /// </summary>
    public GameObject[] mResultGo;
    /// <summary>
    /// Pause in seconds between the first ten card reveals in Play; mLastDelayTime is the extra
    /// pause before the eleventh card.
    /// </summary>
    public float mEachDelayTime;
    public float mLastDelayTime;
    public GachaTempData gachaData = null;

    public override void Init()
    {
        GameObject Panel = transform.FindChild("BtnPanel").gameObject;
        SetChildBtn(Panel);
        
        // Hides all eleven cards so that Play can reveal them in order.
        for (int i = 0; i < 11; i++)
        {
            mResultGo[i].SetActive(false);
        }

		transform.FindChild("BtnPanel/ActionButton").gameObject.SetActive(false);
    }

    public override void OnTranslation()
    {
        gamemanager.Instance.LocalizeTextSet(transform, "BtnPanel/ActionButton/Label", 201171);
        gamemanager.Instance.LocalizeTextSet(transform, "BtnPanel/Close/Lab_Back", 201170);
        base.OnTranslation();
    }

    public override void Close()
    {
        if (onClose != null)
            onClose();

        onClose = null;
        base.Close();
    }
    
    public override void OnClick(GameObject go)
    {
        int count = UIEventListenerSM.Get(go).Count;
        switch (go.name)
        {
            case "ActionButton":
                Action();
                break;

            case "Close":
                {
                    // Clears the static GachaUI retry flag before closing; the action-button path
                    // leaves the flag untouched.
                    GachaUI.TryReGacha = false;
                    UIMgr.Instance.ClosePopUpPopUp(this);
                }
                break;
        }
        base.OnClick(go);
    }

    public override void OnRecivePacket(int packet)
    {
    }


    public void InitData(int type, int Grade, GachaTempData _gachaData)
    {
        mGachaType = type;
        mGachaGrade = Grade;

        gachaData = _gachaData;
        // Cards are filled before Play starts, so each card already shows its partner when it
        // becomes active.
        SetResultObjData();
        StartCoroutine(Play());


        Transform actionBtn = transform.FindChild("BtnPanel/ActionButton");
        if (actionBtn != null)
        {
            if (onReGacha != null)
            {
                actionBtn.gameObject.SetActive(true);
            }
            else
            {
                actionBtn.gameObject.SetActive(false);
            }
        }

        if (gachaData != null)
        {
            // The target string selects the heart or gem sprite next to the price; any other
            // target blanks both the sprite and the price.
            if (gachaData.target == "인연")
            {
                actionBtn.FindChild("Sprite").GetComponent<UISprite>().spriteName = "Bg_Heart1";
                actionBtn.FindChild("Count").GetComponent<UILabel>().text = gachaData.price.ToString();
            }
            else if (gachaData.target == "큐빅")
            {
                actionBtn.FindChild("Sprite").GetComponent<UISprite>().spriteName = "Bg_Gem1";
                actionBtn.FindChild("Count").GetComponent<UILabel>().text = gachaData.price.ToString();
            }
            else
            {
                actionBtn.FindChild("Sprite").GetComponent<UISprite>().spriteName = string.Empty;
                actionBtn.FindChild("Count").GetComponent<UILabel>().text = string.Empty;
            }
        }
    }

    void SetResultObjData()
    {
        // One card per received item, so the list must not hold more entries than mResultGo.
        for (int i = 0; i < NetDataManager.Instance.gachaItemList.Count; i++)
        {
            GachaGetItem item = NetDataManager.Instance.gachaItemList[i];
            PetData petData = DataLoader.m_PetDataList.GetData(item.Code);
            string GradeTexture = string.Empty;
            string GradeBgTexture = string.Empty;
            Color gradeColor0 = Color.white;
            Color gradeColor1 = Color.white;
            // Grades 0 to 4 share the Box_Gacha1 frame and a white-to-grey name gradient (178/255
            // is about 0.70), while grades 5 and 6 use Box_Gacha0 and a gold gradient. A grade
            // outside 0 to 6 leaves both sprite names empty and the gradient white.
            switch (petData.Grade)
            {
                case 0:             //기본
                    GradeTexture = string.Empty;
                    GradeBgTexture = "Box_Gacha1";
                    gradeColor0 = new Color(1.0f, 1.0f, 1.0f);
                    gradeColor1 = new Color(178.0f / 255.0f, 178.0f / 255.0f, 178.0f / 255.0f);
                    break;

                case 1:             //D
                    GradeTexture = "Bg_ClassD";
                    GradeBgTexture = "Box_Gacha1";
                    gradeColor0 = new Color(1.0f, 1.0f, 1.0f);
                    gradeColor1 = new Color(178.0f / 255.0f, 178.0f / 255.0f, 178.0f / 255.0f);
                    break;

                case 2:             //C
                    GradeTexture = "Bg_ClassC";
                    GradeBgTexture = "Box_Gacha1";
                    gradeColor0 = new Color(1.0f, 1.0f, 1.0f);
                    gradeColor1 = new Color(178.0f / 255.0f, 178.0f / 255.0f, 178.0f / 255.0f);
                    break;

                case 3:             //B
                    GradeTexture = "Bg_ClassB";
                    GradeBgTexture = "Box_Gacha1";
                    gradeColor0 = new Color(1.0f, 1.0f, 1.0f);
                    gradeColor1 = new Color(178.0f / 255.0f, 178.0f / 255.0f, 178.0f / 255.0f);
                    break;

                case 4:             //A
                    GradeTexture = "Bg_ClassA";
                    GradeBgTexture = "Box_Gacha1";
                    gradeColor0 = new Color(1.0f, 1.0f, 1.0f);
                    gradeColor1 = new Color(178.0f / 255.0f, 178.0f / 255.0f, 178.0f / 255.0f);
                    break;

                case 5:             //S
                    GradeTexture = "Bg_ClassS";
                    GradeBgTexture = "Box_Gacha0";
                    gradeColor0 = new Color(1.0f, 250.0f / 255.0f, 168.0f / 255.0f);
                    gradeColor1 = new Color(229.0f / 255.0f, 175.0f / 255.0f, 70.0f / 255.0f);
                    break;

                case 6:             //SS
                    GradeTexture = "Bg_ClassSS";
                    GradeBgTexture = "Box_Gacha0";
                    gradeColor0 = new Color(1.0f, 250.0f / 255.0f, 168.0f / 255.0f);
                    gradeColor1 = new Color(229.0f / 255.0f, 175.0f / 255.0f, 70.0f / 255.0f);
                    break;
            }
            mResultGo[i].transform.FindChild("Sprite/Grade").GetComponent<UISprite>().spriteName = GradeTexture;
            mResultGo[i].transform.FindChild("Sprite/Bg").GetComponent<UISprite>().spriteName = GradeBgTexture;
            mResultGo[i].transform.FindChild("Tex/Icon").GetComponent<UITexture>().mainTexture = LoadTexture("Icon/" + petData.iconFileName);
            mResultGo[i].transform.FindChild("Label/Name0").GetComponent<UILabel>().text = petData.Name;
            mResultGo[i].transform.FindChild("Label/Name0").GetComponent<UILabel>().gradientTop = gradeColor0;
            mResultGo[i].transform.FindChild("Label/Name0").GetComponent<UILabel>().gradientBottom = gradeColor1;

            // Outside tutorial mode these calls run once for each item, so an eleven-card result
            // repeats the daily summon check, the collection update, the partner-menu flag and the
            // achievement-group check eleven times.
            if (!TutorialManager.Instance.bTutorialMode)
            {
                dayInfo info = AchivementManager.Instance.LoadDayData();
                info.SummonPartner = AchivementManager.Instance.CheckAchieveComplete(184, info.SummonPartner);
                AchivementManager.Instance.SaveDayData(info);

                CollectionManager.Instance.NewPetCollection(petData.ID);

                BiUtil.SetInt("MainMenu_bClicked_Btn_Partner", 1);

                AchieveInfo Achieveinfo = AchivementManager.Instance.LoadAchieveData();
                Achieveinfo.PetCollect = AchivementManager.Instance.CheckGroupComplete(99, Achieveinfo.PetCollect);

                // Group 173 is checked only for grade 5 items drawn from the target that also
                // selects the heart sprite.
                if(petData.Grade == 5 && gachaData.target == "인연")
                {
                    Achieveinfo.PetCollect = AchivementManager.Instance.CheckGroupComplete(173, Achieveinfo.PetCollect);
                }
                AchivementManager.Instance.SaveAchieveData(Achieveinfo);
            }

            // Grade 5 and 6 results are announced in a system chat message. The colour tag wraps
            // the localized grade text and the name, and the trailing [-] closes it. A grade above
            // 6 would send only a space and the name inside the default [-] tag.
            if (petData.Grade >= 5)     //수호신전설 가챠 퀘스트 이펙트 연출 용
            {
                string grade = string.Empty;
                string color = "[-]";
                switch (petData.Grade)
                {
                    case 5:
                        grade = BiLocalization.Get(100982); // "수호신 전설";
                        color = "[aa7200]";
                        break;
                    case 6:
                        grade = BiLocalization.Get(100983); // "수호신 서사";
                        color = "[aa0000]";
                        break;
                }
                BiSingleton<NetWorkChat>.Instance.SendSetSystemMessage(color + grade + " " + petData.Name + "[-]");
            }
        }
    }

    /// <summary>
    /// Runs the retry callback once, clears it, then closes the popup; the close path then runs
    /// onClose.
    /// </summary>
    void Action()
    {
        if (onReGacha != null)
            onReGacha();

        onReGacha = null;
        UIMgr.Instance.ClosePopUpPopUp(this);
    }

    IEnumerator Play()
    {
        // Reveals cards 0 to 9 with mEachDelayTime between them, and the check skips the wait
        // after the tenth card. With 0.2 and 1.0 seconds, card 10 appears 9 × 0.2 + 1.0 = 2.8
        // seconds after the start.
        for(int i = 0; i < 10; i++)
        {
            mResultGo[i].SetActive(true);
            mResultGo[i].GetComponent<Animation>().enabled = true;
            mResultGo[i].GetComponent<Animation>().Play();
            if (i < 9)
                yield return new WaitForSeconds(mEachDelayTime);
        }
        yield return new WaitForSeconds(mLastDelayTime);
        mResultGo[10].SetActive(true);
        mResultGo[10].GetComponent<Animation>().enabled = true;
        mResultGo[10].GetComponent<Animation>().Play();

        // Half a second after the last card, the action button is switched on regardless of what
        // InitData set.
        yield return new WaitForSeconds(0.5f);
        transform.FindChild("BtnPanel/ActionButton").gameObject.SetActive(true);
    }

}
