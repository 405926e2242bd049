/*
 * Clears the open-popup list, closes the current popup, and then empties the popup-on-popup list
 * from its end. A non-null last entry is closed through ClosePopUpPopUp, while a null one is
 * removed directly. The loop stops only when the list is empty, so ClosePopUpPopUp must shrink the
 * list for it to end. The action then finishes.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Weldato")]
    public class TutorialCloseAllPopup : FsmStateAction
    {
        public override void OnEnter()
        {
            BiSingleton<UIMgr>.Instance.mOpenPopup.Clear();
            BiSingleton<UIMgr>.Instance.ClosePopUp(BiSingleton<UIMgr>.Instance.currentPopup);

            while (true)
            {
                if (BiSingleton<UIMgr>.Instance.mOpenPopupPopupList.Count > 0)
                {
                    if (BiSingleton<UIMgr>.Instance.mOpenPopupPopupList[BiSingleton<UIMgr>.Instance.mOpenPopupPopupList.Count - 1] != null)
                        BiSingleton<UIMgr>.Instance.ClosePopUpPopUp(BiSingleton<UIMgr>.Instance.mOpenPopupPopupList[BiSingleton<UIMgr>.Instance.mOpenPopupPopupList.Count - 1]);
                    else
                        BiSingleton<UIMgr>.Instance.mOpenPopupPopupList.RemoveAt(BiSingleton<UIMgr>.Instance.mOpenPopupPopupList.Count - 1);
                }
                else
                {
                    break;
                }
            }

            Finish();
        }
    }
}
