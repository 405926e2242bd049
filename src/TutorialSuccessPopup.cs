/*
 * Tutorial reward pop-up. Start wires up the Complete button, shows the reward for the current
 * step and runs the user-info reset callback if one is set. Clicking Complete destroys the pop-up,
 * but only while a gamemanager instance exists.
 */
using UnityEngine;

public class TutorialSuccessPopup : BaseController
{
    public override void DoingClick(GameObject go)
    {        
        int clickCount = UIEventListenerSM.Get(go).Count;
        if (go.name == "Complete")
        {
            if (!gamemanager.Instance)
            {
                return;
            }
            Destroy(gameObject);
        }
        
    }

    void Start () 
    {
        UIEventListener.Get(transform.FindChild("AniPanel/BtnPanel/Complete").gameObject).onClick += DoingClick;

        // The reward table is read at Step - 2; for example, at Step 3 the entry at position 1 is
        // shown.
        transform.FindChild("AniPanel/LabelPanel/RewardExp").GetComponent<UILabel>().text = TutorialManager.Instance.m_TutorailReward[TutorialManager.Instance.Step - 2].Exp.ToString();
        transform.FindChild("AniPanel/LabelPanel/RewardGold").GetComponent<UILabel>().text = TutorialManager.Instance.m_TutorailReward[TutorialManager.Instance.Step - 2].Gold.ToString();    

        if (NetDataManager.Instance.resetUserInfo != null)
        {
            NetDataManager.Instance.resetUserInfo.Invoke();
        }
    }
    void Update () 
    {
	
	}
}
