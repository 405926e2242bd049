/*
 * A popup that refuses closing; OpenPopup only activates it and ignores the text.
 */
using UnityEngine;

class IsConnectPopupUI : UIContainer
{
	public override bool IsCloseEnable()
	{
		return false;
	}

	public void OpenPopup(string text)
    {
		gameObject.SetActive(true);
    }
}
