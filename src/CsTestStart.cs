using UnityEngine;

/// <summary>
/// Spawns both windows as children so the windows can find each other by name.
/// </summary>
public class CsTestStart : MonoBehaviour 
{

    public GameObject win0;
    public GameObject win1;


	void Start () 
	{
        // 각각의 window 창을 생성시켜줍니다.
        makeWin(win0);
        makeWin(win1);
        // window1 창만 비활성화 시켜줍니다.
        transform.FindChild("EffectTestWin1").gameObject.SetActive(false);
    }

	void Update () 
	{
	
	}

    void makeWin(GameObject obj)
    {
        // 비활성화시킬 창의 윈도우를 생성하고 이름을 추출합니다.
        GameObject go = Instantiate(obj) as GameObject; go.name = go.name.Replace("(Clone)", string.Empty);
        // 윈도우 창의 부모를 TestStart 스크립트 게임오브젝트의 하위 폴더로 지정합니다.
        go.transform.parent = transform;        

    }
}
