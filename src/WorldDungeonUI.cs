/*
 * Runs the world boss dungeon screen on top of DungeonUI. Init asks the server for inventory type
 * 3 unless it is already cached, Open finds the score label and sets game speed, and Loop
 * refreshes the score each frame. When the game raises INGAME_OnFail or INGAME_OnSucess, OnSucess
 * sends the score to the server and to the web ranking. The server's world boss result answer then
 * opens the result popup with the same score.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Net;

internal class WorldDungeonUI : DungeonUI
{
    private UILabel mDamageUI=null;

    public override void Init () 
    {
        base.Init();

        RequestPacket();
	}

    private void RequestPacket()
    {
        // The request goes out only when inventory type 3 has not been loaded yet; its answer
        // later triggers postionSet in OnRecivePacket.
        if(!NetDataManager.Instance.item.ContainsKey(3))
        {
            PacketInventoryItemListReq packet = new PacketInventoryItemListReq();
            packet.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
            packet.type = 3;

            Networker.Instance.mIOCPClient.send(packet);
        }
    }

    public override void Open()
    {
        base.Open();

        
        // Cached here after base.Open so UpdateHP can write the score each frame; until then
        // UpdateHP does nothing.
        mDamageUI = transform.FindChild("Top_Right/Ani_5/Score/Lab_ScoreCount").GetComponent<UILabel>();
        gamemanager.Instance.gameSpeed = 1.3f;
        gamemanager.Instance.OnTimeScale(1.0f);
    }


    public override void Loop()
    {
        UpdateChatting();
       UpdateHP();
        
        base.Loop();
    }

    public override void OnTranslation()
    {
        transform.FindChild("Top_Right/Ani_5/Score/Lab_Score").GetComponent<UILabel>().text = BiLocalization.Get(100700);
        transform.FindChild("Bottom/Ani_4/Box_Bot3/Label").GetComponent<UILabel>().text = BiLocalization.Get(100809);
    }

    protected override void  FriendSet()
    {
        // The slot is first reset to the empty icon, a blank level and an empty HP bar, so no
        // earlier friend stays on screen when there is none now.
        GameObject obj = transform.FindChild("Top_Left/Ani_0/Model1").gameObject;
        transform.FindChild("Top_Left/Ani_0/Model1/HP").GetComponent<UISlider>().value = 0.0f;

        Transform tex = obj.transform.FindChild("Texture");
        UITexture uiTex = tex.GetComponent<UITexture>();
        uiTex.mainTexture = LoadTexture("Icon/NoneIcon");
        obj.transform.FindChild("Label/Lab_Lev").GetComponent<UILabel>().text = string.Empty;

        if (gamemanager.Instance.LocalFriendPlayer == null)
        {
            return;
        }
        uiTex.mainTexture = LoadTexture("Icon/" + gamemanager.Instance.GetCharIconByJob((int)gamemanager.Instance.LocalFriendPlayer.player));
        obj.transform.FindChild("Label/Lab_Lev").GetComponent<UILabel>().text = gamemanager.Instance.LocalFriendPlayer.m_Level.ToString();
        
        transform.FindChild("Top_Left/Ani_0/Model1/HP").GetComponent<UISlider>().value = 1.0f;
       

    }
  
    /// <summary>
    /// The empty override keeps the base handling of enemy damage from running on this screen.
    /// </summary>
    public override void ReciveEnemyDamege(GameObject obj)
    {
    }

    /// <summary>
    /// raid boss Hpdml UI
    /// </summary>
    protected override IEnumerator RaidBossHpUIActive()
    {
        // Waits for the screen's animation to finish and then two more seconds before fading the
        // boss HP panel in at 0.3 alpha per second, about 3.3 seconds. The final assignment clamps
        // the overshoot of the last step to exactly 1.
        while (gameObject.animation.isPlaying)
        {
            yield return null;
        }
        yield return new WaitForSeconds(2.0f);

        m_EnemyHpPanel.SetActive(true);
        UIPanel enumyHpPanel = m_EnemyHpPanel.GetComponent<UIPanel>();
        enumyHpPanel.alpha = 0;
        while (enumyHpPanel.alpha < 1)
        {
            enumyHpPanel.alpha += 0.3f * Time.deltaTime;
            yield return null;
        }
        enumyHpPanel.alpha = 1;
        
    }

   
    private void UpdateHP()
    {
        if (mDamageUI != null)
        {
            mDamageUI.text = GetScore().ToString();
        }
    }

    /// <summary>
    /// Both damage totals are scaled, summed and truncated: 960 hit damage and 250 attack damage
    /// give 20 + 2 = 22. The same value goes to the server packet, the web post and the result
    /// popup.
    /// </summary>
    private int GetScore()
    {
        return (int)(gamemanager.Instance.m_RaidBossHitDamage / 48.0f + gamemanager.Instance.m_WorldBossAttDamage / 125.0f);
    }


    void OnResult()
    {
        gamemanager.Instance.OnTimeScale(1.0f,false);
        ResetGameUI(false);

        WorldBossResultUI result = BiSingleton<UIMgr>.Instance.OpenPopUp("WorldBossResultUI",true) as WorldBossResultUI;
        result.SetResult(NetDataManager.Instance.addPPoint, GetScore());
    }

    public override void OnRecivePacket(int packet)
    {
        if (packet == PacketWorldBossResultAns.getid())
        {
            OnResult();
        }
        else if(PacketInventoryItemListAns.getid() == packet)
        {
            postionSet();
        }

        // Every packet still reaches the base class after the cases here are handled.
        base.OnRecivePacket(packet);
    }

    /// <summary>
    /// Runs for failure as well as success, so every finished run reports its score.
    /// </summary>
    public void OnSucess()
    {
        PacketWorldBossResultReq packet = new PacketWorldBossResultReq();
        packet.BossIDX = NetDataManager.Instance.worldbossdata.BossIDX;
        packet.Damage = GetScore();

        Networker.Instance.mIOCPClient.send(packet);

        string gidx = "gidx=" + NetDataManager.Instance.GateWayIDX.ToString();
        string bidx = "bidx=" + NetDataManager.Instance.worldbossdata.BossIDX.ToString();
        string name = "gname=" + NetDataManager.Instance.userName;
        string job = "j=" + NetDataManager.Instance.playCharacter.Job.ToString();

        string j1 = "j1=";
        // Always writes eight pet codes, with 0 for empty or missing slots: two pets with codes
        // 101 and 205 give "j1=101,205,0,0,0,0,0,0".
        for (int i = 0; i < 8; ++i)
        {
            int itemCode = 0;
            if (gamemanager.Instance.localplayer.m_lstPet.Count > i)
            {
                if (gamemanager.Instance.localplayer.m_lstPet[i] != null)
                {
                    itemCode = gamemanager.Instance.localplayer.m_lstPet[i].code;
                }
            }

            if (i == 0)
            {
                j1 += itemCode.ToString();
            }
            else
            {
                j1 = j1 + "," + itemCode.ToString();
            }
        }
        string j2 = "j2=";
        if (gamemanager.Instance.LocalFriendPlayer != null)
        {
            j2 += ((int)gamemanager.Instance.LocalFriendPlayer.player).ToString();
        }
        else
        {
            j2 += "0";
        }

        string lev = "lv=" + NetDataManager.Instance.userData.ClanLV.ToString();

        string p = "p=" + GetScore().ToString();

        string season = "s=" + NetDataManager.Instance.currentSeason.ToString();
        string lang = "lang=" + ((int)PackageBuildMgr.sLocalizationLanguage).ToString();

        // The joined parameters are passed to Try_HttpWebRequest separately from the address.
        string url = gidx + "&" + bidx + "&" + name + "&" + job + "&" + j1 + "&" + j2 + "&" + lev + "&" + p+"&"+season+"&"+lang;
        string fullurl = "http://web.gameserver.example/bs_test/wb/worldbossdata.asp";

        WebViewControler.Try_HttpWebRequest(BiUtil.GetWebURL(fullurl,false), url);
    }


    public override void OnRecvEvent(string eventName,object param,object param2)
    {
        switch (eventName)
        {
            case "INGAME_OnFail":
            case "INGAME_OnSucess":
                {OnSucess();}
                break;

            default:
                base.OnRecvEvent(eventName, param, param2);
                break;
        }
    }
}
