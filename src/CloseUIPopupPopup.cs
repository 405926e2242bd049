/*
 * Finds the UIContainer at ChildPath under the UIMgr scene object and closes it with
 * ClosePopUpPopUp on the UIMgr singleton. Finish is never called.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("Weldato")]
public class CloseUIPopupPopup : FsmStateAction
{
	public FsmString ChildPath;
	
	public CloseUIPopupPopup()
	{
		
	}
	
	public override void OnEnter() 
	{
		GameObject goUIMng = GameObject.Find("UIMgr");
		UIContainer popUp = goUIMng.transform.FindChild(ChildPath.Value).GetComponent<UIContainer>();
		if(popUp != null)
		{
			BiSingleton<UIMgr>.Instance.ClosePopUpPopUp(popUp);
		}
	}
}
