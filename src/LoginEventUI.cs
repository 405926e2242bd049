/*
 * Shows the daily login reward calendar. Init collects the day slots under "Attend", and
 * SetLoginEvent fills each one from DataLoader.m_LoginEventList using the user's LoginDay and
 * LoginType, stamping the days already reached. Clicking a slot makes SetPosDesc place a
 * description box over it, which Update hides five seconds later. OnTranslation swaps the stamp
 * texture for German, and destroying the popup opens "EventUI" unless fouceOpen is set.
 */
using UnityEngine;
using System.Collections.Generic;

class LoginEventUI : GamePopupUI
{
	List<GameObject> mLstDayEventObj = new List<GameObject>();
	GameObject		 LoginDesc;
	
	/// <summary>
	/// DescShow and DescShow_time form the auto-hide timer for LoginDesc, and each slot click
	/// restarts it.
	/// </summary>
	bool			 DescShow = false;
	float			 DescShow_time = 0;

    public bool fouceOpen = false;
	#region GameUI 
	public override void Init()
	{
		Transform transButtonBack = transform.FindChild("Btn_Back");	
		UIEventListenerSM.Get(transButtonBack.gameObject).onClick = OnClick;

		Transform transAttend	= transform.FindChild("Attend");
		mLstDayEventObj			= SetChildBtnList(transAttend.gameObject,"Attend");
		LoginDesc				= transform.FindChild("Desc").gameObject;
		
		SetLoginEvent();
		base.Init();	
	}

	public override void OnTranslation() 
	{
		base.OnTranslation();

		UILabel LabelAttend = transform.FindChild("Lab_Attend").GetComponent<UILabel>();
		LabelAttend.text 	= BiLocalization.Get(100895);

		for(int i=0; i<mLstDayEventObj.Count; ++i)
		{
			Transform trsSuccess	= mLstDayEventObj[i].transform.FindChild("Success");
			if(trsSuccess == null)
				continue;

			// Only DE has its own stamp texture; every other language uses "Icon/Bg_Clear".
			string strLocalizePath = "Bg_Clear";
			switch(PackageBuildMgr.sLocalizationLanguage)
			{
			case BiLocalizationLanguage.DE:
				strLocalizePath = strLocalizePath + "_DE";
				break;
			}
			trsSuccess.gameObject.GetComponent<UITexture>().mainTexture = LoadTexture("Icon/" + strLocalizePath);
		}
	}

	void Update()
	{
		if(DescShow)
		{
			DescShow_time += Time.deltaTime;
			// DescShow_time adds up frame time in seconds, so the box stays for about five seconds
			// after the latest click.
			if(DescShow_time >= 5)
			{
				DescShow = false;
				LoginDesc.SetActive(false);
			}
		}
	}
	
	public override void Open()
	{
		base.Open();
	}

	void SetLoginEvent()
	{
		int toDay		= NetDataManager.Instance.userData.LoginDay;
		int eventIndex	= NetDataManager.Instance.userData.LoginType;
		LoginDesc.SetActive(false);

		for(int i = 0; i < mLstDayEventObj.Count; ++i)
		{
			GameObject go			= mLstDayEventObj[i];
			// Each slot is renamed "DayEvent" so OnClick can recognize it, and its list index is
			// stored in the listener's Count for SetPosDesc to read back.
			go.name					= "DayEvent";
			go.GetComponent<UIEventListenerSM>().Count = i;
			go.GetComponent<UIEventListenerSM>().onClick = OnClick;
		}

		for(int i = 0; i < mLstDayEventObj.Count ; ++i)
		{
			// Table ids are the one-based day number, offset by 100 when LoginType is 2, so the
			// third slot maps to id 3 normally and to id 103 in that mode.
			int id = i + 1;
			if(eventIndex == 2)
			{
				id = id + 100;
			}
			LoginEvent userLoginEvent = DataLoader.m_LoginEventList.GetData(id);
			if(userLoginEvent != null)
			{
				mLstDayEventObj[i].SetActive(true);

				// Item rewards show the item's texture and name from gamemanager.itemlist. If the
				// reward id is missing from that list or maps to null, the texture and label are
				// cleared.
				if(userLoginEvent.eType == LoginEvent.E_TYPE.Item)
				{
					if(mLstDayEventObj[i].transform.FindChild("Icon") != null )
						mLstDayEventObj[i].transform.FindChild("Icon").gameObject.SetActive(false);

					if(mLstDayEventObj[i].transform.FindChild("texture") != null )
						mLstDayEventObj[i].transform.FindChild("texture").gameObject.SetActive(true);

					Item user_Item = null;
					if(gamemanager.Instance.itemlist.TryGetValue(userLoginEvent.reward, out user_Item))
					{
						if(user_Item != null)
						{
							mLstDayEventObj[i].transform.FindChild("texture").GetComponent<UITexture>().mainTexture = LoadTexture("Icon/" + user_Item.iconfilename);
							mLstDayEventObj[i].transform.FindChild("Label_Number").GetComponent<UILabel>().text	= user_Item.name;
						}
						else
						{
							mLstDayEventObj[i].transform.FindChild("texture").GetComponent<UITexture>().mainTexture = null;
							mLstDayEventObj[i].transform.FindChild("Label_Number").GetComponent<UILabel>().text	= string.Empty;
						}
					}
					else
					{
						mLstDayEventObj[i].transform.FindChild("texture").GetComponent<UITexture>().mainTexture = null;
						mLstDayEventObj[i].transform.FindChild("Label_Number").GetComponent<UILabel>().text	= string.Empty;
					}
				}else
				{
					// Other reward types show a sprite chosen by type and the reward as a count,
					// so a reward of 500 reads "x500". Types not listed get an empty sprite name.
					if(mLstDayEventObj[i].transform.FindChild("Icon") != null )
						mLstDayEventObj[i].transform.FindChild("Icon").gameObject.SetActive(true);

					if(mLstDayEventObj[i].transform.FindChild("texture") != null )
						mLstDayEventObj[i].transform.FindChild("texture").gameObject.SetActive(false);

					if(userLoginEvent.eType == LoginEvent.E_TYPE.Gold)
					{
						mLstDayEventObj[i].transform.FindChild("Icon").GetComponent<UISprite>().spriteName = "MailGold";
					}
					else if(userLoginEvent.eType == LoginEvent.E_TYPE.pet_summon)
					{
						mLstDayEventObj[i].transform.FindChild("Icon").GetComponent<UISprite>().spriteName = "MailPartner";
					}
					else if(userLoginEvent.eType == LoginEvent.E_TYPE.item_summon)
					{
						mLstDayEventObj[i].transform.FindChild("Icon").GetComponent<UISprite>().spriteName = "MailEquip";
					}
					else if( userLoginEvent.eType == LoginEvent.E_TYPE.none)
					{
						mLstDayEventObj[i].transform.FindChild("Icon").GetComponent<UISprite>().spriteName = string.Empty;
					}
					else if( userLoginEvent.eType == LoginEvent.E_TYPE.Stemina)
					{
						mLstDayEventObj[i].transform.FindChild("Icon").GetComponent<UISprite>().spriteName = "MailAp";
					}
					else if( userLoginEvent.eType == LoginEvent.E_TYPE.cubic)
					{
						mLstDayEventObj[i].transform.FindChild("Icon").GetComponent<UISprite>().spriteName = "MailCubic";
					}
					else
					{
						mLstDayEventObj[i].transform.FindChild("Icon").GetComponent<UISprite>().spriteName = string.Empty;
					}

					mLstDayEventObj[i].transform.FindChild("Label_Number").GetComponent<UILabel>().text = "x" + userLoginEvent.reward.ToString();
				}

				// Slots below LoginDay get the Success stamp, so a LoginDay of 3 stamps slots 0, 1
				// and 2.
				if(i < toDay)
				{
					mLstDayEventObj[i].transform.FindChild("Success").gameObject.SetActive(true);
				}
				else
				{
					mLstDayEventObj[i].transform.FindChild("Success").gameObject.SetActive(false);
				}
			}
			else
			{
				// Slots with no table entry are hidden, so the calendar shows only as many days as
				// the table defines.
				mLstDayEventObj[i].SetActive(false);
			}
		}
	}

	
	public override void OnClick(GameObject go)
	{
		if(go.name == "DayEvent")
		{
			StopCoroutine("SetPosDesc");
			SetPosDesc(go);
		}

		base.OnClick(go);
	}
	
	void SetPosDesc(GameObject targetDay)
	{
		// Rebuilds the table id the same way SetLoginEvent does, using the index stored in the
		// slot's listener.
		int dayIndex		= targetDay.GetComponent<UIEventListenerSM>().Count;
		int eventIndex		= NetDataManager.Instance.userData.LoginType;

		int id				= dayIndex + 1;

		if(eventIndex == 2)
		{
			id = id + 100;
		}
		LoginEvent pCash	= DataLoader.m_LoginEventList.GetData(id);
		
		string strDesc		= string.Empty;

		// Item rewards show the entry's text alone. Other types add a space, the reward amount and
		// localized string 100430.
		if(pCash.eType == LoginEvent.E_TYPE.Item)
		{
			strDesc = pCash.txt;
		}
		else
		{
			strDesc = pCash.txt + " " + pCash.reward.ToString() + BiLocalization.Get(100430);
		}
		LoginDesc.transform.FindChild("Label").GetComponent<UILabel>().text = strDesc;

		// The box takes the slot's world x and y but keeps its own z.
		LoginDesc.transform.position = new Vector3(targetDay.transform.position.x, targetDay.transform.position.y, LoginDesc.transform.position.z);
		LoginDesc.SetActive(true);
		DescShow_time		= 0;
		DescShow			= true;
	}
	
	/// <summary>
	/// Closing this popup opens "EventUI" next, unless fouceOpen was set before it was destroyed.
	/// </summary>
	void OnDestroy()
	{
		if(!fouceOpen)
			BiSingleton<UIMgr>.Instance.OpenPopUp("EventUI", true);
	}
	
	
	#endregion
}
