/*
 * Uses all of BattleResultUI's behaviour for a won battle. Only the translated texts differ, and
 * no label is set for Btn_Status.
 */
using UnityEngine;

class BattleWinUI : BattleResultUI
{

    public override void Init()
    {
        base.Init();
    }

	public override void OnTranslation()
	{
		// Uses the victory title and first-field texts; the other field and button texts match the
		// base class, apart from the status button.
		transform.FindChild("Status/Lab_QuestSuccess").GetComponent<UILabel>().text = BiLocalization.Get(100706) + "!";
		transform.FindChild("Status/Lab_Name0").GetComponent<UILabel>().text = BiLocalization.Get(100705);
		transform.FindChild("Status/Lab_Name1").GetComponent<UILabel>().text = BiLocalization.Get(201245);		
		transform.FindChild("Status/Lab_Name2").GetComponent<UILabel>().text = BiLocalization.Get(100700);

		transform.FindChild("Btn_Result2/Label").GetComponent<UILabel>().text = BiLocalization.Get(100698);
		transform.FindChild("Btn_Result1/Label").GetComponent<UILabel>().text = BiLocalization.Get(100574);
		transform.FindChild("Btn_Result/Label").GetComponent<UILabel>().text = BiLocalization.Get(100032);
	}
	
}
