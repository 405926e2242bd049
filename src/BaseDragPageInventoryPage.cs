/*
 * Sets up one page's lock overlay. It finds the child named "Lock", hooks its confirm button to
 * the caller's click handler, forwards its background's press and drag to the parent inventory,
 * and shows the overlay only when locked.
 */
using UnityEngine;

public class BaseDragPageInventoryPage : MonoBehaviour {
	public BaseDragPageInventory parantInventory;
	private Transform mLockUI;

	private bool mLock=false;
	public void Set_LockUI(UIEventListener.VoidDelegate _OnClick, bool _lock) {
		mLock = _lock;
		
		mLockUI = transform.FindChild("Lock");
		if (mLockUI != null) {

			if(mLockUI.FindChild("BtnConfirm")!=null)
			{
				UIEventListenerSM.Get(mLockUI.transform.FindChild("BtnConfirm").gameObject).onClick += _OnClick;
				// The background hookup needs both a parent inventory and a LockBG child; without
				// them only the confirm button is wired.
				if(parantInventory != null && mLockUI.FindChild("LockBG") != null) {
					UIEventListenerSM.Get(mLockUI.transform.FindChild("LockBG").gameObject).onPress += parantInventory.Press;
					UIEventListenerSM.Get(mLockUI.transform.FindChild("LockBG").gameObject).onDrag += parantInventory.Drag;
				}
				
			}
			mLockUI.gameObject.SetActive(mLock);
		}
	}
}
