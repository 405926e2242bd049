/*
 * Pop-up for one achievement, driven by the AchivementManager queue. Init looks up the optional
 * labels, and the Set* methods fill them in. Open schedules Close after five seconds and starts a
 * fade that begins after four seconds. When a child panel's alpha drops to 0.4 or below,
 * isCanNextOpen is set, which lets the manager open the next message. Close destroys the object,
 * and the manager then drops it from the queue.
 */
using UnityEngine;
using System.Collections;

public class AchivementMsg : UIContainer
{
	/// <summary>
	/// Set by Open; the manager checks it so a message is opened only once.
	/// </summary>
	public bool isDoingInvoke;
	/// <summary>
	/// Set once the fade has reached alpha 0.4; the manager reads it to decide when to open the
	/// next message.
	/// </summary>
	public bool isCanNextOpen;
	
    UILabel mLabel = null;
    UILabel mEXP = null;
    UILabel mRewardType = null;
    UILabel mRewardValue = null;    

	// Use this for initialization
	public override void Init()
	{
		// Each label is optional; a missing child leaves its field null, and the matching setter
		// then does nothing.
		if (transform.FindChild ("LabelPanel/NameLabel") != null) {
			mLabel = transform.FindChild ("LabelPanel/NameLabel").GetComponent<UILabel> ();
		}
        if (transform.FindChild("LabelPanel/ClaneExp") != null)
        {
            mEXP = transform.FindChild("LabelPanel/ClaneExp").GetComponent<UILabel>();
        }
        if (transform.FindChild("LabelPanel/RewardType") != null)
        {
            mRewardType = transform.FindChild("LabelPanel/RewardType").GetComponent<UILabel>();
        }
        if (transform.FindChild("LabelPanel/RewardValue") != null)
        {
            mRewardValue = transform.FindChild("LabelPanel/RewardValue").GetComponent<UILabel>();
        }
        isDoingInvoke = false;
		isCanNextOpen = false;
		base.Init ();
	}

	public override void Open()
	{
		isDoingInvoke = true;
		// Close runs five seconds after Open, whatever the fade has reached by then.
		Invoke ("Close", 5f);            
        StartCoroutine(UpdateState());
		base.Open ();            
    }

    public override void OnTranslation()
    {
        transform.FindChild("LabelPanel/Label_0").GetComponent<UILabel>().text = BiLocalization.Get(100498);
        transform.FindChild("LabelPanel/Label_1").GetComponent<UILabel>().text = BiLocalization.Get(101024);
        transform.FindChild("LabelPanel/RewardType").GetComponent<UILabel>().text = BiLocalization.Get(201257);
    }

    IEnumerator UpdateState()
	{
		// Starting from alpha 1, one unit per second of fade reaches 0.4 after about 0.6 seconds,
		// so isCanNextOpen is set roughly 4.6 seconds after Open, just before Close.
		yield return new WaitForSeconds (4f);

		UIPanel[] mPanel = gameObject.transform.GetComponentsInChildren<UIPanel>();
        
        // The loop never exits by itself; it ends when Close destroys the GameObject, which stops
        // its coroutines.
        while (true)
        {
            yield return null;
            foreach (UIPanel panel in mPanel)
            {
                panel.alpha -= Time.deltaTime;

                if (panel.alpha <= 0.4f)
                {
                    isCanNextOpen = true;
                }

            }
        }

    }
    
	public void SetMsg(string msg)
    {
		if(mLabel != null)
		{
			mLabel.text = msg;
			mLabel.overflowMethod = UILabel.Overflow.ShrinkContent;
		}		
	}
    public void SetExp(string msg)
    {
        if (mEXP != null)
        {
            mEXP.text = msg;
            mEXP.overflowMethod = UILabel.Overflow.ShrinkContent;
        }
    }
    public void SetReward(string msg1, string msg2)
    {
        if (mRewardType != null)
        {
            mRewardType.text = msg1;
            mRewardType.overflowMethod = UILabel.Overflow.ShrinkContent;
        }

        // An empty reward caption also blanks the amount, so no value is shown without a caption.
        if (string.IsNullOrEmpty(msg1))
        {
            if (mRewardValue != null)
            {
                mRewardValue.text = string.Empty;
            }            
        }
        else
        {
            if (mRewardValue != null)
            {
                mRewardValue.text = msg2;
                mRewardValue.overflowMethod = UILabel.Overflow.ShrinkContent;
            }
        }

    }
	public override void Close()
	{
		// Unlinks from UIMgr before the object is destroyed.
		BiSingleton<UIMgr>.Instance.UnLinkFunc (this);
		Destroy (gameObject);
		base.Close ();
	}
}
