/*
 * Runs the raid matching popup. Open sends a match request for the selected boss and primes the
 * boss state; the match answer starts a one-second loop that polls match info and animates dots.
 * The packet that starts the raid stops the loop and builds the raid dungeon state before loading.
 * Every button press passes through RaidCancle, which sends an exit request if the popup is still
 * waiting.
 */
using UnityEngine;
using System.Collections;
using Net;

internal class RaidMatchingPopup : OkPopupUI
{
    public bool isParty = false;
    /// <summary>
    /// True while a match is pending; it drives the polling loop and decides whether closing sends
    /// an exit request.
    /// </summary>
    bool m_IngWaitMatch = false;
    public override void Open()
    {
        mText.text = BiLocalization.Get(100516);
        PacketMoncardSetMatchReq req = new PacketMoncardSetMatchReq();
        req.BossCode = gamemanager.Instance.raidBossInfo.bossCode;
        Networker.Instance.mIOCPClient.send(req);
        // raidbossid is what RaidDungeonUI compares monster data ids against when the boss dies.
        gamemanager.Instance.raidbossCurHp = 1;
        gamemanager.Instance.raidbossid = gamemanager.Instance.raidBossInfo.bossCode;
        m_IngWaitMatch = true;
        transform.FindChild("BtnPanel").gameObject.SetActive(true);
        OpenPopup("", BiLocalization.Get(100515));
        base.Open();

    }

    IEnumerator WaitMatch(string tex)
    {
        // The dot count cycles 1, 2, 3, 4, 5, 1, and so on, for example "text . ." on the second
        // tick.
        int count = 1;
        while (m_IngWaitMatch)
        {
            mText.text = tex;
            for (int i = 0; i < count; ++i)
            {
                mText.text += " .";
            }
            count++;
            if (count > 5)
            {
                count = 1;
            }
            // Match info is polled once each second until the flag is cleared.
            PacketRaidBossMatchInfoReq reqMsg = new PacketRaidBossMatchInfoReq();
            Networker.Instance.mIOCPClient.send(reqMsg);

            yield return new WaitForSeconds(1.0f);
        }
    }

    void RaidStart()
    {
        DungeonManager.Reset();
        int id = gamemanager.Instance.raidBossInfo.questCode;

        QuestData quest = DataLoader.m_QuestDataList.GetData(id);
        gamemanager.Instance.currentQuest = quest;

        UserLevel level = DataLoader.m_UserLevelList.GetData(NetDataManager.Instance.playCharacter.LV);
        DungeonPlayInfo.m_CharLevel = NetDataManager.Instance.playCharacter.LV;
        DungeonPlayInfo.m_BaseCharExp = NetDataManager.Instance.playCharacter.EXP;
        DungeonPlayInfo.m_MaxCharExp = level.need;
        gamemanager.Instance.prevscene = gamemanager.Instance.currentscene;
        gamemanager.Instance.m_playquestid = id;


        string mapPath = "MapData/" + DataLoader.m_QuestDataList.GetData(id).m_file;
        BiSingleton<DungeonMap>.Instance.OpenMap(mapPath);
        gamemanager.Instance.currentscene = DataLoader.m_QuestDataList.GetData(id).m_map;

        gamemanager.Instance.addscene = "DungeonMode";
        gamemanager.Instance.m_eGameMode = E_GAME_MODE.RAIDBOSS;
        // Cleared so that the first damage packet in RaidDungeonUI sets the max HP and the
        // ranking.
        gamemanager.Instance.bSetraidbossHp = false;

        // The tutorial raid uses a timeOut of 0, other raids 5.
        if (TutorialManager.Instance.bTutorialMode)
        {
            gamemanager.Instance.timeOut = 0;
        }
        else
        {
            gamemanager.Instance.timeOut = 5.0f;
        }
        loadingscene.StartLoad();
    }

    public override void OnRecivePacket(int packet)
    {
        if (PacketMoncardSetMatchAns.getid() == packet)
        {
            // Started by name with StopAllCoroutines used to end it.
            StartCoroutine("WaitMatch", BiLocalization.Get(100517));
        }
        else if(packet == 6511027)
        {
            // The flag is cleared before StopAllCoroutines so the polling loop cannot send again.
            m_IngWaitMatch = false;
            StopAllCoroutines();
            RaidStart();
        }
        else if(PacketRaidBossMatchInfoAns.getid() == packet)
        {
        }
        base.OnRecivePacket(packet);
    }
    public override void OnErrorPacket(short id, short errorDetail)
    {
        // For the match-info error the flag is cleared first, so the close that follows sends no
        // exit request.
        if(PacketRaidBossMatchInfoAns.getid() == -id)
        {

            m_IngWaitMatch = false;
            
            SendEvent(Button.Close);
        }
        else
        {
            SendEvent(Button.Close);
        }
        base.OnErrorPacket(id, errorDetail);
    }
    void RaidCancle()
    {
        StopAllCoroutines();
        if (m_IngWaitMatch == true)
        {
            m_IngWaitMatch = false;
            PacketRaidBossExitReq req = new PacketRaidBossExitReq();
            Networker.Instance.mIOCPClient.send(req);
        }
    }
    protected override void SendEvent(Button state)
    {
        // Every button goes through the cancel path before the base popup handles it.
        RaidCancle();
        base.SendEvent(state);
    }
}
