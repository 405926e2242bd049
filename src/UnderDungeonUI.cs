/*
 * A popup that lists the dungeon floors, shows the selected floor's enemy team, remaining enemy HP
 * and team buffs, and lets the player pick a floor, start a challenge, open the token shop or
 * refresh the dungeon. Opening it sends a list request. When the list answer arrives,
 * OnRecivePacket sets the current floor to the first uncleared one and calls Reset, which marks
 * slots cleared or locked, chooses the selected floor, fills the enemy cards through EnemySlotSet
 * and scrolls to that floor. A refresh answer sets isRefresh and asks for the list again, so that
 * list answer also puts the stored selection back to floor 1. Init must run before Reset, because
 * BtnSet fills the slot lists that the other methods index. The methods share state through
 * NetDataManager's CurrentDungeonFloor and SelectDungeonFloor and through gamemanager's
 * SelectUnderDungeonFloorInfo.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using System;
using Net;
using System.Text;

public class UnderDungeonUI : GamePopupUI
{
 	/// <summary>
 	/// Enemy cards found under Status/Card, in name order. Card index i shows the team's petCode[i]
 	/// and the HP field Enemy(i+1)HP.
 	/// </summary>
 	private List<GameObject> mEnemySlot = new List<GameObject>();
	/// <summary>
	/// Floor slots in order, where index equals floor minus one. Reset, Scroll_Dungeon and
	/// onSelectDungeon all rely on this mapping.
	/// </summary>
	private List<GameObject> mDungeonSlot = new List<GameObject>();
	/// <summary>
	/// When true, Reset restores the floor saved under "SelectDungeonFloor" instead of selecting
	/// the current floor.
	/// </summary>
	public bool mDirectOpen = false;

	/// <summary>
	/// Added once in Init. It stays null if Prison/ListPanel is absent, and Scroll_Dungeon then
	/// does nothing.
	/// </summary>
	UICenterOnChild centerChild;
	/// <summary>
	/// Set by a refresh answer so that list answers also store floor 1 as the saved selection.
	/// </summary>
	bool isRefresh = false;
	static Dictionary<string, int> sz;

	/// <summary>
	/// The reply is handled in OnRecivePacket, which then reads
	/// NetDataManager.Instance.underDungeonFloorList.
	/// </summary>
	public void RequestGetDungeonInfoList()
	{
		Net.PacketPrisonGetListReq packet = new Net.PacketPrisonGetListReq();
		Networker.Instance.mIOCPClient.send(packet, false);
	}

	public override void Init()
	{
		if(transform.FindChild("Prison/ListPanel") != null)
		{
			// The null check stops repeated Init calls from adding a second UICenterOnChild to the
			// same panel.
			if(centerChild == null)
			{
				centerChild = transform.FindChild("Prison/ListPanel").gameObject.AddComponent<UICenterOnChild>();
				centerChild.Recenter ();
			}
		}

		// BtnSet clears and rebuilds both slot lists and their click handlers on each Init.
		BtnSet ();
		base.Init ();
	}

	public override void OnTranslation ()
	{
		if(transform.FindChild("Title/Label") != null)
		{
			transform.FindChild("Title/Label").GetComponent<UILabel>().text = BiLocalization.Get(101044);
		}
		transform.FindChild("Asset/Dialbox/Label").GetComponent<UILabel>().text = BiLocalization.Get(100889);

		// Each level label is the floor number followed by the same localized text, so Prison0
		// gets 1 and Prison9 gets 10. The lookups are dereferenced at once, so each of these
		// children must exist.
		transform.FindChild("Prison/ListPanel/Prison0/Lab_Level").GetComponent<UILabel>().text = new System.Text.StringBuilder().AppendFormat("{0}{1}", 1, BiLocalization.Get(201233)).ToString();
		transform.FindChild("Prison/ListPanel/Prison1/Lab_Level").GetComponent<UILabel>().text = new System.Text.StringBuilder().AppendFormat("{0}{1}", 2, BiLocalization.Get(201233)).ToString();
		transform.FindChild("Prison/ListPanel/Prison2/Lab_Level").GetComponent<UILabel>().text = new System.Text.StringBuilder().AppendFormat("{0}{1}", 3, BiLocalization.Get(201233)).ToString();
		transform.FindChild("Prison/ListPanel/Prison3/Lab_Level").GetComponent<UILabel>().text = new System.Text.StringBuilder().AppendFormat("{0}{1}", 4, BiLocalization.Get(201233)).ToString();
		transform.FindChild("Prison/ListPanel/Prison4/Lab_Level").GetComponent<UILabel>().text = new System.Text.StringBuilder().AppendFormat("{0}{1}", 5, BiLocalization.Get(201233)).ToString();
		transform.FindChild("Prison/ListPanel/Prison5/Lab_Level").GetComponent<UILabel>().text = new System.Text.StringBuilder().AppendFormat("{0}{1}", 6, BiLocalization.Get(201233)).ToString();
		transform.FindChild("Prison/ListPanel/Prison6/Lab_Level").GetComponent<UILabel>().text = new System.Text.StringBuilder().AppendFormat("{0}{1}", 7, BiLocalization.Get(201233)).ToString();
		transform.FindChild("Prison/ListPanel/Prison7/Lab_Level").GetComponent<UILabel>().text = new System.Text.StringBuilder().AppendFormat("{0}{1}", 8, BiLocalization.Get(201233)).ToString();
		transform.FindChild("Prison/ListPanel/Prison8/Lab_Level").GetComponent<UILabel>().text = new System.Text.StringBuilder().AppendFormat("{0}{1}", 9, BiLocalization.Get(201233)).ToString();
		transform.FindChild("Prison/ListPanel/Prison9/Lab_Level").GetComponent<UILabel>().text = new System.Text.StringBuilder().AppendFormat("{0}{1}", 10, BiLocalization.Get(201233)).ToString();

		transform.FindChild("Status/Btn_Refresh/Lab_Refresh").GetComponent<UILabel>().text = BiLocalization.Get(101074);
		transform.FindChild("Status/Btn_Token/Lab_Change").GetComponent<UILabel>().text = BiLocalization.Get(201230);
		transform.FindChild("Status/Btn_Start/Lab_Challenge").GetComponent<UILabel>().text = BiLocalization.Get(101073);		
	}
	
	private void BtnSet()
	{
		GameObject asset = (transform.FindChild("Asset").gameObject);
		SetChildBtn(asset);
		
		Transform gem = transform.FindChild("Asset/Gem/GemButton");
		Transform gold = transform.FindChild("Asset/Gold/GoldButton");

		// The switch in OnClick has no case for these button names, so clicks on them only reach
		// base.OnClick.
		UIEventListenerSM.Get(gem.gameObject).onClick = OnClick;
		UIEventListenerSM.Get(gold.gameObject).onClick = OnClick;

		GameObject status = transform.FindChild("Status").gameObject;
		SetChildBtn(status);

		Transform enemyStatus = transform.FindChild("Status/Card");
		mEnemySlot.Clear();
		// The loop is bounded by childCount but looks children up by name, so cards must be named
		// Card0, Card1 and so on. With five children named Card0 to Card4 it yields five slots,
		// and a name that is not found is skipped.
		for(int i = 0; i < enemyStatus.childCount; i++)
		{
			if(enemyStatus.FindChild("Card" + i) != null)
			{
				GameObject card = enemyStatus.FindChild("Card" + i).gameObject;
				mEnemySlot.Add(card);
			}
		}

		Transform dungeonList = transform.FindChild("Prison/ListPanel");
		mDungeonSlot.Clear();
		for(int i = 0; i < dungeonList.childCount; i++)
		{
			if(dungeonList.FindChild("Prison" + i) != null)
			{
				GameObject prison = dungeonList.FindChild("Prison" + i).gameObject;
				// Count holds the slot index, but onSelectDungeon finds the floor by searching
				// mDungeonSlot instead.
				UIEventListenerSM.Get(prison).onClick = onSelectDungeon;
				UIEventListenerSM.Get(prison).Count = i;
				
				mDungeonSlot.Add(prison);
			}
		}
	}

	public override void Open()
	{
		RequestGetDungeonInfoList ();
		base.Open ();
	}

 	public  override void Reset()
	{
		for(int i = 0; i < mDungeonSlot.Count; i++)
		{
			mDungeonSlot[i].transform.FindChild("Clear").gameObject.SetActive(false);
			mDungeonSlot[i].transform.FindChild("Lock").gameObject.SetActive(true);
			
			mDungeonSlot[i].transform.FindChild("Box_Prison").GetComponent<UISprite>().spriteName = "Box_Prison";
			
			// Floors are 1-based, so slot i is floor i+1. With current floor 4, slots 0 to 2 show
			// Clear, slot 3 is unlocked and slots 4 to 9 stay locked.
			if(i + 1 < NetDataManager.Instance.CurrentDungeonFloor)
			{
				mDungeonSlot[i].transform.FindChild("Clear").gameObject.SetActive(true);
				mDungeonSlot[i].transform.FindChild("Lock").gameObject.SetActive(false);
			}
			else if(i + 1 == NetDataManager.Instance.CurrentDungeonFloor)
			{
				mDungeonSlot[i].transform.FindChild("Lock").gameObject.SetActive(false);
			}
		}

		if(mDirectOpen)
		{
			// The saved floor is used without clamping, so it must lie between 1 and
			// mDungeonSlot.Count for the index below.
			NetDataManager.Instance.SelectDungeonFloor = BiUtil.GetInt("SelectDungeonFloor", 1);
			EnemySlotSet(NetDataManager.Instance.SelectDungeonFloor);
			StartCoroutine(Scroll_Dungeon(NetDataManager.Instance.SelectDungeonFloor));
			
			mDungeonSlot[NetDataManager.Instance.SelectDungeonFloor - 1].transform.FindChild("Box_Prison").GetComponent<UISprite>().spriteName = "Box_Prison-Screen";
		}
		else
		{
			// Min caps the one-past-last value: with ten slots and every floor cleared, current is
			// 11 and floor becomes 10.
			int floor = Mathf.Min(NetDataManager.Instance.CurrentDungeonFloor, mDungeonSlot.Count);
			NetDataManager.Instance.SelectDungeonFloor = floor;
			EnemySlotSet(floor);
			StartCoroutine(Scroll_Dungeon(floor));
			
			mDungeonSlot[floor - 1].transform.FindChild("Box_Prison").GetComponent<UISprite>().spriteName = "Box_Prison-Screen";
		}
		base.Reset ();
	}


	public	override void OnRecivePacket(int packet)
	{
		if(Net.PacketPrisonRefreshAns.getid() == packet)
		{
			isRefresh = true;
			RequestGetDungeonInfoList();
		}
		else if (Net.PacketPrisonGetListAns.getid() == packet)
		{
			if(isRefresh)
			{
				// Only the refresh path also saves floor 1, so a later direct open starts from the
				// first floor.
				NetDataManager.Instance.SelectDungeonFloor = 1;
				BiUtil.SetInt("SelectDungeonFloor", NetDataManager.Instance.SelectDungeonFloor);
				NetDataManager.Instance.CurrentDungeonFloor = 1;
				// The scan stops at the first uncleared entry and uses its 1-based position. With
				// an empty list the current floor stays 1.
				for(int i = 0; i < NetDataManager.Instance.underDungeonFloorList.Length; i++)
				{
					if(NetDataManager.Instance.underDungeonFloorList[i].Cleared == 0)
					{
						NetDataManager.Instance.CurrentDungeonFloor = i + 1;
						break;
					}
					else if(i == NetDataManager.Instance.underDungeonFloorList.Length-1 && NetDataManager.Instance.underDungeonFloorList[i].Cleared == 1)
					{
						// When every floor is cleared, the current floor becomes one past the
						// last. With ten floors that gives 11, which Reset limits to the last
						// slot when it selects and scrolls.
						NetDataManager.Instance.CurrentDungeonFloor = i + 1 + 1;
					}
				}
				Reset ();
			}
			else
			{
				// Same scan as the refresh path, but the saved selection is left untouched.
				NetDataManager.Instance.CurrentDungeonFloor = 1;
				
				for(int i = 0; i < NetDataManager.Instance.underDungeonFloorList.Length; i++)
				{
					if(NetDataManager.Instance.underDungeonFloorList[i].Cleared == 0)
					{
						NetDataManager.Instance.CurrentDungeonFloor = i + 1;
						break;
					}
					else if(i == NetDataManager.Instance.underDungeonFloorList.Length-1 && NetDataManager.Instance.underDungeonFloorList[i].Cleared == 1)
					{
						NetDataManager.Instance.CurrentDungeonFloor = i + 1+1;
					}
				}
				Reset ();
			}
		}
	base.OnRecivePacket(packet);
	}

	public	override void OnClick(GameObject go)
	{
		switch(go.name)
		{
		case "Btn_Start":

			// Start does nothing if EnemySlotSet has never matched a floor entry.
			if(gamemanager.Instance.SelectUnderDungeonFloorInfo != null)
			{
				// A selected floor below the current one has already been cleared, so it gets a
				// message. Only the current floor reaches the form. With current 3, selecting 3
				// opens UnderDgFormUI and selecting 2 shows the popup. When all ten floors are
				// cleared, current is 11 and every floor shows the popup.
				if(NetDataManager.Instance.SelectDungeonFloor < NetDataManager.Instance.CurrentDungeonFloor)
				{
					BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100172), null);
				}
				else
				{
					// Saved so that a later open with mDirectOpen restores this floor.
					BiUtil.SetInt("SelectDungeonFloor", NetDataManager.Instance.SelectDungeonFloor);
					BiSingleton<UIMgr>.Instance.OpenPopUp("UnderDgFormUI", true);
				}
			}
			break;
		case "Btn_Token":
			TokenShopUI tokenShop = BiSingleton<UIMgr>.Instance.OpenPopUp("TokenShopUI", true) as TokenShopUI;
			// shopType is set before InitList so that the list is built for that type.
			tokenShop.shopType = 5;
			tokenShop.InitList();
			break;
		case "Btn_Refresh":
			// 0 asks to confirm a free refresh, 1 asks to confirm a paid one, and 2 only shows a
			// message. Any other value does nothing here.
			if(NetDataManager.Instance.CanunderDungeonRefresh == 0)
			{
				BiSingleton<UIMgr>.Instance.OpenOKCancelPopup(BiLocalization.Get(100284), UnderDungeonFreeRefresh);
			}
			else if(NetDataManager.Instance.CanunderDungeonRefresh == 1)
			{
				BiSingleton<UIMgr>.Instance.OpenOKCancelPopup(BiLocalization.Get(100285), UnderDungeonRefresh);
			}
			else if(NetDataManager.Instance.CanunderDungeonRefresh == 2)
			{
				BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100286), null);
			}
			break;
		}
		base.OnClick(go);
	}

	//slot status set
	private void EnemySlotSet(int floor)
	{
		// If no entry has a FloorIDX equal to floor, EnemyCode stays 1000 and
		// SelectUnderDungeonFloorInfo keeps the value it held before.
		int EnemyCode = 1000;

		for(int i = 0; i < NetDataManager.Instance.underDungeonFloorList.Length; i++)
		{
			if(NetDataManager.Instance.underDungeonFloorList[i].FloorIDX == floor)
			{
				gamemanager.Instance.SelectUnderDungeonFloorInfo = NetDataManager.Instance.underDungeonFloorList[i];
				EnemyCode = gamemanager.Instance.SelectUnderDungeonFloorInfo.EnemyCode;
				break;
			}
		}

		Net.UnderDungeonFloorList underList = gamemanager.Instance.SelectUnderDungeonFloorInfo;
		TeamData teamData = DataLoader.m_DungeonTeamData.GetData (EnemyCode);

		// When either lookup is null, nothing below runs and the labels keep their earlier text.
		if(underList != null && teamData != null)
		{
			Transform label = transform.FindChild ("Status/Label");

			label.FindChild("Lab_Rank").GetComponent<UILabel>().text = teamData.teamName;
			label.FindChild("Lab_Rank").GetComponent<UILabel>().overflowMethod = UILabel.Overflow.ShrinkContent;

			for(int i = 0; i < mEnemySlot.Count; i++)
			{
				GameObject slot = mEnemySlot[i];
				UITexture enemyTexture = slot.transform.FindChild("Item1/Texture").GetComponent<UITexture>();

				// Each card is first reset to an empty name and NoneIcon, so cards beyond the team
				// size show as empty.
				slot.transform.FindChild("Lab_Name").GetComponent<UILabel>().text = string.Empty;
				enemyTexture.mainTexture = LoadTexture("Icon/" + "NoneIcon");
				enemyTexture.color = Color.white;

				if(teamData.petCode.Count <= i)
					continue;
				
				PetData query = DataLoader.m_PetDataList.GetData(teamData.petCode[i]);
				if(query == null)
					continue;
				
				slot.transform.FindChild("Lab_Name").GetComponent<UILabel>().text = BiSingleton<UIMgr>.Instance.PartnerName( query.Name);
				enemyTexture.mainTexture = LoadTexture("Icon/" + query.iconFileName);
		
				float HP = 0f;
				// The HP field is divided by 100 to give a slider fraction, so 75 gives 0.75. Only
				// indices 0 to 4 have cases, so any later card keeps HP 0.
				switch(i)
				{
				case 0:
					HP = underList.Enemy1HP / 100f;
					break;
				case 1:
					HP = underList.Enemy2HP / 100f;
					break;
				case 2:
					HP = underList.Enemy3HP / 100f;
					break;
				case 3:
					HP = underList.Enemy4HP / 100f;
					break;
				case 4:
					HP = underList.Enemy5HP / 100f;
					break;
				}

				// A positive value sets the bar, capped at 1, and keeps the icon white. Zero or
				// less empties the bar and dims the icon to dark gray (41/255 per channel).
				if(HP > 0f)
				{
					if(slot.transform.FindChild("Bar") != null)
					{
						slot.transform.FindChild("Bar").GetComponent<UISlider>().value = HP >= 1f ? 1f : HP;
					}
					enemyTexture.color = Color.white;
				}
				else
				{
					HP = 0f;
					if(slot.transform.FindChild("Bar") != null)
					{
						slot.transform.FindChild("Bar").GetComponent<UISlider>().value = HP >= 1f ? 1f : HP;

					}
					enemyTexture.color = new Color(41f / 255f, 41f / 255f, 41f / 255f);
				}
			}

			label.FindChild("Lab_RankNum").GetComponent<UILabel>().text = underList.EnemyLV.ToString();

			// default string
			string strBuf = string.Empty;
		
			// Five buff codes are looked up and any that are not found are skipped. Each found
			// buff adds a "name - desc" line. For example, if only buffs 1 and 3 exist, the status
			// shows two lines separated by one newline.
			TeamBuffData teamBuff = DataLoader.m_DungeonTeamBuffData.GetData(underList.BuffCode1);
			TeamBuffData teamBuff2 = DataLoader.m_DungeonTeamBuffData.GetData(underList.BuffCode2);
			TeamBuffData teamBuff3 = DataLoader.m_DungeonTeamBuffData.GetData(underList.BuffCode3);
			TeamBuffData teamBuff4 = DataLoader.m_DungeonTeamBuffData.GetData(underList.BuffCode4);
			TeamBuffData teamBuff5 = DataLoader.m_DungeonTeamBuffData.GetData(underList.BuffCode5);

			if(teamBuff != null)
			{
				if(string.IsNullOrEmpty(strBuf))
				{
					strBuf += teamBuff.teamBuffName + " - " + teamBuff.teamBuffDesc;
				}
				else
				{
					strBuf +=  "\n" + teamBuff.teamBuffName + " - " + teamBuff.teamBuffDesc;
				}
			}

			if(teamBuff2 != null)
			{
				if(string.IsNullOrEmpty(strBuf))
				{
					strBuf += teamBuff2.teamBuffName + " - " + teamBuff2.teamBuffDesc;
				}
				else
				{
					strBuf +=  "\n" + teamBuff2.teamBuffName + " - " + teamBuff2.teamBuffDesc;
				}
			}
			
			if(teamBuff3 != null)
			{
				if(string.IsNullOrEmpty(strBuf))
				{
					strBuf += teamBuff3.teamBuffName + " - " + teamBuff3.teamBuffDesc;
				}
				else
				{
					strBuf +=  "\n" + teamBuff3.teamBuffName + " - " + teamBuff3.teamBuffDesc;
				}
			}
			
			if(teamBuff4 != null)
			{
				if(string.IsNullOrEmpty(strBuf))
				{
					strBuf += teamBuff4.teamBuffName + " - " + teamBuff4.teamBuffDesc;
				}
				else
				{
					strBuf +=  "\n" + teamBuff4.teamBuffName + " - " + teamBuff4.teamBuffDesc;
				}
			}
			
			if(teamBuff5 != null)
			{
				if(string.IsNullOrEmpty(strBuf))
				{
					strBuf += teamBuff5.teamBuffName + " - " + teamBuff5.teamBuffDesc;
				}
				else
				{
					strBuf +=  "\n" + teamBuff5.teamBuffName + " - " + teamBuff5.teamBuffDesc;
				}
			}
			
			label.FindChild("Lab_Status").GetComponent<UILabel>().text = strBuf;
		}
	}

	/// <summary>
	/// Waits one frame and then centers the list on the given floor. The floor must be between 1
	/// and mDungeonSlot.Count.
	/// </summary>
	public	System.Collections.IEnumerator Scroll_Dungeon(int floor)
	{
		yield return null;
		
		if(centerChild != null)
		{
			centerChild.CenterOn(mDungeonSlot[floor - 1].transform);
		}
	}

	//unDungeon Refresh
	private void UnderDungeonFreeRefresh(OkPopupUI.Button button)
	{
		if (button == OkPopupUI.Button.OK)
		{
			// Sends flag 0 with cost 0. The PacketPrisonRefreshAns reply leads to a new list
			// request in OnRecivePacket.
			PacketPrisonRefreshReq packet = new PacketPrisonRefreshReq();
			packet.Refreashflag = 0;
			packet.iCostCubic = 0;
			Networker.Instance.mIOCPClient.send(packet, false);
		}
	}
	//unDungeon paid Refresh
	private void UnderDungeonRefresh(OkPopupUI.Button button)
	{
		if (button == OkPopupUI.Button.OK)
		{
			// Same request as the free refresh, but with flag 1 and cost 100.
			PacketPrisonRefreshReq packet = new PacketPrisonRefreshReq();
			packet.Refreashflag = 1;
			packet.iCostCubic = 100;
			Networker.Instance.mIOCPClient.send(packet, false);
		}
	}

	public void onSelectDungeon(GameObject Obj)
	{
		// Becomes the 1-based floor of the clicked slot.
		int count = 0;
		for(int i = 0; i < mDungeonSlot.Count; i++)
		{
			if(mDungeonSlot[i] == Obj)
			{
				count = i + 1;
			}
		}
	
		// Any floor up to the current one can be selected, including cleared ones. With current 4,
		// clicking Prison5 (floor 6) shows the locked message instead.
		if(NetDataManager.Instance.CurrentDungeonFloor >= count)
		{
			for(int i = 0; i < mDungeonSlot.Count; i++)
			{
				// All highlights are cleared first so that only the newly chosen slot shows
				// Box_Prison-Screen.
				mDungeonSlot[i].transform.FindChild("Box_Prison").GetComponent<UISprite>().spriteName = "Box_Prison";
			}

			NetDataManager.Instance.SelectDungeonFloor = count;
			EnemySlotSet(count);

			mDungeonSlot[count - 1].transform.FindChild("Box_Prison").GetComponent<UISprite>().spriteName = "Box_Prison-Screen";
		}
		else
		{
			BiSingleton<UIMgr>.Instance.OpenOKPopup(BiLocalization.Get(100287), null);
		}
	}

	public override void OnUserInfoReset()
	{
		// The Dpoint value is shown as the token count.
		string DungeonToken = NetDataManager.Instance.userData.Dpoint.ToString();
		transform.FindChild ("Status/Token/Label").GetComponent<UILabel> ().text = DungeonToken;

		string refreshLabel = BiLocalization.Get(101074);
		// The refresh label follows the same state as Btn_Refresh: 0 and 1 each get their own text
		// and any other value gets a third. The initial 101074 text is always replaced.
		switch(NetDataManager.Instance.CanunderDungeonRefresh)
		{
		case 0:
			refreshLabel = BiLocalization.Get(201242);
			break;
		case 1:
			refreshLabel = BiLocalization.Get(201243);
			break;
		default:
			refreshLabel = BiLocalization.Get(201244);
			break;
		}
		transform.FindChild("Status/Btn_Refresh/Lab_Refresh").GetComponent<UILabel>().text = refreshLabel;

		base.OnUserInfoReset ();
	}
}
