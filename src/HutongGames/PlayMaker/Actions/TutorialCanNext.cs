/*
 * Ends the tutorial step when the current UI is a GameUI. It turns tutorial mode off, runs
 * CheckTutorial, and when that returns true also checks level-reached guides. Both branches then
 * destroy the owner and, when one exists, the tutorial controller's object, and finish. With any
 * other current UI, it only finishes, leaving tutorial state unchanged.
 */
using HutongGames.PlayMaker;
using System;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Weldato")]
    public class TutorialCanNext : FsmStateAction
    {
        public override void OnEnter()
        {
            GameUI currentGameUI = BiSingleton<UIMgr>.Instance.currentUI as GameUI;

            if (currentGameUI != null)
            {
                TutorialManager.Instance.bTutorialMode = false;
                // The branches differ only in the guide check; the cleanup after it is the same.
                if (GameUI.CheckTutorial())
                {
                    GameUI.CheckGuideByReachLevel();

                    // Unity carries out Destroy at the end of the frame, so the Finish call below
                    // still runs.
                    if (Owner != null)
                        UnityEngine.Object.Destroy(Owner);

                    if (TutorialManager.Instance.Exist_tutorialController)
                    {
                        var gameObject = TutorialManager.Instance.m_TutorialController.gameObject;
                        UnityEngine.GameObject.Destroy(gameObject);
                    }
                    Finish();
                }
                else
                {
                    if (Owner != null)
                        UnityEngine.Object.Destroy(Owner);

                    if (TutorialManager.Instance.Exist_tutorialController)
                    {
                        var gameObject = TutorialManager.Instance.m_TutorialController.gameObject;
                        UnityEngine.GameObject.Destroy(gameObject);
                    }
                    Finish();
                }


            }
            else
            {
                Finish();
            }
        }
    }
}
