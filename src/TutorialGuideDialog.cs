/*
 * Shows a tutorial guide line in the tutorial controller's dialog box one character at a time, and
 * advances the tutorial on a left click. OnEnter fills and clears the box and resets the reveal
 * counters. OnUpdate types the line, lets a click complete it, and a further click then calls
 * SendFINISHED_thisState. With the box inactive, a click finishes only if ClickisNext is set.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("Weldato")]
public class TutorialGuideDialog : FsmStateAction
{
	public FsmBool  DialogActive;
	public FsmBool  ClickisNext;
	public FsmBool	EmptyButSpawningDone;
	
	public FsmBool SetResolutionHeight;
	public FsmString  Image;
	public FsmInt Key;
	public FsmString Talk;

	public FsmFloat charsPerSecond = 40f;
	int mOffset = 0;
	float mNextChar = 0f;
	
	public override void OnEnter()
	{

		// A positive key replaces Talk with localized text; zero or less keeps the Talk set in the
		// FSM.
		if(Key.Value > 0)
		{
			Talk.Value = BiLocalization.Get(Key.Value);
		}

		if(DialogActive.Value && 
			!ClickisNext.Value && 
			!string.IsNullOrEmpty(Talk.Value))
		{
			BiSingleton<UIMgr>.Instance.isTutorialSpawning =false;
		}
		else if(!DialogActive.Value && 
			!ClickisNext.Value&&
			EmptyButSpawningDone.Value
			)
		{
			BiSingleton<UIMgr>.Instance.isTutorialSpawning = false;
		}

		TutorialManager.Instance.m_TutorialController.SetActiveDialogBox(DialogActive.Value);
		TutorialManager.Instance.m_TutorialController.SetTalk(string.Empty);
		UIResolution resol = TutorialManager.Instance.m_TutorialController.GetComponent<UIResolution>();
		if(resol != null)
		{
			resol.scaleHeight = SetResolutionHeight.Value;
			resol.UpdateScale();
		}


		mOffset = 0;
		mNextChar = 0f;
	}


	public override void OnUpdate ()
	{

		if(DialogActive.Value == false){
			if(ClickisNext.Value)
			{
				if(Input.GetMouseButtonDown(0))
				{
					TutorialManager.Instance.SendFINISHED_thisState();
				}	
			}
			
		}
		else if(mOffset < Talk.Value.Length){
			if (Input.GetMouseButtonDown(0)) 
			{
				TutorialManager.Instance.m_TutorialController.SetTalk(Talk.Value);
				mOffset = Talk.Value.Length;
			} 
			else if (mNextChar <= RealTime.time) 
			{
				// Clamps the rate to at least one character per second, so the base delay is at
				// most one second and never divides by zero.
				charsPerSecond = Mathf.Max(1f, charsPerSecond.Value);
				float delay = 1f / charsPerSecond.Value;

				char c = Talk.Value[mOffset];
				// Punctuation and line breaks wait four times longer, e.g. at 40 chars per second
				// 0.1 s instead of 0.025 s.
				if (c == '.' || c == '\n' || c == '!' || c == '?') {
					delay *= 4f;
				}
				mNextChar = RealTime.time + delay;
				TutorialManager.Instance.m_TutorialController.SetTalk(Talk.Value.Substring(0, ++mOffset));
			}
		}
		else
		{
			if (Input.GetMouseButtonDown(0)) 
			{
				TutorialManager.Instance.SendFINISHED_thisState();
			} 
		}
	}

	

	public override void OnExit()
	{

	}
}
