/*
 * Shows end-of-match stats: each player's icon, grade, level, name and damage, plus a bar scaled
 * against the best damage on the same team. Init picks the battle or world-boss panel and collects
 * its numbered Equip and Status slots. Open then fills those slots from gamemanager.statsList and
 * animates each bar with a coroutine. Clan level labels are filled from NetDataManager.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text ;
using Net;

public class StatsUI: UIContainer 
{
	private StatsType mType; 

	private Transform mClanLv0;
	private Transform mClanLv1;
	
	/// <summary>
	/// Parallel lists: UpdateCtrl writes mEquipList[i] for every mStatusList[i] it fills, so both
	/// panels need matching Equip and Status numbering.
	/// </summary>
	private List<Transform> mEquipList = new List<Transform>();
	private List<Transform> mStatusList = new List<Transform>();
	
	private enum StatsType
	{
		Battle,
		WorldBoss,
	}
	
	public StatsUI()
		:base()
	{
	}
	
	public override void Init()
	{
		if(gamemanager.Instance.m_eGameMode == E_GAME_MODE.WORLDBOSS )
		{
			mType = StatsType.WorldBoss;
		}
		else
		{
			mType = StatsType.Battle;
		}
		SetBtn();
		InitCtrl();
	}

	public override void OnTranslation()
	{
		base.OnTranslation();
		transform.FindChild("Lab_Setting").GetComponent<UILabel>().text = BiLocalization.Get(201388);
	}
	
	public override void Open()
	{	
		UpdateCtrl();
		base.Open();
	}

	public override void Close()
	{
		StopCoroutine("SliderStart");
		base.Close();
	}

	public override void OnClick(GameObject go)
	{
		if (go.name == "Btn_Back")
		{			
			BiSingleton<UIMgr>.Instance.ClosePopUpPopUp(this);
		}
	}
	
	#region Ctrl 상속
	
	private void SetBtn()
	{
		Transform btn = transform.FindChild("Btn_Back");
		UIEventListenerSM.Get(btn.gameObject).onClick = OnClick;
	}

	private void InitCtrl()
	{
		mEquipList.Clear();
		mStatusList.Clear();
		
		string strFind = string.Empty;

		Transform player = transform.FindChild("Status_Prison");
		Transform worldboss = transform.FindChild("Status_WorldBoss");
		
		// If either panel is missing, both lists stay empty and UpdateCtrl fills no rows.
		if (player == null || worldboss == null)
			return;

		player.gameObject.SetActive(false);
		worldboss.gameObject.SetActive(false);

		Transform status;
		
		if (mType == StatsType.Battle)
		{
			player.gameObject.SetActive(true);
			status = player;
		}
		else 
		{
			worldboss.gameObject.SetActive(true);
			status = worldboss;
		}
		
			
		// Probes names Equip0, Status0 and upward up to childCount; a missing number is skipped,
		// so later slots move down one place in the lists.
		for (int i = 0; i < status.childCount; ++i)
		{		
			strFind = "Equip" + i;
			Transform equip = status.FindChild(strFind);
			if (equip != null) mEquipList.Add(equip);
			
			strFind = "Status" + i;
			Transform stats = status.FindChild(strFind);
			if (stats != null) mStatusList.Add(stats);
		}
		
		mClanLv0 = status.FindChild("ClanLv0");
		mClanLv1 = status.FindChild("ClanLv1");
		
		//--Setting	
		for(int i = 0; i < mEquipList.Count;++i)
		{
			mEquipList[i].FindChild("Texture").GetComponent<UITexture>().mainTexture = null;
			mEquipList[i].FindChild("Grade").GetComponent<UISprite>().spriteName = string.Empty;
		}
		
		for(int i = 0; i < mStatusList.Count; ++i)
		{
			// init
			mStatusList[i].FindChild("Lab_name").GetComponent<UILabel>().text = string.Empty;
			mStatusList[i].FindChild("Lab_Number").GetComponent<UILabel>().text = string.Empty;
			mStatusList[i].FindChild("Progress Bar").GetComponent<UISlider>().value = 0.0f;
		}
	}

	
	private void UpdateCtrl()
	{
		List<StatsData> blueList = new List<StatsData>();
		List<StatsData> redList = new List<StatsData>();
		
		// 팀 분리
		for (int i = 0; i < gamemanager.Instance.statsList.Count; ++i)
		{
			StatsData data = gamemanager.Instance.statsList[i];
			if (data != null)
			{
				if (data.team == E_TEAM.Blue)
				{
					blueList.Add(data);
				}
				else
				{
					// Any team other than Blue is treated as red.
					redList.Add(data);
				}
			}
		}

		double blueMaxDamage = GetMaxDamage(blueList);
		double redMaxDamage = GetMaxDamage(redList);
		
		int halfCount = 0;
		// In BATTLE and CRUSADER the first half of the rows shows blue and the rest red; with 10
		// rows, rows 0 to 4 are blue and 5 to 9 are red. In other modes every row is blue and red
		// players are not shown.
		if (gamemanager.Instance.m_eGameMode == E_GAME_MODE.BATTLE || gamemanager.Instance.m_eGameMode == E_GAME_MODE.CRUSADER)
		{
			halfCount = mStatusList.Count / 2;
		}
		else
		{
			halfCount = mStatusList.Count;
		}

		int iB = 0, iR = 0;
		
		for (int i = 0; i < mStatusList.Count; ++i)
		{
			StatsData data = null;
			
			if (i < halfCount)
			{
				if (iB < blueList.Count)
				{
					data = blueList[iB];
					iB++;
				}
			}
			else
			{
				if (iR < redList.Count)
				{
					data = redList[iR];
					iR++;
				}
			}

			// A row with no player left keeps the blank state set by InitCtrl.
			if (data != null)
			{
					
				Texture texture = LoadTexture("Icon/" + data.iconname);
				
				string strSpriteName = gamemanager.Instance.GetSpriteNameByGrade(data.grade);
				
				string strMessage = new StringBuilder().AppendFormat("Lv {0} {1}", data.level, data.name).ToString();
				// Convert.ToUInt64 rounds the damage to the nearest whole number for the label.
				ulong damage = Convert.ToUInt64(data.damage);
				string strNumber = new StringBuilder().AppendFormat("{0}", damage).ToString();
				// Scales against the team's best damage, for example 300 of 1200 gives 0.25. When
				// both are zero the division gives NaN, which becomes 0.
				double fResult = (data.team == E_TEAM.Blue) ? data.damage / blueMaxDamage : data.damage / redMaxDamage;
				if (double.IsNaN(fResult) || double.IsInfinity(fResult))
					fResult = 0.0;
				float fValue = Convert.ToSingle(fResult);
				
				mEquipList[i].FindChild("Texture").GetComponent<UITexture>().mainTexture = texture;
				mEquipList[i].FindChild("Grade").GetComponent<UISprite>().spriteName = strSpriteName;
				
				mStatusList[i].FindChild("Lab_name").GetComponent<UILabel>().text = strMessage;
				mStatusList[i].FindChild("Lab_Number").GetComponent<UILabel>().text = strNumber;
				mStatusList[i].FindChild("Progress Bar").GetComponent<UISlider>().value = 0.0f;
				StartCoroutine(SliderStart(i, fValue));
				
			}
		}
		
		// Clan Lv
		if (mClanLv0 != null)
		{
			string strClan = string.Empty;
			strClan = new StringBuilder().AppendFormat("Clan Lv {0} {1}", NetDataManager.Instance.userData.ClanLV.ToString(), NetDataManager.Instance.userData.NickName).ToString();
			mClanLv0.GetComponent<UILabel>().text = strClan;		 
		}
		// The second clan label is filled only in BATTLE mode.
		if (mClanLv1 != null && gamemanager.Instance.m_eGameMode == E_GAME_MODE.BATTLE)
		{
			BattleData bd = NetDataManager.Instance.battleData;
			
			string strClan = string.Empty;
			strClan = new StringBuilder().AppendFormat("Clan Lv {0} {1}", bd.AccountLV.ToString(), bd.CName).ToString();
			mClanLv1.GetComponent<UILabel>().text = strClan;
		}
	}
	
	private double GetMaxDamage(List<StatsData> list)
	{
		// Starts at zero, so an empty team gives 0 and damage from UpdateCtrl then gives NaN or
		// infinity, which the caller treats as 0.
		double result = 0.0f;

		for (int i = 0; i < list.Count; ++i)
		{
			StatsData data = list[i];
			if (result < data.damage)
				result = data.damage;
		}

		return result;
	}
	
	/// <summary>
	/// Reads the bar's current value every frame and adds 0.05 until it reaches maxvalue, then sets
	/// it exactly. A target of 0.25 takes five frames, and a target of 0 stops on the first step.
	/// </summary>
	private IEnumerator SliderStart(int index, float maxvalue)
	{
		while(true)
		{
			// Yields before the first step, so the bar shows 0 for one frame after UpdateCtrl
			// resets it.
			yield return null;
			float curvalue = mStatusList[index].FindChild("Progress Bar").GetComponent<UISlider>().value;
			curvalue += 0.05f;
			if(curvalue >= maxvalue)
			{
				curvalue = maxvalue;
				mStatusList[index].FindChild("Progress Bar").GetComponent<UISlider>().value = curvalue;
				break;
			}
			mStatusList[index].FindChild("Progress Bar").GetComponent<UISlider>().value = curvalue;
		}
	}
	
	#endregion
}
