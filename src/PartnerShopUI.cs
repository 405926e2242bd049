/*
 * Sets up a shop popup by registering the buttons under its "Asset" child during init and filling
 * labels with localized text. When opened, it opens the attached Partner_Shop component before the
 * base popup.
 */
using UnityEngine;

internal class PartnerShopUI : GamePopupUI
{
	public override void Init()
	{
		SetBtn();
		base.Init();
	}

	public override void OnTranslation()
	{
		base.OnTranslation();
		// Only the title label is looked up with a null check first.
		if (base.transform.FindChild("Title/Label") != null) {
			base.transform.FindChild("Title/Label").GetComponent<UILabel>().text = BiLocalization.Get(101099);
		}
		base.transform.FindChild("Asset/Dialbox/Label").GetComponent<UILabel>().text = BiLocalization.Get(100889);
		base.transform.FindChild("Itembox1/Btn_Fix/Fix").GetComponent<UILabel>().text = BiLocalization.Get(100807);
		base.transform.FindChild("Itembox2/P_MessageBox/Message").GetComponent<UILabel>().text = BiLocalization.Get(201120);
	}

	public override void Open()
	{
		// Partner_Shop must be on the same GameObject.
		base.transform.GetComponent<Partner_Shop>().Open();
		base.Open();
	}

	private void SetBtn()
	{
		GameObject btn = base.transform.FindChild("Asset").gameObject;
		SetChildBtn(btn);
	}
}
