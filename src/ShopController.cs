/*
 * Runs a shop window with a close button and a main tab strip that chooses which child of TabPanel
 * is visible. Start wires the buttons under BtnPanel through BaseController helpers. DoingClick
 * then receives clicks and uses each button's UIEventListenerSM Count as the tab index. OnEnable
 * clears m_bOnceUpdate and subscribes to NetDataManager's resetUserInfo, so the first Update after
 * each enable runs TownconSet and UserInfoReset once. OnDisable removes the subscription, so a
 * hidden shop gets no more callbacks.
 */
using UnityEngine;

public class ShopController : BaseController {

	private int mainTabState = 0;

	// Use this for initialization
	void Start () {
		BtnSet ();
	}

	void OnEnable()
	{
        m_bOnceUpdate = false;

		NetDataManager.Instance.resetUserInfo += UserInfoReset;

	}
	void OnDisable()
	{
		NetDataManager.Instance.resetUserInfo -= UserInfoReset;
	}

	private void BtnSet()
	{

		Transform btnPanel = transform.FindChild ("BtnPanel");
		if (btnPanel != null) {
			GameObject btn = btnPanel.gameObject;
			SetChildBtn(btn);
		}

		Transform mainTab = transform.FindChild ("BtnPanel/MainTab");
		if (mainTab != null) {
			GameObject btn = mainTab.gameObject;
			SetChildBtnList(btn, "MainTab");
		}

	}
	
	public override void DoingClick(GameObject go)
	{
		// Count is the index given to the clicked button, and for MainTab buttons it is the tab
		// number compared with mainTabState.
		int count = UIEventListenerSM.Get(go).Count;
		if( go.name == "Close" ){
			base.gameObject.SetActive(false);
		}else if( go.name == "MainTab" ){
			// Clicking the tab that is already active returns early, so the panels are not
			// switched again.
			if( mainTabState == count ) return;
			mainTabState = count;
			MainTabChange();
		} 
	}
	
	public void UserInfoReset()
	{
		string goldData = NetDataManager.Instance.userData.Gold.ToString();
		string cashData = NetDataManager.Instance.userData.Cash.ToString();

	}

	private void MainTabChange()
	{
		Transform tab = gameObject.transform.FindChild("TabPanel");
		if( tab == null ) return;
		
		GameObject tabPanel = tab.gameObject;
		int count = tabPanel.transform.childCount;
		// Every child is hidden first, so only the chosen panel ends up active.
		for( int i = 0 ; i < count ; i++){
			tabPanel.transform.GetChild( i ).gameObject.SetActive(false);
		}
		
		string nextPanelName = string.Empty;
		// Index 0 selects TradePanel and 1 selects EvolutionPanel; any other index matches neither
		// case and leaves nextPanelName empty.
		switch( mainTabState ){
			case 0 :
				nextPanelName = "TradePanel";
				break;
			case 1 :
				nextPanelName = "EvolutionPanel";
				break;
		}
		
		if( tabPanel.transform.FindChild( nextPanelName ) ){
			tabPanel.transform.FindChild( nextPanelName ).gameObject.SetActive(true);
		}
	}
	
	

	private void TownconSet()
	{
		
		Transform tab = gameObject.transform.FindChild("TabPanel");
		if( tab == null ) return;
		
		GameObject tabPanel = gameObject.transform.FindChild( "TabPanel" ).gameObject;
		int count = tabPanel.transform.childCount;
		for( int i = 0 ; i < count ; i++){
		}
	}

	void Update()
	{
       
        if (!m_bOnceUpdate)
        {
    	  TownconSet();
		  UserInfoReset();
          m_bOnceUpdate = true;

        }
	}
	

}
