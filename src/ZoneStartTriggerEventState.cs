/*
 * Runs the current zone's entry dialog while auto play is off. OnEnter marks the zone event state
 * Ing, sends INGAME_ResetGameUI with false and builds a temporary object whose script component
 * drives a new Dialog label. OnUpdate waits for its isfinished flag, then destroys both objects,
 * resends the event with true, marks the state end and turns auto play back on.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("Weldato")]
public class ZoneStartTriggerEventState : FsmStateAction
{
	ZoneCallEvent m_ZoneCallEvet;
	
	public script m_script;
	
	public override void OnEnter()
	{
		
		m_ZoneCallEvet  = BiSingleton<ZoneMng>.Instance.GetZoneCallEvent(BiSingleton<ZoneMng>.Instance.CurZoneID);
		
		
		
		// Zones with no call event are marked None and finish at once, leaving player and UI
		// untouched.
		if(m_ZoneCallEvet == null)
		{
			BiSingleton<ZoneMng>.Instance.m_eEvent = ZoneMng.E_EVENT_STATE.None;
			Finish();
			return;
		}
		
		
		gamemanager.Instance.localplayer.gameObject.GetComponent<AutoPlay>().isActive = false;
		
		
		BiSingleton<ZoneMng>.Instance.m_eEvent = ZoneMng.E_EVENT_STATE.Ing;
		
		BiSingleton<UIMgr>.Instance.SendEvent("INGAME_ResetGameUI", false);
		//플레이 정지 
		
		GameObject temp = new GameObject();
		
		//대사 - script 
		temp.AddComponent<script>();
		
		GameObject dialog = Object.Instantiate(Resources.Load("Dialog") as GameObject) as GameObject;
		
		dialog.transform.localScale = new Vector3(1,1,1);
		dialog.transform.localPosition = new Vector3(0,50,0);
		temp.GetComponent<script>().dialog = dialog.GetComponent<UILabel>();
		temp.GetComponent<script>().init("Endarasa");
		m_script = temp.GetComponent<script>();
	}
	
	public override void OnUpdate ()
	{
		//이벤트 완료시 다음 차례 실행 
		if(m_script.isfinished)
		{
			Object.Destroy(m_script.dialog.gameObject);
			Object.Destroy(m_script.gameObject);
			
			BiSingleton<UIMgr>.Instance.SendEvent("INGAME_ResetGameUI", true);
			
			BiSingleton<ZoneMng>.Instance.m_eEvent = ZoneMng.E_EVENT_STATE.end;
			gamemanager.Instance.localplayer.gameObject.GetComponent<AutoPlay>().isActive = true;
			Finish();
		}
	}
	
	public override void OnExit()
	{
		
	}
}
