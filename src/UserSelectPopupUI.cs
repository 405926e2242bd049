/*
 * Popup where the player picks another user, friend or not, for the quest held in the static
 * m_SelectQuest, and then starts that quest. Open shows the cached peer list, or requests it and
 * builds the rows when the answer reaches OnRecivePacket. Btn_Select starts a chain in which each
 * step sends one packet and returns, and the matching answer in OnRecivePacket calls the next
 * step: partner info, market list, one-day data, quest accept, then QuestStart. A step whose data
 * is already cached moves straight on to the next.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UserSelectPopupUI : UIContainer
{
	/// <summary>
	/// Row objects for the peer list, indexed like questPeerUserList. This class adds rows but does
	/// not remove them, so it may hold more rows than there are peers.
	/// </summary>
	private List<GameObject> userListObj = new List<GameObject>();
	/// <summary>
	/// Index of the selected peer in questPeerUserList; -1 hides the selection frame in UserSelect.
	/// </summary>
	private int userSelectState;
    /// <summary>
    /// Holds the selected peer's AccountIDX, set in ResetUserSeletInfo, and sent as LFriendAIdx
    /// when it is not 0.
    /// </summary>
    private int userSelectChaID;
    /// <summary>
    /// Set when Btn_Select starts the request chain so that later presses are ignored;
    /// OnErrorPacket clears it.
    /// </summary>
    public bool mQuestStartRequst = false;

    /// <summary>
    /// Quest to accept and start. It must be non-null by the time ReqQuestAccept and QuestStart
    /// run, because both read its QuestCode.
    /// </summary>
    public static Net.Quest m_SelectQuest = null;
    /// <summary>
    /// Static preview model of the selected peer. createplayerobject deletes the previous one
    /// before it creates a new one, and OnDrag rotates it.
    /// </summary>
    public static UIModel mUIModel = null;


	public override void Init()
	{
		SetBtn();
		base.Init();
	}
	
	public override void OnTranslation()
	{
		gamemanager.Instance.LocalizeTextSet( this.transform, "Lab_FriendSelect", 101007);
		gamemanager.Instance.LocalizeTextSet( this.transform, "Btn_Select/Label", 101052);
        gamemanager.Instance.LocalizeTextSet(this.transform, "ModelStatus/Lab_Point", 100398);
	}
	
	public override void Open()
	{
	    // When the list is not cached yet, this only sends the request, and the rows are built
	    // later in OnRecivePacket.
	    if( ReqQuestPeerUserList() ){
	         UserListObjReset();
	        if (userListObj.Count > 0)
	        {
                // The first row is selected by default; with an empty list nothing is selected.
                userSelectState = 0;
	            UserSelect();
	        }
	    }
		base.Open();
	}

    public bool ReqQuestPeerUserList()
    {
        // An empty cached list counts as not loaded, so it is requested again on every Open; false
        // tells the caller that a request went out.
        if( NetDataManager.Instance.questPeerUserList.Count == 0 ){
            Net.PacketQuestGetPeerListReq packet = new Net.PacketQuestGetPeerListReq();
            Networker.Instance.mIOCPClient.send(packet);
            return false;
        }

        return true;
    }
    /// <summary>
    /// Requests info for the first equipped partner missing from partnerInfo and stops, with
    /// processPartnerInfoIDX recording which partner. The answer calls ReqSaleList rather than this
    /// method, so at most one partner is fetched per chain. When none is missing, it moves on
    /// directly.
    /// </summary>
    public void ReqMyEQPartner()
    {
        for (int i = 0; i < NetDataManager.Instance.myEQPartner.Length; i++)
        {
            if (NetDataManager.Instance.myEQPartner[i] != null)
            {
                if (!NetDataManager.Instance.partnerInfo.ContainsKey(NetDataManager.Instance.myEQPartner[i].IDX))
                {
                    NetDataManager.Instance.processPartnerInfoIDX = NetDataManager.Instance.myEQPartner[i].IDX;
                    Net.PacketPartnerInfoReq packet = new Net.PacketPartnerInfoReq();
                    packet.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
                    packet.PartnerIDX = NetDataManager.Instance.myEQPartner[i].IDX;
                    Networker.Instance.mIOCPClient.send(packet);
                    return;
                }
            }
        }

        ReqSaleList();
    }
    public void ReqSaleList()
    {
        // The market list is cached under the ShopEtc key; once that key is present, the request
        // is skipped.
        if( !NetDataManager.Instance.saleList.ContainsKey( (int)Net.MarketListCategory.ShopEtc) ){
            Net.PacketMarketListReq packet = new Net.PacketMarketListReq();
            packet.Type = (int)Net.MarketListCategory.ShopEtc;
            Networker.Instance.mIOCPClient.send(packet);
        }else{
            ReqOneDayUserData();
        }
    }
    public void ReqOneDayUserData()
    {
        // A null one-day record means it has not been received yet.
        if (NetDataManager.Instance.m_PackeOneDayUserData == null)
        {
            Net.PackeOneDayUserDataReq packet = new Net.PackeOneDayUserDataReq();
            Networker.Instance.mIOCPClient.send(packet);
        }else{
            ReqQuestAccept();
        }
    }
    public void ReqQuestAccept()
    {
        Net.Quest quest = m_SelectQuest;
        int questID = quest.QuestCode;


        // In tutorial mode nothing is sent here, so this path does not reach QuestStart through
        // the accept answer.
        if (!TutorialManager.Instance.bTutorialMode)
        {
            Net.PacketQuestAcceptReq packet = new Net.PacketQuestAcceptReq();
            packet.QuestCode = questID;

            // 0 means no peer has been selected, and the field is then left at the packet's
            // default.
            if (userSelectChaID != 0)
            {
                packet.LFriendAIdx = userSelectChaID;
            }

            Networker.Instance.mIOCPClient.send(packet);
        }
    }

	public override void OnRecivePacket(int packet)
	{
		// Each answer id leads to the next step of the chain started by Btn_Select.
		if( Net.PacketQuestGetPeerListAns.getid() == packet){
			UserListObjReset();
	        if (userListObj.Count > 0)
	        {
                userSelectState = 0;
	            UserSelect();
	        }
		}else if( Net.PacketPartnerInfoAns.getid() == packet ){
            ReqSaleList();
        }
        else if (Net.PacketMarketListAns.getid() == packet)
        {
            ReqOneDayUserData();
        }
        else if (Net.PackeOneDayUserDataAns.getid() == packet)
        {
            ReqQuestAccept();
        }
        else if (Net.PacketQuestAcceptAns.getid() == packet)
        {
            if (NetDataManager.Instance.questFriendData != null)
            {
                // Copies the chosen peer's nickname, found by the current selection index, into
                // the quest friend data before the quest starts.
                NetDataManager.Instance.questFriendData.nickName = NetDataManager.Instance.questPeerUserList[userSelectState].NickName;
            }
            QuestStart();
        }
	}

    public override void OnErrorPacket(short id, short errorDetail)
    {
        // Any error packet re-enables Btn_Select, so the player can try again after a failed step.
        mQuestStartRequst = false;
    }
	
    public override void OnClick( GameObject go)
    {
        // For UserList rows, Count is the row index assigned in UserListObjReset.
        int count = go.GetComponent<UIEventListenerSM>().Count;
        switch (go.name)
        {
            case "Btn_back":
                {
                    BiSingleton<UIMgr>.Instance.ClosePopUpPopUp(this);
                    break;
                }
            case "UserList":
                {
                    userSelectState = count;
                    UserSelect();
                    break;
                }
            case "Btn_Select":
                {
                    // The checks run in order: the player's own weapon, then the selected peer's
                    // weapon (frienddata, filled by ResetUserSeletInfo), then a friend's cooldown.
                    // Each failure shows a popup and stops.
                    if (BaseController.CheckNotHaveWeapon())
                    {
                        BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100196), null);
                        return;
                    }
                   
                    if (CheckNotHaveWeapon(NetDataManager.Instance.frienddata))
                    {
                        BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100246), null);
                        return;
                    }

                    // Exact type check: only entries whose runtime type is QuestPeerFriendList
                    // have a CoolTime to test.
                    if (NetDataManager.Instance.questPeerUserList[userSelectState].GetType() == typeof(Net.QuestPeerFriendList))
                    {
                        Net.QuestPeerFriendList friend = (Net.QuestPeerFriendList)NetDataManager.Instance.questPeerUserList[userSelectState];
                        if (friend.CoolTime > 0)
                        {
                            BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100247), null);
                            return;
                        }
                    }

                    // Keeps the chain from being started twice while an answer is pending.
                    if (mQuestStartRequst) return;
                    mQuestStartRequst = true;
                     int itemcode = NetDataManager.Instance.questPeerUserList[userSelectState].CharacterIDX ;
                   NetDataManager.Instance.selectPeerList = NetDataManager.Instance.questPeerUserList[userSelectState];

                    ReqMyEQPartner();
                    break;
                }
        }
    }

    public void SetBtn()
    {
        Transform btnBack = this.transform.FindChild("Btn_back");
        UIEventListenerSM.Get(btnBack.gameObject).onClick = OnClick;

        Transform btnSelect = this.transform.FindChild("Btn_Select");
        UIEventListenerSM.Get(btnSelect.gameObject).onClick = OnClick;

        Transform ModelStatus = this.transform.FindChild("ModelStatus/Model");
        UIEventListenerSM.Get(ModelStatus.gameObject).onDrag = OnDrag;
    }

    void UserListObjReset()
    {
        // Only the rows beyond the current count are created and existing rows are reused, so
        // reopening with the same or a shorter list instantiates nothing.
        if (userListObj.Count < NetDataManager.Instance.questPeerUserList.Count)
        {
            GameObject userlist = this.transform.FindChild("Friend/ListPanel").gameObject;
            for (int i = userListObj.Count; i < NetDataManager.Instance.questPeerUserList.Count; i++)
            {
                GameObject obj = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("UIRenewal/UserSelectList"));
                obj.transform.parent = userlist.transform;
                // Rows stack downward 120 units apart: row 0 sits at y 0 and row 2 at y -240.
                obj.transform.localPosition = new Vector3(0, i * (-120), 0);
                obj.transform.localScale = Vector3.one;
                BiUtil.LayerChange( obj.transform, LayerMask.LayerToName( gameObject.layer ));
                
                obj.name = "UserList";
                UIEventListenerSM.Get(obj).onClick += OnClick;
                // The row's index is stored in Count, which OnClick reads back as the selection.
                UIEventListenerSM.Get(obj).Count = i;
                userListObj.Add(obj);
            }
        }

        // Fills only as many rows as there are peers; extra rows left from a longer earlier list
        // keep their old text.
        for (int i = 0; i < NetDataManager.Instance.questPeerUserList.Count; i++)
        {
            UISprite charSprite = userListObj[i].transform.FindChild("Mark/Mark").GetComponent<UISprite>();
            charSprite.spriteName = SetCharSpriteIcon(NetDataManager.Instance.questPeerUserList[i].CharacterJob);
            
            string nickname = NetDataManager.Instance.questPeerUserList[i].NickName;
            // Removes the marker and everything after it, so "abc@weldato1" shows as "abc".
            int index = nickname.IndexOf( "@weldato" );
            if( index != (-1) ){
                nickname = nickname.Remove( index );
            }
            
            string username = string.Empty;
            username += nickname.ToString();
            // Names longer than 8 characters are cut to 8 and followed by "..", so a 10-character
            // name shows its first 8 characters and two dots.
            if (username.Length >  8)
            {
                string str = username.Substring(0, 8) + "..";
                userListObj[i].transform.FindChild("Lab_ClanName").GetComponent<UILabel>().text = str;
            }
            else
            {
                userListObj[i].transform.FindChild("Lab_ClanName").GetComponent<UILabel>().text = username;
            }

			userListObj[i].transform.FindChild("Lab_ClanlvCount").GetComponent<UILabel>().text = "Lv " + NetDataManager.Instance.questPeerUserList[i].AccLV.ToString();

            if (NetDataManager.Instance.questPeerUserList[i].bFriend)
            {
                // A set bFriend is taken to mean the entry is a QuestPeerFriendList, the type that
                // carries CoolTime.
                Net.QuestPeerFriendList tmpfriend = (Net.QuestPeerFriendList)NetDataManager.Instance.questPeerUserList[i];
                if (tmpfriend.CoolTime <= 0)
                {
					userListObj[i].transform.FindChild("Lab_Possible").GetComponent<UILabel>().text = BiLocalization.Get(100248);
                }
                else
                {
                    // CoolTime is split into minutes and seconds: 125 gives 2 and 5, shown as
                    // "2:5", because seconds are not zero-padded.
                    int min = tmpfriend.CoolTime / 60;
                    int sec = tmpfriend.CoolTime % 60;
                    userListObj[i].transform.FindChild("Lab_Possible").GetComponent<UILabel>().text = BiLocalization.Get(100249) + min.ToString() + ":" + sec.ToString();
                }
            }
            else
            {
				userListObj[i].transform.FindChild("Lab_Possible").GetComponent<UILabel>().text = BiLocalization.Get(100248);
            }


            Net.QuestPeerUserList tmp = NetDataManager.Instance.questPeerUserList[i];
            if (tmp.bFriend)
            {
                userListObj[i].transform.FindChild("Vote/Lab_VoteFriend").GetComponent<UILabel>().text = BiLocalization.Get(100250);
            }
            else
            {
                userListObj[i].transform.FindChild("Vote/Lab_VoteFriend").GetComponent<UILabel>().text = BiLocalization.Get(100251);
            }
        }

    }

    private void UserSelect()
    {
        GameObject userListSelect = this.transform.FindChild("Friend/Select").gameObject;
        // -1 hides the frame; any other value must be a valid index into userListObj.
        if (userSelectState == -1)
        {
            userListSelect.SetActive(false);
        }
        else
        {
            // The selection frame is moved onto the chosen row's world position.
            userListSelect.transform.position = userListObj[userSelectState].transform.position;
            userListSelect.SetActive(true);
            ResetUserSeletInfo();
        }
    }

    private void ResetUserSeletInfo()
    {
        GameObject modelStatus = this.transform.FindChild("ModelStatus").gameObject;
        Net.QuestPeerUserList peerList = NetDataManager.Instance.questPeerUserList[userSelectState];
        // Friends show +2 points and other users +1.
        if (peerList.bFriend)
        {
            modelStatus.transform.FindChild("Lab_PointCount").GetComponent<UILabel>().text = "+2";
        }
        else
        {
            modelStatus.transform.FindChild("Lab_PointCount").GetComponent<UILabel>().text = "+1";
        }

        userSelectChaID = peerList.AccountIDX;

        int nCharID = NetDataManager.Instance.questPeerUserList[userSelectState].CharacterIDX;

        PlayerBinaryData pbData = new PlayerBinaryData();
        // The peer's character data is read from its buff bytes. The result is drawn as the
        // preview and stored as frienddata, which the Btn_Select weapon check reads.
        pbData.deserialize(NetDataManager.Instance.questPeerUserList[userSelectState].buff);
        
        // When the peer lacks its required weapon, default codes are written in. Guardian fills
        // only its empty slots 6 and 7, Berserker overwrites slot 7, and Hunter and Mage overwrite
        // slot 6. frienddata keeps these values, so the later Btn_Select check sees them.
        if( CheckNotHaveWeapon( pbData ) ){
            switch( ( gamemanager.Job_Type )( pbData.job ) ){
                case gamemanager.Job_Type.IS_JOB_GUARDIAN :
                    if( pbData.custume[7] == 0 ){
                        pbData.custume[7] = 117101;
                    }
                    if( pbData.custume[6] == 0 ){
                        pbData.custume[6] = 118101;
                    }
                    break;
                case gamemanager.Job_Type.IS_JOB_BERSERKER :
                    pbData.custume[7] = 137101;
                    break;
                case gamemanager.Job_Type.IS_JOB_HUNTER :
                    pbData.custume[6] = 147101;
                    break;
                case gamemanager.Job_Type.IS_JOB_MAGE :
                    pbData.custume[6] = 127101;
                    break;
            }
            
        }

        
        if (pbData != null)
        {
            createplayerobject(pbData);
        }
        NetDataManager.Instance.frienddata = pbData;
        // Active skill slot i maps to the icon at SkillEquip/SkillEquip{i}/Skill. An empty slot
        // (0) or a skill not found for the job shows NoneIcon, otherwise the skill's own icon is
        // shown; missing icon objects are skipped.
        for( int i = 0 ; i < NetDataManager.Instance.frienddata.activeskills.Length ;i++ )
		{
			
			if( NetDataManager.Instance.frienddata.activeskills[i] != 0 ){
				int skillRes = NetDataManager.Instance.frienddata.activeskills[i];
				skillinfo useskill = DataLoader.m_CharacterSkill.GetSkillInfo( (gamemanager.Job_Type)NetDataManager.Instance.frienddata.job , skillRes );  

				if( useskill == null ){
					if( ( transform.FindChild( "SkillEquip/SkillEquip"+i+"/Skill" ) != null ) ){
						transform.FindChild( "SkillEquip/SkillEquip"+i+"/Skill" ).GetComponent<UITexture>().mainTexture = LoadTexture( "Icon/NoneIcon" );
					}
					continue;
				}

				if( ( transform.FindChild( "SkillEquip/SkillEquip"+i+"/Skill" ) != null ) ){
					transform.FindChild( "SkillEquip/SkillEquip"+i+"/Skill" ).GetComponent<UITexture>().mainTexture = LoadTexture( "Icon/"+useskill.iconname );
				}
			}else{
				if( ( transform.FindChild( "SkillEquip/SkillEquip"+i+"/Skill" ) != null ) ){
					transform.FindChild( "SkillEquip/SkillEquip"+i+"/Skill" ).GetComponent<UITexture>().mainTexture = LoadTexture( "Icon/NoneIcon" );
				}
			}
		}
    }

    /// <summary>
    /// Returns true when the job's required weapon slot is empty: Guardian needs slots 6 and 7,
    /// Mage and job 4 slot 6, job 3 slot 7 (Net.ClassType's numbers). Any other job counts as having no weapon.
    /// </summary>
    private bool  CheckNotHaveWeapon( PlayerBinaryData _binary ){
        // Stays true unless the job's branch finds its slots filled.
        bool isNotCheck = true;
        if( _binary.job == (int)Net.ClassType.Guardian ){
            if( _binary.custume[6] != 0 && _binary.custume[7] != 0 ){
                isNotCheck = false;
            }
        }else if( _binary.job == (int)Net.ClassType.Berserker ){
            if( _binary.custume[6] != 0 ){
                isNotCheck = false;
            }
        }else if( _binary.job == (int)Net.ClassType.Hunter ){
            if( _binary.custume[7] != 0 ){
                isNotCheck = false;
            }
        } else if (_binary.job == Net.ClassType.Mage)
        {
            if (_binary.custume[6] != 0)
            {
                isNotCheck = false;
            }
        }

        return isNotCheck;
    }

    public void createplayerobject(PlayerBinaryData _PlayerBinaryInfo)
    {
        if (_PlayerBinaryInfo == null)
        {
            return;
        }

        GameObject mPlayerObj = this.transform.FindChild("ModelStatus/Model").gameObject;
        // Deleting the old model first keeps a single preview alive across selections.
        if ( mUIModel != null )
        {
            UIModel.Delete(mUIModel);
        }
        // custume slots map to parts: 0 glove, 1 head, 2 shoes, 3 shoulder, 4 lower, 5 upper, 6
        // left weapon, 7 right weapon.
        Net.CharacterListCharacterInfo peerList = new Net.CharacterListCharacterInfo();
        peerList.GloveItemCode = _PlayerBinaryInfo.custume[0];
        peerList.HeadItemCode = _PlayerBinaryInfo.custume[1];
        peerList.LowerItemCode = _PlayerBinaryInfo.custume[4];
        peerList.ShoesItemCode = _PlayerBinaryInfo.custume[2];
        peerList.LeftWeaponItemCode = _PlayerBinaryInfo.custume[6];
        peerList.RightWeaponCode = _PlayerBinaryInfo.custume[7];
        peerList.ShoulderItemCode = _PlayerBinaryInfo.custume[3];
        peerList.UpperItemCode = _PlayerBinaryInfo.custume[5];

        mUIModel = UIModel.Create();
        mUIModel.Init(mPlayerObj.GetComponent<UITexture>());
        // The character name passed in is the job's jobname entry followed by "Dummy".
        mUIModel.MakeUserChar( gamemanager.Instance.jobname[_PlayerBinaryInfo.job] + "Dummy", "freecycle01", peerList);
    }

    private int Sort(Net.QuestPeerFriendList lhs, Net.QuestPeerFriendList rhs)
    {
        return lhs.CoolTime.CompareTo(rhs.CoolTime);
    }
	
	public override void OnDrag(GameObject go, Vector2 delta)
	{
		switch (go.name)
		{
		case "Model":
			if (mUIModel != null)
			{
				// A horizontal drag rotates the model opposite to the drag's x direction.
				mUIModel.Rotate(-delta.x);
			}
			break;
		}
		
		base.OnDrag(go, delta);
	}
	
    public void QuestStart()
    {
        // The player position is saved first, even when the town and tutorial check below then
        // does nothing.
        gamemanager.Instance.SavePlayerPos();
		Net.Quest quest = m_SelectQuest;
		QuestData qd = DataLoader.m_QuestDataList.GetData(quest.QuestCode);
		int questid = quest.QuestCode;
		
		// 타운일 경우에만던전으로 들어간다.   ( 튜토리얼도 될 수 있음 )
		if( gamemanager.Instance.IsTown() || TutorialManager.Instance.bTutorialMode ){
			
            if (NetDataManager.Instance.selectPeerList != null)
            {
                gamemanager.Instance.FriendName = NetDataManager.Instance.selectPeerList.NickName;
            }

			gamemanager.Instance.currentQuest = qd;
		    Networker.Instance.sendinitposition = false;

		    // Level, current experience and the experience the level table gives as needed are
		    // stored for the dungeon before the popups close.
		    UserLevel mData = DataLoader.m_UserLevelList.GetData(NetDataManager.Instance.playCharacter.LV);
		    DungeonPlayInfo.m_CharLevel = NetDataManager.Instance.playCharacter.LV;
		    DungeonPlayInfo.m_BaseCharExp = NetDataManager.Instance.playCharacter.EXP;
		    DungeonPlayInfo.m_MaxCharExp = mData.need;

            BiSingleton<UIMgr>.Instance.CloseAllPopup();

            QuestData Data = qd;
            // Ids under 2000 are compared with the last cleared normal quest (default 1000), and
            // ids 2000 to 8999 with the last cleared elite quest (default 8000). Starting a higher
            // one sets the matching main-menu flag to 1; for example, quest 1005 with 1003 stored
            // sets MainMenu_bClicked_Btn_Request_Normal.
            if (Data.m_questID < 2000)
            {
                int LastSuccess_QuestID = BiUtil.GetInt("LastSuccess_QuestID", 1000);
                if (Data.m_questID > LastSuccess_QuestID)
                {
                    BiUtil.SetInt("MainMenu_bClicked_Btn_Request_Normal", 1);
                }
            }
            else if (Data.m_questID < 9000)
            {
                int LastSuccess_EliteQuestID = BiUtil.GetInt("LastSuccess_EliteQuestID", 8000);
                if (Data.m_questID > LastSuccess_EliteQuestID)
                {
                    BiUtil.SetInt("MainMenu_bClicked_Btn_Request_Elite", 1);
                }
            }
            
            
        // The current scene is kept as prevscene before the quest's map replaces it. Loading
        // starts only after the map, the scene, addscene and continueCount are set.
        gamemanager.Instance.prevscene = gamemanager.Instance.currentscene;
		gamemanager.Instance.m_playquestid = questid;
		string mapStr = "MapData/" + DataLoader.m_QuestDataList.GetData(questid).m_file;
        BiSingleton<DungeonMap>.Instance.OpenMap(mapStr);
		gamemanager.Instance.currentscene = DataLoader.m_QuestDataList.GetData(questid).m_map;
		gamemanager.Instance.addscene = "DungeonMode";
            gamemanager.Instance.continueCount = 0;
            loadingscene.StartLoad();
		}
    }
}
