using UnityEngine;

/// <summary>
/// Shown first; its button plays the wipe and hands over to EffectTestWin1, which must already
/// exist under "Main" or the lookup throws.
/// </summary>
public class CsEffectTestWin0 : MonoBehaviour {

    public GameObject btnOpen;

    // Use this for initialization
    void Start ()
    {     
        OpenWindow();
    }
    
    // Update is called once per frame
    void Update () {
	
	}

    public void TestFunction(GameObject go)
    {
        // 화면 페이드 아웃 효과 만들기.
        MakeWipe();
        // 다음 씬이벤트에 들어가줍니다.
        GameObject.Find("Main").transform.FindChild("EffectTestWin1").gameObject.SetActive(true);
        // 현재 창을 닫음.
        gameObject.SetActive(false);
    }

    private void MakeWipe()
    {
        // 프리팹 불러오기.
        GameObject fadeEffect = Instantiate(Resources.Load("Prefabs/EffectTest/FadeEffect")) as GameObject;
    }
    
    /// <summary>
    /// 이벤트 리스너 생성함수
    /// </summary>
    public void OpenWindow()
    {
        // Adds a handler on each call, so calling again makes one click open twice.
        UIEventListener.Get(btnOpen).onClick += TestFunction;        
    }
    
}
