/*
 * A message popup whose buttons report a Button value through the okPopUpClickOn callback.
 * SendEvent marks the event as sent, calls and clears the callback, then asks UIMgr to close the
 * popup. Close reports OK only if no button has already reported. Subclasses handle their own
 * button names in OnClick and then pass to the base, so each click sends at most one event.
 */
using UnityEngine;

public class OkPopupUI : UIContainer
{
    /// <summary>
    /// Called with the Button value of the answer that closed the popup.
    /// </summary>
    public delegate void OkPopUpClickOn(Button state);


    public enum Button
    {
		Close,
        OK,  
        Cancle,
        Wait,
        // Other spellings of the same answers.
        CLOSE = Close,
        open = Close,
        NO = Cancle,
        Cancel = Cancle,
    }

    protected UILabel mText;
    protected UILabel mOkText;
    protected UILabel mCancleText;



    public string text { get { return mText.text; } }

    public OkPopUpClickOn okPopUpClickOn = null;

    /// <summary>
    /// Stays true once an answer has been reported, so Close does not report a second one.
    /// </summary>
    protected bool mSendEvent = false;

    public override void Init()
    {
        SetChildBtn(transform.FindChild("BtnPanel").gameObject);

        // Init must run before any OpenPopup, because every overload writes to mText.
        mText = (this).transform.FindChild("LabelPanel/Text").GetComponent<UILabel>();       
    }

    /// <summary>
    /// Tolerates a missing OK or Cancel button and gives any button it finds the default localized
    /// labels.
    /// </summary>
    public void OpenPopup(string text)
    {
		Transform trnsOkBtn = (this).transform.FindChild ("BtnPanel/OK");
		Transform trnsCancelBtn = (this).transform.FindChild ("BtnPanel/Cancle");

		if (trnsOkBtn != null)
		{
			mOkText = (trnsOkBtn.FindChild("Label")).GetComponent<UILabel>();
		}

		if (trnsCancelBtn != null)
		{
			mCancleText = (trnsCancelBtn.FindChild("Label")).GetComponent<UILabel>();
		}

		if (mOkText != null)
        {
            mOkText.text = BiLocalization.Get(100032);
                mOkText.overflowMethod = UILabel.Overflow.ShrinkContent;
        }

		if (mCancleText != null)
        {
            mCancleText.text = BiLocalization.Get(100839);
            mCancleText.overflowMethod = UILabel.Overflow.ShrinkContent;
        }

        mText.text = text;
        mText.overflowMethod = UILabel.Overflow.ShrinkContent;
    }

    public void OpenPopup(string text, string ok)
    {
        // Unlike the one-argument overload, this one requires BtnPanel/OK to exist.
        GameObject btnOk = (this).transform.FindChild("BtnPanel/OK").gameObject;
        mOkText = (btnOk.transform.FindChild("Label")).GetComponent<UILabel>();
        mOkText.text = ok;
        mOkText.overflowMethod = UILabel.Overflow.ShrinkContent;

        mText.text = text;
        mText.overflowMethod = UILabel.Overflow.ShrinkContent;
    }

    public void OpenPopup(string text, string ok, string cancle)
    {
        GameObject btnOk = (this).transform.FindChild("BtnPanel/OK").gameObject;
        // Requires both BtnPanel/OK and BtnPanel/Cancle to exist.
        GameObject btnCancle = (this).transform.FindChild("BtnPanel/Cancle").gameObject;

        mOkText = (btnOk.transform.FindChild("Label")).GetComponent<UILabel>();
        mCancleText = (btnCancle.transform.FindChild("Label")).GetComponent<UILabel>();
        mOkText.text = ok;
        mOkText.overflowMethod = UILabel.Overflow.ShrinkContent;

        mCancleText.text = cancle;
        mCancleText.overflowMethod = UILabel.Overflow.ShrinkContent;

        mText.text = text;
        mText.overflowMethod = UILabel.Overflow.ShrinkContent;
    }

    protected virtual void SendEvent(Button state)
    {
        mSendEvent = true;
        if (okPopUpClickOn != null)
            okPopUpClickOn(state);

        // The callback is cleared so a later Close cannot invoke it again.
        okPopUpClickOn = null;

        BiSingleton<UIMgr>.Instance.ClosePopUpPopUp(this);
    }

    public override void Close()
    {
        // Closing without any button press counts as OK.
        if (mSendEvent == false && okPopUpClickOn != null)
        {
            okPopUpClickOn(Button.OK);
        }

        base.Close();
    }

    public override void OnClick(GameObject go)
    {
        switch (go.name)
        {
		// Close and OK each report their own value; other names fall through to UIContainer.
		case "Close":
			SendEvent(Button.Close);
			break;
		
        case "OK":
            SendEvent(Button.OK);
            break;

        }

        base.OnClick(go);
    }
}
