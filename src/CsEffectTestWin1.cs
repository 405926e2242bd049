using UnityEngine;

/// <summary>
/// Its button reactivates EffectTestWin0 under "Main" and hides this window.
/// </summary>
public class CsEffectTestWin1 : MonoBehaviour {

    public GameObject btnClose;
    Animator anim;


    // Use this for initialization
    void Start () {
        CloseWindow();
        anim = GetComponent<Animator>();
        
    }
	
	// Update is called once per frame
	void Update () {
	}

    public void FadeOutWin(GameObject go)
    {
        // 최초 시작 씬의 윈도우를 활성화 합니다.
        GameObject.Find("Main").transform.FindChild("EffectTestWin0").gameObject.SetActive(true);
        // 현재 창 비활성화.
        gameObject.SetActive(false); 
    }

    public void CloseWin()
    { 
    }
    
    public void CloseWindow()
    {
        // 버튼을 누르면 창을 닫습니다.
        UIEventListener.Get(btnClose).onClick += FadeOutWin;
    }
}
