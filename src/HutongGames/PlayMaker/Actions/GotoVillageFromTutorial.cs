/*
 * Leaves the tutorial. It records step 1 in the stored "HavetoDo_TurorialStep" value, in
 * TutorialManager and in NetDataManager. It then closes every popup, reactivates the UI manager's
 * object, sets the previous, added and current scene names, and starts loading.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Weldato")]
    public class GotoVillageFromTutorial : FsmStateAction
    {
        public override void OnEnter()
        {
            TutorialManager.Instance.bTutorialMode = false;
            BiUtil.SetInt("HavetoDo_TurorialStep", 1);
            TutorialManager.Instance.Step = 1;
            NetDataManager.Instance.HavetoDo_TurorialStep = 1;
            BiSingleton<UIMgr>.Instance.CloseAllPopup();
            BiSingleton<UIMgr>.Instance.gameObject.SetActive(true);
            gamemanager.Instance.prevscene = "cback";
            gamemanager.Instance.addscene = "VillageMode";
            gamemanager.Instance.currentscene = "Lobby";
            loadingscene.StartLoad();
        }
    }
}
