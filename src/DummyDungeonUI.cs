/*
 * Handles the in-dungeon go-to-town request. The event pauses time and opens an OK/Cancel popup.
 * GoTown ends the dungeon on OK and restores a time scale of 1 on OK, Cancel or CLOSE.
 */
using UnityEngine;



class DummyDungeonUI : UIContainer
{
	/// <summary>
	/// Holds the opened popup and is never cleared here, so each instance opens the popup at most
	/// once.
	/// </summary>
	private UIContainer mGoTownContainer = null;
	
	public DummyDungeonUI(){}
	
	public override void OnRecvEvent(string eventName, object param, object param2) {
		switch(eventName) {
		case "INGAME_ShowGoTownPopup" :
			this.ShowGoTownPopup();
			break;
		}
		// Every event, handled or not, is also passed to the base class.
		base.OnRecvEvent(eventName, param, param2);
	}
	
	
	
	
	
	public virtual void ShowGoTownPopup() {
		if( mGoTownContainer != null )
			return;
		
		gamemanager.Instance.OnTimeScale( 0.0f, true );
		mGoTownContainer = BiSingleton<UIMgr>.Instance.OpenOKCancelPopup( BiLocalization.Get( 100258 ), GoTown );
	}
	
	
	protected virtual void GoTown( OkPopupUI.Button button )
	{
		if( button == OkPopupUI.Button.OK ) 
		{
			DungeonManager.SetGameState( E_GAME_STATE.End );
			gamemanager.Instance.OnTimeScale( 1.0f, true );
		}
		else if( button == OkPopupUI.Button.Cancle ) {
			gamemanager.Instance.OnTimeScale( 1.0f, true );
		}
		else if( button == OkPopupUI.Button.CLOSE ) {
			gamemanager.Instance.OnTimeScale( 1.0f, true );
		}
	}
}
