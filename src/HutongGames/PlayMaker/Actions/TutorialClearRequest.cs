/*
 * Advances the tutorial past Step after calling StepUnSetting. A next step below 5 is saved in the
 * stored value, NetDataManager and TutorialManager. From 5 up it is kept in memory only and sent
 * to the server with the character index, and reaching exactly 5 also sends the player's binary
 * info. Tracking then reports the completed step.
 */
using Net;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Weldato")]
    public class TutorialClearRequest : FsmStateAction
    {
        public FsmInt Step;

        public override void OnEnter()
        {
            TutorialManager.Instance.StepUnSetting();

            //일단 로컬에 세팅함.
            if (Step.Value + 1 < 5)
            {
                BiUtil.SetInt("HavetoDo_TurorialStep", Step.Value + 1);
                NetDataManager.Instance.HavetoDo_TurorialStep = Step.Value + 1;
                TutorialManager.Instance.Step = NetDataManager.Instance.HavetoDo_TurorialStep;
            }
            else 
            {
                //서버로 끝을 알림.
                NetDataManager.Instance.HavetoDo_TurorialStep = Step.Value + 1;
                TutorialManager.Instance.Step = NetDataManager.Instance.HavetoDo_TurorialStep;

                Net.PacketTutorialClearReq pkTutorial = new Net.PacketTutorialClearReq();
                pkTutorial.CharacterIDX = NetDataManager.Instance.playCharacter.CharacterIDX;
                // The cast keeps only the low 8 bits, so steps above 255 wrap.
                pkTutorial.SetNextStep = (byte)NetDataManager.Instance.HavetoDo_TurorialStep;
                Networker.Instance.mIOCPClient.send(pkTutorial, false);
                //회피 스텝(5단계)에 도달했을 때 바이너리 패킷을 보냅니다.
                if (NetDataManager.Instance.HavetoDo_TurorialStep == 5)
                {
                    gamemanager.Instance.SendPlayerBinoryInfo();
                }
            }

            // Step is now Step.Value + 1, so this reports Step.Value; for example, Step 4 sets the
            // next step to 5 and reports 4.
            Tracking.TutorialComplete(TutorialManager.Instance.Step - 1);
        }
    }
}
