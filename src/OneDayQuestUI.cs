/*
 * Runs the daily quest list, with up to six quests per page. It passes the selected quest code to
 * gamemanager.m_playquestid for OneDayDeckUI to load. The start button opens the OneDayDeckUI
 * popup unless the daily run count has reached three. The rank-title and page-data overrides have
 * empty bodies, so the base versions never run for this list.
 */
using System;
using UnityEngine;

public class OneDayQuestUI : QuestUI
{
	public override void Init()
	{
		this.m_eQuestList = E_QUEST_LIST.Daily;
		this.m_SelectTexture = base.transform.FindChild("Quest/Select").GetComponent<UITexture>();
		
		this.m_MaxCntQuestList = 6;
		base.Init();
	}
	public override void OnTranslation()
	{
		base.transform.FindChild("Reward/Btn2/Lab_Challenge").GetComponent<UILabel>().text = BiLocalization.Get(101073);
		base.OnTranslation();
	}

	public override void Open()
	{
		base.Open();
	}

	public override void SetBtn()
	{
		Transform rewardBtn = base.transform.FindChild("Reward/Btn2");
		// Registers the reward button with event index 0 before the base class sets up its own
		// buttons.
		this.SetBtnOBJ(rewardBtn.gameObject, rewardBtn.name, 0);
		 base.SetBtn();
	}

   public override void OnRecivePacket(int packet)
	{
		base.OnRecivePacket(packet);
	}

	public override void OnClick(GameObject go)
	{
		base.OnClick(go);
	}

	public override void IndicatorRebuild()
	{
	}

	public override void SetRankTitle()
	{
	}

    public override void SetQuestListObj()
	{
		base.SetQuestListObj();
	}

   public override void SetQuestListObjData(int nPage)
	{
	}
    
	public override void SetSelectQuestInfo(Net.Quest quest)
	{
		// Stored before the base call so that OneDayDeckUI.PrepareLoadStart reads the quest chosen
		// here.
		gamemanager.Instance.m_playquestid = quest.QuestCode;
		base.SetSelectQuestInfo(quest);
	}

	public override void StartGameBtn()
	{
		// At three or more runs it shows popup 100519 instead of opening the deck.
		if (NetDataManager.Instance.DailyQuestRunCount >= 3)
		{
			BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100519), null);
		}
		else
		{
			BiSingleton<UIMgr>.Instance.OpenPopUp("OneDayDeckUI", true);
		}
	}

   public override void SelectQuestBtn(int EventIndex)
	{
		// Returns early when the current page holds no quests or the tapped index is outside the
		// page's quests or the quest objects.
		if (!this.m_DcQuest.ContainsKey(this.m_PageIndex) || this.m_DcQuest[this.m_PageIndex].Count <= EventIndex || this.m_LstQuestObj.Count <= EventIndex)
		{
			return;
		}
		this.m_PreSelQuestIndex = this.m_SelQuestIndex;
		this.m_SelQuestIndex = EventIndex;
		this.SetRankTitle(this.m_DcQuest[this.m_PageIndex][this.m_SelQuestIndex]);
		this.SetSelectQuestInfo(this.m_DcQuest[this.m_PageIndex][this.m_SelQuestIndex]);
		// Moves the highlight texture onto the tapped quest's row.
		this.m_SelectTexture.gameObject.transform.localPosition = this.m_LstQuestObj[this.m_SelQuestIndex].gameObject.transform.localPosition;
	}

	public new void SetRankTitle(Net.Quest quest)
	{
        QuestData data = DataLoader.m_QuestDataList.GetData(quest.QuestCode);
    }
}
