/*
 * A popup that can close itself after a countdown, measured in unscaled time.
 */
using UnityEngine;

/*
설명 시간이 지나면 뜨고 있는 팝업을 강제로 닫아주기 위한 기능
*/
public class DelayPopupUI : UIContainer
{
    protected UILabel mText;

    /// <summary>
    /// Set from outside. A positive value such as 3 counts down every frame, and once it drops
    /// below zero the popup closes.
    /// </summary>
    public float delay = -1;	//-1이면 무시

    public bool isCanClose = true;


    public override bool IsCloseEnable()
    {
        return isCanClose;
    }

    public override void Init()
    {
        mText = (this).transform.FindChild("LabelPanel/Text").GetComponent<UILabel>();
    }

    public void OpenPopup(string text)
    {
        mText.text = text;
        mText.overflowMethod = UILabel.Overflow.ShrinkContent;
    }

    void Update()
    {
        if (delay < 0.0f && delay != -1)
        {
            // Resetting to -1 first makes the close run only once.
            delay = -1;
            OnDelayEnd();
        }

        if (delay != -1)
            delay -= RealTime.deltaTime;
    }

    void OnDelayEnd()
    {
        BiSingleton<UIMgr>.Instance.ClosePopUpPopUp(this);
    }

    public override void Close()
    {
        base.Close();
    }
}
