/*
 * Runs the raid-boss dungeon HUD: the boss HP bar, a live damage ranking of up to four
 * participants, and the hit effects tied to it. Each damage packet arrives as an event and goes to
 * onRaidBossGetDamage, which sorts the entries, records HP and rank data in each label's
 * RaidBossUserRankInfo, and then calls DamageEffect. DamageEffect chains the rank-swap animation,
 * a short pause and the per-user hit effects, in that order. Loop redraws the HP bar from
 * gamemanager every frame. The leave-raid popup pauses sending hit damage, then either sends an
 * exit request or resumes sending.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Net;

internal class RaidDungeonUI : DungeonUI
{
    /// <summary>
    /// Ranking labels, one per participant slot, each with a RaidBossUserRankInfo component; a
    /// label of rank r sits at local y = (r - 1) * -20.
    /// </summary>
    public UILabel[] m_RaidBossUser;
    /// <summary>
    /// Entry count of the latest damage packet; it bounds the rank-swap search and the hit-effect
    /// loop.
    /// </summary>
    public int m_RaidBossUserCount;

    /// <summary>
    /// Hit effects are indexed by rank - 1, not by label slot.
    /// </summary>
    public RaidBossHitUIEffect[] m_RaidBossHitUIEffect;
    public override void Init()
    {
        // Seeds PrevRank with the slot order so that the first rank animation starts from the rows
        // the labels are laid out in.
        for (int i = 0; i < m_RaidBossUser.Length; ++i)
        {
            m_RaidBossUser[i].GetComponent<RaidBossUserRankInfo>().PrevRank = i + 1;
        }
        
        base.transform.FindChild("Top_Right/Ani_1/EffectPanel").gameObject.SetActive(true);
        base.Init();
    }
    public override void OnTranslation()
    {
        base.transform.FindChild("Bottom/Ani_4/Box_Bot3/Label").GetComponent<UILabel>().text = BiLocalization.Get(100809);
    }

    public override void Open()
    {
        base.Open();
        // gameSpeed is raised for the raid while the time scale is set back to normal.
        gamemanager.Instance.gameSpeed = 1.3f;
        gamemanager.Instance.OnTimeScale(1.0f, true);
    }

    public override void ShowGoTownPopup()
    {
        // Damage sending and queued packets are dropped before the leave popup opens; Cancel and
        // open restart sending in GoTown.
        gamemanager.Instance.StopSendRaidBossHitDamage();
        Networker.Instance.mIOCPClient.PacketListClear();
        base.ShowGoTownPopup();
    }

    protected override void GoTown(OkPopupUI.Button button)
    {
        if (button == OkPopupUI.Button.OK)
        {
            // Confirming leave tells the server and ends the dungeon state; every choice restores
            // the time scale.
            PacketRaidBossExitReq req = new PacketRaidBossExitReq();
            Networker.Instance.mIOCPClient.send(req);
            DungeonManager.SetGameState(E_GAME_STATE.End);
            gamemanager.Instance.OnTimeScale(1.0f, true);
        }
        else if (button == OkPopupUI.Button.Cancle)
        {
            // Staying in the raid resumes the periodic hit-damage sending that ShowGoTownPopup
            // stopped.
            gamemanager.Instance.OnTimeScale(1.0f, true);
            gamemanager.Instance.StartSendRaidBossHItDamage();
        }
        else if (button == OkPopupUI.Button.open)
        {
            gamemanager.Instance.OnTimeScale(1.0f, true);
            gamemanager.Instance.StartSendRaidBossHItDamage();
        }

        base.GoTown(button);
    }

    public override void Loop()
    {
        // The HP bar is refreshed before the base dungeon loop on every frame.
        UpdateRaidBossHPUI();
        base.Loop();
    }

    public override void OnClick(GameObject go)
    {
        if (go.name == "Options")
        {
            UIContainer ui = null;

            // The option popup prefab is chosen by publish type; in both cases the game UI is
            // reset and OnOptionClose runs when it closes.
            if (DqGlobal.ePublishType == E_PUBLISH_TYPE.Cyronex)
            {
                ui = BiSingleton<UIMgr>.Instance.OpenPopUp("OptionUIKakao");
            }
            else
            {
                ui = BiSingleton<UIMgr>.Instance.OpenPopUp("OptionUI");
            }
            ui.onClose += OnOptionClose;
            ResetGameUI(false);
        }
        else
        {
            base.OnClick(go);
        }
    }

    public void RaidBossHpShake()
    {
        // Halts any shake still playing on the panel so a new one starts from a known state.
        iTween.Stop(m_EnemyHpPanel);

        StopCoroutine("_RaidBossHpShake");
        StartCoroutine(_RaidBossHpShake());
    }

    protected IEnumerator _RaidBossHpShake()
    {
        // Waits one frame before the shake starts.
        yield return null;

        var enumyHpPanel = m_EnemyHpPanel.GetComponent<UIPanel>();

        iTween.ShakePosition(m_EnemyHpPanel, iTween.Hash(
            "amount", new Vector3(0.0f, 0.05f, 0.0f),		// 흔들거리는 거리		
            "time", 1.0f,									// 흔들리는 시간
            "iolocal", true
            ));
        yield return new WaitForSeconds(1.0f);

        // The panel is snapped back to its local origin, because the shake can leave it offset.
        m_EnemyHpPanel.transform.localPosition = Vector3.zero;
    }

    private void UpdateRaidBossHPUI()
    {

        // Outside raid mode, or before the first damage packet has set the max HP, nothing is
        // drawn, which also avoids dividing by zero.
        if (gamemanager.Instance.m_eGameMode != E_GAME_MODE.RAIDBOSS || gamemanager.Instance.raidbossMaxHp == 0)
        {
            return;
        }

        // Fraction of HP left; for example, 2500 of 10000 gives a slider value of 0.25.
        float CurTime = gamemanager.Instance.raidbossCurHp / (float)gamemanager.Instance.raidbossMaxHp;
        UISlider HPBar = m_EnemyHpPanel.transform.FindChild("BGPanel/HPBar").GetComponent<UISlider>();
        HPBar.value = CurTime;

        // At zero HP the hide flag is raised and the base class's HpBarHide coroutine is started.
        if (gamemanager.Instance.raidbossCurHp <= 0)
        {
            hpBarHideOn = true;
            StartCoroutine(HpBarHide());
        }
        else
        {
            hpBarHideOn = false;

        }
    }

    public override void OnRecvEvent(string eventName, object param, object param2)
    {
        // Only the raid damage event is handled here; every event, this one included, also reaches
        // the base handler.
        switch (eventName)
        {
            case "INGAME_onRaidBossGetDamage":
                onRaidBossGetDamage((PacketRaidBossGetDamageAns)param);
                break;
        }
        base.OnRecvEvent(eventName, param, param2);
    }

    public IEnumerator MoveRaidUserDamageRank(int mainIdx, int changeIdx)
    {
        // Converts previous ranks to row heights, for example rank 3 to y = -40 and rank 1 to y =
        // 0, which gives move = 40.
        float mainY = (m_RaidBossUser[mainIdx].GetComponent<RaidBossUserRankInfo>().PrevRank - 1) * -20;
        float changeY = (m_RaidBossUser[changeIdx].GetComponent<RaidBossUserRankInfo>().PrevRank - 1) * -20;
        float curMove = 0;
        float move = changeY - mainY;
        // The two labels slide toward each other's rows at 60 units per second, so a 40-unit swap
        // takes about 0.67 s; when both indexes are the same, move is 0 and the loop is skipped.
        while (curMove < Mathf.Abs(move))
        {
            curMove += Time.deltaTime * 60;
            Vector3 newMain = m_RaidBossUser[mainIdx].gameObject.transform.localPosition;
            Vector3 newChange = m_RaidBossUser[changeIdx].gameObject.transform.localPosition;
            if (move > 0)
            {
                newMain.y = mainY + curMove;
                newChange.y = changeY - curMove;
            }
            else
            {
                newMain.y = mainY - curMove;
                newChange.y = changeY + curMove;
            }
            m_RaidBossUser[mainIdx].gameObject.transform.localPosition = newMain;
            m_RaidBossUser[changeIdx].gameObject.transform.localPosition = newChange;
            yield return null;
        }
        // Snaps both labels exactly onto their target rows, because the last frame's step can
        // overshoot.
        m_RaidBossUser[mainIdx].gameObject.transform.localPosition = new Vector3(
            m_RaidBossUser[mainIdx].gameObject.transform.localPosition.x,
            mainY + move,
            m_RaidBossUser[mainIdx].gameObject.transform.localPosition.z);
        m_RaidBossUser[changeIdx].gameObject.transform.localPosition = new Vector3(
            m_RaidBossUser[changeIdx].gameObject.transform.localPosition.x,
            changeY - move,
            m_RaidBossUser[changeIdx].gameObject.transform.localPosition.z);
        yield return null;
    }
    IEnumerator ChangeRankAnimation()
    {
        // Slots without an account index are hidden; this loop expects at least four labels.
        for (int i = 0; i < 4; ++i)
        {
            if (m_RaidBossUser[i].gameObject.GetComponent<RaidBossUserRankInfo>().AIDX == 0)
            {
                m_RaidBossUser[i].gameObject.SetActive(false);
            }
        }
        for (int i = 0; i < m_RaidBossUser.Length; ++i)
        {
            if (m_RaidBossUser[i].GetComponent<RaidBossUserRankInfo>().AIDX == 0)
            {
                continue;
            }
            m_RaidBossUser[i].gameObject.SetActive(true);
            int changeIdx = -1;
            // Looks among the current entries for the label that now holds this label's new rank
            // row; if several match, the last one wins.
            for (int j = 0; j<m_RaidBossUserCount; ++j)
            {
                if (i == j)
                {
                    continue;
                }
                if (m_RaidBossUser[j].gameObject.GetComponent<RaidBossUserRankInfo>().PrevRank != m_RaidBossUser[i].gameObject.GetComponent<RaidBossUserRankInfo>().CurRank)
                {
                    continue;
                }
                changeIdx = j;
            }
            // With no partner the label is animated in place, which only snaps it to its previous
            // row.
            if (changeIdx != -1)
            {
                yield return StartCoroutine(MoveRaidUserDamageRank(i, changeIdx));
            }
            else
            {
                yield return StartCoroutine(MoveRaidUserDamageRank(i, i));
            }
            
            if (changeIdx != -1)
            {
                // The partner moved into this label's old row, so it takes over that row as its
                // PrevRank and its text is refreshed with a rank prefix.
                m_RaidBossUser[changeIdx].GetComponent<RaidBossUserRankInfo>().PrevRank = m_RaidBossUser[i].gameObject.GetComponent<RaidBossUserRankInfo>().PrevRank;
                m_RaidBossUser[changeIdx].text = m_RaidBossUser[changeIdx].gameObject.GetComponent<RaidBossUserRankInfo>().CurRank + "." +
                                                m_RaidBossUser[changeIdx].gameObject.GetComponent<RaidBossUserRankInfo>().nick + ":" +
                                                m_RaidBossUser[changeIdx].gameObject.GetComponent<RaidBossUserRankInfo>().CurDamage;
            }
            // For example, label 0 going from rank 1 to 2 swaps with label 1 going from 2 to 1;
            // label 1 then holds PrevRank 1 and later finds no partner.
            m_RaidBossUser[i].gameObject.GetComponent<RaidBossUserRankInfo>().PrevRank = m_RaidBossUser[i].gameObject.GetComponent<RaidBossUserRankInfo>().CurRank;
            // Ranks 1 to 4 are placed on their fixed rows; any other rank keeps its current
            // position.
            switch(m_RaidBossUser[i].gameObject.GetComponent<RaidBossUserRankInfo>().CurRank)
            {
                case 1:
                    m_RaidBossUser[i].transform.localPosition = new Vector3(m_RaidBossUser[i].transform.localPosition.x, 0 * -20, m_RaidBossUser[i].transform.localPosition.z);
                    break;
                case 2:
                    m_RaidBossUser[i].transform.localPosition = new Vector3(m_RaidBossUser[i].transform.localPosition.x, 1 * -20, m_RaidBossUser[i].transform.localPosition.z);
                    break;
                case 3:
                    m_RaidBossUser[i].transform.localPosition = new Vector3(m_RaidBossUser[i].transform.localPosition.x, 2 * -20, m_RaidBossUser[i].transform.localPosition.z);
                    break;
                case 4:
                    m_RaidBossUser[i].transform.localPosition = new Vector3(m_RaidBossUser[i].transform.localPosition.x, 3 * -20, m_RaidBossUser[i].transform.localPosition.z);
                    break;
            }
            // The final text of the moved label has no rank prefix.
            m_RaidBossUser[i].text = m_RaidBossUser[i].gameObject.GetComponent<RaidBossUserRankInfo>().nick + ":" +
                                                m_RaidBossUser[i].gameObject.GetComponent<RaidBossUserRankInfo>().CurDamage;
        }
    }
    public void DamageEffect(bool isDamage)
    {
        StartCoroutine(RaidDamageEffect(isDamage));
    }
    IEnumerator RaidDamageEffect(bool isDamage)
    {
        // The rank animation has to finish before the pause and the hit effects start.
        yield return StartCoroutine(ChangeRankAnimation());

        // Short pause between the rank reshuffle and the hit effects.
        yield return new WaitForSeconds(0.5f);

        if(isDamage)
        {
            StartCoroutine(DelayRaidBossHitEffectUI());
        }
    }
    IEnumerator DelayRaidBossHitEffectUI()
    {
        // Visits the participants in label order; a label is skipped when its hit effect slot is
        // empty, the player is dead, or its damage has not changed since the last packet.
        for (int i = 0; i < m_RaidBossUserCount; ++i)
        {
            if (m_RaidBossHitUIEffect[i] == null)
            {
                continue;
            }
            if (m_RaidBossUser[i].gameObject.GetComponent<RaidBossUserRankInfo>().Live == false)
            {
                continue;
            }
            int damage = m_RaidBossUser[i].gameObject.GetComponent<RaidBossUserRankInfo>().CurDamage - m_RaidBossUser[i].gameObject.GetComponent<RaidBossUserRankInfo>().PrevDamage;
            if (damage == 0)
            {
                continue;
            }
            // The effect is picked by the player's rank, while particleIndex takes the one-based
            // label slot.
            m_RaidBossHitUIEffect[m_RaidBossUser[i].gameObject.GetComponent<RaidBossUserRankInfo>().CurRank - 1].particleIndex = i+1;
            m_RaidBossHitUIEffect[m_RaidBossUser[i].gameObject.GetComponent<RaidBossUserRankInfo>().CurRank - 1].gameObject.SetActive(true);
            // Each hit waits 0.8 s and then shakes the HP bar, so several hitting players play one
            // after another.
            yield return new WaitForSeconds(0.8f);

            RaidBossHpShake();
        }
    }
    IEnumerator RaidBossHPHit(int index)
    {
        // Spawns a floating name-and-damage label under the current UI, at the end point of the
        // hit effect for this player's rank.
        GameObject hitNameOrg = Resources.Load("RaidHitName") as GameObject;
        GameObject hitNameInst = (GameObject)Instantiate(hitNameOrg);
        hitNameInst.transform.parent = BiSingleton<UIMgr>.Instance.currentUI.transform; 
        hitNameInst.transform.position = m_RaidBossHitUIEffect[m_RaidBossUser[index].gameObject.GetComponent<RaidBossUserRankInfo>().CurRank - 1].EndPos;
        hitNameInst.transform.localScale = Vector3.one;
        hitNameInst.transform.localRotation = Quaternion.identity;
        UILabel hitLabel = hitNameInst.GetComponent<UILabel>();
        hitLabel.color = m_RaidBossUser[index].color;
        // Shows only the damage added since the previous packet, in the player's label color.
        int damage = m_RaidBossUser[index].gameObject.GetComponent<RaidBossUserRankInfo>().CurDamage - m_RaidBossUser[index].gameObject.GetComponent<RaidBossUserRankInfo>().PrevDamage;
        hitLabel.text = m_RaidBossUser[index].gameObject.GetComponent<RaidBossUserRankInfo>().nick + "\n" + damage.ToString();
        TweenScale tweenScale = hitNameInst.GetComponent<TweenScale>();
        tweenScale.PlayForward();
        // The scale tween, then the fade, each run for their full duration before the label is
        // destroyed.
        yield return new WaitForSeconds(tweenScale.duration);
        TweenAlpha tweenColor = hitNameInst.GetComponent<TweenAlpha>();
        tweenColor.PlayForward();
        yield return new WaitForSeconds(tweenColor.duration);
        UnityEngine.Object.Destroy(hitNameInst);
    }
    void onRaidBossGetDamage(PacketRaidBossGetDamageAns data)
    {
        // Sorting ascending and then reversing gives descending damage; for example, [300, 900,
        // 500] becomes [900, 500, 300], and index i gets rank i + 1.
        Array.Sort(data.RBgetDamge, delegate(RaidBossGetDamage user1, RaidBossGetDamage user2)
        {
            return user1.Damage.CompareTo(user2.Damage);
        });
        Array.Reverse(data.RBgetDamge);
        NetDataManager.Instance.m_PacketRaidBossGetDamageAns = data;
        // The first packet after RaidStart clears bSetraidbossHp sets the max HP and fills the
        // labels with equal previous and current values, so no rank move or damage delta appears.
        if (gamemanager.Instance.bSetraidbossHp == false)
        {
            gamemanager.Instance.bSetraidbossHp = true;
            gamemanager.Instance.raidbossMaxHp = data.BossHP;
            gamemanager.Instance.raidbossCurHp = data.BossHP;
            for(int i = 0; i<data.RBgetDamge.Length; ++i)
            {
                m_RaidBossUser[i].GetComponent<RaidBossUserRankInfo>().CurRank = i+1;
                m_RaidBossUser[i].GetComponent<RaidBossUserRankInfo>().PrevRank = i + 1;
                m_RaidBossUser[i].GetComponent<RaidBossUserRankInfo>().PrevDamage = data.RBgetDamge[i].Damage;
                m_RaidBossUser[i].GetComponent<RaidBossUserRankInfo>().CurDamage = data.RBgetDamge[i].Damage;
                m_RaidBossUser[i].GetComponent<RaidBossUserRankInfo>().AIDX = data.RBgetDamge[i].AIDX;
                m_RaidBossUser[i].GetComponent<RaidBossUserRankInfo>().Live = (data.RBgetDamge[i].bLive == 1) ? true : false;
                // The slot colors are fixed per label index; with four colors, the first packet
                // can have at most four entries.
                Color[] colors = new Color[]{
                    new Color(1,0.7f,0),
                    new Color(0,100/255.0f,1),
                    new Color(0,201/255.0f,51/255.0f,1),
                    new Color(1,64/255.0f,1)
                };
                m_RaidBossUser[i].color = colors[i];
                m_RaidBossUser[i].text = data.RBgetDamge[i].Nick + ":" + data.RBgetDamge[i].Damage;
            }
        }
        else
        {
            gamemanager.Instance.raidbossCurHp = data.BossHP;    
        }
        // Boss defeat resets the game UI, sends DIE to every monster in the zone whose data id
        // matches raidbossid, and stops the hit-damage sending.
        if(data.BossHP <= 0)
        {
            BiSingleton<UIMgr>.Instance.SendEvent("INGAME_ResetGameUI", false);
            List<GameObject> list = BiSingleton<ZoneMng>.Instance.GetObjectList(BiSingleton<ZoneMng>.Instance.CurZoneID, eObjectType.Monster);
            foreach (GameObject obj in list)
            {
                if (obj.GetComponent<Enemy>().m_MobDataID == gamemanager.Instance.raidbossid)
                {
                    obj.GetComponent<Enemy>().m_ai.SendEvent("DIE");
                }
            }
            gamemanager.Instance.StopSendRaidBossHitDamage();

            // The one-shot flag keeps later packets with zero HP from requesting the reward again.
            if (NetDataManager.Instance.m_RaidBossGetRewardReqOnce == false)
            {
                NetDataManager.Instance.m_RaidBossGetRewardReqOnce = true;

                // In tutorial mode a local reward answer is built, with the player's own entry and
                // three empty ones, and it goes through gamemanager's delayed handler instead of
                // the server.
                if (TutorialManager.Instance.bTutorialMode == true)
                {
                    // 튜토리얼 결괏값 송신 
                    PacketRaidBossGetRewardAns rewaredAns = new PacketRaidBossGetRewardAns();
                    // All three empty slots point to the same reward2 instance.
                    rewaredAns.RBossResultReward = new RaidBossResutReward[4];

                    RaidBossResutReward reward1= new RaidBossResutReward();
                    reward1.AIDX = 0;
                    reward1.Damage = 10000;
                    reward1.DropCode = 2;
                    reward1.Nick = NetDataManager.Instance.userData.NickName;
                    reward1.Ppoint = 0;
                    rewaredAns.RBossResultReward[0] = reward1;

                    RaidBossResutReward reward2 = new RaidBossResutReward();
                    reward2.AIDX =0 ;
                    reward2.Damage = 0;
                    reward2.DropCode = 0;
                    reward2.Nick = string.Empty;
                    reward2.Ppoint = 0;

                    rewaredAns.RBossResultReward[1] = reward2;
                    rewaredAns.RBossResultReward[2] = reward2;
                    rewaredAns.RBossResultReward[3] = reward2;

                    rewaredAns.PrimiumPoint = 0;
                    gamemanager.Instance.StartCoroutine(gamemanager.Instance.DelayPacketRaidBossGetRewardReq(rewaredAns));
                }
                else
                {
                    PacketRaidBossGetRewardReq req = new PacketRaidBossGetRewardReq();
                    Networker.Instance.mIOCPClient.send(req);
                }
            }

        }
        // When the participant count changes, any label whose account index is gone from the
        // packet is cleared and hidden.
        if (m_RaidBossUserCount != data.RBgetDamge.Length)
        {
            for (int i = 0; i < 4; ++i)
            {
                if (m_RaidBossUser[i].GetComponent<RaidBossUserRankInfo>().AIDX != 0)
                {
                    bool exist = false;
                    for(int j = 0; j<data.RBgetDamge.Length; ++j)
                    {
                        if(m_RaidBossUser[i].GetComponent<RaidBossUserRankInfo>().AIDX == data.RBgetDamge[j].AIDX)
                        {
                            exist = true;
                            break;
                        }
                    }
                    if(exist == false)
                    {
                        m_RaidBossUser[i].GetComponent<RaidBossUserRankInfo>().AIDX = 0;
                        m_RaidBossUser[i].gameObject.SetActive(false);
                    }
                }
            }
        }
        m_RaidBossUserCount = data.RBgetDamge.Length;

        // Labels are matched to entries by account index, not by position, so each label keeps its
        // slot while its rank follows the sorted order.
        for (int i = 0; i < data.RBgetDamge.Length; ++i)
        {
            for (int j = 0; j < 4; ++j)
            {
                if (m_RaidBossUser[j].GetComponent<RaidBossUserRankInfo>().AIDX == data.RBgetDamge[i].AIDX)
                {
                    m_RaidBossUser[j].GetComponent<RaidBossUserRankInfo>().PrevRank = m_RaidBossUser[j].GetComponent<RaidBossUserRankInfo>().CurRank;
                    // The old current values become the previous ones; ChangeRankAnimation and the
                    // hit effects compare the two.
                    m_RaidBossUser[j].GetComponent<RaidBossUserRankInfo>().CurRank = i + 1;
                    m_RaidBossUser[j].GetComponent<RaidBossUserRankInfo>().PrevDamage = m_RaidBossUser[j].GetComponent<RaidBossUserRankInfo>().CurDamage;
                    m_RaidBossUser[j].GetComponent<RaidBossUserRankInfo>().CurDamage = data.RBgetDamge[i].Damage;
                    m_RaidBossUser[j].GetComponent<RaidBossUserRankInfo>().nick = data.RBgetDamge[i].Nick;
                    m_RaidBossUser[j].GetComponent<RaidBossUserRankInfo>().Live = (data.RBgetDamge[i].bLive == 1) ? true : false;
                    if (m_RaidBossUser[j].GetComponent<RaidBossUserRankInfo>().Live == false)
                    {
                        // Dead players turn red; the color is not set back if they revive.
                        m_RaidBossUser[j].color = Color.red;
                    }
                }
            }
        }
        bool isDamage = false;
        // Damage values are cumulative, so the hit effects run once any participant has dealt
        // damage.
        for(int i = 0; i<data.RBgetDamge.Length; ++i)
        {
            if(data.RBgetDamge[i].Damage > 0)
            {
                isDamage = true;
                break;
            }
        }
        DamageEffect(isDamage);
    }

    public override void OnRecivePacket(int packet)
    {
        base.OnRecivePacket(packet);
    }

    public override void OnFail()
    {
        // During raid step 13 of the tutorial, a failure moves the tutorial on before the base
        // failure handling runs.
        if (gamemanager.Instance.m_eGameMode == E_GAME_MODE.RAIDBOSS && TutorialManager.Instance.bTutorialMode == true && TutorialManager.Instance.Step == 13)
        {
            // 튜토리얼 강제로 넘김 
            TutorialManager.Instance.SendFINISHED_thisState();
        }

        base.OnFail();
    }
}
