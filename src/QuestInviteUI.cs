/*
 * An invite popup that registers the buttons under BtnPanel and passes clicks and disconnects
 * straight to the base popup handling.
 */
using UnityEngine;

internal class QuestInviteUI : GamePopupUI
{
	public QuestInviteUI() { }

	public override void Init()
	{
		GameObject bntPannel = transform.FindChild("BtnPanel").gameObject;
		 
		SetChildBtn(bntPannel);

		base.Init();
	}

	public override void Diconnected()
	{
		base.Diconnected();
	}
	
	/// <summary>
	/// 버튼 클릭 처리
	/// </summary>
	public override void OnClick(GameObject go)
	{
		int mode = UIEventListenerSM.Get(go).Count;
		
		base.OnClick(go);
	}
}
