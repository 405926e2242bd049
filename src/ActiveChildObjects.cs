/*
 * Sets the active flag of every direct child of go to bActive, leaves any child that has its own
 * PlayMakerFSM as it is, then finishes.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("Weldato")]
public class ActiveChildObjects : FsmStateAction
{
	public FsmGameObject go;

	public bool bActive;
	
	public ActiveChildObjects()
	{
		
	}
	
	public override void OnEnter() 
	{
		for(int i = 0; i < go.Value.transform.childCount; ++i)
		{
			GameObject temp = go.Value.transform.GetChild(i).gameObject;
			if(temp.GetComponent<PlayMakerFSM>() == null)
			{
				temp.active = bActive;
			}
		}
		
		Finish();
	}

}
