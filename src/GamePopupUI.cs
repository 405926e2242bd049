/*
 * Base popup window that localizes its dialog label on init and routes clicks, by the clicked
 * GameObject's name, to open help, shop or exchange popups or to close itself.
 */
using System.Collections.Generic;
using UnityEngine;

public class GamePopupUI : UIContainer
{
	protected bool bPopupPopup;

	private static Dictionary<string, int> tg;

	public override void Init()
	{
		base.Init();
		Transform labelTransform = this.transform.FindChild("Asset/Dialbox/Label");
		if (labelTransform != null)
		{
			UILabel label = labelTransform.GetComponent<UILabel>();
			label.overflowMethod = UILabel.Overflow.ShrinkContent;
			label.text = BiLocalization.Get(100889);
		}
	}

	public override void OnClick(GameObject go)
	{
		switch (go.name)
		{
		case "Btn_Question":
			BiSingleton<UIMgr>.Instance.OpenPopupPopup("HelpUI");
			break;
		case "Close":
		case "Btn_Back":
			// Closing uses the nested-popup close only after SetPopupPopup(true); otherwise the
			// ordinary popup close runs.
			if (!this.bPopupPopup)
			{
				BiSingleton<UIMgr>.Instance.ClosePopUp(this);
			}
			else
			{
				BiSingleton<UIMgr>.Instance.ClosePopUpPopUp(this);
			}
			break;
		case "GemButton":
			BiSingleton<UIMgr>.Instance.OpenPopUp("CubicShopUI", true);
			break;
		case "GoldButton":
			BiSingleton<UIMgr>.Instance.OpenPopUp("ExChangeUI", true);
			break;
		}
		// Runs for every click, matched or not.
		base.OnClick(go);
	}

	public void SetPopupPopup(bool value)
	{
		this.bPopupPopup = value;
	}
}
