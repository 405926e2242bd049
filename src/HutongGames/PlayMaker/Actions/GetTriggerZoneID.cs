/*
 * Reads the DungeonTrigger zone ID from the target object into ZoneID and moves ZoneMng's current
 * zone into PrevZoneID before setting the new one. The zone is then marked open unless the object
 * also carries a CameraSwitchTrigger. On exit, the local player's AutoPlay, when present, is told
 * to wait 2 seconds.
 */
namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Weldato")]
    public class GetTriggerZoneID : FsmStateAction
    {
        public FsmOwnerDefault gameObject;
        [UIHint(UIHint.Variable)]
        public FsmInt ZoneID;

        public override void OnEnter()
        {
            UnityEngine.GameObject go = base.Fsm.GetOwnerDefaultTarget(this.gameObject);
            if (go == null)
                return;

            DungeonTrigger dtrigger = go.GetComponent<DungeonTrigger>();

            ZoneID.Value = dtrigger.m_nZoneID;
            // The previous ID must be copied before CurZoneID is overwritten, or both would hold
            // the new zone.
            BiSingleton<ZoneMng>.Instance.PrevZoneID = BiSingleton<ZoneMng>.Instance.CurZoneID;
            BiSingleton<ZoneMng>.Instance.CurZoneID = dtrigger.m_nZoneID;
            
            // Camera-switch triggers still update the zone IDs but leave the zone's open flag
            // alone.
            if(go.GetComponent<CameraSwitchTrigger>() != null)
            {
            }else{
                Zone zone = BiSingleton<ZoneMng>.Instance.GetZone(BiSingleton<ZoneMng>.Instance.CurZoneID);    // 존 열기
                zone.m_Open = true;

            }
            
            Finish();
        }
    

		public override void OnExit() {
			if(gamemanager.Instance.localplayer.GetComponent<AutoPlay>() != null)
                gamemanager.Instance.localplayer.GetComponent<AutoPlay>().Wait(2f);
            base.OnExit();
        }
    }

}
