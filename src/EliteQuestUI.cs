/*
 * Runs the elite quest screen on top of QuestUI. Each quest's ClearCnt counts its runs out of 3.
 * The player can raid once, raid all remaining runs, or buy a refill. A refill is sent from the
 * confirm popup and only changes local data when the answer packet arrives in OnRecivePacket.
 * After each change to ClearCnt, ResetSelectRunChance and SetSelectQuestInfo redraw the list label
 * and the reward buttons. Every lookup goes through m_DcQuest[m_PageIndex][m_SelQuestIndex], so
 * both indices must point at an existing quest.
 */
using UnityEngine;
using System.Collections.Generic;
using Net;
using System.Text;

public class EliteQuestUI : QuestUI
{
	public override void Init ()
	{
		m_eQuestList = E_QUEST_LIST.Elite;
		m_SelectTexture = transform.FindChild ("Quest/Select").GetComponent<UITexture> ();
		base.Init ();
	}
	
	public override void OnTranslation()
	{
		base.OnTranslation ();
		// Only the title label is optional here; every other path must exist, or FindChild returns
		// null and the GetComponent call throws.
		if (transform.FindChild("Title/Label") != null)
			transform.FindChild ("Title/Label").GetComponent<UILabel> ().text = BiLocalization.Get (100528);
		transform.FindChild ("Asset/Dialbox/Label").GetComponent<UILabel> ().text = BiLocalization.Get (100889);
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
		transform.FindChild ("Reward/Reward/Desc/Label").GetComponent<UILabel> ().text = BiLocalization.Get (201231);
		transform.FindChild ("Reward/Btn0/Lab_Ann").GetComponent<UILabel> ().text = BiLocalization.Get (101004);
		transform.FindChild ("Reward/Btn2/Lab_Challenge").GetComponent<UILabel> ().text = BiLocalization.Get (100541);
		transform.FindChild ("Reward/Btn3/Lab_Challenge").GetComponent<UILabel> ().text = BiLocalization.Get (101003);
	}

	public override void Open ()
	{
		base.Open ();
	}
	
	public override void SetBtn ()
	{
		Transform trans = transform.FindChild ("Reward/Btn0");
		// OnClick switches on go.name, so these object names are the keys its cases match.
		SetBtnOBJ( trans.gameObject, trans.name, 0 );
		trans = transform.FindChild ("Reward/Btn1");
		SetBtnOBJ( trans.gameObject, trans.name, 0 );
		trans = transform.FindChild ("Reward/Btn2");
		SetBtnOBJ( trans.gameObject, trans.name, 0 );
		trans = transform.FindChild ("Reward/Btn3");
		SetBtnOBJ( trans.gameObject, trans.name, 0 );
		
		trans = transform.FindChild ("Quest/Indicator/Btn_Left");
		SetBtnOBJ( trans.gameObject, trans.name, 0 );
		trans = transform.FindChild ("Quest/Indicator/Btn_Right");
		SetBtnOBJ( trans.gameObject, trans.name, 0 );
		base.SetBtn ();
	}
	
	public override void OnRecivePacket (int packet)
	{
		// A refill answer resets the selected quest to 3 runs and adds one to ChargeCnt, which
		// BuyRaidCost uses to price the next refill and to enforce the cap of 10; base handling
		// runs for every packet afterwards.
		if( Net.PackeEliteQuestRefillAns.getid() == packet )
		{
			// 던전 갱신
			Net.Quest quest = m_DcQuest[m_PageIndex][m_SelQuestIndex];
			quest.ClearCnt = 3;
			++quest.ChargeCnt;
			ResetSelectRunChance();
			SetSelectQuestInfo( quest );
		}
		
		base.OnRecivePacket (packet);
	}
	
	public override void OnClick(GameObject go)
	{
		int id = go.GetComponent<UIEventListenerSM>().Count;
		switch( go.name )
		{
		case "Btn0":
			// m_bAllAutoClear tells onCloseRaidComplete whether to subtract one run or to zero
			// ClearCnt.
			m_bAllAutoClear = false;
			RaidStart(1);
			break;
		case "Btn1":
			m_bAllAutoClear = true;
			Net.Quest quest = m_DcQuest[m_PageIndex][m_SelQuestIndex];
			// This clamps the stored count itself, so a quest at 5 becomes 3 and raids 3 times;
			// SetSelectQuestInfo only shows this button for counts 1 to 3.
			if(quest.ClearCnt > 3)
			{
				quest.ClearCnt = 3;
			}
			RaidStart(quest.ClearCnt);
			break;
		
		case "Btn3":
			BuyRaidCost();
			break;
		}
		base.OnClick (go);
	}
	
	public override void SetRankTitle ()
	{
		transform.FindChild ("Quest/Quest_Title/Box_QuestTitle").GetComponent<UILabel> ().text = DataLoader.m_QuestRankNameList.m_DicElite[m_PageIndex].Txt;
	}
	
	public override void SetQuestListObj ()
	{
		base.SetQuestListObj ();
	}
	
	public override void SetQuestListObjData (int nPage)
	{
		// All slots are hidden first, so slots past this page's quest count stay hidden.
		for(int i = 0; i < m_LstQuestObj.Count; ++i)
			m_LstQuestObj[i].SetActive(false);
		
		List<Net.Quest> quests = m_DcQuest[nPage];
		
		for(int i = 0; i < quests.Count; ++i)
		{
			// Only the first ten quests get a slot; m_LstQuestObj is indexed directly, so it must
			// hold at least min(10, quests.Count) objects.
			if( i >= 10 )
				continue;
			
			QuestData qd = DataLoader.m_QuestDataList.GetData( quests[i].QuestCode );
			m_LstQuestObj[i].SetActive(true);
			// The stage label is the page number followed by the 1-based slot number, e.g. page 2,
			// slot index 0 shows 2-1.
			m_LstQuestObj[i].transform.FindChild ("Lab_Stage").GetComponent<UILabel> ().text = new System.Text.StringBuilder (). AppendFormat ("{0}-{1}", nPage, i+1).ToString ();
			
			if(quests[i].ClearCnt >= 4)
			{
				m_LstQuestObj[i].transform.FindChild ("Clear").gameObject.SetActive(false);
			}
			else
			{
				m_LstQuestObj[i].transform.FindChild ("Clear").gameObject.SetActive(true);
			}
			
			m_LstQuestObj[i].transform.FindChild ("Bg_Lock").gameObject.SetActive(false);
			
			m_LstQuestObj[i].transform.FindChild ("Background").GetComponent<UISprite> ().spriteName = "Btn_Quest1";
			
			// The shown count is capped at 3, so a ClearCnt of 4 reads 3/3 after the localized
			// prefix.
			string msg = string.Format("{0}/{1}",Mathf.Min(3, quests[i].ClearCnt), 3);
			m_LstQuestObj[i].transform.FindChild ("Lab_Chance").GetComponent<UILabel> ().text = new System.Text.StringBuilder ().AppendFormat ("{0}{1}", BiLocalization.Get (100521), msg).ToString();
			m_LstQuestObj[i].transform.FindChild ("Lab_Chance").gameObject.SetActive(true);
			
			// The model picture comes from the first reward item of type Tok; rewards with a null
			// entry in itemlist are skipped, and if no reward is Tok the texture keeps its
			// previous value.
			for(int j = 0; j < qd.m_reward.Length; ++j )
			{
				Item item = gamemanager.Instance.itemlist[qd.m_reward[j]];
				if( item != null )
				{
					if( item.type == Item.ItemType.Tok )
					{
						m_LstQuestObj[i].transform.FindChild("Model").GetComponent<UITexture>().mainTexture = LoadTexture("Icon/" + item.iconfilename);
						break;
					}
				}
			}
		}
	}
	
	public override void SetSelectQuestInfo (Net.Quest quest)
	{
		base.SetSelectQuestInfo (quest);
		
		// The three action buttons are hidden first, and then ClearCnt decides which to show: at 4
		// or more none is shown, from 1 to 3 the single and all-runs raids are shown, and at 0 or
		// below the refill button Btn3 is shown.
		transform.FindChild ("Reward/Btn0").gameObject.SetActive (false);
		transform.FindChild ("Reward/Btn1").gameObject.SetActive (false);
		transform.FindChild ("Reward/Btn3").gameObject.SetActive (false);
		
		if( quest.ClearCnt >= 4 )
		{
			// 우측 큰 버튼 숨기기 && 왼쪽 돌리기 버튼 숨기기
		}
		else if( quest.ClearCnt > 0 && quest.ClearCnt < 4 )
		{
			// 돌리기 버튼 보이기
			transform.FindChild ("Reward/Btn0").gameObject.SetActive (true);
			transform.FindChild ("Reward/Btn1").gameObject.SetActive (true);
		}
		else
		{
			// 우측 큰 버튼 보이기
			transform.FindChild ("Reward/Btn3").gameObject.SetActive (true);
		}
		
		if( quest.ClearCnt < 4 )
		{
			// Btn1's label shows the raw ClearCnt, which is also the number of raids Btn1 starts.
			transform.FindChild ("Reward/Btn1/Lab_Ann").GetComponent<UILabel>().text = new System.Text.StringBuilder ().AppendFormat ("{0}{1}", BiLocalization.Get (100522), quest.ClearCnt).ToString();
		}
	}
	
	public override void onCloseRaidComplete ()
	{
		Net.Quest quest = m_DcQuest[m_PageIndex][m_SelQuestIndex];
		// A raid of all runs empties the quest, while a single raid removes one run, e.g. 2
		// becomes 1; the floor below keeps the count from going negative.
		if( m_bAllAutoClear )
		{
			quest.ClearCnt = 0;
		}
		else
		{
			--quest.ClearCnt;
		}
		
		if( quest.ClearCnt < 0 )
		{
			quest.ClearCnt = 0;
		}
		ResetSelectRunChance ();
		SetSelectQuestInfo( quest );
		base.onCloseRaidComplete ();
	}
	
	public override void StartGameBtn ()
	{
		// base.StartGameBtn is not called; the selected quest is handed to UserSelectPopupUI
		// through a static field before that popup opens.
		gamemanager.Instance.bSoloPlay = false;
		UserSelectPopupUI.m_SelectQuest = m_DcQuest[m_PageIndex][m_SelQuestIndex];
		BiSingleton<UIMgr>.Instance.OpenPopupPopup ("UserSelectPopupUI");
	}
	
	
	
	private void BuyRaidCost()
	{
		Net.Quest quest = m_DcQuest[m_PageIndex][m_SelQuestIndex];
		if( quest != null )
		{
			// The price is looked up for the next purchase, ChargeCnt + 1; if the table has no
			// row, iConsume stays 0.
			ChargeCostData ccd = ChargeCostTable.GetChargeCost( E_CHARGE_COST_TYPE.InitElite, quest.ChargeCnt + 1 );
			
			int iConsume = 0;
			if( ccd != null )
			{
				iConsume = ccd.Consume;
			}
			
			// After 10 purchases only a notice popup appears; otherwise the confirm popup shows
			// the cost, the run count 3 and the purchases so far.
			if( quest.ChargeCnt >= 10 )
			{
				string str = BiLocalization.Get (100523);
				BiSingleton<UIMgr>.Instance.OpenOKPopup(str, null);
			}
			else
			{
				string str = string.Format (BiLocalization.Get (100524), iConsume, 3, quest.ChargeCnt);
				BiSingleton<UIMgr>.Instance.OpenOKCancelPopup (str, OkCancelPopUpBuyRaidCost);
			}
		}
	}
	
	private void OkCancelPopUpBuyRaidCost(OkPopupUI.Button state)
	{
		if (OkPopupUI.Button.OK == state)
		{
			// The selection is read again when OK is pressed; nothing changes locally until
			// PackeEliteQuestRefillAns comes back.
			Net.Quest quest = m_DcQuest[m_PageIndex][m_SelQuestIndex];
			int iQuestID = quest.QuestCode;
			SendEliteQuestRefill (iQuestID);
		}
	}
	
	void SendEliteQuestRefill( int QuestID )
	{
		Net.PackeEliteQuestRefillReq req = new Net.PackeEliteQuestRefillReq ();
		req.QuestCode = QuestID;
		Networker.Instance.mIOCPClient.send (req, false);
	}
	
	void ResetSelectRunChance()
	{
		// 변경된 체크 다시 보여줌
		Net.Quest quest = m_DcQuest[m_PageIndex][m_SelQuestIndex];
		
		string msg = string.Format("{0}/{1}",Mathf.Min(3, quest.ClearCnt), 3);
		// Only the selected quest's slot is updated, so m_LstQuestObj must already be filled for
		// the current page; Btn2 also gets the quest's AP cost.
		m_LstQuestObj[m_SelQuestIndex].transform.FindChild ("Lab_Chance").GetComponent<UILabel> ().text = 
			new System.Text.StringBuilder ().AppendFormat ("{0}{1}", BiLocalization.Get (100521), msg).ToString();
		
		transform.FindChild ("Reward/Btn2/Lab_Num").GetComponent<UILabel> ().text = quest.APCost.ToString ();
	}
}
