/*
 * Builds the raid quest list for a popup from the server's raid boss list and hands it to the
 * Raid_GameStart component under the popup before opening it.
 */
using UnityEngine;
using System.Collections.Generic;
using Net;
class RaidDetailUI : GamePopupUI
{
    public RaidDetailUI()
    {

    }

    private List<Quest> mQuestList = new List<Quest>();
    public override void Init()
    {
        SetBtn();
        base.Init();
    }
    private void SetBtn()
    {
        Transform tr = transform.FindChild("BtnPanel");
        SetChildBtn(tr.gameObject);
    }


    public override void Open()
    {
      
        // With no raid bosses the list is not rebuilt, so whatever it held before is passed on
        // unchanged. Each boss becomes a quest costing 1 AP with no EXP, using the boss's gold
        // reward and the quest found by its boss code.
        if (NetDataManager.Instance.radbossList.Count > 0)
        {
            mQuestList.Clear();
            foreach (RaidBossBossList rlist in NetDataManager.Instance.radbossList)
            {
                QuestData questData = DataLoader.m_QuestDataList.GetDataFromBossId(rlist.BossCode);
                Quest quest = new Quest();
                quest.APCost = 1;
                quest.EXP = 0;
                quest.Gold = rlist.RewardGold;
                quest.QuestCode = questData.m_questID;
                mQuestList.Add(quest);
            }
        }
        gameObject.GetComponentInChildren<Raid_GameStart>().QuestListSet(mQuestList);
        base.Open();
    }
    
}
