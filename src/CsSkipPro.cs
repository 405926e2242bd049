using UnityEngine;

public class CsSkipPro : MonoBehaviour
{	
	public GameObject btnSkip = null;
	// Use this for initialization
	void Start ()
	{
		BtnInit();
		DefaultLocalize(); 
	}

	void DefaultLocalize()
	{
		if(btnSkip != null)
		{
			UILabel ulabelSkip = btnSkip.transform.FindChild("Label").GetComponent<UILabel>();
			ulabelSkip.text = BiLocalization.Get(201178); // Skip
		}
	}


	void BtnInit()
	{
		if(btnSkip != null)
		{
			UIEventListener.Get(btnSkip).onClick += Btnfuntion;
		}
	}
	
	/// <summary>
	/// Setting step 1 in three places, the local prefs, the tutorial manager and the net data,
	/// makes the game start as though the tutorial were cleared; the lobby then loads with
	/// VillageMode added.
	/// </summary>
	void Btnfuntion(GameObject go)
	{
		TutorialManager.Instance.bTutorialMode = false;
		BiUtil.SetInt ("HavetoDo_TurorialStep", 1);	//게임 시작하자마자 클리어 한 상태로 넘어가기 위해서 step 1로 설정
		TutorialManager.Instance.Step = 1;
		NetDataManager.Instance.HavetoDo_TurorialStep = 1;//게임 시작하자마자 클리어 한 상태로 넘어가기 위해서 step 1로 설정
		// 모든 팝업을 닫는다
		BiSingleton<UIMgr>.Instance.CloseAllPopup();
        
		//튜토리얼 이후에도 계속 창이 꺼진 상태라 다시 켜주는 작업
		BiSingleton<UIMgr>.Instance.gameObject.SetActive(true);
		
		gamemanager.Instance.prevscene = "cback";
		gamemanager.Instance.addscene = "VillageMode";
		gamemanager.Instance.currentscene = "Lobby";
		
		loadingscene.StartLoad();
	}
}
