/*
 * Shows up to four character slots, displays the selected character as a rotatable model with its
 * name, job and level, and switches the playing character. Init builds four slot rows from
 * NetDataManager.characterList and hooks dragging on the model panel. Open finds the slot whose
 * CharacterIDX matches playCharacter and selects it. mSelectCharacterState tracks the highlighted
 * slot, and mCurrentCharacterState tracks the one already in play; slots past the end of
 * characterList are empty. Pressing ChangeStart either closes the popup, sends a select request
 * for an owned slot (whose answer calls gamemanager.ChangeCharacter), or starts character creation
 * for an empty slot.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
///     캐릭터 변경 UI
/// </summary>
internal class CharacterChangeUI : GamePopupUI {
    /// <summary>
    ///     캐릭터 보여질 텍스쳐의 오브젝트
    /// </summary>
    private GameObject mModelPanel;

    /// <summary>
    ///     선택된 캐릭터 리스트 번호
    /// </summary>
    private int mSelectCharacterState = -1;

    /// <summary>
    ///     지금 캐릭터 리스트 번호
    /// </summary>
    private int mCurrentCharacterState = -1;

    /// <summary>
    ///     캐릭터 리스트
    /// </summary>
    private List<GameObject> mMyCharacterOBJList = new List<GameObject>();

	/// <summary>
	///     플레이어 오브젝트
	/// </summary>
	private GameObject mPlayerOBJ;

	/// <summary>
	///     모델 오브젝트
	/// </summary>
	private UIModel mUIModel;

    /// <summary>
    ///     초기화
    /// </summary>
	public override void Init()
	{
	    // 셋 버튼
        GameObject btnPanel = transform.FindChild("AniPanel/BtnPanel").gameObject;
        SetChildBtn(btnPanel);

        // 드래그 이벤트
        mModelPanel = transform.FindChild("AniPanel/ModelPanel").gameObject;
        // OnDrag turns horizontal drags on this panel into model rotation.
        UIEventListenerSM.Get(transform.FindChild("AniPanel/ModelPanel").gameObject).onDrag += OnDrag;

        // 캐릭터 리스트
        CharacterListSet();

	    base.Init();
    }

    /// <summary>
    ///     UI 오픈
    /// </summary>
	public override void Open()
	{
        // 기본셋팅
        ResetCharInfo();

	    // 현재 캐릭터 찾기
		for ( int i = 0; i < 4; i++ ) {
            // The current character is found by comparing CharacterIDX, so only the slot holding
            // playCharacter itself matches.
            if ( i < NetDataManager.Instance.characterList.Count ) {
                string charName = UIBehaviour.SetCharName(NetDataManager.Instance.characterList[i].Job);
                
                if ( NetDataManager.Instance.characterList[i].CharacterIDX == NetDataManager.Instance.playCharacter.CharacterIDX ) {
                    mCurrentCharacterState = i;
                    mSelectCharacterState = i;
                    // SelectCharacter moves the highlight and rebuilds the info labels and the
                    // model for the matched slot.
                    SelectCharacter();
                    // When a match is found the search stops and base.Open still runs.
                    break;
                }
            }
        }
        
        base.Open();
	}

    /// <summary>
    /// 드래그
    /// </summary>
    /// <param name="go"></param>
    /// <param name="delta"></param>
    public override void OnDrag(GameObject go, Vector2 delta)
    {
        // Only horizontal drag is used, and delta.x is negated before Rotate. Nothing happens
        // until CreatePlayerObject has made a model.
        switch (go.name)
        {
            case "ModelPanel":
                if (mUIModel != null)
                    mUIModel.Rotate(-delta.x);
                break;
        }

        base.OnDrag(go, delta);
    }

    #region OnClick

    /// <summary>
    ///     클릭이벤트
    /// </summary>
    /// <param name="go">Go.</param>
    public override void OnClick(GameObject go) {
        // Count is the slot index set in CharacterListSet, and it only matters for slot clicks.
        int count = UIEventListenerSM.Get(go).Count;
        if ( go.name == "CharacterList" ) {
            // Clicking the slot that is already selected does nothing, so the model is not
            // rebuilt.
            if ( mSelectCharacterState != count ) {
                mSelectCharacterState = count;
                SelectCharacter();
            }
        }
        else if ( go.name == "ChangeStart" ) {
            ChangeCharacter();
        }
        base.OnClick(go);
    }

    /// <summary>
    ///     캐릭터 선택
    /// </summary>
    private void SelectCharacter() {
        // 선택 이미지
        GameObject selectImage = transform.FindChild("AniPanel/ClipingPanel/ListPanel/SelectImage").gameObject;
        // The highlight image is moved to the chosen row's world position. mSelectCharacterState
        // must be 0 to 3 here, or the list index throws.
        selectImage.transform.position = mMyCharacterOBJList[mSelectCharacterState].transform.position;
        selectImage.SetActive(true);
        
        // 텍스트
        ResetCharInfo();
    }

    /// <summary>
    ///     캐릭터 변경
    /// </summary>
    private void ChangeCharacter() {
        // 이미 있는 캐릭터면 리턴
        if ( mCurrentCharacterState == mSelectCharacterState ) {
            // Choosing the slot already in play just closes the popup without sending a request.
            // This check runs before the -1 test, so when no current slot was found and nothing is
            // selected (both -1), the popup also closes.
            BiSingleton<UIMgr>.Instance.ClosePopUp(this);
            return;
        }

        if ( mSelectCharacterState == -1 ) return;
        // For an owned slot, cached info is cleared, playCharacter is set and a select request is
        // sent; the switch itself happens when the answer arrives. An index at or past the
        // character count means an empty slot.
        if ( mSelectCharacterState < NetDataManager.Instance.characterList.Count ) {
            NetDataManager.Instance.InfoClear();
			NetDataManager.Instance.playCharacter = NetDataManager.Instance.characterList[mSelectCharacterState];

            // 패킷 요청
            Net.PacketCharacterSelectReq packet = new Net.PacketCharacterSelectReq();
            packet.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
            Networker.Instance.mIOCPClient.send(packet);
        }
        else
            SelectNewCharacter();
    }

    #endregion

    #region On Recive Packet

    /// <summary>
    /// 패킷 처리
    /// </summary>
    /// <param name="packet"></param>
    public override void OnRecivePacket(int packet)
    {
        // gamemanager.ChangeCharacter receives the slot index, not the CharacterIDX, and runs
        // before the base handler.
        if ( Net.PacketCharacterSelectAns.getid() == packet )
            gamemanager.Instance.ChangeCharacter(mSelectCharacterState, false);
    
        base.OnRecivePacket(packet);
    }

    #endregion

    #region Change Character

    /// <summary>
    ///     신규 캐릭터 만들러 가기
    /// </summary>
    private void SelectNewCharacter() {
        // The creation flag is set first, and then the cback level load, the addscene value and
        // the loading start follow in this call.
        NetDataManager.Instance.onCreatCharacter = true;
        Application.LoadLevel("cback");
        gamemanager.Instance.addscene = "VillageMode";
        loadingscene.StartLoad();
    }

    #endregion

    #region Character

    /// <summary>
    ///     캐릭터 리스트 셋팅
    /// </summary>
    private void CharacterListSet() {
        GameObject parant = transform.FindChild("AniPanel/ClipingPanel/ListPanel").gameObject;
        // Exactly four rows are always made, 65 units apart downward (slot 3 at y = -195), whether
        // or not each slot holds a character.
        for ( int i = 0; i < 4; i++ ) {
            GameObject obj = (GameObject) Instantiate(Resources.Load("Prefabs/SelectCharacter/CharacterList"));
            obj.transform.parent = parant.transform;
            obj.transform.localPosition = new Vector3(0, i*-65, 0);
            obj.name = "CharacterList";
            // Count stores the slot index that OnClick copies into mSelectCharacterState.
            UIEventListenerSM.Get(obj).onClick += OnClick;
            UIEventListenerSM.Get(obj).Count = i;
            mMyCharacterOBJList.Add(obj);

            // 보유하고 있으면
            if ( i < NetDataManager.Instance.characterList.Count ) {
                string charName = UIBehaviour.SetCharName(NetDataManager.Instance.characterList[i].Job);
                string jobImage = string.Empty;
                // Jobs 1 to 4 map to icon sprites 0 to 3 and to fixed job labels. Any other job
                // value leaves both strings empty.
                switch ( NetDataManager.Instance.characterList[i].Job ) {
                    case 1:
                        jobImage = "select_iconCharacterIcon0";
                        break;
                    case 2:
                        jobImage = "select_iconCharacterIcon1";
                        break;
                    case 3:
                        jobImage = "select_iconCharacterIcon2";
                        break;
                    case 4:
                        jobImage = "select_iconCharacterIcon3";
                        break;
                }

                string job = string.Empty;
                switch ( NetDataManager.Instance.characterList[i].Job ) {
                    case 1:
                        job = "가디언";
                        break;
                    case 2:
                        job = "메이지";
                        break;
                    case 3:
                        job = "버서커";
                        break;
                    case 4:
                        job = "호크아이";
                        break;
                }
                string level = NetDataManager.Instance.characterList[i].LV.ToString();

                // 이미지 & 텍스트 변경
                obj.transform.FindChild("ChaInfo/JobImg").GetComponent<UISprite>().spriteName = jobImage;
                obj.transform.FindChild("ChaInfo/Job").GetComponent<UILabel>().text = job;
                obj.transform.FindChild("ChaInfo/Name").GetComponent<UILabel>().text = charName;
                obj.transform.FindChild("ChaInfo/Level").GetComponent<UILabel>().text = level;
            }
            // 없으면
            else {
                // An empty slot keeps a clickable row but hides its info block. Choosing it and
                // pressing ChangeStart leads to character creation.
                obj.transform.FindChild("ChaInfo").gameObject.SetActive(false);
            }
        }
    }

    #endregion

    #region Setting

    /// <summary>
    ///     캐릭터 정보 띄우기
    /// </summary>
    private void ResetCharInfo() {
        // 라벨 패널
        GameObject LabelPanel = transform.FindChild("AniPanel/LabelPanel/ChaInfo").gameObject;

        // 캐릭터 삭제
        if (mPlayerOBJ != null)
        {
            Destroy(mPlayerOBJ);
            mPlayerOBJ = null;
        }

        // 비었으면 
        if ( mSelectCharacterState == -1 || mSelectCharacterState >= NetDataManager.Instance.characterList.Count ) {
            LabelPanel.SetActive(false);
            return;
        }

        string charName = UIBehaviour.SetCharName(NetDataManager.Instance.characterList[mSelectCharacterState].Job);
        string job = string.Empty;
        // This uses the same job-to-label mapping as CharacterListSet.
        switch ( NetDataManager.Instance.characterList[mSelectCharacterState].Job ) {
            case 1:
                job = "가디언";
                break;
            case 2:
                job = "메이지";
                break;
            case 3:
                job = "버서커";
                break;
            case 4:
                job = "호크아이";
                break;
        }
        string level = NetDataManager.Instance.characterList[mSelectCharacterState].LV.ToString();
        LabelPanel.transform.FindChild("ChaName").GetComponent<UILabel>().text = charName;
        LabelPanel.transform.FindChild("JobName").GetComponent<UILabel>().text = job;
        LabelPanel.transform.FindChild("Level").GetComponent<UILabel>().text = level;
        LabelPanel.SetActive(true);

        // The model is built last, after the labels are shown.
        CreatePlayerObject(mSelectCharacterState);
    }

    #endregion

    /// <summary>
    /// UI 닫기
    /// </summary>
    public override void Close()
    {
        if (null != mUIModel)
        {
            // The model is released through UIModel.Delete before base.Close runs.
            UIModel.Delete(mUIModel);
        }
        base.Close();
    }

    public void CreatePlayerObject(int index)
    {
        // Returns without touching the model when index is past the last character. For example,
        // with two characters, index 2 is rejected because 2 - 1 < 2.
        if (NetDataManager.Instance.characterList.Count - 1 < index)
        {
            return;
        }
        GameObject obj = transform.FindChild("AniPanel/ModelPanel").gameObject;

        // Any earlier model is deleted before a new one is created, so this panel keeps at most
        // one.
        if (mUIModel != null)
            UIModel.Delete(mUIModel);
        mUIModel = UIModel.Create();
        mUIModel.Init(obj.GetComponent<UITexture>());

        // The character name passed in is the job's entry in gamemanager.jobname followed by
        // Dummy. The slot's character data goes along with freecycle01.
        mUIModel.MakeUserChar(gamemanager.Instance.jobname[NetDataManager.Instance.characterList[index].Job] + "Dummy", "freecycle01", NetDataManager.Instance.characterList[index]);
    }
}
