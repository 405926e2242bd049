/*
 * Runs the normal quest screen on top of QuestUI, adding a ten-run raid button and its own logic
 * for moving forward a page. Pressing the right arrow does one of three things: it requests the
 * quest list, explains why the next page is closed, or advances the page. When it advances, it
 * redraws the list, the selection, the arrows and the title in that order. IndicatorRebuild
 * decides arrow visibility from which pages exist in m_DcQuest and from the quest data of the last
 * quest shown on the page.
 */
using UnityEngine;
using Net;
using System.Text;


public class NormalQuestUI : QuestUI
{
	public override void Init ()
	{
		m_eQuestList = E_QUEST_LIST.Normal;
		m_SelectTexture = transform.FindChild ("Quest/Select").GetComponent<UITexture> ();
		base.Init ();
	}
	
	public override void OnTranslation()
	{	
		base.OnTranslation ();
		if (transform.FindChild("Title/Label") != null)
			transform.FindChild("Title/Label").GetComponent<UILabel>().text = BiLocalization.Get(201290);
		transform.FindChild ("Asset/Dialbox/Label").GetComponent<UILabel> ().text = BiLocalization.Get (100889);
		transform.FindChild ("Asset/P_MessageBox/Message").GetComponent<UILabel> ().text = BiLocalization.Get (201120);
		transform.FindChild ("Quest/Quest0/Stage").GetComponent<UILabel> ().text = BiLocalization.Get (201206);
		transform.FindChild ("Quest/Quest1/Stage").GetComponent<UILabel> ().text = BiLocalization.Get (201206);
		transform.FindChild ("Quest/Quest2/Stage").GetComponent<UILabel> ().text = BiLocalization.Get (201206);
		transform.FindChild ("Quest/Quest3/Stage").GetComponent<UILabel> ().text = BiLocalization.Get (201206);
		transform.FindChild ("Quest/Quest4/Stage").GetComponent<UILabel> ().text = BiLocalization.Get (201206);
		transform.FindChild ("Quest/Quest5/Stage").GetComponent<UILabel> ().text = BiLocalization.Get (201206);
		transform.FindChild ("Quest/Quest6/Stage").GetComponent<UILabel> ().text = BiLocalization.Get (201206);
		transform.FindChild ("Quest/Quest7/Stage").GetComponent<UILabel> ().text = BiLocalization.Get (201206);
		transform.FindChild ("Quest/Quest8/Stage").GetComponent<UILabel> ().text = BiLocalization.Get (201206);
		transform.FindChild ("Quest/Quest9/Stage").GetComponent<UILabel> ().text = BiLocalization.Get (201206);
		transform.FindChild ("Reward/Btn0/Lab_Ann").GetComponent<UILabel> ().text = BiLocalization.Get (101004);
		// Btn1's label is the single-raid text with X10 appended, matching RaidStart(10) in
		// OnClick.
		transform.FindChild ("Reward/Btn1/Lab_Ann").GetComponent<UILabel> ().text = BiLocalization.Get (101004) + "X10";
		transform.FindChild ("Reward/Btn2/Lab_Challenge").GetComponent<UILabel> ().text = BiLocalization.Get (100541);
	}

	public override void Open ()
	{
		base.Open ();
	}
	
	public override void SetBtn ()
	{
		Transform trans = transform.FindChild ("Reward/Btn0");
		SetBtnOBJ( trans.gameObject, trans.name, 0 );
		trans = transform.FindChild ("Reward/Btn1");
		SetBtnOBJ( trans.gameObject, trans.name, 0 );
		trans = transform.FindChild ("Reward/Btn2");
		SetBtnOBJ( trans.gameObject, trans.name, 0 );
		
		trans = transform.FindChild ("Quest/Indicator/Btn_Left");
		SetBtnOBJ( trans.gameObject, trans.name, 0 );
		trans = transform.FindChild ("Quest/Indicator/Btn_Right");
		SetBtnOBJ( trans.gameObject, trans.name, 0 );
		base.SetBtn ();
	}
	
	public override void OnRecivePacket (int packet)
	{
		base.OnRecivePacket (packet);
	}
	
	public override void OnClick( GameObject go )
	{
		int id = go.GetComponent<UIEventListenerSM>().Count;
		switch (go.name)
		{
		case "Btn0":
			m_bAllAutoClear = false;
			RaidStart(1);
			break;
		case "Btn1":
			m_bAllAutoClear = true;
			// Raiding all always asks for 10 runs here, not a count taken from the quest.
			RaidStart(10);
			break;
		
		case "Btn_Right":
			// With no quest list loaded, the click only sends a request for it and returns.
			if( NetDataManager.Instance.questList.Count == 0 )
			{
				Net.PacketQuestListReq pck = new Net.PacketQuestListReq ();
				Networker.Instance.mIOCPClient.send (pck, false);
				return;
			}
			
			if( !m_DcQuest.ContainsKey(m_PageIndex + 1) )
			{
				// 개방 레벨을 체크해서 막기
				QuestRankName qrn = DataLoader.m_QuestRankNameList.GetData(1, m_PageIndex + 1);
				// A missing next page is explained from the rank data for type 1: if its OpenLv is
				// above the player's ClanLV the message shows that level, otherwise it shows the
				// current page index.
				if( qrn != null && qrn.OpenLv > NetDataManager.Instance.userData.ClanLV )
				{
					string strMsg = new System.Text.StringBuilder().AppendFormat( BiLocalization.Get( 201204 ), qrn.OpenLv ).ToString();
					BiSingleton<UIMgr>.Instance.OpenOKPopup(strMsg, null);
				}
				else
				{
					string strMsg = new System.Text.StringBuilder().AppendFormat( BiLocalization.Get( 201205 ), m_PageIndex ).ToString();
					BiSingleton<UIMgr>.Instance.OpenOKPopup(strMsg, null);
				}
			}
			else
			{
				// The first quest of the new page is selected, and the selection texture is moved
				// onto slot 0 after the list is refilled.
				++m_PageIndex;
				m_SelQuestIndex = 0;
				
				SetQuestListObjData( m_PageIndex );
				
				Net.Quest quest = m_DcQuest[m_PageIndex][m_SelQuestIndex];
				SetSelectQuestInfo( quest );
				m_SelectTexture.transform.localPosition = m_LstQuestObj[m_SelQuestIndex].transform.localPosition;
				IndicatorRebuild ();
				SetRankTitle ();
			}
			
			// Btn_Right returns here and never reaches base.OnClick; every other name falls
			// through to it.
			return;
		}
		base.OnClick (go);
	}
	
	public override void IndicatorRebuild ()
	{
		Transform btnLeft = transform.FindChild ("Quest/Indicator/Btn_Left");
		if( btnLeft != null )
		{
			// The left arrow shows only when the page numbered one below the current page exists
			// in m_DcQuest.
			if( !m_DcQuest.ContainsKey(m_PageIndex - 1) )
			{
				btnLeft.gameObject.SetActive (false);
			}
			else
			{
				btnLeft.gameObject.SetActive (true);
			}
		}
		
		Transform btnRight = transform.FindChild ("Quest/Indicator/Btn_Right");
		
		if( btnRight != null )
		{
			// This checks the last quest that fits on the page, e.g. 12 quests with
			// m_MaxCntQuestList at 10 gives index 9.
			int iIndex = m_DcQuest[m_PageIndex].Count - 1;
			
			if( iIndex >= m_MaxCntQuestList )
				iIndex = m_MaxCntQuestList - 1;
			
			Net.Quest quest = m_DcQuest[m_PageIndex][iIndex];
			if( quest != null )
			{
				QuestData qd = DataLoader.m_QuestDataList.GetData( quest.QuestCode );
				QuestData lastQd = DataLoader.m_QuestDataList.GetData( qd.LastQuest );
				
				// The right arrow hides when that quest's LastQuest is 0 or has no quest data, and
				// a null quest entry leaves it visible; whether the next page actually exists is
				// only checked on click.
				if( lastQd == null || qd.LastQuest == 0 )
				{
					btnRight.gameObject.SetActive (false);
				}
				else
				{
					btnRight.gameObject.SetActive (true);
				}
			}
			else
			{
				btnRight.gameObject.SetActive (true);
			}
		}
	}
	
	public override void SetRankTitle ()
	{
		QuestRankName qrn = DataLoader.m_QuestRankNameList.m_DicNormal[m_PageIndex];
		transform.FindChild ("Quest/Quest_Title/Box_QuestTitle").GetComponent<UILabel> ().text = qrn.Txt;
	}
	
	public override void SetQuestListObj ()
	{
		base.SetQuestListObj ();
	}
	
	public override void SetQuestListObjData (int nPage)
	{
		base.SetQuestListObjData (nPage);
	}
	
	public override void SetSelectQuestInfo (Net.Quest quest)
	{
		base.SetSelectQuestInfo (quest);
	}
	
	public override void StartGameBtn ()
	{
		// At tutorial step 3 the tutorial is told this state is finished before the normal start
		// runs.
		if (TutorialManager.Instance.bTutorialMode && TutorialManager.Instance.Step == 3)
		{
			TutorialManager.Instance.SendFINISHED_thisState ();
		}
		
		base.StartGameBtn ();
	}
}
