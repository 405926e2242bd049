/*
 * Moves the tutorial controller's GameObject onto the layer named by Layer through
 * BiUtil.LayerChange on entry.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("Weldato")]
public class TutorialSetUILayer : FsmStateAction
{
	public FsmString Layer;
	public override void OnEnter()
	{

		GameObject go = TutorialManager.Instance.m_TutorialController.gameObject;
		BiUtil.LayerChange(go.transform,Layer.Value);
	}
}
