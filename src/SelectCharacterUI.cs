/*
 * Drives the character select screen, switching between a list of the account's characters with a
 * 3D preview and a creation view that shows one of four class previews. Client actions send
 * request packets, and OnRecivePacket reacts to each answer. Some answers send the next request,
 * so selecting a character runs select, then tutorial step, then partner list, before a scene is
 * loaded. Another answer rebuilds the list after a character is created or removed. Shared state
 * is mainly the selected row index, the current step and the preview objects.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

internal class SelectCharacterUI : UIContainer
{
	#region UI State

	/// <summary>
	/// Number of usable rows. Open sets it to 4 and each open-slot answer adds one. Rows at or
	/// beyond it are treated as locked.
	/// </summary>
	private int mMaxSlot;
	/// <summary>
	/// Toggle buttons of the creation view, collected under CharacterBtn. PanelReset forces the
	/// first one on when creation opens.
	/// </summary>
	List<GameObject> mCharacterOBj;
	GameObject mClipingPanel;
	GameObject mMyCharacterPanel;
	GameObject mMakeCharacterPanel;
	
	/// <summary>
	/// The row objects built by MyCharacterReSet, in slot order. SelectMyCharacter reads their
	/// positions to place the highlight.
	/// </summary>
	List<GameObject> mMyCharacterOBJ = new List<GameObject>();
	Animator[] mSkyCloud = new Animator[4]; 
		
	/// <summary>
	/// Index of the selected row, also used as the index into characterList for preview, removal
	/// and start.
	/// </summary>
	int mCharacterState = 0;
	/// <summary>
	/// 0 shows the character list and 1 shows the creation view. PanelReset branches on it.
	/// </summary>
	int mMainStep = 0;
	/// <summary>
	/// Class chosen in the creation view, 0 to 3. It indexes mPlayer and GetLabel, and is sent as
	/// Job minus one.
	/// </summary>
	int mCreateCharacteState = 0;

	/// <summary>
	/// Preview model for the selected existing character. PanelReset destroys it, and
	/// CreatePlayerObject destroys it when the job changes.
	/// </summary>
	GameObject mPlayerObject = null;
	/// <summary>
	/// Set while a select request awaits its answer, so repeated Start clicks send only one
	/// request.
	/// </summary>
	private bool mSelectRequestOn = false;
	private int m_PartnerInfoReqCnt;
	private int m_PartnerInfoAnsCnt;
	/// <summary>
	/// Row last clicked or restored. The remove popup reads it to name the character.
	/// </summary>
	private int mListNum;
	#endregion
	
	/// <summary>
	/// Panel and button lookups must run before base.Init so the containers are cached before any
	/// Open or click.
	/// </summary>
	public override void Init()
	{
		mMyCharacterPanel = transform.FindChild("MyCharacterPanel").gameObject;
		mMakeCharacterPanel = transform.FindChild("MakeCharacterPanel").gameObject;
		
		SetChildBtn(mMyCharacterPanel.transform.FindChild("BtnPanel").gameObject);
		SetChildBtn(mMakeCharacterPanel.transform.FindChild("BtnPanel").gameObject);
		
		GameObject objBtnRoot = mMakeCharacterPanel.transform.FindChild("BtnPanel/CharacterBtn").gameObject;
		mCharacterOBj = SetChildBtnList(objBtnRoot,"Character");
		
		mClipingPanel = mMyCharacterPanel.transform.FindChild("ClipingPanel_Anchor/ClipingPanel").gameObject;
		
		base.Init();
		
	}
	
	/// <summary>
	/// MyCharacterReSet must run before PanelReset, because step 0 then calls SelectMyCharacter,
	/// which needs the rebuilt rows.
	/// </summary>
	public override void Open()
	{
		NetDataManager.Instance.userData.NickName = NetDataManager.Instance.NicName;
		
		mMaxSlot = 4;
		
		MyCharacterReSet();
		PanelReset();
	  gamemanager.Instance.localplayer = null;

		base.Open();
	}
	
	/// <summary>
	/// Returns the display name and description for a creation class index. Both lists have four
	/// entries, so state must be 0 to 3.
	/// </summary>
	KeyValuePair<string, string> GetLabel(int state)
	{
		List<string> mLabelName = new List<string>(){
			"론",
			"루아나",
			"발드가르",
			"라미아",
		};
		List<string> mLabelLine = new List<string>(){
			" 론 콘스탄은 앙크라 대성당에서 자란 전쟁 고아였다. 그는 자신을 키워준 사제단에 들기 위해 끊없는 수행의 길을 떠났다. 수년의 시간이 흐른 뒤 수행을 마치고 다시금 앙크라 땅을 밟았을 때 크나큰 슬픔을 맛보았다. 아모톨의 악마 세력에 의해 자신의 고향은 쑥대밭이 되어버렸기 때문이다. 론은 자신의 원수를 갚기 위해 또다시 끊없는 시험의 길로 첫발을 내딛는다.", 
			"루아나는 생명의 근원 그루아호의 신비를 탐구하고 찾아해메는 푸른마녀단의 일원이였다. 그 끝없는 지식 속에서 그녀는 하나의 꿈을 꾸게 된다. 그 것은 이 세계의 경계 밖에 위치한 아모톨에서 들리는 소리였다. 고대인들의 울부짖음… 그루아호의 신음소리… 그녀는 이것이 지식의 탐구보다도 중요한 세계의 파멸의 징조로 여기고 그것을 막기 위해 여행을 떠난다.", 
			"발드가르는 북부의 험준한 툴카르 지역에서 태어난 강인한 전사다. 그는 툴카르에서 더 이상 대적할 상대가 없게 되자 스스로 금지된 영역에 발을 딛었다. 수 천년 고대인이 사라진 그 땅에서 처음 만나는 미지의 악마에 몸을 떨었지만 그 것은 새로운 상대에 대한 기쁨의 떨림이였다. 발드가르는 그 후 또 다른 기쁨을 맛보기 위해 루메이르로 악마를 찾아 고향을 떠나왔다.", 
			"라미아는 헤센강 남부의 말론숲의 사격의 명수이자 폭풍의 화살 바로아쉬의 후예다. 그녀는 숲이 속삭이는 바람의 소리에 이끌려 자신이 아끼는 매와 함께 여행을 떠났지만 그 여행의 끝자락에서 그녀가 발견한 것은 타락해가는 숲의 모습이였다. 그녀가 들었던 바람소리는 숲의 비명이였던 것이다. 이제 그녀는 타락한 숲을 정화하기 위해 타락의 근원을 파괴하려 한다.", 			
		};
		return new KeyValuePair<string, string>(mLabelName[state],mLabelLine[state]);
	}
	
	
	/// <summary>
	/// Destroys any preview, then shows the panel for the current step. Step 0 fills the account
	/// labels and reselects the row. Step 1 clears the name input and resets the creation view to
	/// class 0.
	/// </summary>
	void PanelReset()
	{
		if(mPlayerObject != null)
		{
			Destroy(mPlayerObject);
			mPlayerObject = null;
		}
		
		if(mMainStep == 0)
		{
			mMyCharacterPanel.SetActive(true);
			mMakeCharacterPanel.SetActive(false);
			
			mMyCharacterPanel.transform.FindChild("CharInfo_Anchor/CharInfo/AccountLV").GetComponent<UILabel>().text = NetDataManager.Instance.userData.ClanLV.ToString();
			mMyCharacterPanel.transform.FindChild("CharInfo_Anchor/CharInfo/AccountName").GetComponent<UILabel>().text = NetDataManager.Instance.userData.NickName.ToString();
			
			SelectMyCharacter();
		}
		else if(mMainStep == 1)
		{
			mMyCharacterPanel.SetActive(false);
			mMakeCharacterPanel.SetActive(true);
		  mCreateCharacteState = 0;
			mMakeCharacterPanel.transform.FindChild("LabelPanel/playername").GetComponent<UIInput>().label.text = string.Empty;
			mCharacterOBj[0].GetComponent<UIToggle>().value = true;

      // The four class dummies are built only once per object lifetime, and later entries into
      // creation reuse them.
      if(mPlayer == null)
        CreatCharacterSet();
      
      // The labels and visibility are refreshed only after the dummies finish loading their parts.
      StartCoroutine(ResetCreatCharacter());
		}
	}

  #region 캐릭터 생성시 화면에 보여주는 용도
  /// <summary>
  /// Creation previews indexed by class 0 to 3. They are created together under one ModelPanel
  /// object.
  /// </summary>
  GameObject[] mPlayer;
  /// <summary>
  /// Waits each frame until all four dummies report their parts loaded. It then turns on only the
  /// renderers of the chosen class, e.g. with state 2 only mPlayer[2] is visible, and shows that
  /// class's name and description.
  /// </summary>
  IEnumerator ResetCreatCharacter()
  {
    while (mPlayer[0].GetComponent<Playerdummy>().bPartLoadEnd == false)
      yield return null;
    while (mPlayer[1].GetComponent<Playerdummy>().bPartLoadEnd == false)
      yield return null;
    while (mPlayer[2].GetComponent<Playerdummy>().bPartLoadEnd == false)
      yield return null;
    while (mPlayer[3].GetComponent<Playerdummy>().bPartLoadEnd == false)
      yield return null;

    for (int i = 0; i < mPlayer.Length; i++)
    {
      SkinnedMeshRenderer[] mesh = mPlayer[i].GetComponentsInChildren<SkinnedMeshRenderer>(); 
    
      foreach(SkinnedMeshRenderer skin in mesh)
      {
        skin.enabled = mCreateCharacteState == i ? true : false;
      }
    }

    var createCharaterInfo= GetLabel(mCreateCharacteState);
    mMakeCharacterPanel.transform.FindChild("LabelPanel/Name").GetComponent<UILabel>().text = createCharaterInfo.Key;
    mMakeCharacterPanel.transform.FindChild("LabelPanel/Discrip").GetComponent<UILabel>().text = createCharaterInfo.Value;
  }

  /// <summary>
  /// Each dummy takes eight part codes from the shared custom list at offset class times 8, e.g.
  /// class 2 reads entries 16 to 23. All dummies start hidden and keep animating while culled.
  /// </summary>
  private void CreatCharacterSet()
  {
    mPlayer = new GameObject[4];
    GameObject empty = new GameObject("ModelPanel");
    empty.transform.parent = mMakeCharacterPanel.transform;

    GameObject source00 = Resources.Load("GuardianDummy") as GameObject;
    // Every preview is spawned at the position and rotation of the scene object named Guardian,
    // then doubled in scale.
    mPlayer[0] = Instantiate(source00, GameObject.Find("Guardian").transform.position, GameObject.Find("Guardian").transform.rotation) as GameObject;
    mPlayer[0].transform.localScale *= 2;

		for (int i = 0; i < 8 ; i++)
		{
			mPlayer[0].GetComponent<Playerdummy>().changepartsarray[i] =gamemanager.Instance.m_createcharactercustomlists[i];
		}
		mPlayer[0].GetComponent<Playerdummy>().Load(false);
		
    GameObject source01 = Resources.Load("MageDummy") as GameObject;
    mPlayer[1] = Instantiate(source01, GameObject.Find("Guardian").transform.position, GameObject.Find("Guardian").transform.rotation) as GameObject;
    mPlayer[1].transform.localScale *= 2;

		for (int i = 0; i < 8 ; i++)
		{
			mPlayer[1].GetComponent<Playerdummy>().changepartsarray[i] =gamemanager.Instance.m_createcharactercustomlists[i+8];
		}
    
    mPlayer[1].GetComponent<Playerdummy>().Load(false);
		
    GameObject source02 = Resources.Load("BerserkerDummy") as GameObject;
    mPlayer[2] = Instantiate(source02, GameObject.Find("Guardian").transform.position, GameObject.Find("Guardian").transform.rotation) as GameObject;
    mPlayer[2].transform.localScale *= 2;

		for (int i = 0; i < 8 ; i++)
		{
			mPlayer[2].GetComponent<Playerdummy>().changepartsarray[i] =gamemanager.Instance.m_createcharactercustomlists[i+16];
		}
    mPlayer[2].GetComponent<Playerdummy>().Load(false);
		
    GameObject source03 = Resources.Load("HunterDummy") as GameObject;
    mPlayer[3] = Instantiate(source03, GameObject.Find("Guardian").transform.position, GameObject.Find("Guardian").transform.rotation) as GameObject;
    mPlayer[3].transform.localScale *= 2;

		for (int i = 0; i < 8 ; i++)
		{
			mPlayer[3].GetComponent<Playerdummy>().changepartsarray[i] =gamemanager.Instance.m_createcharactercustomlists[i+24];
		}
		mPlayer[3].GetComponent<Playerdummy>().Load(false);

    // Renderers are disabled here so no model shows until ResetCreatCharacter picks one.
    for (int i = 0; i < 4; i++)
    {
      SkinnedMeshRenderer[] mesh = mPlayer[i].GetComponentsInChildren<SkinnedMeshRenderer>(); 
    
      foreach(SkinnedMeshRenderer skin in mesh)
      {
        skin.enabled = false;
      }
      mPlayer[i].transform.parent = empty.transform;
      mPlayer[i].animation.cullingType = AnimationCullingType.AlwaysAnimate;
    }

  }
  #endregion


	/// <summary>
	/// Rejects creation when four characters already exist, or when any has the job of the chosen
	/// class. Otherwise it asks for confirmation.
	/// </summary>
	void CreatCharacter()
	{
		string name = mMakeCharacterPanel.transform.FindChild("LabelPanel/playername").GetComponent<UIInput>().label.text;
		//캐릭터 생성 제한을 걸어 놓는다. 
		if (NetDataManager.Instance.characterList.Count >= 4)
		{		
			BiSingleton<UIMgr >.Instance.OpenOKPopup("생성 제한 개수 초과 경고창", null);
			return;
		}
		for(int i=0 ; i < NetDataManager.Instance.characterList.Count ; i++)
		{
			if(NetDataManager.Instance.characterList[i].Job == mCreateCharacteState + 1)
			{
				//생성된 직업 체크 하여 같은 직업 키우지 못하게 해야 합니다. 
				BiSingleton<UIMgr>.Instance.OpenOKPopup("이미 같은 직업을 생성하셨습니다.", null);
				return;
			}
		}

		BiSingleton<UIMgr>.Instance.OpenOKCancelPopup("캐릭터 생성 확인 팝업창 ", new OkPopupUI.OkPopUpClickOn(OnCreatOkPopUpClickOn));

	}
	
	void OnCreatOkPopUpClickOn(OkPopupUI.Button button)
	{
		if (button == OkPopupUI.Button.OK)
		{
      Net.PacketCharacterAddReq request = new Net.PacketCharacterAddReq();
			//Slot에 들어갈 내용 넣기..... 숫자 타입으로 
			
			byte slot = 1;
      // Picks the lowest slot number not used by an existing character, up to 4. With slots 1 and
      // 2 taken, slot goes 1 to 2 to 3 and stops at 3.
      for (int i = 1; i < 4; i++)
      {
        bool find = false;
        for (int j = 0; j < NetDataManager.Instance.characterList.Count; j++)
        {
          if (NetDataManager.Instance.characterList[j].Slot == slot)
          {
            find = true;
          }
        }
        if (find == true)
        {
          slot++;
        }
        else
        {
          break;
        }
      }
      request.Slot = slot;
			
			string charaterName = mMakeCharacterPanel.transform.FindChild("LabelPanel/playername").GetComponent<UIInput>().value;
			// Job is one-based, so creation index 0 sends job 1.
			request.Job = (byte)(mCreateCharacteState + 1) ;
      
			Networker.Instance.mIOCPClient.send(request, false);
			
      // The list request follows the add request, and its answer rebuilds the rows and returns to
      // step 0.
      Net.PacketCharacterListReq Listrequest = new Net.PacketCharacterListReq();
			Networker.Instance.mIOCPClient.send(Listrequest, false);
		}
	}
	
	#region 함수 변수 불없이는 굳이 기능이 나누어 지지는 않을 듯
	/// <summary>
	/// Destroys the old rows and builds four new ones from the prefab. Each row's click index is
	/// stored on its listener. Filled rows show job, name, level and icon, and empty rows hide
	/// their info. It then restores the saved selection.
	/// </summary>
	void MyCharacterReSet()
	{
		if(mMyCharacterOBJ.Count != 0)
		{
			for(int i = 0 ; i < mMyCharacterOBJ.Count ; ++i)
			{
				Destroy(mMyCharacterOBJ[i].gameObject);
			}
			mMyCharacterOBJ.Clear();
		}
		
		GameObject ListPanel = mMyCharacterPanel.transform.FindChild("ClipingPanel_Anchor/ClipingPanel/ListPanel").gameObject;
		
		// The centering component is added only once, because later calls find it already on the
		// list panel.
		if(!ListPanel.GetComponent<UICenterOnChildSM>())
		{
			UICenterOnChildSM center = ListPanel.AddComponent<UICenterOnChildSM>();
			center.AddCenter = transform.TransformPoint(ListPanel.transform.localPosition);
			center.Recenter();
		}
		
		for (int i = 0; i < 4; i++)
		{
			GameObject newOBj = (GameObject) Instantiate(Resources.Load("Prefabs/SelectCharacter/CharacterList"));
			newOBj.transform.parent = ListPanel.transform;
			// Rows are stacked 65 units apart downward, so row 3 sits at y = -195.
			newOBj.transform.localPosition = new Vector3(0, i*(-65), 0);
			newOBj.transform.localScale =Vector3.one;
			newOBj.name = "CharacterList";
			newOBj.layer = gameObject.layer;
			UIEventListenerSM.Get(newOBj).onClick += OnClick;
			// Count carries the row index back to OnClick.
			UIEventListenerSM.Get(newOBj).Count = i;
			
			// Rows map by position to characterList, so row i shows the i-th character returned by
			// the server.
			if(i < NetDataManager.Instance.characterList.Count)
			{	
				string name = SetCharName(NetDataManager.Instance.characterList[i].Job).ToString();
				string job = string.Empty;
			  switch (NetDataManager.Instance.characterList[i].Job)
				{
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
				string Level = NetDataManager.Instance.characterList[i].LV.ToString();
				
				newOBj.transform.FindChild("ChaInfo/Job").GetComponent<UILabel>().text = job;
				newOBj.transform.FindChild("ChaInfo/Name").GetComponent<UILabel>().text = name;
				newOBj.transform.FindChild("ChaInfo/Level").GetComponent<UILabel>().text = Level;
				// Icon sprites are numbered from 0, so job 1 uses suffix 0.
				newOBj.transform.FindChild("ChaInfo/JobImg").GetComponent<UISprite>().spriteName
					= "select_iconCharacterIcon" + (NetDataManager.Instance.characterList[i].Job -1).ToString();
			}
			else if(i == 0)
			{
				newOBj.transform.FindChild("ChaInfo").gameObject.SetActive(false);
			}
			else if(i < mMaxSlot)
			{
				newOBj.transform.FindChild("ChaInfo").gameObject.SetActive(false);
			}
			else if(i >= mMaxSlot)
			{
				newOBj.transform.FindChild("Lock").gameObject.SetActive(true);
				newOBj.transform.FindChild("ChaInfo").gameObject.SetActive(false);
			}
			mMyCharacterOBJ.Add(newOBj);
		}
		if(NetDataManager.Instance.characterList.Count != 0)
		{
			mCharacterState = 0;
			
			// The saved index is used only if it is inside the current list, otherwise row 0 is
			// kept.
			int index = BiUtil.GetInt("SelectCharacter",0);
			
			if(index < NetDataManager.Instance.characterList.Count)
			{
				if(NetDataManager.Instance.characterList[index] != null)
				{
					mCharacterState = index;					
				}
			}
			mListNum = mCharacterState;
			
			SelectMyCharacter();
		}
		
	}
	
	/// <summary>
	/// Moves the highlight over the selected row and builds its preview. If the index is past the
	/// last row, it only hides the highlight.
	/// </summary>
	void SelectMyCharacter()
	{
		GameObject ListPanel = mMyCharacterPanel.transform.FindChild("ClipingPanel_Anchor/ClipingPanel/ListPanel").gameObject;
		
		if(!ListPanel.GetComponent<UICenterOnChildSM>())
		{
			UICenterOnChildSM center = ListPanel.AddComponent<UICenterOnChildSM>();
			center.AddCenter = transform.TransformPoint(ListPanel.transform.localPosition);
			center.Recenter();
		}
		
		GameObject SelectImage = ListPanel.transform.FindChild("SelectImage").gameObject;
		
		if(mMyCharacterOBJ.Count - 1 < mCharacterState)
		{
			SelectImage.SetActive(false);
			return;
		}
		
		Vector3 state = mMyCharacterOBJ[mCharacterState].transform.localPosition;
		// Z is set to -5 so the highlight is drawn in front of the row.
		SelectImage.transform.localPosition = new Vector3(state.x,state.y,-5);
		
		SelectImage.SetActive(true);
		
		CreatePlayerObject(mCharacterState);
		
		mClipingPanel.GetComponent<UIScrollView>().ResetPosition();
	}
	
	/// <summary>
	/// Builds the preview for a character index. It also copies the eight equipment codes into the
	/// game manager's local player parts, records the play character and stores its job as the
	/// selected character.
	/// </summary>
	public void CreatePlayerObject(int index)
	{
		// Rows past the last character have no data, so no preview is built for them.
		if(NetDataManager.Instance.characterList.Count - 1< index )
		{
			return;
		}
		
		if(mPlayerObject != null)
		{
			// The model is kept when the new character has the same job, so switching between
			// same-job entries does not reload it.
			if(NetDataManager.Instance.characterList[index].Job == (byte)mPlayerObject.GetComponent<Playerdummy>().player)
			{
				return;
			}
			Destroy(mPlayerObject);
			mPlayerObject = null;
		}
		
		GameObject source00 = BiSingleton<LoadingMgr>.Instance.LoadResourceDirectAB("04.Models/",
        "Pc/" + gamemanager.Instance.jobname[NetDataManager.Instance.characterList[	index].Job] + "Dummy", false, false) as GameObject;
		
		mPlayerObject = Instantiate(source00, GameObject.Find("Guardian").transform.position,
		GameObject.Find("Guardian").transform.rotation) as GameObject;

		mPlayerObject.transform.localScale *= 1.4f;
		
		Playerdummy playerdummy = mPlayerObject.GetComponent<Playerdummy>();
		// Part slots are 0 glove, 1 head, 2 shoes, 3 shoulder, 4 lower, 5 upper, 6 left weapon and
		// 7 right weapon. localplayerparts below uses the same order.
		playerdummy.changepartsarray[0] = NetDataManager.Instance.characterList[index].GloveItemCode;
		playerdummy.changepartsarray[1] = NetDataManager.Instance.characterList[index].HeadItemCode;
		playerdummy.changepartsarray[4] = NetDataManager.Instance.characterList[index].LowerItemCode;
		playerdummy.changepartsarray[6] = NetDataManager.Instance.characterList[index].LeftWeaponItemCode;
		playerdummy.changepartsarray[7] = NetDataManager.Instance.characterList[index].RightWeaponCode;
		playerdummy.changepartsarray[3] = NetDataManager.Instance.characterList[index].ShoulderItemCode;
		playerdummy.changepartsarray[5] = NetDataManager.Instance.characterList[index].UpperItemCode;
		playerdummy.changepartsarray[2] = NetDataManager.Instance.characterList[index].ShoesItemCode;

		playerdummy.Load(false);

    // An empty parts array is replaced with eight entries so the indexed writes below fit.
    if (gamemanager.Instance.localplayerparts.Length == 0)
      gamemanager.Instance.localplayerparts = new int[8];

		gamemanager.Instance.localplayerparts[0] = NetDataManager.Instance.characterList[index].GloveItemCode;
		gamemanager.Instance.localplayerparts[1] = NetDataManager.Instance.characterList[index].HeadItemCode;
		gamemanager.Instance.localplayerparts[4] = NetDataManager.Instance.characterList[index].LowerItemCode;
		gamemanager.Instance.localplayerparts[2] = NetDataManager.Instance.characterList[index].ShoesItemCode;
		gamemanager.Instance.localplayerparts[6] = NetDataManager.Instance.characterList[index].LeftWeaponItemCode;
		gamemanager.Instance.localplayerparts[7] = NetDataManager.Instance.characterList[index].RightWeaponCode;
		gamemanager.Instance.localplayerparts[3] = NetDataManager.Instance.characterList[index].ShoulderItemCode;
		gamemanager.Instance.localplayerparts[5] = NetDataManager.Instance.characterList[index].UpperItemCode;
		
 		mPlayerObject.animation.cullingType = AnimationCullingType.AlwaysAnimate;
		mPlayerObject.animation.Play("freecycle01");
		NetDataManager.Instance.playCharacter = NetDataManager.Instance.characterList[mCharacterState];
        
		gamemanager.Instance.m_selectedcharacter = NetDataManager.Instance.playCharacter.Job;
	}
	
  /// <summary>
  /// Each answer is matched separately, so one packet id triggers only its own branch.
  /// </summary>
  public override void OnRecivePacket(int packet)
  {
    if (Net.PacketCharacterAddAns.getid() == packet)
    {
      BiSingleton<UIMgr>.Instance.OpenOKPopup("캐릭터 생성 성공 확인창", null);
    }

    // After a create or remove, this rebuilds the rows and forces the list view.
    if (Net.PacketCharacterListAns.getid() == packet)
    {
      MyCharacterReSet();
      mMainStep = 0;
      PanelReset();
    }

    if (Net.PacketCharacterRemoveAns.getid() == packet)
    {
      BiSingleton<UIMgr>.Instance.OpenOKPopup("캐릭터 제거 성공 확인창", null);
    }
    // Clearing the flag here allows another Start once the server has answered.
    if (Net.PacketCharacterSelectAns.getid() == packet)
    {
      mSelectRequestOn = false;
			Net.PacketTutorialGetStepReq request = new Net.PacketTutorialGetStepReq();
			request.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
			
			Networker.Instance.mIOCPClient.send(request, false);
    }
		// The tutorial step answer leads to the partner list request, the last step before leaving
		// the screen.
		if(Net.PacketTutorialGetStepAns.getid () == packet)
		{
			
      Net.PacketPartnerGetListReq request = new Net.PacketPartnerGetListReq();
			request.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
			
			Networker.Instance.mIOCPClient.send(request, false);
		}
		
		if(Net.PacketPartnerGetListAns.getid() == packet)
		{
	    // Tutorial step 0 enters tutorial mode and loads the Opening scene. Any other value goes
	    // to Village00 through the loading scene.
	    if (NetDataManager.Instance.HavetoDo_TurorialStep == 0)
	    {
				TutorialManager.Instance.bTutorialMode = true;
				
				// The selected row is saved so MyCharacterReSet can restore it on the next visit.
				BiUtil.SetInt("SelectCharacter", mCharacterState);
				
				GameObject guiver = GameObject.Find("GUI_Ver");
				Destroy(guiver);
				
				gamemanager.Instance.localplayer = null;
        BiSingleton<UIMgr>.Instance.gameObject.SetActive(false);

				Application.LoadLevel("Opening");
			}
			else
			{
				BiUtil.SetInt("SelectCharacter", mCharacterState);
				
				GameObject guiver = GameObject.Find("GUI_Ver");
				Destroy(guiver);
				
				gamemanager.Instance.localplayer = null;
				gamemanager.Instance.prevscene = "cback";
				gamemanager.Instance.currentscene = "Village00";
				gamemanager.Instance.addscene = "VillageMode";

				loadingscene.StartLoad();				
			}
		}
		
    // Adds one usable row and rebuilds the list so the new slot shows as open.
    if (Net.PacketAccountOpenSlotAns.getid() == packet)
    {
			mMaxSlot += 1;
			
			MyCharacterReSet();
		}
    base.OnRecivePacket(packet);
  }

	/// <summary>
	/// Confirm callback for opening a slot. Only OK sends the request, and its answer raises
	/// mMaxSlot.
	/// </summary>
	void OnOkPopUpClickOn(OkPopupUI.Button button)
	{
		if(button == OkPopupUI.Button.OK)
		{
			//계정슬롯 추가..........
			Net.PacketAccountOpenSlotReq request = new Net.PacketAccountOpenSlotReq();
			Networker.Instance.mIOCPClient.send(request, false);
		}
	}
	
	void OnRemoveOkPopUpClickOn(OkPopupUI.Button button)
	{
		if(button == OkPopupUI.Button.OK)
		{
			//캐릭터 제거..........
			RemoveCharacter();
		}
	}
	
	/// <summary>
	/// Sends removal for the character at mCharacterState, then asks for the list so the answer
	/// rebuilds the rows.
	/// </summary>
	void RemoveCharacter()
	{
		//캐릭터 제거..........
		Net.PacketCharacterRemoveReq request = new Net.PacketCharacterRemoveReq();
		request.CharacterIDX = NetDataManager.Instance.characterList[mCharacterState].CharacterIDX;
		Networker.Instance.mIOCPClient.send(request, false);
		Net.PacketCharacterListReq Listrequest = new Net.PacketCharacterListReq();
		Networker.Instance.mIOCPClient.send(Listrequest, false);
	}
	
	/// <summary>
	/// Returns silently with no characters, and warns when the selected row is empty. While a
	/// select request is pending it ignores the click.
	/// </summary>
	void StartGame()
	{
		if(NetDataManager.Instance.characterList.Count == 0)
			return;

		if(mCharacterState >= NetDataManager.Instance.characterList.Count)
		{
			BiSingleton<UIMgr>.Instance.OpenOKPopup("슬롯이 비어 있습니다.", null);
			return;
		}

		if(mSelectRequestOn == true)
			return;

		mSelectRequestOn = true;

		// An already set play character is kept. Otherwise the selected row's character is used.
		if(NetDataManager.Instance.playCharacter == null)
			NetDataManager.Instance.playCharacter = NetDataManager.Instance.characterList[mCharacterState];

		//게임 시작 웰컴 화면 가기전에 선택된 캐릭터 정보 보내 주어 DB에 정보 저용해야 함.
		Net.PacketCharacterSelectReq request = new Net.PacketCharacterSelectReq();
		request.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
		Networker.Instance.mIOCPClient.send(request, false);

		BiSingleton<SoundManager>.Instance.StopBG ();
	}
	#endregion 
	
	#region SLOT처럼 같은내용 처리 하며 이벤트가 많은 버튼은 클릭만으로 처리 할 수 없다
	/// <summary>
	/// One handler serves every button and dispatches by object name. Several names are checked
	/// independently before base.OnClick runs.
	/// </summary>
	public override void OnClick(GameObject go)
	{
		// Count is the index stored on the clicked object's listener, e.g. the row index for
		// CharacterList.
		int count = UIEventListenerSM.Get(go).Count;

		//캐릭터 제조창으로 넘어 가는 버튼
		if (go.name == "MakeCharacter")
		{
			// The creation view opens only while fewer than four characters exist, matching the
			// limit in CreatCharacter.
			if (NetDataManager.Instance.characterList.Count < 4)
			{
				mMainStep = 1;
				PanelReset();
			}
		}

		//게임 시작 버튼
		if (go.name == "Start")
		{
			BiSingleton<SoundManager>.Instance.Play (6031, null);
			StartGame();
		}
		
		//슬롯 리스트
		if (go.name == "CharacterList")
		{
			mCharacterState = count;
			mListNum = count;
      
			// Rows below mMaxSlot are selected. Others open a purchase prompt whose price depends
			// on the one-based slot number.
			if (count < mMaxSlot)
			{
				SelectMyCharacter();
			}
			else
			{
				string mStringText = string.Empty;
				if(mListNum + 1 > mMaxSlot)
				{
					// Slot numbers 2 to 4 fill in their price. Any other number leaves the text
					// empty.
					switch (mListNum + 1)
					{
					case 2:
						mStringText = "두번째 슬롯 개방에 %nG가 소비됩니다. \n구매하시겠습니까?";
						mStringText = mStringText.Replace("%n", NetDataManager.Instance.slot2Price.ToString());
						break;
					case 3:
		        mStringText = "세번째 슬롯 개방에 %nG가 소비됩니다. \n구매하시겠습니까?";
						mStringText = mStringText.Replace("%n", NetDataManager.Instance.slot3Price.ToString());
						break;
					case 4:
		        mStringText = "네번째 슬롯 개방에 %nG가 소비됩니다. \n구매하시겠습니까?";
						mStringText = mStringText.Replace("%n", NetDataManager.Instance.slot4Price.ToString());
						break;
					default:
						break;
				  }
				  BiSingleton<UIMgr>.Instance.OpenOKCancelPopup(mStringText, new OkPopupUI.OkPopUpClickOn(OnOkPopUpClickOn));
				}
			}
		}
		
		//만들기 취소 버튼
		if (go.name == "MakeCharacterCancle")
		{
			mMainStep = 0;
			PanelReset();
		}
		
		//만들 캐릭터 리스트
		if (go.name == "Character")
		{

		  // The clicked toggle's Count picks the class to show.
		  mCreateCharacteState = count;
      StartCoroutine(ResetCreatCharacter());
		}

		//만들기 버튼
		if (go.name == "Make")
		{
			CreatCharacter();
		}
		
		if (go.name == "RemoveCharacter")
		{
			string mStringText = string.Empty;
			// An empty selected row has no character to remove, so only a notice is shown.
			if (mListNum >= NetDataManager.Instance.characterList.Count)
			{
				mStringText = "삭제할 캐릭터가 없습니다.";
				BiSingleton<UIMgr >.Instance.OpenOKPopup(mStringText, null);
			}
			else
			{
				string Level = NetDataManager.Instance.characterList[mListNum].LV.ToString();
				string name = SetCharName(NetDataManager.Instance.characterList[mListNum].Job);

				mStringText = "Lv." + Level + " " + name + "를(을)\n" 
					+ "삭제하시겠습니까?" 
					+"삭제된 캐릭터는 복구가 불가능하며 장착된 심복과 아이템도 모두 삭제됩니다.";
				BiSingleton<UIMgr >.Instance.OpenOKCancelPopup(mStringText, new OkPopupUI.OkPopUpClickOn(OnRemoveOkPopUpClickOn));
			}
		}
        
		// Flags the logout, sends it to the server and returns to the main menu scene without
		// waiting for an answer.
		if (go.name == "SelectCharacterCancle")
		{
      NetDataManager.Instance.onLogout = true;
      Net.PacketWorldLogoutReq request = new Net.PacketWorldLogoutReq();
      Networker.Instance.mIOCPClient.send(request, false);
      Application.LoadLevel("mainmenu");
		}
		
		base.OnClick (go);
   }
	 #endregion
	 
}
