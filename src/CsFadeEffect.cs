using UnityEngine;

public class CsFadeEffect : MonoBehaviour 
{
    public GameObject obj;
    bool activeCheck = false; 
	
    // Use this for initialization
    void Start () {
        
        // 이펙트 애니메이션의 스프라이트 수만큼 초당화면 프레임변화량을 바꿔줍니다.
        getChild();
    }

    // Update is called once per frame
    void Update () {
	
	}

    void getChild()
    {
        // Throws if obj is unassigned or lacks a UISpriteAnimation; 13 frames per second sets the
        // wipe speed.
        obj.GetComponent<UISpriteAnimation>().framesPerSecond = 13;
    }
    void test(bool check)
    {
        // 비활성화 체크를 위해 게임 오브젝트의 활성화 상태를 체크합니다.
        if (gameObject.activeSelf == false)
        {
        }
    }

}
