/*
 * Shows the result popup after a raid boss is beaten: a damage ranking for up to four players and
 * a reward slot for each player. Init caches the rank labels and the four item slots. It shows a
 * box icon in each slot, switches off their colliders and hides both exit buttons. SetData sorts
 * the reward packet by damage and fills the ranking. Outside the tutorial, it also starts a
 * coroutine that ends selection after one frame, reveals each dropped item and then shows the
 * buttons. The firstExit flag is shared between ReTry and the go-town click, so that ReTry sends
 * only one exit request.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using System.Collections;
using Net;

public class RaidBossSuccessPopup : UIContainer
{
	public static GameObject go;

	/// <summary>
	/// Rows follow rank order after SetData sorts by damage, so index 0 holds the top damage
	/// dealer.
	/// </summary>
	private UILabel[] m_UserName = new UILabel[4]; 
	private UILabel[] m_UserScore = new UILabel[4]; 
	private GameObject[] m_ItemSelect = new GameObject[4];
	private UILabel m_BpNow;
	private UILabel m_BpMax;
	/// <summary>
	/// A value of -1 means no slot has been chosen; SelectItem sets it and uses it to place the
	/// selection marker.
	/// </summary>
	private int		m_nItemSelect = -1;
	/// <summary>
	/// Kept so that ResultGetItemView can read the drop codes and nicknames after the coroutine
	/// resumes.
	/// </summary>
	private Net.PacketRaidBossGetRewardAns	m_PacketRaidBossGetRewardAns = null;
	/// <summary>
	/// True only from SetData until SelectItemTimer resumes one frame later; SelectItem ignores
	/// input outside that window.
	/// </summary>
	private bool	canSelect;
	/// <summary>
	/// Only ReTry clears this flag. After that, neither exit path sends another exit request.
	/// </summary>
	private bool	firstExit = true;

	public override void Init()
	{
		// Subscribed here and removed in OnDestroy, so a destroyed popup is not left on the event.
		NetDataManager.Instance.resetUserInfo += resetUserData;
		resetUserData();

		canSelect = false;
		m_UserName[0]	= transform.FindChild("Status/Rank0/Id").gameObject.GetComponent<UILabel>();
		m_UserName[1]	= transform.FindChild("Status/Rank1/Id").gameObject.GetComponent<UILabel>();
		m_UserName[2]	= transform.FindChild("Status/Rank2/Id").gameObject.GetComponent<UILabel>();
		m_UserName[3]	= transform.FindChild("Status/Rank3/Id").gameObject.GetComponent<UILabel>();
		m_UserScore[0]	= transform.FindChild("Status/Rank0/Score").gameObject.GetComponent<UILabel>();
		m_UserScore[1]	= transform.FindChild("Status/Rank1/Score").gameObject.GetComponent<UILabel>();
		m_UserScore[2]	= transform.FindChild("Status/Rank2/Score").gameObject.GetComponent<UILabel>();
		m_UserScore[3]	= transform.FindChild("Status/Rank3/Score").gameObject.GetComponent<UILabel>();

		m_ItemSelect[0] = transform.FindChild("Item/Item0").gameObject;
		m_ItemSelect[1] = transform.FindChild("Item/Item1").gameObject;
		m_ItemSelect[2] = transform.FindChild("Item/Item2").gameObject;
		m_ItemSelect[3] = transform.FindChild("Item/Item3").gameObject;

		for(int i = 0; i < 4; ++i)
		{
			// Every slot starts as a closed box with no grade, name or owner until
			// ResultGetItemView replaces them.
			m_ItemSelect[i].transform.FindChild("Texture").GetComponent<UITexture>().mainTexture = LoadTexture("Icon/iconBox");
			m_ItemSelect[i].transform.FindChild("Grade").GetComponent<UISprite>().spriteName = string.Empty;
			m_ItemSelect[i].transform.FindChild("Lab_Top/Name").GetComponent<UILabel>().text = string.Empty;
			m_ItemSelect[i].transform.FindChild("Lab_Top/UserName").GetComponent<UILabel>().text = string.Empty;
			// Colliders stay off until SetData has data to show, so slots cannot be clicked early.
			m_ItemSelect[i].GetComponent<BoxCollider>().enabled = false;
		}

		SetBtn();
		// The static field points at the most recently initialised popup of this type.
		go = this.gameObject;
		ActiveGoTown(false);
		ActiveRetry(false);
		base.Init();
	}

	public void OnDestroy()
	{
		NetDataManager.Instance.resetUserInfo -= resetUserData;
	}

	public void resetUserData()
	{

	}

	public override void OnTranslation()
	{
		transform.FindChild("Status/Lab_QuestSuccess").GetComponent<UILabel>().text = BiLocalization.Get(201252);
		transform.FindChild("Status/Lab_Reward").GetComponent<UILabel>().text = BiLocalization.Get(101008);
		// Fills the localized format with a dash as its only argument, and shrinks the text so
		// longer translations still fit the label.
		transform.FindChild("Status/Lab_Word0").GetComponent<UILabel>().text = new StringBuilder().AppendFormat( BiLocalization.Get(100628), "-" ).ToString();
		transform.FindChild("Status/Lab_Word0").GetComponent<UILabel>().overflowMethod = UILabel.Overflow.ShrinkContent;
		transform.FindChild("Status/Lab_Word1").GetComponent<UILabel>().text = string.Empty;
		transform.FindChild("Btn_Result0/Label").GetComponent<UILabel>().text = BiLocalization.Get(100574); // RE TRY
		transform.FindChild("Btn_Result1/Label").GetComponent<UILabel>().text = BiLocalization.Get(100698); // GO TOWN
		transform.FindChild("Status/Lab_Damage").GetComponent<UILabel>().text = BiLocalization.Get(100627);
		transform.FindChild("Status/Lab_Word2").GetComponent<UILabel>().text = BiLocalization.Get(101030);
	}

	/// <summary>
	/// Reports that the generic close action may not close this popup.
	/// </summary>
	public override bool IsCloseEnable()
	{
		return false;
	}

	//	Btn_Result0 : RE TRY, Btn_Result1 : GO TOWN
	void ActiveRetry(bool active)
	{
		GameObject btn = transform.FindChild("Btn_Result0").gameObject;
		btn.SetActive(active);
	}

	void ActiveGoTown(bool active)
	{
		GameObject btn = transform.FindChild("Btn_Result1").gameObject;
		btn.SetActive(active);
	}
	 
	void SetBtn() 
	{
		Transform btn = transform.FindChild("Btn_Result0");
		UIEventListenerSM.Get(btn.gameObject).onClick = OnClick;

		btn = transform.FindChild("Btn_Result1");
		UIEventListenerSM.Get(btn.gameObject).onClick = OnClick;

		Transform child = transform.FindChild("Item"); 
		SetChildBtn(child.gameObject, "Item"); 
	}

	void ReTry()
	{
		if(firstExit)
		{
			firstExit = false;
			Net.PacketRaidBossExitReq packet = new Net.PacketRaidBossExitReq();
			Networker.Instance.mIOCPClient.send(packet);
		}

		UIContainer ui = UIMgr.Instance.OpenPopupPopup("RaidMatchingPopup");
	}

	public override void OnClick(GameObject go)
	{
		if (go.name == "Btn_Result1")	//go town
		{
			// At tutorial step 13, the tutorial is told the state is finished instead of sending a
			// raid exit packet.
			if(TutorialManager.Instance.bTutorialMode && TutorialManager.Instance.Step == 13)
			{
				TutorialManager.Instance.SendFINISHED_thisState();
			}
			else
			{
				// Outside the tutorial, an exit request goes out only if ReTry has not already
				// sent one.
				if (false == TutorialManager.Instance.bTutorialMode && firstExit)
				{
					Net.PacketRaidBossExitReq packet = new Net.PacketRaidBossExitReq();
					Networker.Instance.mIOCPClient.send(packet);
				}
			}

			// The game moves to the End state on every go-town path, tutorial or not.
			DungeonManager.SetGameState(E_GAME_STATE.End);
		}
		else if (go.name == "Btn_Result0")//re try
		{
			ReTry();
		}
	}

	public override void OnRecivePacket(int packet)
	{
		if(packet == Net.PacketRaidBossCashRewardAns.getid())
		{
		}
		else if(packet == Net.PacketRaidBossExitAns.getid())
		{
		}

		base.OnRecivePacket(packet);
	}

	void RaidMatchingPopupClose()
	{
		UIMgr.Instance.LinkFunc( this );
	}

	public void SetData(Net.PacketRaidBossGetRewardAns _PacketRaidBossGetRewardAns)
	{
		// damage 역순 정렬
		System.Array.Sort(_PacketRaidBossGetRewardAns.RBossResultReward, 
		            delegate(Net.RaidBossResutReward user1, Net.RaidBossResutReward user2){ return user1.Damage.CompareTo(user2.Damage); });

		// Array.Sort is ascending, so the reverse gives the highest damage first: damages 300,
		// 100, 500 sort to 100, 300, 500 and reverse to 500, 300, 100. Both steps change the
		// packet's own array in place.
		System.Array.Reverse(_PacketRaidBossGetRewardAns.RBossResultReward);

		m_PacketRaidBossGetRewardAns = _PacketRaidBossGetRewardAns;

		// Clearing all four rows first leaves the unused rows blank when fewer players are in the
		// result.
		for(int i = 0; i < 4; ++i)
		{
			m_UserName[i].text = string.Empty;
			m_UserScore[i].text = string.Empty;
		}

		for(int i = 0; i < _PacketRaidBossGetRewardAns.RBossResultReward.Length; ++i)
		{
			m_UserName[i].text = _PacketRaidBossGetRewardAns.RBossResultReward[i].Nick;
			m_UserScore[i].text = _PacketRaidBossGetRewardAns.RBossResultReward[i].Damage.ToString();
		}

		// The tutorial shows both buttons at once and skips the item reveal, so ResultGetItemView
		// never runs there.
		if(TutorialManager.Instance.bTutorialMode)
		{
			ActiveRetry(true);
			ActiveGoTown(true);
		}
		else
		{
			//	ITEM SELECTOR
			canSelect = true;
			StartCoroutine(SelectItemTimer());
		}

		// Slots are hidden and then shown again, one for each result entry. The colliders below
		// are switched on for all four, including the hidden ones.
		for(int i = 0; i < 4; ++i)
		{
			m_ItemSelect[i].SetActive(false);
		}

		for(int i = 0; i < _PacketRaidBossGetRewardAns.RBossResultReward.Length; ++i)
		{
			m_ItemSelect[i].SetActive(true);
		}

		for(int i = 0; i < 4; ++i)
		{
			m_ItemSelect[i].GetComponent<BoxCollider>().enabled = true;
		}
	}

	void SelectItem(int _Index)
	{
		if(_Index < 0 || _Index >= m_ItemSelect.Length || !canSelect)
			return;

		m_nItemSelect = _Index;

		// The shared Select marker moves onto the chosen slot's local position.
		transform.FindChild("Item/Select").gameObject.SetActive(true);
		transform.FindChild("Item/Select").localPosition = m_ItemSelect[m_nItemSelect].transform.localPosition;
	}

	IEnumerator SelectItemTimer()
	{
		// Waits a single frame, so the selection window opened in SetData lasts one frame.
		yield return null;

		transform.FindChild("Status/Lab_Word1").GetComponent<UILabel>().text = string.Empty;

		canSelect = false;

		ResultGetItemView();

		// 건물은 뛰우지 말고 retry go town button 만 나오면됨
		ActiveRetry(true);
		ActiveGoTown(true);
	}

	//	아이템 띄어줌
	void ResultGetItemView()
	{
		for(int i = 0; i < m_PacketRaidBossGetRewardAns.RBossResultReward.Length; ++i)
		{
			// The top-ranked slot shows a crown. The others show their 1-based rank, so i = 2
			// displays "3".
			if(i == 0)
			{
				m_ItemSelect[i].transform.FindChild("Rank").gameObject.SetActive(false);
				m_ItemSelect[i].transform.FindChild("Crown").gameObject.SetActive(true);
			}
			else
			{
				m_ItemSelect[i].transform.FindChild("Rank").gameObject.SetActive(true);
				m_ItemSelect[i].transform.FindChild("Crown").gameObject.SetActive(false);
				m_ItemSelect[i].transform.FindChild("Rank").GetComponent<UILabel>().text = (i+1).ToString();
			}

			int dc = m_PacketRaidBossGetRewardAns.RBossResultReward[i].DropCode;
			// An unknown drop code leaves that slot with the box icon and empty grade set in Init.
			if(!gamemanager.Instance.itemlist.ContainsKey(dc))
				continue;

			Item _item = gamemanager.Instance.itemlist[dc];

			string gradeSprite = gamemanager.Instance.GetSpriteNameByGrade(_item.grade);
			m_ItemSelect[i].transform.FindChild("Texture").GetComponent<UITexture>().mainTexture = LoadTexture("Icon/" + _item.iconfilename);
			m_ItemSelect[i].transform.FindChild("Grade").GetComponent<UISprite>().spriteName = gradeSprite;

			// The owner label is looked up as a direct child and written only when it exists.
			if(m_ItemSelect[i].transform.FindChild("UserName") != null)
				m_ItemSelect[i].transform.FindChild("UserName").GetComponent<UILabel>().text = UIMgr.Instance.PartnerName(m_PacketRaidBossGetRewardAns.RBossResultReward[i].Nick);
		}
	}

	/// <summary>
	/// Error packets are handed to the base container unchanged.
	/// </summary>
	public override void OnErrorPacket(short id, short errorDetail)
	{
		base.OnErrorPacket(id, errorDetail);
	}

}
