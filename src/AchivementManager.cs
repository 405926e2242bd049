/*
 * Tracks achievement progress and shows a pop-up the first time an achievement target is reached.
 * The Check*Complete methods apply a counter update and compare the result with targets from
 * DataLoader.m_Achievement. When a target is newly met, they set PlayerPrefs keys and queue an
 * AchivementMsg through AddAchivementMessage, and Update then opens the queued messages in turn.
 * Day, week and overall progress are serialized, Base64-encoded into PlayerPrefs and, by default,
 * sent to the server as one packet holding all three buffers. Can_Recieve reloads the three
 * records, flattens them into ordered lists and scans the table for a met target whose reward is
 * not marked received.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;

public class AchivementManager : MonoBehaviour
{
	/// <summary>
	/// Backing field for Instance, filled lazily by the getter.
	/// </summary>
	static AchivementManager instance;
	public int AchivementMsgList_Count{ get{ return AchivementMsgList.Count;} }
	/// <summary>
	/// Queue of built but not yet finished messages; index 0 is the one currently showing.
	/// </summary>
	List<AchivementMsg> AchivementMsgList = new List<AchivementMsg>();
    /// <summary>
    /// Set while the queue is being processed and cleared at the end of the same call, so it is
    /// false between frames.
    /// </summary>
    bool UpdateCheck_AchivementMessage = false;

    /// <summary>
    /// The three progress records are cached here by Can_Recieve so the Set*Binary methods can read
    /// them without extra parameters.
    /// </summary>
    dayInfo mDayinfo;
    weekInfo mWeekinfo;
    AchieveInfo mAchieveinfo;

    /// <summary>
    /// Flattened progress values whose positions are matched to achievement table indices in
    /// Can_Recieve, so the order of the Add calls matters.
    /// </summary>
    List<int> dayBinaryInfo = new List<int>();
    List<int> weekBinaryInfo = new List<int>();
    List<int> heroBinaryInfo = new List<int>();
    List<int> SecreteBinaryInfo = new List<int>();
	
	/// <summary>
	/// Finds an existing manager in the scene first, and only creates a new one when none is found.
	/// </summary>
	public static AchivementManager Instance {
		get
		{
			if (instance == null)
				instance = FindObjectOfType (typeof(AchivementManager)) as AchivementManager;

			// A created manager lives on its own GameObject that is kept across scene loads.
			if (instance == null) {
				GameObject container = new GameObject ("_AchivementManager");
				instance = container.AddComponent (typeof(AchivementManager)) as AchivementManager;
				DontDestroyOnLoad (container);
			}
			return instance;
		}
	}
	
	void Update()
	{
		UpdateShow_AchivementMessage ();
	}
	
	/// <summary>
	/// Builds a hidden message pop-up for one achievement and appends it to the queue;
	/// UpdateShow_AchivementMessage is what later makes it visible.
	/// </summary>
	public void AddAchivementMessage(AchievementData.Achievement achieve_data)
	{
		// NewUI returns a general UI object; if the cast to AchivementMsg fails, nothing is
		// queued.
		AchivementMsg achievement_message = BiSingleton<UIMgr>.Instance.NewUI("AchivementMsg") as AchivementMsg;
		if( achievement_message == null )
			return;

		BiUtil.LayerChange (achievement_message.transform,"UIPopupPopup");

		UIPanel achievement_panel =  achievement_message.GetComponent<UIPanel> ();
        // Raises the drawing depth so the pop-up draws above the current screen.
        BiSingleton<UIMgr>.Instance.UpdateDepth(achievement_message.transform, 100);

        achievement_message.transform.localPosition = Vector3.zero;
		// BiLocalization.Get(100190) is used as a format string, and the achievement name fills
		// its {0} slot.
		achievement_message.SetMsg ( new StringBuilder().AppendFormat( BiLocalization.Get(100190), achieve_data.Name ).ToString() );
        achievement_message.SetExp(achieve_data.ClanExp.ToString());
        // RewardType picks the caption for the reward; only the values 2, 3 and 6 have a localized
        // caption.
        switch (achieve_data.RewardType)
        {
            case 2:
                achievement_message.SetReward(BiLocalization.Get(100191), achieve_data.Reward.ToString());
                break;
            case 3:
                achievement_message.SetReward(BiLocalization.Get(100192), achieve_data.Reward.ToString());
                break;
            case 6:
                achievement_message.SetReward(BiLocalization.Get(100194), achieve_data.Reward.ToString());
                break;
            default:
                // An empty caption also makes AchivementMsg.SetReward blank the value label, so
                // rewards of other types show no amount.
                achievement_message.SetReward(string.Empty, achieve_data.Reward.ToString());
                break;
        }
        
        // Stays inactive until it reaches the head of the queue.
        achievement_message.gameObject.SetActive (false);
		AchivementMsgList.Add (achievement_message);
	}
	
	/// <summary>
	/// Runs once per frame from Update and handles at most one head entry per call.
	/// </summary>
	void UpdateShow_AchivementMessage()
	{
		if(UpdateCheck_AchivementMessage == false && AchivementMsgList.Count > 0)
		{
			UpdateCheck_AchivementMessage = true;

            // AchivementMsg.Close destroys its GameObject, and a destroyed Unity object compares
            // equal to null, so finished messages are removed here, one per frame.
            if (AchivementMsgList[0] == null)
            {
                AchivementMsgList.RemoveAt(0); //리스트에 북마크가 널이라 지워줌.
            }
            else
            {
                // Open sets isDoingInvoke, which makes sure the head is opened only once even
                // though this runs every frame.
                if(AchivementMsgList[0].isDoingInvoke == false)
                {
                    AchivementMsgList[0].gameObject.SetActive(true);
                    AchivementMsgList[0].Open();
                }
                
                // The second message is opened early, while the head is still fading, only when
                // more than two messages are queued.
                if(AchivementMsgList.Count > 2)
                {
                    if (AchivementMsgList[0].isCanNextOpen == true)
                    {
                        if (AchivementMsgList[1].isDoingInvoke == false)
                        {
                            AchivementMsgList[1].gameObject.SetActive(true);
                            AchivementMsgList[1].Open();
                        }
                    }
                }
            }
			
			UpdateCheck_AchivementMessage = false;
		}	
	}
	
	/// <summary>
	/// Updates a single-target counter and returns the new value to store, capped at the target.
	/// For example, with target 10, ValueType 9 and setValue 0, the value becomes 10, which equals
	/// the target; the message path runs and 10 is returned. With ValueType 10 the value becomes
	/// 11, which is above the target, so 10 is returned and no message is queued.
	/// </summary>
	public int CheckAchieveComplete(int index, int ValueType, int setValue = 0)
	{							
		AchievementData.Achievement achieve_data = DataLoader.m_Achievement.GetData(index);
		int beforeValue = ValueType;

		// A setValue of 0 means "count one more"; any other value replaces the counter outright.
		if (setValue == 0)
			ValueType++;
		else
			ValueType = setValue;

		// An index missing from the table still returns the updated counter.
		if (achieve_data == null)
			return ValueType;			
		
		// 달성업적 클랜레벨 체크하기 
		if (achieve_data.OpenClanLv > NetDataManager.Instance.userData.ClanLV) {
			ValueType = beforeValue;
			return ValueType;
		}
											
		if (achieve_data.Value < ValueType) //총치가 100이면 언제나 100은 있을 수 있는 것이다.
			return achieve_data.Value;
		else if (achieve_data.Value == ValueType)
		{
            // Without the server reward list, the target value is returned and no message is
            // queued.
            if (NetDataManager.Instance.AchieveRewardList == null)
            {
                return achieve_data.Value;
            }

            bool CheckID = false;
            // Looks for the server entry with the same Code; the loop stops at the first match.
            for (int i = 0; i < NetDataManager.Instance.AchieveRewardList.achieverewardlist.Length; i++)
            {				
                if( NetDataManager.Instance.AchieveRewardList.achieverewardlist[i].Code == achieve_data.Code)
                {
                    if (NetDataManager.Instance.AchieveRewardList.achieverewardlist[i].AlreadyRecive >= 1)
                    {
                        CheckID = true;
                    }
                    else if (BiUtil.HasKey("achieverewardlist_AlreadyShow_" + achieve_data.Code.ToString()))
                    {
                        CheckID = true;
                        if (!BiUtil.HasKey("Achieve" + index))
                        {
                            BiUtil.SetInt("Achieve" + index, achieve_data.Value);
                            PlayerPrefs.Save();
                        }
                    }
                    break;
                }								
            }
            // This point is reached when no server entry matches, or when the entry is neither
            // received nor already shown. The code marks the achievement as shown, saves the value
            // and queues the pop-up, so each achievement is announced at most once per device.
            if (CheckID == false)
            {        
                BiUtil.SetInt("achieverewardlist_AlreadyShow_" + achieve_data.Code.ToString(), 1);
                BiUtil.SetInt("Achieve" + index, achieve_data.Value);                
                PlayerPrefs.Save();
                AchivementManager.Instance.AddAchivementMessage(achieve_data);
            }
            return achieve_data.Value;
		}
		else
		{
			return ValueType;
		}		
	}
	
	//우리가 체크해야하는 인덱스가 넘어온다. 그리고 해당 인덱스는 무조건 최하급임. (예 : 업적에 영웅레벨70일 때, 리인포드 레벨 70이 넘어왔다.)
	public int CheckGroupComplete(int index, int ValueType, int setValue = 0)
	{
		// Handles a group of five tiers at index..index+4 that share one counter. It returns the
		// new counter, or the top target once the top tier is reached.
		int beforeValue = ValueType;
		if (setValue == 0)
			ValueType++;
		else
			ValueType = setValue;
		
		// Walks from the highest tier down, so the first tier whose target is met is the highest
		// one reached. Only that tier is checked for a pop-up. For example, with targets
		// 10/20/30/40/50 and a counter of 24 plus one (25), the loop skips 50, 40 and 30, handles
		// tier 20 and returns 25.
		for (int i = index+4; i > index-1; i--) {
			AchievementData.Achievement achieve_data = DataLoader.m_Achievement.GetData(i);
			if( achieve_data == null )
				continue;

			// 달성업적 클랜레벨 체크하기 
			if (achieve_data.OpenClanLv > NetDataManager.Instance.userData.ClanLV) {
				// Only a locked lowest tier rolls the counter back to its old value; locked higher
				// tiers are simply skipped.
				if (i == index)
					ValueType = beforeValue;
				continue;
			}
			
			// If even the lowest tier is not reached, the incremented counter is returned as it
			// is.
			if (achieve_data.Value > ValueType) {
				if (i == index)
					return ValueType;
				else
					continue;

			}
            else
            {
                if (NetDataManager.Instance.AchieveRewardList == null)
                {
                }
                else
                {
                    bool CheckID = false;
                    for (int j = 0; j < NetDataManager.Instance.AchieveRewardList.achieverewardlist.Length; j++)
                    {
                        if (NetDataManager.Instance.AchieveRewardList.achieverewardlist[j].Code == achieve_data.Code)
                        {
                            if (NetDataManager.Instance.AchieveRewardList.achieverewardlist[j].AlreadyRecive >= 1)
                            {
                                CheckID = true;
                            }
                            else if (BiUtil.HasKey("achieverewardlist_AlreadyShow_" + achieve_data.Code.ToString()))
                            {
                                CheckID = true;
                                if (!BiUtil.HasKey("Achieve" + index))
                                {
                                    BiUtil.SetInt("Achieve" + index, achieve_data.Value);
                                    PlayerPrefs.Save();
                                }
                            }
                            break;
                        }
                    }
                    if (CheckID == false)
                    {
                        BiUtil.SetInt("achieverewardlist_AlreadyShow_" + achieve_data.Code.ToString(), 1);
                        BiUtil.SetInt("Achieve" + index, achieve_data.Value);                        
                        PlayerPrefs.Save();
                        AchivementManager.Instance.AddAchivementMessage(achieve_data);
                    }
                }
                // The top tier returns its target, which caps the counter; any lower tier returns
                // the counter itself.
                if (i == index + 4)
                {
                    return achieve_data.Value;
                }
                else
                {
                    return ValueType;
                }
            }            
		}		
		// Reached only when no tier returned, for example when the lowest tier is locked or
		// missing.
		return 0;
	}
	
	/// <summary>
	/// Adds setValue to a running total (a negative stored total is treated as 0) and checks it
	/// against a five-tier group. Progress is kept in PlayerPrefs under "Achieve" plus the group's
	/// lowest index, whichever tier is being compared.
	/// </summary>
	public int CheckSumComplete(int index, int ValueType, int setValue)
	{
		int beforeValue = ValueType;
		if (ValueType < 0)
			ValueType = 0;

		ValueType +=  setValue;

		for (int i = index+4; i > index-1; i--) {
			AchievementData.Achievement achieve_data = DataLoader.m_Achievement.GetData(i);
			// Unlike CheckGroupComplete, a missing tier ends the call at once and returns the
			// total.
			if (achieve_data == null)
            {
                return ValueType;
            }
			
			// 달성업적 클랜레벨 체크하기 
			if (achieve_data.OpenClanLv > NetDataManager.Instance.userData.ClanLV) {
				if (i == index)
					ValueType = beforeValue;
				continue;
			}
			
			// When the key is missing, it is created with the current total (see the else branch)
			// and the loop moves to the next lower tier, where the key now exists.
			if (BiUtil.HasKey ("Achieve" + index)) {
				int value = BiUtil.GetInt ("Achieve" + index);							

				// The tier is not yet reached, so the stored progress is overwritten with the
				// total. Only the lowest tier returns from here; higher tiers fall through to the
				// next tier down.
				if (achieve_data.Value > ValueType) {	
					BiUtil.SetInt ("Achieve" + index, ValueType);
					PlayerPrefs.Save ();
					if (i == index) //배열의 처음이면.....
						return ValueType; //현재 밸류 타입을 리턴.
				} else {				

                    if (NetDataManager.Instance.AchieveRewardList == null)
                    {
                    }
                    else
                    {
                        // Unlike the other checks, this one walks every tier from the lowest up to
                        // the reached one, so several pop-ups can be queued in a single call.
                        for (int j = index; j < i + 1; j++)
                        {
                            bool boolCheck = false;
                            AchievementData.Achievement achieve_data2 = null;
                            achieve_data2 = DataLoader.m_Achievement.GetData(j);
                            // This scan has no break, so every server entry with a matching Code
                            // is checked.
                            for (int k = 0; k < NetDataManager.Instance.AchieveRewardList.achieverewardlist.Length; k++)
                            {
                                if (NetDataManager.Instance.AchieveRewardList.achieverewardlist[k].Code == achieve_data2.Code)
                                {
                                    if (NetDataManager.Instance.AchieveRewardList.achieverewardlist[k].AlreadyRecive >= 1)
                                    {
                                        boolCheck = true;
                                    }
                                    else if (BiUtil.HasKey("achieverewardlist_AlreadyShow_" + achieve_data2.Code.ToString()))
                                    {
                                        boolCheck = true;
                                    }
                                }
                            }
                            if (boolCheck == false)
                            {
                                BiUtil.SetInt("achieverewardlist_AlreadyShow_" + achieve_data2.Code.ToString(), 1);
                                AchivementManager.Instance.AddAchivementMessage(achieve_data2);
                            }
                        }
                    }
                    // Returns the top target once the top tier is reached, and otherwise the
                    // uncapped total.
                    if (i == index + 4) //배열의 마지막 번호이면...
						return achieve_data.Value; //배열의 해당 목표치를 리턴.
					else
						return ValueType; //배열중인 번호보다 높지만 최고점이 아니면 현재 밸류타입을 리턴.
				}
			} else {				
				BiUtil.SetInt ("Achieve" + index, ValueType); //처음이니 현재 밸류값을 세팅해준다.
				PlayerPrefs.Save ();
			}
		}		
		return 0;
	}
	
	/// <summary>
	/// The week record is written to PlayerPrefs first and sent to the server afterwards.
	/// SendServer reads all three records back from PlayerPrefs, so they must be saved before it
	/// runs.
	/// </summary>
	public void SaveWeekData(weekInfo weekinfo, bool sendServer = true)
	{
		WeekBinaryInfo _data = new WeekBinaryInfo ();
		_data.week = weekinfo; //_data에 weekinfo를 넣어둔다.
		byte[] _seriaizeData = _data.serialize();
		string Base64EncodingData = System.Convert.ToBase64String (_seriaizeData);		
		// The stored string is the Base64 form of the serialized bytes; LoadWeekData reverses
		// this.
		BiUtil.SetString ("JbkWeek", Base64EncodingData);		
		PlayerPrefs.Save ();
		if (sendServer) 
		{
			SendServer ();
		}
		// Refreshes the receivable-reward indicator on the game screen after every save.
		AchivementManager.Instance.UpdateGameUI ();
	}
	
	/// <summary>
	/// Same flow as SaveWeekData, for the day record under its own key.
	/// </summary>
	public void SaveDayData(dayInfo dayinfo, bool sendServer = true)
	{
		DayBinaryInfo _data = new DayBinaryInfo ();
		_data.day = dayinfo;
		byte[] _seriaizeData = _data.serialize();
		string Base64EncodingData = System.Convert.ToBase64String (_seriaizeData);		
		BiUtil.SetString ("JbkDay", Base64EncodingData);		
		PlayerPrefs.Save ();
		if (sendServer) 
		{
			SendServer ();
		}
		AchivementManager.Instance.UpdateGameUI ();	
	}
	
	/// <summary>
	/// Returns the stored day record, or a new one when no key exists. Any record whose ver is not
	/// 1 gets ver set to 1 and is saved again.
	/// </summary>
	public dayInfo LoadDayData()
	{
		dayInfo _dayinfo = new dayInfo();
		
		if(BiUtil.HasKey("JbkDay") == true)
		{
			string Base64EncodingData = BiUtil.GetString("JbkDay");
			// A stored string that is not valid Base64 makes FromBase64String throw a
			// FormatException.
			byte[] _deseriaizeData = System.Convert.FromBase64String(Base64EncodingData);
			DayBinaryInfo _data = new DayBinaryInfo ();
			_data.deserialize (_deseriaizeData);
			_dayinfo = _data.day;

            if (_dayinfo.ver != 1)
            {
                _dayinfo.ver = 1;
                // The save sends to the server, which calls LoadDayData again. Because ver was set
                // to 1 and saved first, that nested load does not save again.
                SaveDayData(_dayinfo);
            }

			return _dayinfo;			
		}
		// Handles the case where no day key exists: a new instance whose ver is not 1 is saved at
		// once, so the key exists afterwards.
		if (_dayinfo.ver != 1)
		{
			_dayinfo.ver = 1;
			SaveDayData (_dayinfo);
		}
		return _dayinfo;
	}
	
	/// <summary>
	/// Same load, version and save flow as LoadDayData, for the week record.
	/// </summary>
	public weekInfo LoadWeekData()
	{
	    weekInfo _weekinfo = new weekInfo();
          
		if(BiUtil.HasKey("JbkWeek") == true)
		{
			string Base64EncodingData = BiUtil.GetString("JbkWeek");
			byte[] _deseriaizeData = System.Convert.FromBase64String(Base64EncodingData);
			WeekBinaryInfo _data = new WeekBinaryInfo ();
			_data.deserialize (_deseriaizeData);
			_weekinfo = _data.week;

            if (_weekinfo.ver != 1)
            {
                _weekinfo.ver = 1;
                SaveWeekData(_weekinfo);
            }
			return _weekinfo;			
		}
		if (_weekinfo.ver != 1)
		{
			_weekinfo.ver = 1;
			SaveWeekData (_weekinfo);
		}
		return _weekinfo;
	}
	
	/// <summary>
	/// Same flow as SaveWeekData, for the overall achievement record.
	/// </summary>
	public void SaveAchieveData(AchieveInfo achieveinfo, bool sendServer = true)
	{
		AchieveBinaryInfo _data = new AchieveBinaryInfo ();
		_data.achieve = achieveinfo;
		byte[] _seriaizeData = _data.serialize();
		string Base64EncodingData = System.Convert.ToBase64String (_seriaizeData);		
		BiUtil.SetString ("JbkAchieve", Base64EncodingData);		
		PlayerPrefs.Save ();
		if (sendServer) {
			SendServer ();
		}
		AchivementManager.Instance.UpdateGameUI ();
        
	}
	
	/// <summary>
	/// Same load, version and save flow as LoadDayData, for the overall achievement record.
	/// </summary>
	public AchieveInfo LoadAchieveData()
	{			
		AchieveInfo _achieveinfo = new AchieveInfo();
				
		if(BiUtil.HasKey("JbkAchieve") == true)
		{
			string Base64EncodingData = BiUtil.GetString("JbkAchieve");
			byte[] _deseriaizeData = System.Convert.FromBase64String(Base64EncodingData);
			AchieveBinaryInfo _data = new AchieveBinaryInfo ();
			_data.deserialize (_deseriaizeData);
			_achieveinfo = _data.achieve;

            if (_achieveinfo.ver != 1)
            {
                _achieveinfo.ver = 1;
                SaveAchieveData(_achieveinfo);
            }
			return _achieveinfo;
		}
		if (_achieveinfo.ver != 1)
		{
			_achieveinfo.ver = 1;
			SaveAchieveData (_achieveinfo);
		}
		return _achieveinfo;
	}
	
    /// <summary>
    /// Asks the server to complete the achievement by its Code, and separately unlocks the platform
    /// achievement by its table Index.
    /// </summary>
    public void RecieveReward(AchievementData.Achievement _complete_data)
    {
        // 패킷 프래이밍
        Net.PakcetAchieveCompleteReq _send_pakcet = new Net.PakcetAchieveCompleteReq();
        _send_pakcet.CompleteCode = _complete_data.Code;        

        Networker.Instance.mIOCPClient.send(_send_pakcet, false);

        gamemanager.Instance.UnlockGoogleAchievement(_complete_data.Index);

    }
    /// <summary>
    /// Sends all three progress records in one packet. Each record is reloaded from PlayerPrefs, so
    /// what goes out is the last saved state, not any unsaved copy.
    /// </summary>
    public void SendServer()
    {
        Net.PacketAchieveSetBINReq _send_pakcet = new Net.PacketAchieveSetBINReq();

        WeekBinaryInfo _weekifno = new WeekBinaryInfo();
        _weekifno.week = AchivementManager.Instance.LoadWeekData();
        _send_pakcet.Weekbuffer = _weekifno.serialize();

        AchieveBinaryInfo _achieveinfo = new AchieveBinaryInfo();
        _achieveinfo.achieve = AchivementManager.Instance.LoadAchieveData();
        _send_pakcet.Achievebuffer = _achieveinfo.serialize();

        DayBinaryInfo _dayinfo = new DayBinaryInfo();
        _dayinfo.day = AchivementManager.Instance.LoadDayData();
        _send_pakcet.Daybuffer = _dayinfo.serialize();

        Networker.Instance.mIOCPClient.send(_send_pakcet, false);
    }

    /// <summary>
    /// Returns true as soon as one unlocked achievement has met its target without the reward being
    /// marked received. The table index i selects which progress value each type reads.
    /// </summary>
    public bool Can_Recieve()
    {
        mWeekinfo = AchivementManager.Instance.LoadWeekData();
        mDayinfo = AchivementManager.Instance.LoadDayData();
        mAchieveinfo = AchivementManager.Instance.LoadAchieveData();

        // The lists must be rebuilt before the scan, because the index mapping below reads them by
        // position.
        SetDayBinary();
        SetWeekBinary();
        SetHeroBinary();
        SetSecreteBinary();

        bool CanRecieveCheck = false;
		int data_count = DataLoader.m_Achievement.GetCount ();

		int count_1 = 0;
		int count_2 = 0;
		int i = 1;

        // Table indices start at 1. Group achievements (Type 2) move i forward by five, and every
        // other type moves it by one.
        while (i < ( data_count + 1))
        {
            AchievementData.Achievement achieve_data = DataLoader.m_Achievement.GetData(i);
            // Achievements above the player's clan level are skipped, but the index still advances
            // below.
            if( achieve_data.OpenClanLv <= NetDataManager.Instance.userData.ClanLV)
            {
                bool boolCheck = false;
                for (int j = 0; j < NetDataManager.Instance.AchieveRewardList.achieverewardlist.Length; j++)
                {
                    if (NetDataManager.Instance.AchieveRewardList.achieverewardlist[j].Code == achieve_data.Code)
                    {
                        if (NetDataManager.Instance.AchieveRewardList.achieverewardlist[j].AlreadyRecive >= 1)
                        {
                            boolCheck = true;
                        }
                        break;
                    }
                }

                int conditionCheck = 0;

                if (achieve_data.Type == 1)
                {                    
                    // Week achievements read weekBinaryInfo at i - 1, so table index 1 reads
                    // BattleWin.
                    conditionCheck = weekBinaryInfo[i - 1];
                }
				else if (achieve_data.Type == 2) 
				{
					// count_1 is the ordinal of the group, used as the position in heroBinaryInfo;
					// the scan stops when the groups run past the list.
					if(heroBinaryInfo.Count <= count_1)
						break;

					conditionCheck = heroBinaryInfo[count_1];
					achieve_data = DataLoader.m_Achievement.GetData(i+4);

					// Walks the five tiers from the lowest up. It stops at the first tier that is
					// reached but not received, which leads to a true result. It also stops at the
					// first tier that is not reached. If all reached tiers are received,
					// achieve_data ends on the last tier checked with boolCheck true.
					for(int j = 0; j <5; j++)
					{
						achieve_data = DataLoader.m_Achievement.GetData(i+j);
						if(achieve_data.Value <= conditionCheck)
						{
							boolCheck = false;
							for(int a = 0; a < NetDataManager.Instance.AchieveRewardList.achieverewardlist.Length; a++)
							{
								if(NetDataManager.Instance.AchieveRewardList.achieverewardlist[a].Code == achieve_data.Code)
								{
									if(NetDataManager.Instance.AchieveRewardList.achieverewardlist[a].AlreadyRecive >= 1)
									{
										boolCheck = true;
									}
									break;
								}
							}
							if(boolCheck == false)
							{
								break;
							}
							continue;
						}
						break;
					}
				}
                else if (achieve_data.Type == 3)
                {
                    // Index 154 reads the first entry of SecreteBinaryInfo, so the entries must
                    // follow that table order.
                    conditionCheck = SecreteBinaryInfo[i-154];
                }
                else if (achieve_data.Type == 4)
                {
                    // Index 174 reads the first entry of dayBinaryInfo (ChallengeClear).
                    conditionCheck = dayBinaryInfo[i-174];
                }

                // A secret achievement that is not yet reached is stepped over here, before the
                // general check.
                if( achieve_data.Type == 3 && achieve_data.Value > conditionCheck)
                {
                    i++;
                    continue;
                }
                
                if (boolCheck == false && achieve_data.Value <= conditionCheck)
                {
                    CanRecieveCheck = true;
                    break;
                }
                else if( achieve_data.Type == 2)
                	count_2++;
            }
            // The group ordinal advances for every Type 2 entry, locked or not, so heroBinaryInfo
            // positions stay matched to the groups.
            if( achieve_data.Type == 2)
            	count_1++;

            if( achieve_data.Type == 2)
            	i = i + 5;
            else
            	i++;			
		}
        return CanRecieveCheck;
    }

    /// <summary>
    /// The position in this list plus 174 gives the table index read by Can_Recieve, so the order
    /// of the Add calls must not change.
    /// </summary>
    void SetDayBinary()
    {
        dayBinaryInfo.Clear();
        dayBinaryInfo.Add(mDayinfo.ChallengeClear);
        dayBinaryInfo.Add(mDayinfo.RaidBossClear);
        dayBinaryInfo.Add(mDayinfo.ArenaClear);
        dayBinaryInfo.Add(mDayinfo.ReChargeGold);
        dayBinaryInfo.Add(mDayinfo.DungeonClear);
        dayBinaryInfo.Add(mDayinfo.EliteClear);    
        dayBinaryInfo.Add(mDayinfo.Empty);
        dayBinaryInfo.Add(mDayinfo.UnderDungeonClear);
        dayBinaryInfo.Add(mDayinfo.EnhenceEquip);
        dayBinaryInfo.Add(mDayinfo.EnhencePartner);
        dayBinaryInfo.Add(mDayinfo.SummonPartner);
        dayBinaryInfo.Add(mDayinfo.SummonEquip);
    }

    /// <summary>
    /// The position in this list plus 1 gives the table index read by Can_Recieve.
    /// </summary>
    void SetWeekBinary()
    {
        weekBinaryInfo.Clear();
        weekBinaryInfo.Add(mWeekinfo.BattleWin);
        weekBinaryInfo.Add(mWeekinfo.DungeonClear);
        weekBinaryInfo.Add(mWeekinfo.RaidBossClear);
        weekBinaryInfo.Add(mWeekinfo.WorldBossCnt);
        weekBinaryInfo.Add(mWeekinfo.Mix20);
        weekBinaryInfo.Add(mWeekinfo.PetEnchent30);
        weekBinaryInfo.Add(mWeekinfo.ItemEnchent50);
        weekBinaryInfo.Add(mWeekinfo.SSItemGet);
    }

    /// <summary>
    /// Each entry is the shared counter for one five-tier group; its position is the group's
    /// ordinal among Type 2 entries.
    /// </summary>
    void SetHeroBinary()
    {
        heroBinaryInfo.Clear();

        heroBinaryInfo.Add(mAchieveinfo.GuardianLv);
        heroBinaryInfo.Add(mAchieveinfo.MageLv);
        heroBinaryInfo.Add(mAchieveinfo.BerserkerLv);
        heroBinaryInfo.Add(mAchieveinfo.HunterLv);
        heroBinaryInfo.Add(mAchieveinfo.ClanLv);
        heroBinaryInfo.Add(mAchieveinfo.one_RankClear);
        heroBinaryInfo.Add(mAchieveinfo.two_RankClear);
        heroBinaryInfo.Add(mAchieveinfo.three_RankClear);
        heroBinaryInfo.Add(mAchieveinfo.four_RankClear);
        heroBinaryInfo.Add(mAchieveinfo.five_RankClear);
        heroBinaryInfo.Add(mAchieveinfo.six_RankClear);
        heroBinaryInfo.Add(mAchieveinfo.HoildomCnt);
        heroBinaryInfo.Add(mAchieveinfo.MixCnt);
        heroBinaryInfo.Add(mAchieveinfo.PetLv60);
        heroBinaryInfo.Add(mAchieveinfo.PetEnchentSuccess);
        heroBinaryInfo.Add(mAchieveinfo.PetEnchentFail);
        heroBinaryInfo.Add(mAchieveinfo.ItemEnchentSuccess);
        heroBinaryInfo.Add(mAchieveinfo.ItemEnchentFail);
        heroBinaryInfo.Add(mAchieveinfo.PetCollect);
        heroBinaryInfo.Add(mAchieveinfo.SItemCollect);
        heroBinaryInfo.Add(mAchieveinfo.SSItemCollect);
        heroBinaryInfo.Add(mAchieveinfo.RaidBossClear);
        heroBinaryInfo.Add(mAchieveinfo.WorldBossCnt);
        heroBinaryInfo.Add(mAchieveinfo.ArenaLossCnt);
        heroBinaryInfo.Add(mAchieveinfo.ArenaVictoryCnt);
        heroBinaryInfo.Add(mAchieveinfo.RewardGoldCollect);
        heroBinaryInfo.Add(mAchieveinfo.PrimiumPtCollect);
        heroBinaryInfo.Add(mAchieveinfo.SummonPiece);
        heroBinaryInfo.Add(mAchieveinfo.FacePartner);

    }

    /// <summary>
    /// The order of these entries must match the data order of the secret achievements.
    /// </summary>
    void SetSecreteBinary()
    {
        // Position 0 matches table index 154, so an entry added in the middle shifts every later
        // secret achievement.
        SecreteBinaryInfo.Clear();

        SecreteBinaryInfo.Add(mAchieveinfo.AllCharLv);
        SecreteBinaryInfo.Add(mAchieveinfo.Login365);
        SecreteBinaryInfo.Add(mAchieveinfo.BossZombieClear);
        SecreteBinaryInfo.Add(mAchieveinfo.BakuClear);
        SecreteBinaryInfo.Add(mAchieveinfo.GrafellClear);
        SecreteBinaryInfo.Add(mAchieveinfo.AresheClear);
        SecreteBinaryInfo.Add(mAchieveinfo.RaFruzeClear);
        SecreteBinaryInfo.Add(mAchieveinfo.BeraClear);
        SecreteBinaryInfo.Add(mAchieveinfo.MagronClear);
        SecreteBinaryInfo.Add(mAchieveinfo.JargonClear);
        SecreteBinaryInfo.Add(mAchieveinfo.JomaClear);
        SecreteBinaryInfo.Add(mAchieveinfo.ArkmaClear);
        SecreteBinaryInfo.Add(mAchieveinfo.TartosClear);
        SecreteBinaryInfo.Add(mAchieveinfo.AstradClear);
        SecreteBinaryInfo.Add(mAchieveinfo.EndarasaClear);
        SecreteBinaryInfo.Add(mAchieveinfo.KargassClear);
        SecreteBinaryInfo.Add(mAchieveinfo.RakusanClear);
        SecreteBinaryInfo.Add(mAchieveinfo.ViperClear);

        SecreteBinaryInfo.Add(mAchieveinfo.Arena300Win);
        SecreteBinaryInfo.Add(mAchieveinfo.RpGetS);
    }
    /// <summary>
    /// Only refreshes when the current screen is a GameUI; on any other screen nothing happens.
    /// </summary>
    public void UpdateGameUI()
    {
        GameUI obj = BiSingleton<UIMgr>.Instance.currentUI as GameUI;        

        if (obj != null)
        {
            obj.UpdateAchiveCanRecieve();
        }
        else
        {
        }        
    }
}
