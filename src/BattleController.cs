/*
 * Drives the battle-entry screen. It gathers the played character's status, partner list and
 * inventory from the server one request at a time, then shows the character model. On BattleStart
 * it asks the server for a match before loading the battle scene. RequstInfo checks each piece in
 * a fixed order and sends only the first missing request; answers arriving through OnResivePacket
 * call it again, and ReRequstInfo retries every second until all data is present. Packet handlers
 * are subscribed in OnEnable and removed in OnDisable.
 */
using UnityEngine;
using System.Collections;
using Net;

public class BattleController : BaseController {

	/// <summary>
	/// True while a match request is outstanding; the match answer, its error or re-enabling clears
	/// it, and until then further BattleStart clicks send nothing.
	/// </summary>
	private bool battleDataRequst = false;
	/// <summary>
	/// Set once RequstInfo finds all data loaded; this stops the retry coroutine.
	/// </summary>
	private bool RequstAllReady = false;
	
	/// <summary>
	/// Static, so the labels found in Awake are shared by every instance and readable from other
	/// classes.
	/// </summary>
	public static UILabel m_BpNow;
	public static UILabel m_BpMax;
	public static UILabel m_BpTime;
	
	private GameObject m_playerobject;

	private GameObject rotateParantOBJ;
	
	private bool m_bOnceCharacterLoad = false;

    void Awake()
    {
		
        // Awake runs before OnEnable, which writes into these labels, so the lookups must happen
        // here. Each path must exist under this object.
        m_BpMax = transform.FindChild("PlayerInfoPanel/LabelPanel/Max").GetComponent<UILabel>();
        m_BpNow = transform.FindChild("PlayerInfoPanel/LabelPanel/Now").GetComponent<UILabel>();
        m_BpTime = transform.FindChild("PlayerInfoPanel/LabelPanel/Time").GetComponent<UILabel>();
		
    }
	// Use this for initialization
	void Start () {
		
		BtnSet();
		
		RequstInfo();
		StartCoroutine(ReRequstInfo());
	}

	void OnEnable()
	{
        Networker.Instance.onResivePacket += OnResivePacket;
        Networker.Instance.onErrorPacket += OnErrorDetail;
		battleDataRequst = false;
        // The timer label is set to 00:00 only when points are full; otherwise it keeps whatever
        // text it had.
        if (NetDataManager.Instance.userData.bp == NetDataManager.Instance.userData.Maxbp)
        {
            m_BpTime.text = "00:00";
        }

        m_BpNow.text = NetDataManager.Instance.userData.bp.ToString();
        m_BpMax.text = NetDataManager.Instance.userData.Maxbp.ToString();

		m_bOnceCharacterLoad = false;
	}
    void OnDisable() 
    {
        Networker.Instance.onResivePacket -= OnResivePacket;
        Networker.Instance.onErrorPacket -= OnErrorDetail;
    }

    public void OnResivePacket(int packet)
    {
        // Status and partner packets are matched by their request ids here, and inventory by its
        // answer id. Each match re-runs RequstInfo so the next missing piece is requested.
        if (PacketCharacterStatusReq.getid() == packet)
        {
            RequstInfo();
        }
        else if (PacketPartnerGetListReq.getid() == packet)
        {
            RequstInfo();
        }

        if (PacketInventoryItemListAns.getid() == packet)
        {
            RequstInfo();
        }
        else if (PacketBattleGetMatchAns.getid() == packet)
        {
           
            TempBattle();
            battleDataRequst = false;

        }
    }

    public void OnErrorDetail(short id, short errorDetail)
    {
        // Errors arrive with the negated packet id, so a failed match request is recognized by the
        // minus sign and the flag is released, letting the player try again.
        if (id == -PacketBattleGetMatchAns.getid())
        {
            this.battleDataRequst = false;
        }
    }
	
	private void BtnSet()
	{
		GameObject tempPanel = transform.FindChild("BtnPanel").gameObject;
		SetChildBtn(tempPanel);
	}
	
	/// <summary>
	/// Every second after Start, repeats RequstInfo while RequstAllReady is false.
	/// </summary>
	private IEnumerator ReRequstInfo()
	{
		yield return new WaitForSeconds(1f);
		
		if (RequstAllReady == false)
		{
			RequstInfo();
			StartCoroutine(ReRequstInfo());
		}

	}
	
	private void RequstInfo()
	{
		// Order matters: status, partner list, then inventory types 1, 2 and 3. Each missing piece
		// sends one request and returns, so at most one request goes out per call, and the
		// answer's handler calls back in to continue.
		if (NetDataManager.Instance.GetCharacterState(NetDataManager.Instance.playCharacter.CharacterIDX) == null)
		{
			// Records in NetDataManager which character's status is being requested, before the
			// send.
			NetDataManager.Instance.characterStatusID = (ushort)NetDataManager.Instance.playCharacter.CharacterIDX;
			PacketCharacterStatusReq req = new PacketCharacterStatusReq();
			req.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
			Networker.Instance.mIOCPClient.send(req);
			return;
		}
		
		if (NetDataManager.Instance.PartnerData == null)
		{
			PacketPartnerGetListReq req = new PacketPartnerGetListReq();
			req.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
			Networker.Instance.mIOCPClient.send(req);
			return;
		}
		
		if (!NetDataManager.Instance.item.ContainsKey(1))
		{
            PacketInventoryItemListReq req = new PacketInventoryItemListReq();
            req.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
			req.type = 1;
            Networker.Instance.mIOCPClient.send(req);
            return;
		}

		// Type 2 is requested only when CheckNotHaveWeapon is false; a character lacking its
		// weapon goes straight on to type 3.
		if (!NetDataManager.Instance.item.ContainsKey(2))
		{
            PacketInventoryItemListReq req = new PacketInventoryItemListReq();
			if (!CheckNotHaveWeapon())
			{
	            req.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
				req.type = 2;
	            Networker.Instance.mIOCPClient.send(req);
	            return;
			}
		}
		
		if (!NetDataManager.Instance.item.ContainsKey(3))
		{
            PacketInventoryItemListReq req = new PacketInventoryItemListReq();
            req.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
			req.type = 3;
            Networker.Instance.mIOCPClient.send(req);
            return;
		}
		
		// Reached only when every check passes. createplayerobject also runs on later calls, but
		// returns early once a model exists.
		RequstAllReady = true;
		createplayerobject();
	}
	
	public override void DoingClick(GameObject go)
	{
		int count = UIEventListenerSM.Get(go).Count;
		// Buttons are told apart by object name; BtnSet wires BtnPanel's collider children without
		// renaming them.
		switch (go.name)
		{

		
        case "Close":
			{
				this.gameObject.SetActive(false);
				break;
			}
		case "BattleStart":
			{
				BattleDataRequst();
				break;
			}
		// Both page buttons do nothing.
		case "BeforePage":
		case "NextPage":
			{
				break;
			}
		case "ChangePet":
			{
				this.gameObject.SetActive(false);
				break;
			}
		case "ChangeCharacter":
			{
				this.gameObject.SetActive(false);
				break;
			}
			
		}
	}

	private void BattleDataRequst()
	{
		// A character without its job's weapon gets a notice popup, and no match request is sent.
		if (CheckNotHaveWeapon())
		{
			BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100196), null);
			return;
		}


		if (battleDataRequst) return;
		battleDataRequst = true;
		PacketBattleGetMatchReq req = new PacketBattleGetMatchReq();
		Networker.Instance.mIOCPClient.send(req);
	}

	void TempBattle()
	{
		// Saves the player position and sets battle mode and both scene names on gamemanager, then
		// starts the load.
		gamemanager.Instance.SavePlayerPos();
		gamemanager.Instance.m_eGameMode = E_GAME_MODE.BATTLE;

		gamemanager.Instance.currentscene = "Arena00";
		gamemanager.Instance.addscene = "BattleMode";
	
		loadingscene.StartLoad();
	}

	public void createplayerobject()
    {
		GameObject CharacterOBJ = transform.FindChild ("ModelPanel").gameObject;
		rotateParantOBJ = transform.FindChild ("ModelPanel/RotateParantOBJ").gameObject;

        // Only one model is created; once it exists, later calls return here.
        if (m_playerobject != null)
        {
            return;
        }

		Destroy(m_playerobject);
        // The prefab is picked by the job's entry in gamemanager.jobname plus Dummy; for example,
        // job 2 loads Pc/ + jobname[2] + Dummy from 04.Models/.
        GameObject loadGameObject = BiSingleton<LoadingMgr>.Instance.LoadResourceDirectAB("04.Models/","Pc/" + gamemanager.Instance.jobname[NetDataManager.Instance.playCharacter.Job] + "Dummy",false,false) as GameObject;
		m_playerobject = Instantiate(loadGameObject, CharacterOBJ.transform.position, CharacterOBJ.transform.localRotation) as GameObject;

		// The model is parented under RotateParantOBJ and scaled to 140 on each axis.
		m_playerobject.transform.parent = rotateParantOBJ.transform;
		
		m_playerobject.transform.localScale = new Vector3(140, 140, 140);
		
		// AlwaysAnimate keeps the idle clip playing even when the model is offscreen; the clip is
		// restarted from time 0.
		m_playerobject.animation.cullingType = AnimationCullingType.AlwaysAnimate;
		m_playerobject.animation["freecycle01"].time = 0;
		m_playerobject.animation.Play("freecycle01");
		m_playerobject.transform.gameObject.layer = rotateParantOBJ.layer;
        // Each equipped item code is copied into the dummy's parts array before Load(false) is
        // called.
        m_playerobject.GetComponent<Playerdummy>().changepartsarray[(int)gamemanager.charactervisualenum.glove] = NetDataManager.Instance.playCharacter.GloveItemCode;
        m_playerobject.GetComponent<Playerdummy>().changepartsarray[(int)gamemanager.charactervisualenum.hat] = NetDataManager.Instance.playCharacter.HeadItemCode;
        m_playerobject.GetComponent<Playerdummy>().changepartsarray[(int)gamemanager.charactervisualenum.lower] = NetDataManager.Instance.playCharacter.LowerItemCode;
        m_playerobject.GetComponent<Playerdummy>().changepartsarray[(int)gamemanager.charactervisualenum.lweapon] = NetDataManager.Instance.playCharacter.LeftWeaponItemCode;
        m_playerobject.GetComponent<Playerdummy>().changepartsarray[(int)gamemanager.charactervisualenum.rweapon] = NetDataManager.Instance.playCharacter.RightWeaponCode;
        m_playerobject.GetComponent<Playerdummy>().changepartsarray[(int)gamemanager.charactervisualenum.shoulder] = NetDataManager.Instance.playCharacter.ShoulderItemCode;
        m_playerobject.GetComponent<Playerdummy>().changepartsarray[(int)gamemanager.charactervisualenum.upper] = NetDataManager.Instance.playCharacter.UpperItemCode;
        m_playerobject.GetComponent<Playerdummy>().changepartsarray[(int)gamemanager.charactervisualenum.shoes] = NetDataManager.Instance.playCharacter.ShoesItemCode;
		m_playerobject.GetComponent<Playerdummy>().Load(false);

		// Only direct children get the layer; deeper descendants keep their own.
		for (int i =0;i < m_playerobject.transform.childCount; i++)
		{
			m_playerobject.transform.GetChild(i).gameObject.layer = rotateParantOBJ.layer;
		}

        // Recomputes the local player's abilities from the current character status.
        gamemanager.Instance.localplayer.m_CharacterStatus = PlayerStatInfo.GetCharacterStatus();
        gamemanager.Instance.localplayer.CalcAbility();
	}


	IEnumerator DeleyActive()
	{
		// After 0.3 seconds, the model's local position is reset to zero.
		yield return new WaitForSeconds(0.3f);
		m_playerobject.transform.localPosition = new Vector3(0, 0, 0);
	}

}
