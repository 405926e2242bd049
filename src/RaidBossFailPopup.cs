/*
 * Shows the raid-boss failure screen, filling the boss HP bar and per-player damage rows from the
 * last raid-boss damage answer held in NetDataManager. Init stores this popup's GameObject in the
 * static go, and the static ResetBossHp depends on it. The retry and exit buttons share firstExit,
 * so the exit request is sent only once when a player retries and then leaves. Leaving through
 * Btn_Result first asks for confirmation, then sends the exit request and ends the game state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Net;

public class RaidBossFailPopup : UIContainer 
{	
	public static GameObject go;
	/// <summary>
	/// Cleared by ReTry after it sends the exit request; the Btn_Result1 branch checks it so a
	/// later exit does not send a second request.
	/// </summary>
	private bool firstExit = true;
	
	public RaidBossFailPopup() 
		: base()
	{

	}		
	
	public override void Init()
	{
		// Must run before ResetDamageRateRank and ResetBossHp, which both look up children through
		// the static go.
		go = this.gameObject;
		SetBtn();
		ResetDamageRateRank();
		MonsterData re = DataLoader.m_MonsterDataList.GetData(gamemanager.Instance.raidbossid);
		if(go.transform.FindChild("Status/Lab_Boss") != null)
		{
			go.transform.FindChild("Status/Lab_Boss").GetComponent<UILabel>().text = re.name;
		}
	}
	public override void OnTranslation()
	{
		transform.FindChild("Status/Lab_QuestSuccess").GetComponent<UILabel>().text = BiLocalization.Get(201289);
		transform.FindChild("Status/Lab_Damage").GetComponent<UILabel>().text = BiLocalization.Get(100627);
		transform.FindChild("Btn_Result/Label").GetComponent<UILabel>().text = BiLocalization.Get(201239);
		
		base.OnTranslation();
	}

	/// <summary>
	/// Returning false keeps the generic close path from dismissing the popup, so the buttons are
	/// the only way out.
	/// </summary>
	public override bool IsCloseEnable()
	{ return false ; }
	
	public override void Open()
	{
		AniStart();
		base.Open();
	}
	
	#region Ctrl 상속
	
	private void SetBtn()
	{
		Transform btn = transform.FindChild("Btn_Result");
		UIEventListenerSM.Get(btn.gameObject).onClick = OnClick;
	}
	
	private void AniStart()
	{
		StartCoroutine(anidelay());
	}
	/// <summary>
	/// Waits five seconds after Open before playing the sound, and only once per Open.
	/// </summary>
	IEnumerator anidelay()
	{
		yield return new WaitForSeconds(5.0f);
		BiSingleton<SoundManager>.Instance.Play(6006);
	}

	public override void OnClick( GameObject go )
	{
		if (go.name == "Btn_Result")
		{
			// The exit is not immediate: OkPopGoBack runs onQuestFail only when the player
			// confirms with OK.
			BiSingleton<UIMgr>.Instance.OpenOKCancelPopup(BiLocalization.Get(100570), OkPopGoBack);
		}

		if(go.name == "Btn_Result1")
		{
			// In tutorial mode at step 13 the tutorial state is advanced, and no exit packet is
			// sent, because the next check needs tutorial mode to be off.
			if(TutorialManager.Instance.bTutorialMode&&TutorialManager.Instance.Step==13)
				TutorialManager.Instance.SendFINISHED_thisState();
			if(!TutorialManager.Instance.bTutorialMode&&firstExit)
			{
				PacketRaidBossExitReq pkt = new PacketRaidBossExitReq ();				
				Networker.Instance.mIOCPClient.send(pkt);
			}
			DungeonManager.SetGameState(E_GAME_STATE.End);
		}
		else if(go.name == "Btn_Result0")
		{
			ReTry();
		}
	}

	void ReTry()
	{
		if(firstExit)
		{
			firstExit = false;
			PacketRaidBossExitReq pkt = new PacketRaidBossExitReq ();				
			Networker.Instance.mIOCPClient.send(pkt);
		}
		UIContainer uic = BiSingleton<UIMgr>.Instance.OpenPopupPopup("RaidMatchingPopup");
	}
	private void OkPopGoBack(OkPopupUI.Button button)
	{
		// 확인
		if (button == OkPopupUI.Button.OK)
			onQuestFail();
	}
	public void onQuestFail()
	{

		// Does nothing when there is no game manager.
		if (!gamemanager.Instance) return;
		PacketRaidBossExitReq pkt = new PacketRaidBossExitReq (); 
		Networker.Instance.mIOCPClient.send(pkt);
		DungeonManager.SetGameState(E_GAME_STATE.End);
	}

		
	
	#endregion

	/// <summary>
	/// Static, so it works only after Init has set go.
	/// </summary>
	public static void ResetBossHp(Enemy enemy)
	{
		go.transform.FindChild("Status/Bar").GetComponent<UISlider>().value = enemy.m_hp/enemy.m_fullhp;
		go.transform.FindChild("Status/Lab_Boss").GetComponent<UILabel>().text = enemy.m_Data.name;
	}
	public void ResetDamageRateRank()
	{		
		// Blanks all four rows first, so rows with no entry in the answer stay empty.
		for(int j = 0; j < 4; j++)
		{
			string score = "Status/Rank" + j.ToString();
			go.transform.FindChild(score+"/Id").GetComponent<UILabel>().text = string.Empty;
			go.transform.FindChild(score+"/Score").GetComponent<UILabel>().text = string.Empty;
		}
		
		// Divides by the max HP cast to float to get a fraction, for example 2500 of 10000 gives
		// 0.25.
		go.transform.FindChild("Status/Bar").GetComponent<UISlider>().value = NetDataManager.Instance.m_PacketRaidBossGetDamageAns.BossHP/(float)gamemanager.Instance.raidbossMaxHp;
		for(int i = 0; i < NetDataManager.Instance.m_PacketRaidBossGetDamageAns.RBgetDamge.Length; i++)
		{
			string score = "Status/Rank" + i.ToString();
			if(NetDataManager.Instance.m_PacketRaidBossGetDamageAns.RBgetDamge[i].bLive == 1)
			{
				go.transform.FindChild(score+"/Id").GetComponent<UILabel>().text = NetDataManager.Instance.m_PacketRaidBossGetDamageAns.RBgetDamge[i].Nick;
				go.transform.FindChild(score+"/Score").GetComponent<UILabel>().text = NetDataManager.Instance.m_PacketRaidBossGetDamageAns.RBgetDamge[i].Damage.ToString();
			}
			else
			{
				go.transform.FindChild(score+"/Id").GetComponent<UILabel>().text = NetDataManager.Instance.m_PacketRaidBossGetDamageAns.RBgetDamge[i].Nick;
				go.transform.FindChild(score+"/Score").GetComponent<UILabel>().text = NetDataManager.Instance.m_PacketRaidBossGetDamageAns.RBgetDamge[i].Damage.ToString();
			}
		}
	}

	public override void OnRecivePacket(int packet)
	{
		if(PacketRaidBossGetDamageAns.getid() == packet)
		{
			// Redraws the bar and the rows whenever a new damage answer arrives while the popup is
			// open.
			ResetDamageRateRank();
		}
		base.OnRecivePacket (packet);
	}
	// Update is called once per frame
	void Update () 
	{
	}
}
