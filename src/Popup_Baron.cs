/*
 * Shows a message popup with a cancel button and reports the button that closed it through the
 * okPopUpClickOn callback. Init wires both buttons to OnClick but hides the OK button, and the
 * OpenPopup overloads only set the message and button label texts. A click goes through SendEvent,
 * which calls the callback, drops it and closes the popup. Close reports Button.Close only when no
 * click was sent first.
 */
using UnityEngine;

public class Popup_Baron : UIContainer
{
	#region Define
	public enum Button
	{
		Close = 0,
		OK,
		Cancle,
		Wait
	};
	public delegate void OkPopUpClickOn(Button state);
	public OkPopUpClickOn okPopUpClickOn;
	#endregion

	protected UILabel mText;
	protected UILabel mOkText;
	protected UILabel mCancleText;
	protected bool mSendEvent = false;

	public string text { get { return mText.text; } }

	public override void Init()
	{
		UIEventListenerSM.Get(transform.FindChild("Btn_Ok").gameObject).onClick = OnClick;
		//메세지 박스 Ok버튼 제거 
		transform.FindChild("Btn_Ok").gameObject.SetActive(false);

		UIEventListenerSM.Get(transform.FindChild("Btn_Cancel").gameObject).onClick = OnClick;

		mText = transform.FindChild("Label").GetComponent<UILabel>();
	}

	public void OpenPopup(string text)
	{
		mText.text = text;
	}

	public void OpenPopup(string text, string ok)
	{
		var go = transform.FindChild("Btn_Ok").gameObject;

		mOkText = go.transform.FindChild("Label").GetComponent<UILabel>();
		mOkText.text = ok;
		mText.text = text;
	}

	public void OpenPopup(string text, string ok, string cancle)
	{
		mText.text = text;

		var go = transform.FindChild("Btn_Ok").gameObject;
		mOkText = go.transform.FindChild("Label").GetComponent<UILabel>();
		mOkText.text = ok;

		go = transform.FindChild("Btn_Cancel").gameObject;
		mCancleText = go.transform.FindChild("Label").GetComponent<UILabel>();
		mCancleText.text = cancle;
	}

	/// <summary>
	/// The callback is cleared and mSendEvent is set before the popup closes, so the Close that
	/// follows does not report a second time.
	/// </summary>
	protected virtual void SendEvent(Button state)
	{
		if (okPopUpClickOn != null)
		{
			okPopUpClickOn(state);
		}
		mSendEvent = true;
		okPopUpClickOn = null;
		BiSingleton<UIMgr>.Instance.ClosePopUpPopUp(this);
	}

	public override void Close()
	{
		if (!mSendEvent && okPopUpClickOn != null)
		{
			okPopUpClickOn(Button.Close);
		}
		base.Close();
	}

	public override void OnClick(GameObject go)
	{
		switch (go.name)
		{
			case "Close":
				SendEvent(Button.Close);
				break;
			case "Btn_Ok":
				SendEvent(Button.OK);
				break;
			case "Btn_Cancel":
				SendEvent(Button.Cancle);
				break;
		}
		base.OnClick(go);
	}
}
