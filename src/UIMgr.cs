/*
 * Runs the game's UI as a persistent singleton with three tiers: one main screen, a history of
 * named popups, and a stack of popups-above-popups. Each tier has its own UI camera and layer.
 * Containers come from a cache keyed by type name, or NewUI instantiates them from a localized
 * Resources prefab. Open, OpenPopUp and OpenPopupPopup then set the layer, raise panel depths,
 * hook network and timer events with LinkFunc, and call the container's Open. After each open or
 * close, UpdateUIButtonEvent gives input to one camera chosen from what is open, sets currentDepth
 * and places the dark background. LockUI and UnLockUI block input behind a loading overlay, and
 * Update handles town clicks on players and NPCs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIMgr : BiSingleton<UIMgr>
{
	/// <summary>
	/// Values index mCamera, and Max is the array length rather than a camera. InitCamera gives
	/// Main, Popup, PopupPopup and Effect the layers UI, UIPopup, UIPopupPopup and UIEffect, in
	/// that order.
	/// </summary>
	public enum CameraType
	{
		Main,
		Popup,
		PopupPopup,
		Effect,
		Max,
	}

	[SerializeField]
	private UIRoot			mRoot;
	[HideInInspector]
	[SerializeField]
	private UIPanel			mPanel;
	[SerializeField]
	private GameObject		mNamePanel;
	
	/// <summary>
	/// Keys are the container's runtime type name, as set by Add. A closed container that is in
	/// this cache is hidden and kept; any other closed container is destroyed.
	/// </summary>
	private Dictionary<string,UIContainer>	mUIContainer = new Dictionary<string, UIContainer> ();	

	/// <summary>
	/// Popups-above-popups in the order they opened. The last entry is the topmost one: it is
	/// closed by the back button and is the only one UpdatePopupLayer leaves on the UIPopupPopup
	/// layer.
	/// </summary>
	public List<UIContainer>	mOpenPopupPopupList = new List<UIContainer>();

	/// <summary>
	/// Only mCurrentPopup is shown at a time. Earlier names stay here as a history that ClosePopUp
	/// reopens, and any entry, even one from OpenVirtualPopup with no container, routes input to
	/// the Popup camera.
	/// </summary>
	public List<string>			mOpenPopup		= new List<string>();

	private UIContainer			mCurrentContainer;

	private UIContainer			mCurrentPopup;

	private UIContainer			mCurrentPopupPopup;
	
	private UICamera			mCurrentCamera;
	
	private Camera				mGameCamera;

	/// <summary>
	/// Indexed by CameraType. Init replaces this array through InitCamera only when a "UI Root"
	/// child exists.
	/// </summary>
	[SerializeField]
	private UICamera[]			mCamera = new UICamera[(int)CameraType.Max];

	private GameObject			mNowLoading;

	private GameObject			mDarkBG;

	private Dictionary<warningText, string>		mWarningText = new Dictionary<warningText, string>();

	/// <summary>
	/// UpdateUIButtonEvent sets this to 0, 10 or 20. These match the base depth offsets used by
	/// Open, OpenPopUp and the first OpenPopupPopup.
	/// </summary>
	private int	mCurrentDepth						= 0;

	private bool	bisTutorialSpawning;

	public bool		isGuideDoing;

	public bool		isScreenShot;

	/// <summary>
	/// Update refreshes the ray only while a game camera exists; otherwise the last ray computed,
	/// or the default one, is cast.
	/// </summary>
	private Ray			_ray;

	private RaycastHit	Rhit;

	private UIContainer	OtherUI;

	public string		OtherUserName;

	/// <summary>
	/// Init opens this screen name last; an empty or null value opens nothing.
	/// </summary>
	public string		startUI			= "CI";

	public bool			bMainmenu_open	= true;

	public bool isTutorialSpawning
	{
		get { return bisTutorialSpawning; }
		set { bisTutorialSpawning = value; }
	}

	public float currentDepth														
	{
		get { return mCurrentDepth; }
	}

	public Camera currentCamera
	{
		// mCurrentCamera is assigned only inside UpdateUIButtonEvent, so this is valid only after
		// that has run, for example after the first Open.
		get { return mCurrentCamera.cachedCamera; }
	}

	public UIRoot root
	{
		get { return mRoot; }
	}

	public Transform nameRoot
	{
		get {return mNamePanel.transform;}
	}

	public Camera GetCamera(CameraType type)
	{
		return mCamera[(int)type].camera;
	}

	/// <summary>
	/// Popup이 열여있는지 체크ㅏㅁ
	/// </summary>
	public bool isOpenPopup
	{
		get { return (mOpenPopup.Count > 0) ? true : false; }
	}

	/// <summary>
	/// PopupPopup이 여려있는지 체크함
	/// </summary>
	public bool isOpenPopupPopup
	{
		get {return (mOpenPopupPopupList.Count > 0) ? true : false; }
	}

	/// <summary>
	/// Debug
	/// </summary>
	public void DebugPopupName()
	{
		string name = "DebugPopupName :";
		for(int i = 0; i < mOpenPopup.Count; i++)
		{
			name += " /" + mOpenPopup[i];
		}
	}

	/// <summary>
	/// Debug
	/// </summary>
	public void DebugPopupPopupName()
	{
		string name = "DebugPopupPopupName :";
		for(int i = 0; i < mOpenPopupPopupList.Count; i++)
		{
			name += " /" + mOpenPopupPopupList[i].name;
		}
	}
	
	/// <summary>
	/// 카메라 초기화
	/// </summary>
	private void InitCamera()
	{
		// Each camera is looked up, or created, under the "Camera" child of mRoot. Each culling
		// mask holds a single layer, so BiUtil.LayerChange moves a UI between cameras. For
		// example, if "UIPopup" is layer 9, the Popup camera's mask is 1 << 9 = 512.
		mCamera = new UICamera[(int)CameraType.Max];
		mCamera[(int)CameraType.Main]			= FindCamera("MainCamera", mRoot.transform.FindChild("Camera"));
		mCamera[(int)CameraType.Popup]			= FindCamera("PopupCamera", mRoot.transform.FindChild("Camera"));
		mCamera[(int)CameraType.PopupPopup]		= FindCamera("PopupPopupCamera", mRoot.transform.FindChild("Camera"));
		mCamera[(int)CameraType.Effect]			= FindCamera("EffectCamera", mRoot.transform.FindChild("Camera"));

		mCamera[(int)CameraType.Main].camera.cullingMask		= 1 << LayerMask.NameToLayer("UI");
		mCamera[(int)CameraType.Popup].camera.cullingMask		= 1 << LayerMask.NameToLayer("UIPopup");
		mCamera[(int)CameraType.PopupPopup].camera.cullingMask	= 1 << LayerMask.NameToLayer("UIPopupPopup");
		mCamera[(int)CameraType.Effect].camera.cullingMask		= 1 << LayerMask.NameToLayer("UIEffect");
	}

	private UICamera FindCamera(string name, Transform parent)
	{
		// A missing child is created with a UICamera at zero local position, unit scale and no
		// rotation. An existing child is returned through GetComponent, which yields null if that
		// child has no UICamera.
		Transform trans = parent.FindChild(name);
		if(trans == null)
		{
			GameObject gameObject = new GameObject(name);
			gameObject.AddComponent<UICamera>();

			gameObject.transform.parent = parent;
			gameObject.transform.localPosition = Vector3.zero;
			gameObject.transform.localScale = Vector3.one;
			gameObject.transform.localEulerAngles = Vector3.zero;

			trans = gameObject.transform;
		}

		return trans.GetComponent<UICamera>();
	}

	public UIContainer currentUI
	{
		get { return mCurrentContainer; }
	}

	// 로딩 UI는 UI매니저 관리안함
	private		UIContainer		mLoadingUI;
	public UIContainer uiLoading
	{
		get { return mLoadingUI; }
		set { mLoadingUI = value; }
	}

	public UIContainer currentPopup
	{
		get { return mCurrentPopup; }
	}

	public UIContainer currentPopupPopup
	{
		get { return mCurrentPopupPopup; }
	}

	
	/// <summary>
	/// Steps run in a fixed order: cameras, survival across scene loads, warning texts, then the
	/// child objects of mRoot, and startUI last so everything it needs already exists.
	/// InitWarnningText uses Dictionary.Add, so a second Init on the same instance throws on the
	/// first duplicate key.
	/// </summary>
	public override void Init()
	{
		GameObject		layout			= null;
		Transform		trans			= transform.FindChild("UI Root");
		if(	trans != null)
		{
			layout = trans.gameObject;
		}
			
		if(layout != null)
		{
			InitCamera();
		}
		
		DontDestroyOnLoad(gameObject);
		
		InitWarnningText();
		CameraUpdate();
		
		if(mRoot != null)
		{	
			if(mRoot.transform.FindChild("DarkBGPanel") != null) {				
				mDarkBG = mRoot.transform.FindChild("DarkBGPanel").gameObject;
				mDarkBG.SetActive(false);
			}
			
			// NameUI and Loading must exist under mRoot: FindChild returns null for a missing
			// child, and reading gameObject from that throws.
			mNamePanel		= mRoot.transform.FindChild("NameUI").gameObject;
			
			mNowLoading	= mRoot.transform.FindChild("Loading").gameObject;
		}
		else
		{
			Debug.LogWarning("** mRoot is null");
		}		
		ActiveNowLoading(false);
		
		if(!string.IsNullOrEmpty(startUI))
		{
			 Open (startUI);
		}
	}

	/// <summary>
	/// Matches GameObject names, which NewUI sets to the requested name, against the current popup,
	/// the main screen and every popup-popup. Names that exist only in the mOpenPopup history are
	/// not counted as open.
	/// </summary>
	public bool IsOpen(string name)
	{
		if(mCurrentPopup != null && mCurrentPopup.name == name)
		{
			return true;
		}

		if(currentUI != null && currentUI.name == name)
		{
			return true;
		}

		for (int i = 0; i < mOpenPopupPopupList.Count; i++)
		{
			if(mOpenPopupPopupList[i].name == name)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Shares OpenPopUp's lookup but uses the UIPopupPopup layer and a +100 depth offset. The
	/// result is stored in no list or current field, so UpdateUIButtonEvent, ClosePopUp and
	/// CloseAllPopup never see it.
	/// </summary>
	public UIContainer OpenAchivementPopup(string containerName)
	{
		UIContainer e_tartgetContainer	= Find(containerName);
		if(e_tartgetContainer == null)
		{
			e_tartgetContainer	= NewUI(containerName);
		}

		if(e_tartgetContainer == null)
		{
			return null;
		}

		BiUtil.LayerChange(e_tartgetContainer.transform, "UIPopupPopup");

		LinkFunc(e_tartgetContainer);

		UpdateDepth(e_tartgetContainer.transform, 100);

		e_tartgetContainer.gameObject.SetActive(true);

		e_tartgetContainer.Open();

		return e_tartgetContainer;
	}

	//TEST 함수, 보관용
	void Update()
	{
		// Pressing F3 opens the ClanLevelUp container this way and passes 4 and 5 to its SetData.
		if (Input.GetKeyDown( KeyCode.F3))
		{
			ClanLevelUp e_Popup = (BiSingleton<UIMgr>.Instance.OpenAchivementPopup("ClanLevelUp")) as ClanLevelUp;
			if (e_Popup != null)
			{
				e_Popup.SetData(4, 5);
			}
		}

		// The click handling below runs only when a gamemanager exists with a scene name and
		// IsTown reports true.
		if(gamemanager.Instance == null || string.IsNullOrEmpty(gamemanager.Instance.currentscene))
		{
			return;
		}

		if(!gamemanager.Instance.IsTown())
		{
			return;
		}
		
		if(BiSingleton<CameraMgr>.Instance.gameCamera != null)
		{
			_ray = BiSingleton<CameraMgr>.Instance.gameCamera.ScreenPointToRay(Input.mousePosition);
			
		}
		if (Input.GetMouseButtonDown(0))
		{
			// Casts up to 1000 units against the Player layer only. A click over any hovered UI
			// object other than "UI Root" is ignored. The collider may sit on a child, so the
			// parent is also checked for the Player component.
			if(Physics.Raycast (_ray, out Rhit, 1000, 1 << LayerMask.NameToLayer ("Player")))
			{
				if(UICamera.hoveredObject != null && UICamera.hoveredObject.name != "UI Root")
				{
					return;
				}
				
				Player e_Player = Rhit.collider.gameObject.GetComponent<Player>();
				if(e_Player == null && Rhit.collider.transform.parent != null)
				{
					e_Player = Rhit.collider.transform.parent.GetComponent<Player>();	
				}
				// The other-user UI opens only when no popup of either tier is open and the player
				// has a non-empty username. It is placed at the hit collider's x and y with z set
				// to 0, written as a local position under the UI root.
				if (mOpenPopup.Count == 0 && mOpenPopupPopupList.Count == 0 && e_Player != null && e_Player.username != string.Empty)
				{
					OtherUserName = e_Player.username;
					OtherUI = BiSingleton<UIMgr>.Instance.OpenPopUp("OtherUserUI");
					Vector3		targetPos = new Vector3(Rhit.collider.gameObject.transform.position.x, Rhit.collider.gameObject.transform.position.y, 0);
					OtherUI.transform.localPosition = targetPos;
				}
			}
			
			// The NPC cast runs on the same click. If the player branch has just opened
			// OtherUserUI, mOpenPopup is no longer empty, so NPC_ClickEvent opens nothing.
			if(Physics.Raycast (_ray, out Rhit, 1000, 1 << LayerMask.NameToLayer("NPC")))
			{
				if(UICamera.hoveredObject != null && UICamera.hoveredObject.name != "UI Root")
				{
					return;
				}
				
				NPC	e_hitnpc = Rhit.collider.gameObject.GetComponent<NPC>();
				if(e_hitnpc != null)
				{
					NPC_ClickEvent(e_hitnpc);
				}
			}	
		}
	}

	private void CameraUpdate()
	{
	}

	private void ActiveNowLoading(bool active)
	{
		if(mNowLoading != null)
		{
			mNowLoading.SetActive(active);
		}
		else
		{
			Debug.LogWarning("** mNowLoading is null");
		}
	}

	/// <summary>
	/// 네트워크 Disconnected 당시 현재 UI에 알림
	/// </summary>
	public void OnDisConnected()
	{
		// Only the current popup and every non-null popup-popup get Diconnected; the main screen
		// is not notified.
		if(mCurrentPopup != null)
		{
			mCurrentPopup.Diconnected();
		}

		for(int i = 0; i < mOpenPopupPopupList.Count; i++)
		{
			if(mOpenPopupPopupList[i] != null)
			{
				mOpenPopupPopupList[i].Diconnected();			
			}
		}
	}

	/// <summary>
	/// 네트워크 Disconnected 이후 reconnected 시 호출됨
	/// </summary>
	public void OnReConnected()
	{
		// In tutorial mode nothing is reopened. Otherwise Open is called again on the screen, the
		// popup and each popup-popup, with no change to layers, depths or event links.
		if(TutorialManager.Instance.bTutorialMode == true)
		{
			return;
		}

		if(currentUI != null)
		{
			currentUI.Open();	
		}

		if(mCurrentPopup != null)
		{
			mCurrentPopup.Open();	
		}
			
		for(int i = 0; i < mOpenPopupPopupList.Count; i++)
		{
			if(mOpenPopupPopupList[i] != null)
			{
				mOpenPopupPopupList[i].Open();			
			}
		}
	}

	/// <summary>
	/// 경고창 text
	/// </summary>
	private void InitWarnningText()
	{
		//텍스트 추가시 남아있는 코드는 맨위에 추가
		//기존 에러 넘버는 건들지 말아주세요.
		mWarningText.Add(warningText.NotReady				, "준비중입니다.");
		// Each warningText key is added exactly once, because Dictionary.Add throws on a
		// duplicate. OpenWarningPopup indexes this table, so a key left out here throws
		// KeyNotFoundException there. Some messages embed colour markup from
		// UIColorManager.GetHexaColor.
		mWarningText.Add(warningText.NullID					, "ID 를 입력해주십시요.");
		mWarningText.Add(warningText.NullPass				, "비밀번호를 입력해주십시요.");
		mWarningText.Add(warningText.LoginFail				         , "로그인 실패.");
		mWarningText.Add(warningText.FindPassClear			, UIColorManager.Getinst().GetHexaColor("정상적", UIColorManager.colorEnum.Turquoise) + "으로 이메일이 발송 되었습니다.");
		mWarningText.Add(warningText.SignClear				         , "회원가입 완료.");
									                
		mWarningText.Add(warningText.ExpItemNotSelect		      , "아이템을 선택해주십시요.");
		mWarningText.Add(warningText.EnchantMeterialOver	   , "강화 재료를 더이상 선택할수 없습니다.");
		mWarningText.Add(warningText.BaseItemNotSelect		      , "강화할 대상을 선택해주십시요.");

		mWarningText.Add(warningText.FirstSelectMainCharacter, "메인 캐릭터를 먼저 선택해 주십시요.");

		mWarningText.Add(warningText.IS_GE_REGID_OVERLAP	, "현재 접속 중인 ID 입니다.");
		mWarningText.Add(warningText.IS_GE_LOGIN_UNREG		, "존재 하지 않는 " + UIColorManager.Getinst().GetHexaColor("ID", UIColorManager.colorEnum.orange) + " 입니다. ");
		mWarningText.Add(warningText.IS_GE_LOGIN_PASSERROR	, UIColorManager.Getinst().GetHexaColor("비밀번호", UIColorManager.colorEnum.orange) + "가 일치하지 않습니다.");
		mWarningText.Add(warningText.IS_CE_GOLD_LACK		, "골드가 부족합니다.");		
		mWarningText.Add(warningText.IS_CE_CASH_LACK		, "캐쉬가 부족합니다.");
		mWarningText.Add(warningText.IS_CE_INVEN_FULL_Reselt, " 게임 진행후 획득 아이템에 대한 최소\n 인벤 공간이 부족합니다.");
		mWarningText.Add(warningText.IS_CE_INVEN_FULL_Gacha , "뽑기 후 획득 아이템에 대한 인벤 공간이 부족합니다.");
		mWarningText.Add(warningText.IS_CE_STORAGE_FULL		, "창고 공간이 부족합니다.");
	}

	/// <summary>
	/// UI Button 여부를 카메라 RayCast 통해 갱신
	/// </summary>
	public void UpdateUIButtonEvent()
	{
		// While locked this returns at once, so the zero masks set by LockUI stay in place.
		// Otherwise every camera's mask is cleared, then exactly one is re-enabled, in priority
		// order: popup-popup, then popup, then main. With one popup open and no popup-popups, for
		// example, the Popup camera gets the UIPopup layer and the depth becomes 10.
		if(isLock == true)
		{
			return;
		}

		if(mCamera != null)
		{
			for(int i = 0; i < (int)CameraType.Max; i++)
			{
				if(mCamera[i] != null)
				{
					mCamera[i].eventReceiverMask = (LayerMask)0;
				}
				else
				{
					Debug.LogWarning("** m_Camera[" + i + "] is null");  
				}
			}
			
			if(mOpenPopupPopupList.Count > 0)
			{
				if(mCamera.Length > (int)CameraType.PopupPopup && mCamera[(int)CameraType.PopupPopup] != null)
				{
					mCamera[(int)CameraType.PopupPopup].eventReceiverMask = (1 << LayerMask.NameToLayer("UIPopupPopup"));
					mCurrentCamera = mCamera[(int)CameraType.PopupPopup];	
					
					mCurrentDepth = 20;
				}
			} 
			else if(mOpenPopup.Count > 0)
			{
				if(mCamera.Length > (int)CameraType.Popup && mCamera[(int)CameraType.Popup] != null)
				{
					mCamera[(int)CameraType.Popup].eventReceiverMask = (1 << LayerMask.NameToLayer("UIPopup"));
					mCurrentCamera = mCamera[(int)CameraType.Popup];	
				
					mCurrentDepth = 10;
				}

			}
			else
			{
				if(mCamera.Length > (int)CameraType.Main && mCamera[(int)CameraType.Main] != null)
				{
					mCamera[(int)CameraType.Main].eventReceiverMask = (1 << LayerMask.NameToLayer("UI"));
					mCurrentCamera = mCamera[(int)CameraType.Main];	
				
					mCurrentDepth = 0;
				}
			}

			// When the Popup camera is current, the dark background goes on the UI layer at depth
			// 9, drawn over the main screen by the main camera. When the PopupPopup camera is
			// current, it goes on UIPopup at depth 19, above popup panels raised by 10. When the
			// main camera is current, it is hidden.
			if(mDarkBG != null && mCamera.Length > (int)CameraType.Main)
			{
				if(mCurrentCamera != mCamera[(int)CameraType.Main] && mCamera.Length > (int)CameraType.Popup)
				{
					OpenBG( (mCurrentCamera == mCamera[(int)CameraType.Popup]) ? "UI" : "UIPopup");
				}
				else
				{
					mDarkBG.SetActive(false);
				}
			}
			else
			{
				Debug.LogWarning("**mDarkBG is null or m_Camera[" + (int)CameraType.Main + "] is null");  
			}
		}
		else
		{
			Debug.LogWarning("** mCamera is null");  
		}

		// Every call ends with a full garbage collection and an unload of unreferenced assets.
		// This runs on each open and close, which releases what destroyed containers held.
		System.GC.Collect();
		Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// 다크 bg 열어줌.
	/// </summary>
	/// <param name="currentPopup">Current popup.</param>
	public void OpenBG(string currentPopup)
	{
		// The layer name picks the depth: "UI" gives 9 and any other name gives 19, so the lock
		// overlay's "UIPopupPopup" also gets 19. The background is hidden again when TestManager's
		// m_SandBag flag is set in BATTLE mode.
		mDarkBG.SetActive(true);
		mDarkBG.GetComponent<UIPanel>().depth = currentPopup == "UI" ? 9 : 19;

		BiUtil.LayerChange(mDarkBG.transform, currentPopup);

		if(TestManager.Instance.m_SandBag && gamemanager.Instance.m_eGameMode == E_GAME_MODE.BATTLE)
		{
			mDarkBG.SetActive(false);
		}
	}

	/// <summary>
	/// UI를 캐싱함.
	/// </summary>
	/// <param name="container">Container.</param>
	public void Add(UIContainer container)
	{
		// Only the first container of a given type name is cached; later ones of the same type are
		// ignored. Being cached changes closing from destroy to hide.
		if (container == null)
		{
			return;
		}

		if (Find(container.GetType().Name) == null)
		{
			mUIContainer.Add(container.GetType().Name, container);		
		}
	}

	/// <summary>
	/// Removes the cache entry for the type name and destroys the GameObject of the container
	/// passed in. This happens only when some entry with that type name exists.
	/// </summary>
	public void Del(UIContainer container)
	{
		if (container == null)
		{
			return;
		}
		
		if (Find(container.GetType().Name) != null)
		{
			mUIContainer.Remove(container.GetType().Name);
			Destroy(container.gameObject);
		}
	}

	/// <summary>
	/// 캐싱해준 UI를 이름으로 검색함.
	/// </summary>
	/// <returns>The find.</returns>
	/// <param name="name">Name.</param>
	private UIContainer Find(string name)
	{
		// Open-style callers pass the prefab name here, so a cached container is reused only when
		// its class name equals that name.
		if (mUIContainer.ContainsKey(name))
		{
			return mUIContainer[name];
		}

		return null;
	}

	/// <summary>
	/// UI가 Enalble일때, UI Root에 넣고 renturn
	/// 아닐 경우 null로 리턴함.
	/// </summary>
	/// <returns>The ui.</returns>
	/// <param name="name">Name.</param>
	public UIContainer NewUI(string name)
	{
		// Suffixes: US and any unlisted language give "_Eng", FR gives "_Frn" and DE gives "_Ger".
		// For "ShopUI" under FR the path tried first is "UIRenewal/P_ShopUI_Frn", then
		// "UIRenewal/P_ShopUI". If neither loads, the result is null.
		string LocalLanguage = string.Empty;

		switch (PackageBuildMgr.sLocalizationLanguage) 
		{
		case BiLocalizationLanguage.US:
			LocalLanguage = "_Eng";
			break;
		case BiLocalizationLanguage.FR:
			LocalLanguage = "_Frn";
			break;
		case BiLocalizationLanguage.DE:
			LocalLanguage = "_Ger";
			break;
		default:
			LocalLanguage = "_Eng";
			break;
		}		

		GameObject	prefab = Resources.Load("UIRenewal/P_" + name + LocalLanguage) as GameObject;

		if(prefab == null)
		{
			prefab = Resources.Load("UIRenewal/P_" + name) as GameObject;
			if(prefab == null)
			{
				return null;
			}
		}
		
		GameObject gn = Instantiate(prefab) as GameObject;
		
		if(gn != null)
		{
			if(mRoot != null)
			{
				// The new instance goes under mRoot at zero local position and unit scale, renamed
				// to the requested name so IsOpen can match it. It is not added to the cache.
				gn.transform.parent 			= mRoot.transform;
				gn.transform.localPosition 		= Vector3.zero;
				gn.transform.localScale			= Vector3.one;
				gn.name = name;
			}
			else
			{
                Debug.LogWarning("** mRoot is null");  
				gn.transform.parent 			= null;
				gn.transform.localPosition 		= Vector3.zero;
				gn.transform.localScale			= Vector3.one;
				gn.name = name;
			}
		}
				
		// Returns null when the prefab has no UIContainer component.
		return gn == null ? null : gn.GetComponent<UIContainer>();
	}

	/// <summary>
	/// Holds the previous screen during Open(name, true). It stays visible at panel depth 5 while
	/// the new screen is hidden, until OpenPreLoading swaps them.
	/// </summary>
	private  UIContainer	mPreOpenUI;

	/// <summary>
	/// 이전 open UI를 숨김.
	/// </summary>
	public void OpenPreLoading()
	{
		// Does nothing if no swap is pending. Otherwise it unlinks the previous screen, hides it
		// if cached or destroys it, shows the current container and clears the pending reference.
		if(mPreOpenUI == null)
		{
			return;
		}

		UnLinkFunc(mPreOpenUI);
		// Find returns a UnityEngine.Object, whose bool conversion is true only for a cached,
		// not-destroyed container.
		if(Find(mPreOpenUI.GetType().Name))
			mPreOpenUI.gameObject.SetActive(false);
		else
			Destroy(mPreOpenUI.gameObject);

		mCurrentContainer.gameObject.SetActive (true);
		mPreOpenUI = null;
	}

	public void OpenVirtualPopup(string name)
	{
		// Adds only a name, with no container. isOpenPopup becomes true and the next
		// UpdateUIButtonEvent gives input to the Popup camera. If ClosePopUp later reaches this
		// name, it loads it through OpenPopUp.
		mOpenPopup.Add(name);
	}
	
	/// <summary>
	/// UI를 open.
	/// </summary>
	/// <returns>The UI in cache.</returns>
	/// <param name="name">Name.</param>
	public UIContainer Open(string name, bool isPreLoading)
	{
		// Opening the current screen again returns it untouched. Any other request first unlocks
		// the UI and closes or defers the old screen, so a name that fails to load still leaves
		// the old screen closed and returns null.
		UIContainer containerObj	= Find(name);
		if(containerObj == null)
		{
			containerObj	= NewUI(name);
		}
		
		if(containerObj == mCurrentContainer)
		{
			return containerObj;
		}

		UnLockUI();

		if(mCurrentContainer != null)
		{
			if(isPreLoading)
			{
				mPreOpenUI = mCurrentContainer;

				mPreOpenUI.GetComponent<UIPanel>().depth = 5;
			}
			else
			{
				mCurrentContainer.Close ();
				UnLinkFunc(mCurrentContainer);
				if (Find (mCurrentContainer.GetType ().Name))
					mCurrentContainer.gameObject.SetActive (false);
				else
					Destroy (mCurrentContainer.gameObject);
			}

		}
		
		if(containerObj == null)
		{
			return null;
		}

		// Puts the screen on the UI layer. With preloading it stays inactive until OpenPreLoading
		// activates it.
		BiUtil.LayerChange(containerObj.transform, "UI");

		if (isPreLoading) {
			containerObj.gameObject.SetActive (false);
		} else {
			containerObj.gameObject.SetActive (true);
		}

		UIPanel panel = containerObj.GetComponent<UIPanel>();
		
		// An offset of 0 leaves depths unchanged and only sets generateNormals on every panel in
		// the tree.
		UpdateDepth(containerObj.transform, 0);
		
		mCurrentContainer 		= containerObj;
		
		LinkFunc(containerObj);
		// Popups are closed before input is recalculated, so the main camera ends up receiving
		// input. The container's Open runs last, after it is current and linked.
		CloseAllPopup();
		UpdateUIButtonEvent();
		CameraUpdate();

		containerObj.Open();
		
		return containerObj;
	}
	
	public UIContainer Open(string name)
	{
		return Open(name, false);
	}

	/// <summary>
	/// A new popup replaces the shown one: the old popup is closed, unlinked and hidden or
	/// destroyed, but its name stays in mOpenPopup. For example, opening A and then B leaves [A, B]
	/// with only B shown.
	/// </summary>
	public UIContainer OpenPopUp(string containerName, bool _Update = true)
	{
		UIContainer e_tartgetContainer = Find(containerName);
		if (e_tartgetContainer == null)
		{
			e_tartgetContainer = NewUI(containerName);
		}

		if (e_tartgetContainer == null)
		{
			return null;
		}

		BiUtil.LayerChange(e_tartgetContainer.transform, "UIPopup");
		
		LinkFunc(e_tartgetContainer);
		
		UpdateDepth(e_tartgetContainer.transform, 10);
		
		e_tartgetContainer.gameObject.SetActive(true);
		
		if (mCurrentPopup != null)
		{
			mCurrentPopup.Close();
			UnLinkFunc(mCurrentPopup);
			if (Find(mCurrentPopup.GetType().Name) == null)
			{
				Destroy(mCurrentPopup.gameObject);
			}
			else
			{
				mCurrentPopup.gameObject.SetActive(false);
			}
		}
		
		mOpenPopup.Add(containerName);
		
		UpdateUIButtonEvent();
		// A full-screen popup turns off the main UI camera and the game camera. ClosePopUp turns
		// them back on when no popup names remain.
		if(e_tartgetContainer.IsFullUI())
		{
			mCamera[(int)CameraType.Main].cachedCamera.enabled = false;
			
			if(BiSingleton<CameraMgr>.Instance.gameCamera != null)
			{
				BiSingleton<CameraMgr>.Instance.gameCamera.enabled = false;			
			}
		}
		mCurrentPopup = e_tartgetContainer;
		e_tartgetContainer.Open();
		
		return e_tartgetContainer;
	}

	public void MainCameraActive(bool active)
	{
		// Acts only when the main UI camera's state differs; only then is the game camera also set
		// to match.
		if(mCamera[(int)CameraType.Main].cachedCamera.enabled != active)
		{
			mCamera[(int)CameraType.Main].cachedCamera.enabled = active;
			if(BiSingleton<CameraMgr>.Instance.gameCamera != null 
				&& BiSingleton<CameraMgr>.Instance.gameCamera.enabled != active)
			{
				BiSingleton<CameraMgr>.Instance.gameCamera.enabled = active;			
			}			
		}
	}
	
	/// <summary>
	/// While true, UpdateUIButtonEvent and the back-button ClosePopUp do nothing. Only UnLockUI
	/// clears it, and Open calls UnLockUI.
	/// </summary>
	public bool isLock				= false;
	/// <summary>
	/// A second call while locked is ignored. The coroutine is started by name so that UnLockUI can
	/// stop it with StopCoroutine(string); it is started only when this object is active in the
	/// hierarchy.
	/// </summary>
	public void LockUI(bool isDirect = false)
	{
		if(isLock == true)
		{
			return;
		}
		isLock = true;
		for(int i = 0; i < (int)CameraType.Max; i++)
		{
			mCamera[i].eventReceiverMask = 0;
		}
		
		if(gameObject.activeInHierarchy)
			StartCoroutine("OpenLockProgressBar", isDirect);
	}
	
	private IEnumerator OpenLockProgressBar(bool isDirect)
	{
		// WaitForSeconds uses scaled time, so multiplying by timeScale gives about one real
		// second. At timeScale 2, for example, it waits 2 scaled seconds.
		if(!isDirect) // dirext가 == false 일 때는 1초후 locking 효과를 연다. ture 일 때는 즉시 호출
			yield return new WaitForSeconds (1.0f * Time.timeScale);

		// The overlay shows the dark background at depth 19 and hides the web view. It then shows
		// mNowLoading on the UIPopupPopup layer, which must be non-null by now.
		if (mDarkBG != null)
		{
			mDarkBG.SetActive(true);
			OpenBG("UIPopupPopup");

			WebViewControler.Hide();
		}
		mNowLoading.SetActive(true);

		BiUtil.LayerChange(mNowLoading.transform, "UIPopupPopup");

        yield return null;
	}

	public void UnLockUI()
	{
		// While GlobalInApp.m_IsRunningInapp is set, this returns and the lock stays.
		if(GlobalInApp.m_IsRunningInapp)
		{
			return;
		}
				
		isLock				= false;
		StopCoroutine("OpenLockProgressBar");

		// The web view is shown for the type name of the topmost container, checking popup-popup,
		// then popup, then main screen. Input masks are then rebuilt and the loading overlay
		// hidden.
		if(mCurrentPopupPopup != null)
		{
			WebViewControler.Show(mCurrentPopupPopup.GetType().Name);
		}
		else if(mCurrentPopup != null)
		{
			WebViewControler.Show(mCurrentPopup.GetType().Name);
		}
		else if(mCurrentContainer != null)
		{
			WebViewControler.Show(mCurrentContainer.GetType().Name);
		}
		UpdateUIButtonEvent();

		if(mNowLoading != null)
		{
			mNowLoading.SetActive(false);			
		}
	}

	/// <summary>
	/// 뒤로가기 버튼 팝업 닫기 (현제 오픈되어있는 팝업을 대상으로 진행함.
	/// </summary>
	public bool ClosePopUp()
	{
		// 잠김 상태일 때는 뒤로가기 허용 안함.
		if(BiSingleton<UIMgr>.Instance.isLock)
		{
			return false;
		}
		
		if (TutorialManager.Instance.bTutorialMode == true)
		{
			return false;
		}
		// Returns true only when not locked, not in tutorial mode and nothing is open, which
		// leaves the caller to handle back itself. Otherwise only the topmost tier is closed, and
		// only if its IsCloseEnable allows; the result is still false.
		if(mOpenPopupPopupList.Count > 0)
		{	
			if (mOpenPopupPopupList[mOpenPopupPopupList.Count-1].IsCloseEnable())
			{
				ClosePopUpPopUp(mOpenPopupPopupList[mOpenPopupPopupList.Count-1]);
			}
			return false;
		}
		else if(mOpenPopup.Count > 0)
		{			
			if(mCurrentPopup.IsCloseEnable())
			{
				ClosePopUp(mCurrentPopup);
			}
			return false;
		}

		return true;
	}
	
	/// <summary>
	/// 팝업 닫기
	/// </summary>
	/// <param name="name">닫을 팝업 이름.</param>
	public void ClosePopUp(UIContainer container)
	{
		if (container == null)
		{
			return;
		}

		// Events are unlinked before Close, and the type name is removed from mOpenPopup.
		// List.Remove drops only the first matching entry, so this matches only when the popup was
		// opened under its class name.
		UnLinkFunc(container);

		container.Close();

		if (mCurrentPopup == container)
		{
			mCurrentPopup = null;
		}

		if(mOpenPopup.Contains(container.GetType().Name))
		{
			mOpenPopup.Remove(container.GetType().Name);
		}

		if (Find(container.GetType().Name) == null)
		{
			Destroy(container.gameObject);
		}
		else
		{
			container.gameObject.SetActive(false);
		}
		
		// The last remaining name is removed and reopened through OpenPopUp, which appends it
		// again. Closing B in [A, B] gives [A] and shows A once more.
		if(mOpenPopup.Count > 0)
		{
			string name = mOpenPopup[mOpenPopup.Count - 1];
			mOpenPopup.Remove(name);
			OpenPopUp(name, true);
			
		}
		else
		{
			mCamera[(int)CameraType.Main].cachedCamera.enabled = true;
			
			if(BiSingleton<CameraMgr>.Instance.gameCamera != null)
			{
				BiSingleton<CameraMgr>.Instance.gameCamera.enabled = true;			
			}
		}

		UpdateUIButtonEvent();
	}


	/// <summary>
	/// Subscribes the container to packets, packet errors, timer completion and user-info resets.
	/// Adding the same handler twice makes it run twice, so each LinkFunc needs a matching
	/// UnLinkFunc.
	/// </summary>
	public void LinkFunc(UIContainer container)
	{
		if(Networker.Instance != null)
		{
			Networker.Instance.onResivePacket	+= container.OnRecivePacket;
			Networker.Instance.onErrorPacket	+= container.OnErrorPacket;
		}
		
		if(TimeController.Inst() != null)
		{
			TimeController.Inst().onTimeComplete	+= container.OnResetTime;
		}

		if(NetDataManager.Instance != null)
		{
			NetDataManager.Instance.resetUserInfo += container.OnUserInfoReset;
		}
	}
	
	/// <summary>
	/// Each -= removes one subscription and has no effect when the handler is not subscribed.
	/// </summary>
	public void UnLinkFunc(UIContainer container)
	{
		if(Networker.Instance != null)
		{
			Networker.Instance.onResivePacket	-= container.OnRecivePacket;
			Networker.Instance.onErrorPacket	-= container.OnErrorPacket;
		}
		
		if(TimeController.Inst() != null)
		{
			TimeController.Inst().onTimeComplete	-= container.OnResetTime;
		}

		if(NetDataManager.Instance != null)
		{
			NetDataManager.Instance.resetUserInfo -= container.OnUserInfoReset;
		}
	}
	
	/// <summary>
	/// 오픈되어있는 팝업들가운데 마지막팝업(현재 팝업)을 맨앞으로 보여지게 layer 교체
	/// </summary>
	private void UpdatePopupLayer()
	{
		// Every entry except the last moves to the UIPopup layer, leaving only the topmost on
		// UIPopupPopup, where its camera takes input. With three entries, indices 0 and 1 become
		// UIPopup and index 2 stays UIPopupPopup.
		if(mOpenPopupPopupList.Count > 0)
		{
			for(int i = 0; i < mOpenPopupPopupList.Count - 1; i++)
			{
				BiUtil.LayerChange(mOpenPopupPopupList[i].transform, "UIPopup");
			}

			BiUtil.LayerChange(mOpenPopupPopupList[mOpenPopupPopupList.Count - 1].transform, "UIPopupPopup");
		}
	}
	
	/// <summary>
	/// 팝업위의 팝업 열기
	/// </summary>
	/// <returns>열려진 팝업의 컨테이너</returns>
	/// <param name="name">생성할 팝업 이름.</param>
	public UIContainer OpenPopupPopup(string name, Vector3 position)
	{
		WebViewControler.Hide();
		// Always creates a fresh instance through NewUI. Any cache entry under this name is
		// dropped, not destroyed, so later Find calls for that name return null.
		UIContainer 		e_Container	= NewUI(name);
		
		if(mUIContainer.ContainsKey(name))
		{
			mUIContainer.Remove(name);
		}
		
		BiUtil.LayerChange(e_Container.transform, "UIPopupPopup");
		
		LinkFunc(e_Container);
		
		UIPanel panel = e_Container.GetComponent<UIPanel>();
		
		// The offset grows with the stack: the first gets +20, the second +120 and the third +220,
		// so each new one draws above the last. The position is set in world space.
		UpdateDepth(e_Container.transform, 20 + (mOpenPopupPopupList.Count * 100));
		
		e_Container.transform.position	= position;
		e_Container.gameObject.SetActive(true);
		
		mOpenPopupPopupList.Add(e_Container);
		
		UpdateUIButtonEvent();
		CameraUpdate();
		
		e_Container.Open();
		mCurrentPopupPopup = e_Container;
		
		UpdatePopupLayer();
		
		return e_Container;
	}
	
	/// <summary>
	/// 팝업위의 팝업 열기
	/// </summary>
	/// <returns>열려진 팝업의 컨테이너</returns>
	/// <param name="name">생성할 팝업 이름.</param>
	public UIContainer OpenPopupPopup(string name)
	{
		return OpenPopupPopup(name, Vector3.zero);
	}
	
	public void ClosePopUpPopUp(string name)
	{
		UIContainer container	= null;
		// Compares class names and does not stop at the first match, so the most recently opened
		// match is closed. With no match, the null container makes the next call a no-op.
		for(int i = 0; i < mOpenPopupPopupList.Count; i++)
		{
			if(mOpenPopupPopupList[i].GetType().Name == name)
			{
				container = mOpenPopupPopupList[i];
			}
		}
		
		ClosePopUpPopUp(container);
	}
	
	/// <summary>
	/// 팝업위의 팝업 닫기
	/// </summary>
	/// <param name="name">닫을 팝업 이름.</param>
	public void ClosePopUpPopUp(UIContainer container)
	{
		if (container == null)
		{
			return;
		}

		// Popup-popups are never cached: each one is unlinked, closed, removed and destroyed. The
		// new last entry becomes current. If none remain, the web view is shown for the popup, or
		// else the main screen, which must then be non-null.
		UnLinkFunc(container);
		
		container.Close();
		container.gameObject.SetActive(false);

		ResetDepth(container.transform, 20);

		mOpenPopupPopupList.Remove(container);
		
		UpdatePopupLayer();
		
		Destroy(container.gameObject);
		
		if(mOpenPopupPopupList.Count > 0)
		{			
			mCurrentPopupPopup = mOpenPopupPopupList[mOpenPopupPopupList.Count - 1];
			WebViewControler.Show(mCurrentPopupPopup.name);
		}
		else
		{
			mCurrentPopupPopup = null;
			WebViewControler.Show(mCurrentPopup == null ? mCurrentContainer.GetType().Name: mCurrentPopup.GetType().Name );
		}
		
		UpdateUIButtonEvent();
	}

	/// <summary>
	/// 일반 Ok Popup을 팝업 팝업위에 띄움
	/// </summary>
	/// <param name="text">Text.</param>
	/// <param name="onClickFunc">On click func.</param>
	public OkPopupUI OpenOKPopup(string text, OkPopupUI.OkPopUpClickOn onClickFunc = null)
	{
		// The "OkPopupUI" prefab's container must be an OkPopupUI or the cast throws. A null
		// onClickFunc adds no handler.
		OkPopupUI e_TargClick = (OkPopupUI)OpenPopupPopup("OkPopupUI");
		e_TargClick.OpenPopup(text);
		e_TargClick.okPopUpClickOn += onClickFunc;
		
		return e_TargClick;
	}
	
	public OkPopupUI OpenOKStrPopup(string text, string ok, OkPopupUI.OkPopUpClickOn onClickFunc = null)
	{
		OkPopupUI e_TargClick = (OkPopupUI)OpenPopupPopup("OkPopupUI");
		e_TargClick.OpenPopup(text, ok);
		e_TargClick.okPopUpClickOn += onClickFunc;
		
		return e_TargClick;
	}
	
	/// <summary>
	/// 일반 OkPopup의 Ok button은 선택하면 팝업팝업을 그냥 종료, Cancel은 팝업팝업 종료된 이후 기능 추가
	/// </summary>
	public OkPopupUI OpenOKCancelPopup(string text, OkPopupUI.OkPopUpClickOn onClickFunc = null)
	{
		// Uses the "OkCanclePopupUI" prefab, whose container must also be an OkPopupUI.
		OkPopupUI e_TargClick = (OkPopupUI)OpenPopupPopup("OkCanclePopupUI");
		e_TargClick.OpenPopup(text);
		e_TargClick.okPopUpClickOn += onClickFunc;
		
		return e_TargClick;
	}
	
	public OkPopupUI OpenOKCancelPopup(string text, string ok, string cancle, OkPopupUI.OkPopUpClickOn onClickFunc = null)
	{
		OkPopupUI e_TargClick = (OkPopupUI)OpenPopupPopup("OkCanclePopupUI");
		e_TargClick.OpenPopup(text, ok, cancle);
		e_TargClick.okPopUpClickOn += onClickFunc;

		return e_TargClick;
	}
	
	/// <summary>
	/// 일반 OkPopup의 Ok button은 선택하면 onClickFunc 호출후 팝업팝업 그대로 유지, Cancel은 팝업팝업 그대로 유지후 기능 추가
	/// </summary>
	public void OpenOKCancelWaitPopup(string text, OkPopupUI.OkPopUpClickOn onClickFunc = null)
	{
		// Same setup on the "OkCancleWaitPopupUI" prefab; the container is not returned.
		OkPopupUI e_TargClick = (OkPopupUI)OpenPopupPopup("OkCancleWaitPopupUI");
		e_TargClick.OpenPopup(text);
		e_TargClick.okPopUpClickOn += onClickFunc;
	}
	
	public UIContainer OpenDelayPopup(string text, float delay = 1f, bool isCanClose = true)
	{
		// delay is set before OpenPopup, and isCanClose after it.
		DelayPopupUI e_TargClick = (DelayPopupUI)OpenPopupPopup("DelayPopupUI");
		e_TargClick.delay = delay;
		e_TargClick.OpenPopup(text);
		e_TargClick.isCanClose = isCanClose;
		
		return e_TargClick;
	}

	/// <summary>
	/// 서버와 통신할때 잠시 갖다 띄우는 팝업
	/// </summary>
	/// <returns>The is connecting popup.</returns>
	/// <param name="text">Text.</param>
	public UIContainer OpenIsConnectingPopup(string text)
	{
		// Pairs with CloseIsConnetPopup, which closes the most recent popup-popup whose class name
		// is "IsConnectPopupUI".
		UIContainer ui = OpenPopupPopup("IsConnectPopupUI");
		return ui;
	}
	
	public void CloseIsConnetPopup()
	{
		ClosePopUpPopUp("IsConnectPopupUI");
	}
	
	/// <summary>
	/// 시스템 메시지를 보냄.
	/// </summary>
	/// <param name="msg">Message.</param>
	public void OnSystemMessage(string msg)
	{
		// Each message gets a new SystemMsg instance, stored in no list, on the UIPopupPopup layer
		// with +100 depth at local origin. The text is set after Open.
		SystemMsg container = NewUI("SystemMsg") as SystemMsg;
		
		if(container == null)
		{
			return;
		}
		
		BiUtil.LayerChange(container.transform, "UIPopupPopup");
		
		UIPanel panel = container.GetComponent<UIPanel>();
		
		UpdateDepth(container.transform, 100);
		container.transform.localPosition = Vector3.zero;
		
		container.gameObject.SetActive(true);
		
		container.Open();
		container.SetMsg(msg);
	}

	public Popup_Baron OpenPopup_BaronPopup(string text, string ok, string cancle, Popup_Baron.OkPopUpClickOn onClickFunc = null)
	{
		// The "Popup_Baron" prefab's container must be a Popup_Baron.
		Popup_Baron e_TargClick = (Popup_Baron)OpenPopupPopup("Popup_Baron");
		e_TargClick.OpenPopup(text, ok, cancle);			
		e_TargClick.okPopUpClickOn += onClickFunc;

		return e_TargClick;
	}

	/// <summary>
	/// 경고창을 띄움
	/// </summary>
	/// <param name="textIndex">string index.</param>
	public void OpenWarningPopup(warningText textIndex)
	{
		// Shows the text stored for textIndex by InitWarnningText in an OK popup-popup.
		OpenOKPopup(mWarningText[textIndex], null);
	}

	/// <summary>
	/// 현재 열린 모든 popup 모두 닫음
	/// </summary>
	public void CloseAllPopup()
	{	
		// The name history is cleared first, so ClosePopUp finds no name to reopen and re-enables
		// the main UI and game cameras instead.
		mOpenPopup.Clear();
		if(mCurrentPopup != null)
		{
			ClosePopUp(mCurrentPopup);
		}	
		
		// This walks backwards because ClosePopUpPopUp removes entries from the same list; closing one
		// may close others too (HeroUI's paired ItemDetailUI), so the index is checked against the count.
		for(int i = mOpenPopupPopupList.Count - 1; i >= 0; i--)
		{
			if(i < mOpenPopupPopupList.Count)
				ClosePopUpPopUp(mOpenPopupPopupList[i]);
		}	
	}
	
	/// <summary>
	/// UI Depth를 trans를 포함한 trans 아래 자식 UI들까지 depth만큼 증가
	/// </summary>
	/// <param name="trans">Trans.</param>
	/// <param name="depth">Depth.</param>
	public void UpdateDepth(Transform trans, int depth)
	{
		// Depths are added, not set, so two calls on one tree add twice. A panel at 2 with a child
		// panel at 3 becomes 12 and 13 after an offset of 10.
		UIPanel panel = trans.gameObject.GetComponent<UIPanel>();
		if(panel != null)
		{
			panel.depth += depth;
			panel.generateNormals = true;
		}
		
        for(int i = 0; i < trans.childCount; i++)
        {
            Transform trans2 = trans.GetChild(i);
            UpdateDepth(trans2, depth);
        }
	}
	
    /// <summary>
	/// UI Depth를 trans를 포함한 trans 아래 자식 UI들까지 depth만큼 감소
	/// </summary>
	/// <param name="trans">Trans.</param>
	/// <param name="depth">Depth.</param>
    private void ResetDepth(Transform trans, int depth)
    {
        // Subtracts the offset from every panel in the tree and leaves generateNormals unchanged.
        UIPanel panel = trans.gameObject.GetComponent<UIPanel>();
        if (panel != null)
        {
            panel.depth -= depth;
        }

        for (int i = 0; i < trans.childCount; i++)
		{
			Transform trans2 = trans.GetChild(i);
			ResetDepth(trans2, depth);
		}
	}

	/// <summary>
	/// 파트너 이름 변경
	/// </summary>
	/// <returns>The name.</returns>
	/// <param name="petName">Pet name.</param>
	public string PartnerName(string petName)
	{
		// Names of four or more characters keep the first four, and ".." is appended only when a
		// fifth character exists. "Fluffy" becomes "Fluf..", "Bobo" stays "Bobo", "Rex" stays
		// "Rex" and an empty name gives an empty string.
		string newPartnerName = string.Empty;
		for(int i = 0; i < petName.Length; i++)
		{
			if(petName.Length >= 4)
			{
				if(i < 4)
				{
					newPartnerName += petName[i];
				}
				else if (i == 4)
				{
					newPartnerName += "..";
				}
			}
			else
			{
				newPartnerName = petName;
			}
		}
		return newPartnerName;
	}

	/// <summary>
	/// 현재 접속 중인 UI들에 event를 전파함.
	/// </summary>
	/// <param name="eventName">Event name.</param>
	/// <param name="param">Parameter.</param>
	/// <param name="param2">Param2.</param>
	public void SendEvent(string eventName, object param = null, object param2 = null)
	{
		// Only the main screen and the current popup receive the event; popup-popups do not. The
		// UnityEngine.Object bool check also skips destroyed containers.
		if(mCurrentContainer)
		{
			mCurrentContainer.OnRecvEvent(eventName, param, param2);
		}

		if(mCurrentPopup)
		{
			mCurrentPopup.OnRecvEvent(eventName, param, param2);
		}
	}

	/// <summary>
	/// 현재 접속 중인 UI들에 event를 전파함.
	/// </summary>
	/// <param name="eventName">Event name.</param>
	/// <param name="param">Parameter.</param>
	/// <param name="param2">Param2.</param>
	private IEnumerator SendEventDelay(string eventName, float time, object param = null, object param2 = null)
	{
		// The wait uses scaled game time before forwarding to SendEvent.
		yield return new WaitForSeconds(time);
		SendEvent(eventName, param, param2);
	}

	public void SendEvent(float time, string eventName, object param = null, object param2 = null)
	{
		StartCoroutine(SendEventDelay(eventName, time, param, param2));
	}

	private void NPC_ClickEvent(NPC _tartgetNPC)
	{		
		// Both branches open an OK popup naming the NPC, and only when no popup of either tier is
		// open. "npc_robe1" just gets a prefixed message.
		switch(_tartgetNPC.NameTag)
		{
		case "npc_robe1" :
			if (mOpenPopup.Count == 0 && mOpenPopupPopupList.Count == 0)
			{
				BiSingleton<UIMgr>.Instance.OpenOKPopup("npc_robe1 EVENT : " + _tartgetNPC.NameTag + "을 클릭하셨습니다.", null);
			}
			break;

		default :
			if (mOpenPopup.Count == 0 && mOpenPopupPopupList.Count == 0)
			{
				BiSingleton<UIMgr>.Instance.OpenOKPopup(_tartgetNPC.NameTag + "을 클릭하셨습니다.", null);
			}
			break;
		}
	}

	public void OnHackDetected(string error)
	{
		// Shows localized text 100011, then the coroutine quits the application after 2 scaled
		// seconds. Application.Quit has no effect in the editor.
		BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100011), null);
		StartCoroutine(AppKillCaseHack());
	}

	IEnumerator AppKillCaseHack()
	{
		yield return new WaitForSeconds(2f);
		Application.Quit ();
	}

	/// <summary>
	/// 언어가 변경될 때 현재 오글로딩 중인 컨테이너들엑 OnTranslation 호출
	/// </summary>
	public void OnLocalizeCurrent()
	{
		// Only the current screen, the current popup and the topmost popup-popup are retranslated;
		// lower popup-popups are not.
		if(currentUI != null)
		{
			currentUI.OnTranslation();
		}
		
		if(currentPopup != null)
		{
			currentPopup.OnTranslation();
		}
		
		if(currentPopupPopup != null)
		{
			currentPopupPopup.OnTranslation();
		}		
	}
}
