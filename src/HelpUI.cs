/*
 * Shows a help popup: a scrolling list of topic buttons and a matching set of explanation pages,
 * where choosing a button shows the page with the same index. BtnSet gathers the children named
 * "Help0", "Help1", … and "Explain0", "Explain1", …, renames them and stores each one's index in
 * its listener's Count. OnClick can then handle every topic button with one name and read the
 * index from Count. Open picks the starting topic from the name of the popup currently showing,
 * then highlights the button, shows the page and scrolls the list to it.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

// Help界面
// 存量UI，GamePopup
public class HelpUI : GamePopupUI
{
	/// <summary>
	/// Added at runtime by Init and stays null when "Btn_Help/ListPanel" is missing, in which case
	/// Scroll_Help does nothing.
	/// </summary>
	private UICenterOnChild centerChild;											// UICenterOnChild
	/// <summary>
	/// Topic buttons in the order they are found, so a list position matches the button's stored
	/// Count only when no "HelpN" number is skipped.
	/// </summary>
	private List<GameObject> mList = new List<GameObject>();						// 滑动目标
	
	/// <summary>
	/// Explanation pages, collected the same way as mList; RebuildPage indexes this list with the
	/// same topic number used for mList.
	/// </summary>
	private List<GameObject> mPage = new List<GameObject>();						// 页面

	#region -- UI初始化

	// Init
	public override void Init()
	{
		// 中心控件
		if (transform.FindChild("Btn_Help/ListPanel") != null && centerChild == null)
		{
			// The centerChild == null check means a second Init call does not add another
			// UICenterOnChild.
			centerChild = transform.FindChild("Btn_Help/ListPanel").gameObject.AddComponent<UICenterOnChild>();
			centerChild.isRecenter = false;
			centerChild.Recenter();
		}
		
		// 按钮
		BtnSet();
		
		base.Init();
	}
	
	// 按钮
	private void BtnSet()
	{
		// help
		var list = transform.FindChild("Btn_Help/ListPanel");
		mList.Clear();
		// Only indices below childCount are searched, so with 12 children the loop looks for Help0
		// to Help11.
		for (var i = 0; i < list.childCount; i++)
		{
			if (list.FindChild("Help" + i) != null)
			{
				var child = list.FindChild("Help" + i).gameObject;
				// After renaming, OnClick's "Help" case handles every topic button, and the Count
				// set below tells them apart.
				child.name = "Help";
				UIEventListenerSM.Get(child).onClick = OnClick;
				UIEventListenerSM.Get(child).Count = i;
				
				mList.Add(child);
			}
		}
		
		// 页面
		var page = transform.FindChild("Explain");
		mPage.Clear();
		for (var i = 0; i < page.childCount; i++)
		{
			if (page.FindChild("Explain" + i) != null)
			{
				var child = page.FindChild("Explain" + i).gameObject;
				// Pages get no onClick handler, so their Count is only a stored index.
				child.name = "Page";
				UIEventListenerSM.Get(child).Count = i;
				
				mPage.Add(child);
			}
		}

		// Back
		var back = transform.FindChild("Btn_Back");
		// The back button keeps its scene name "Btn_Back", which is the name OnClick matches.
		UIEventListenerSM.Get(back.gameObject).onClick = OnClick;
	}

	#endregion
	
	#region -- UI打开

	// 打开界面
	public override void Open()
	{
		// Stays 0 when no popup is current or when its name is not one of the cases below.
		int page = 0;
		
		if (BiSingleton<UIMgr>.Instance.currentPopup != null)
		{
			// Maps the name of the popup showing when help opens to a topic index from 0 to 11, so
			// these numbers must follow the order of the HelpN and ExplainN children.
			switch (BiSingleton<UIMgr>.Instance.currentPopup.gameObject.name)
			{
			case "EnchentPartnerUI":
				page = 0;
				break;
			case "EvolutionPartnerUI":
				page = 1;
				break;
			case "EnchentEquipUI":
				page = 2;
				break;
			case "EvolutionEquipUI":
				page = 3;
				break;
			case "NormalQuestUI":
				page = 4;
				break;
			case "EliteQuestUI":
				page = 5;
				break;
			case "ChallegeQuestUI":
				page = 6;
				break;
			case "BattleUI":
				page = 7;
				break;
			case "BaronQuestUI":
				page = 8;
				break;
			case "WorldBossUI":
				page = 9;
				break;
			case "UnderDungeonUI":
				page = 10;
				break;
			case "HallowUI":
				page = 11;
				break;
			default:
				page = 0;
				break;
			}
		}
		
		// 重建按钮选择
		RebuildSelect(page);
		
		// 重建页面
		RebuildPage(page);
		
		base.Open();
	}
	
	#endregion
	
	#region -- UI点击
	
	// 点击
	public override void OnClick(GameObject go)
	{
		// Read for every click, but only the "Help" case uses it.
		int count = UIEventListenerSM.Get(go).Count;
		
		switch (go.name)
		{
		case "Help":					// help
			// 重建按钮选择
			RebuildSelect(count);
			
			// 重建页面
			RebuildPage(count);
			break;

		case "Btn_Back":				// back
			BiSingleton<UIMgr>.Instance.ClosePopUpPopUp(this);
			break;
		}
	}
	
	#endregion
	
	#region -- UI翻译

	public override void OnTranslation()
	{
		var title = transform.FindChild("Lab_Setting");
		// Text comes from numeric localization IDs; several labels below join more than one entry
		// into a single string.
		title.GetComponent<UILabel>().text = BiLocalization.Get(201199);
		
		// 左侧按钮
		mList[0].transform.FindChild("Label").GetComponent<UILabel>().text = BiLocalization.Get(100847);
		// Reads fixed positions 0 to 11, so mList must hold at least twelve buttons, or this
		// method throws.
		mList[1].transform.FindChild("Label").GetComponent<UILabel>().text = BiLocalization.Get(100869);
		mList[2].transform.FindChild("Label").GetComponent<UILabel>().text = BiLocalization.Get(100841);
		mList[3].transform.FindChild("Label").GetComponent<UILabel>().text = BiLocalization.Get(100863);
		mList[4].transform.FindChild("Label").GetComponent<UILabel>().text = BiLocalization.Get(201290);
		mList[5].transform.FindChild("Label").GetComponent<UILabel>().text = BiLocalization.Get(100528);
		mList[6].transform.FindChild("Label").GetComponent<UILabel>().text = BiLocalization.Get(201291);
		mList[7].transform.FindChild("Label").GetComponent<UILabel>().text = BiLocalization.Get(100726);
		mList[8].transform.FindChild("Label").GetComponent<UILabel>().text = BiLocalization.Get(101043);
		mList[9].transform.FindChild("Label").GetComponent<UILabel>().text = BiLocalization.Get(100891);
		mList[10].transform.FindChild("Label").GetComponent<UILabel>().text = BiLocalization.Get(101044);
		mList[11].transform.FindChild("Label").GetComponent<UILabel>().text = BiLocalization.Get(100887);
		
		// 页面
		mPage[0].transform.FindChild("Word0").GetComponent<UILabel>().text = BiLocalization.Get(201275) + BiLocalization.Get(201276) + BiLocalization.Get(201277) + BiLocalization.Get(201278);
		mPage[0].transform.FindChild("Card/Card0/Sub_Name").GetComponent<UILabel>().text = BiLocalization.Get(100845);
		mPage[0].transform.FindChild("Card/Card1/Sub_Name").GetComponent<UILabel>().text = BiLocalization.Get(100844);
		mPage[0].transform.FindChild("Card/Card2/Sub_Name").GetComponent<UILabel>().text = BiLocalization.Get(201292);
		// Only pages 0 and 1 have a second text block, Word1.
		mPage[0].transform.FindChild("Word1").GetComponent<UILabel>().text = BiLocalization.Get(201279);
		mPage[0].transform.FindChild("Card/Card0/Sub_Name").GetComponent<UILabel>().text = BiLocalization.Get(100845);
		mPage[0].transform.FindChild("Card/Card1/Sub_Name").GetComponent<UILabel>().text = BiLocalization.Get(100844);
		mPage[0].transform.FindChild("Card/Card2/Sub_Name").GetComponent<UILabel>().text = BiLocalization.Get(201292);

		mPage[1].transform.FindChild("Word0").GetComponent<UILabel>().text = BiLocalization.Get(201280) + BiLocalization.Get(201281);
		mPage[1].transform.FindChild("Card/Card0/Sub_Name").GetComponent<UILabel>().text = BiLocalization.Get(201293);
		mPage[1].transform.FindChild("Card/Card1/Sub_Name").GetComponent<UILabel>().text = BiLocalization.Get(201134);
		mPage[1].transform.FindChild("Card/Card2/Sub_Name").GetComponent<UILabel>().text = BiLocalization.Get(100864);
		mPage[1].transform.FindChild("Word1").GetComponent<UILabel>().text = BiLocalization.Get(201282) + BiLocalization.Get(201283);
		mPage[1].transform.FindChild("Card/Card0/Sub_Name").GetComponent<UILabel>().text = BiLocalization.Get(201293);
		mPage[1].transform.FindChild("Card/Card1/Sub_Name").GetComponent<UILabel>().text = BiLocalization.Get(201134);
		mPage[1].transform.FindChild("Card/Card2/Sub_Name").GetComponent<UILabel>().text = BiLocalization.Get(100864);

		mPage[2].transform.FindChild("Word0").GetComponent<UILabel>().text = BiLocalization.Get(201284) + BiLocalization.Get(201285) + BiLocalization.Get(201286);
		mPage[2].transform.FindChild("Card/Card0/Sub_Name").GetComponent<UILabel>().text = BiLocalization.Get(100845);
		mPage[2].transform.FindChild("Card/Card1/Sub_Name").GetComponent<UILabel>().text = BiLocalization.Get(100844);
		mPage[2].transform.FindChild("Card/Card2/Sub_Name").GetComponent<UILabel>().text = BiLocalization.Get(201292);

		mPage[3].transform.FindChild("Word0").GetComponent<UILabel>().text = BiLocalization.Get(201287) + BiLocalization.Get(201288);
		mPage[3].transform.FindChild("Card/Card0/Sub_Name").GetComponent<UILabel>().text = BiLocalization.Get(201293);
		mPage[3].transform.FindChild("Card/Card1/Sub_Name").GetComponent<UILabel>().text = BiLocalization.Get(201134);
		mPage[3].transform.FindChild("Card/Card2/Sub_Name").GetComponent<UILabel>().text = BiLocalization.Get(100864);

		// Pages 4 to 11 set only Word0 and have no card labels.
		mPage[4].transform.FindChild("Word0").GetComponent<UILabel>().text = BiLocalization.Get(201332);
		
		mPage[5].transform.FindChild("Word0").GetComponent<UILabel>().text = BiLocalization.Get(201333) + BiLocalization.Get(201334);
		
		mPage[6].transform.FindChild("Word0").GetComponent<UILabel>().text = BiLocalization.Get(201335);
		
		mPage[7].transform.FindChild("Word0").GetComponent<UILabel>().text = BiLocalization.Get(201336) + BiLocalization.Get(201337) + BiLocalization.Get(201338);
		
		mPage[8].transform.FindChild("Word0").GetComponent<UILabel>().text = BiLocalization.Get(201339);
		
		mPage[9].transform.FindChild("Word0").GetComponent<UILabel>().text = BiLocalization.Get(201340) + BiLocalization.Get(201341);
		
		mPage[10].transform.FindChild("Word0").GetComponent<UILabel>().text = BiLocalization.Get(201342) + BiLocalization.Get(201343) + BiLocalization.Get(201344) + BiLocalization.Get(201345);
		
		mPage[11].transform.FindChild("Word0").GetComponent<UILabel>().text = BiLocalization.Get(201346) + BiLocalization.Get(201347);
	}
	
	#endregion
	
	#region -- UI重建
	
	// 重建页面
	private void RebuildPage(int page)
	{
		// Hides every page, then shows one; an index past the end, such as 12 with twelve pages,
		// leaves all pages hidden.
		for (var i = 0; i < mPage.Count; i++)
		{
			mPage[i].SetActive(false);
		}
		
		if (mPage.Count > page)
		{
			mPage[page].SetActive(true);
		}
	}
	
	// 重建按钮选择
	private void RebuildSelect(int page)
	{
		for (var i = 0; i < mList.Count; i++)
		{
			// The "Select" highlight child is optional; buttons without it are skipped.
			if (mList[i].transform.FindChild("Select") != null)
			{
				mList[i].transform.FindChild("Select").gameObject.SetActive(false);
			}
		}

		// An out-of-range index leaves every button unselected and does not scroll.
		if (mList.Count > page)
		{
			// 界面滚动
			StartCoroutine(Scroll_Help(page));
			
			if (mList[page].transform.FindChild("Select") != null)
			{
				mList[page].transform.FindChild("Select").gameObject.SetActive(true);
			}
		}
	}
	
	// 目标处于居中位置
	public IEnumerator Scroll_Help(int page)
	{
		// Waits one frame before centering the list.
		yield return null;

		if (centerChild != null)
		{
			// Keeps the centered button at least four entries from either end of the list. With 12
			// buttons the allowed range is 4 to 7, so page 1 becomes 4 and page 10 becomes 7.
			if (page < 4)
			{
				page = 4;
			}
			
			// Runs after the lower clamp, so when there are fewer than nine buttons it wins: with
			// 8 buttons, page 0 is first raised to 4 and then lowered to 3.
			if (page > mList.Count - 5)
			{
				page = mList.Count - 5;
			}
			
			centerChild.CenterOn(mList[page].transform);
		}
	}
	
	#endregion
}
