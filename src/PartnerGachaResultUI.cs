/*
 * Shows the result of a single partner draw as a 3D model rendered into a UI texture, together
 * with its grade badge and name. InitItem stores the partner and price data, builds or reuses the
 * model through CreatePartner and SetLabel, and sets up the action button the same way as the
 * multi-pull result popup, except that the gem price is shown discounted. The model is created
 * lazily on first use and deleted in Close, which also runs onClose once.
 */
using UnityEngine;
using Net;


public class PartnerGachaResultUI : UIContainer {

    public delegate void onCloseEvent();
    public onCloseEvent onClose = null;

    public delegate void onReGachaEvent();
    public onReGachaEvent onReGacha = null;

    /// <summary>
    /// Created by the first CreatePartner call and reused afterwards; Close deletes it and resets
    /// it to null, so a later InitItem builds a new one.
    /// </summary>
    UIModel mUIModel;
    PartnerInfo mPartener;
    PetData mPetData;
    Transform mCharacterParent;
    public GachaTempData gachaData = null;

    public override void Init()
    {
        transform.FindChild("Status/Grade").GetComponent<UISprite>().spriteName = string.Empty;
        transform.FindChild("Status/Name").GetComponent<UILabel>().text = string.Empty;
        // Init must run before InitItem, which resets this transform's rotation and hands its
        // UITexture to the model.
        mCharacterParent = transform.FindChild("ModelPanel");

        GameObject Panel = transform.FindChild("BtnPanel").gameObject;
        SetChildBtn(Panel);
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
        UIModel.Delete(mUIModel);
        mUIModel = null;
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
                    GachaUI.TryReGacha = false;
                    // During tutorial step 4, closing also reports the step as finished to the
                    // tutorial manager before the popup closes.
                    if (TutorialManager.Instance.bTutorialMode && TutorialManager.Instance.Step == 4)
                    {
                        TutorialManager.Instance.SendFINISHED_thisState();
                        UIMgr.Instance.ClosePopUpPopUp(this);
                    }
                    else
                    {
                        UIMgr.Instance.ClosePopUpPopUp(this);
                    }
                }
                break;
        }
        base.OnClick(go);
    }

    public void InitItem(PartnerInfo _PartnerInfo, GachaTempData _gachaData)
    {
        mPartener = _PartnerInfo;
        // Resets the model panel to zero rotation so each new result starts from the same pose.
        mCharacterParent.transform.localEulerAngles = Vector3.zero;

        gachaData = _gachaData;
        CreatePartner();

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
            if (gachaData.target == "인연")
            {
                actionBtn.FindChild("Sprite").GetComponent<UISprite>().spriteName = "Bg_Heart1";
                actionBtn.FindChild("Count").GetComponent<UILabel>().text = gachaData.price.ToString();
            }
            else if (gachaData.target == "큐빅")
            {
                // The gem price is shown at 83 percent and truncated toward zero by the int cast:
                // a price of 10 shows 8.
                int discountPrice = (int)(gachaData.price * 0.83f);
                actionBtn.FindChild("Sprite").GetComponent<UISprite>().spriteName = "Bg_Gem1";
                actionBtn.FindChild("Count").GetComponent<UILabel>().text = discountPrice.ToString();
            }
            else
            {
                actionBtn.FindChild("Sprite").GetComponent<UISprite>().spriteName = string.Empty;
                actionBtn.FindChild("Count").GetComponent<UILabel>().text = string.Empty;
            }
        }
    }

    void CreatePartner()
    {
        PetData petData = DataLoader.m_PetDataList.GetData(mPartener.Code);
        string modelName = petData.EngName;

        if (mUIModel == null)
        {
            mUIModel = UIModel.Create();
            mUIModel.Init(mCharacterParent.GetComponent<UITexture>());
        }
        // Builds the model from the pet's EngName with the idle01 animation, passing the partner's
        // own info.
        mUIModel.MakePetMode(modelName, "idle01", mPartener);
        SetLabel(petData);
    }

    /// <summary>
    /// Same as the parameterless version, but it builds the model from pet table data instead of a
    /// PartnerInfo.
    /// </summary>
    void CreatePartner(PetData petData)
    {
        string modelName = petData.EngName;

        if (mUIModel == null)
        {
            mUIModel = UIModel.Create();
            mUIModel.Init(mCharacterParent.GetComponent<UITexture>());
        }
        mUIModel.MakePetMode(modelName, "idle01", petData);
        SetLabel(petData);
    }

    void SetLabel(PetData _petData)
    {
        UISprite gradeSprite = transform.FindChild("Status/Grade").GetComponent<UISprite>();
        UILabel nameLabel = transform.FindChild("Status/Name").GetComponent<UILabel>();

        // Grades 1 to 6 pick a class badge and grade 0 clears it; any other grade leaves the badge
        // as it was before.
        switch (_petData.Grade)
        {
            case 0:             //기본
                gradeSprite.spriteName = string.Empty;
                break;

            case 1:             //D
                gradeSprite.spriteName = "Bg_ClassD";
                break;

            case 2:             //C
                gradeSprite.spriteName = "Bg_ClassC";
                break;

            case 3:             //B
                gradeSprite.spriteName = "Bg_ClassB";
                break;

            case 4:             //A
                gradeSprite.spriteName = "Bg_ClassA";
                break;

            case 5:             //S
                gradeSprite.spriteName = "Bg_ClassS";
                break;

            case 6:             //SS
                gradeSprite.spriteName = "Bg_ClassSS";
                break;
        }
        nameLabel.text = _petData.Name;
    }

    void Action()
    {
        if (onReGacha != null)
            onReGacha();

        onReGacha = null;
        UIMgr.Instance.ClosePopUpPopUp(this);
    }

}
