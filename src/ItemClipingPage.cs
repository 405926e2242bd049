/*
 * Base for a paged carousel. Subclasses fill mItemPageOBJ in InitListPannel and respond in
 * UpdateSlot and OnClick, while this class lays pages PanelSize apart and slides them all together
 * one page at a time. A drag counts as a single flick: Press records whether the pointer is down,
 * Drag starts one coroutine per gesture, and the page turns only after release. During each slide,
 * iTween calls MoveStart and MoveDone, which switch colliders off and back on.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ItemClipingPage : TextureLoader
{
    public delegate void delegateSelectedItem(GameObject obj, int selectindex);
    public delegate void delegateSummit();

    public delegateSelectedItem onSelectedItem = null;
	public delegateSummit onSummit = null;

    protected List<GameObject> mItemPageOBJ = new List<GameObject>();
	public int mCurPage = 0;
	public int eachPageCell = 10;

	private bool DragToggle;
	private bool isDraging;

	protected float PanelSize;
	
	private bool mEnable = true;
	
    public GameObject mPagePrefab;

    /// <summary>
    /// Pages from an earlier build are destroyed first, then the buttons are wired and the
    /// subclass's InitListPannel runs.
    /// </summary>
    protected virtual void OnInit()
    {
        for (int i = 0; i < mItemPageOBJ.Count; i++)
        {
			Destroy(mItemPageOBJ[i]);
        }
        mItemPageOBJ.Clear();

        SetBtn();
        InitListPannel();
    }

    public void Enable(bool flag)
    {
        mEnable = flag;

        for (int i = 0; i < mItemPageOBJ.Count; i++)
        {
            mItemPageOBJ[i].collider.enabled = flag;
        }
    }
	
    /// <summary>
    /// Each direct child of BtnPanel gets OnClick by assignment, so rebuilding does not stack
    /// handlers.
    /// </summary>
    protected void SetBtn()
    {
        Transform trans = transform.FindChild("BtnPanel");

        for (int i = 0; i < trans.childCount; i++)
        {
            Transform child = trans.GetChild(i);
            UIEventListenerSM.Get(child.gameObject).onClick = OnClick;
        }
    }

    protected virtual void InitListPannel()
    {
        
    }

    public virtual void UpdateSlot()
    {

    }

    protected virtual void OnClick(GameObject go)
    {
        
    }

	
	// 새로 상정해본 move 부분 --------------------------------------------------
	
	public void MoveStart(Object targetObj){
		// Disables colliders under the passed object, which both page methods set to this object,
		// and under PagePanel. Each page's tween calls this, so it runs once per page per slide.
		GameObject TargetGO = targetObj as GameObject;
		if (TargetGO != null) {
			Collider[] compCols = TargetGO.GetComponentsInChildren<Collider>();
			foreach (Collider col in compCols) {
				col.enabled = false;
			}
		}
		
		
		Transform move = transform.FindChild("PagePanel");
		
		if(move != null){
			Collider[] compCols = move.GetComponentsInChildren<Collider>();
			foreach (Collider col in compCols) {
				col.enabled = false;
			}
		}
	}

	public void MoveDone(Object targetObj){
		// Mirrors MoveStart, re-enabling the same colliders as each page's tween completes.
		GameObject TargetGO = targetObj as GameObject;
		if (TargetGO != null) {
			Collider[] compCols = TargetGO.GetComponentsInChildren<Collider>();
			foreach (Collider col in compCols) {
				col.enabled = true;
			}
		}
		
		Transform move = transform.FindChild("PagePanel");
		
		if(move != null){
			Collider[] compCols = move.GetComponentsInChildren<Collider>();
			foreach (Collider col in compCols) {
				col.enabled = true;
			}
		}
	}
	
	public void Press(GameObject go, bool pressed)
	{
		DragToggle = pressed;
	}
	
	public void Drag(GameObject go, Vector2 delta)
	{
		// Drag is ignored unless the pointer is down and no gesture is pending. A negative x delta
		// queues NextPage and a positive one PrevPage, while a zero delta clears the flag so the
		// next delta can start a gesture.
		if(!DragToggle || isDraging)
			return ;
		isDraging = true;
		
		if(delta.x < 0)
			StartCoroutine(DragMoving(true));
		else if(delta.x > 0)
			StartCoroutine(DragMoving(false));
		else
			isDraging = false;
	}
	
	IEnumerator DragMoving(bool slideup)
	{
		// Polls once per frame until Press reports release, then turns exactly one page and lets
		// the next drag begin.
		while(true)
		{
			yield return null;
			
			if(!DragToggle)
			{
				if(slideup)
					NextPage();
				else
					PrevPage();
				
				isDraging = false;
				break;
			}
		}
	}

	// 초기화시 페이징다시 재 배치  -------------------------
	protected void ResetPage(){
		
		// Places page i at x = i * PanelSize, keeping y and z; with a PanelSize of 720, page 2
		// lands at 1440.
		mCurPage = 0;
		for(int i=0; i<mItemPageOBJ.Count; i++){
			mItemPageOBJ[i].transform.localPosition = new Vector3(i * PanelSize, mItemPageOBJ[i].transform.localPosition.y, mItemPageOBJ[i].transform.localPosition.z);
		}
		UpdateSlot();
	}
	//------------------------------------------------------


	public virtual void PrevPage(){
		// The index is changed first and restored at the edge, so on page 0 nothing moves and
		// UpdateSlot is not called.
		mCurPage--;

		if(mCurPage < 0){
			mCurPage = 0;
			return ;
		}

		for(int i=0; i<mItemPageOBJ.Count; i++){
			// Each page moves right by PanelSize from its current local position, linearly over
			// 0.2 seconds.
			Vector3 tar = new Vector3(mItemPageOBJ[i].transform.localPosition.x + PanelSize, 
				                          mItemPageOBJ[i].transform.localPosition.y,
				                          mItemPageOBJ[i].transform.localPosition.z);
			Hashtable hash = new Hashtable();
			hash.Add("position", tar);
			hash.Add("time", 0.2f);
			hash.Add("easetype", iTween.EaseType.linear);
			hash.Add("islocal", true);
			hash.Add("onstarttarget", gameObject);
			hash.Add("onstart", "MoveStart");
			hash.Add("onstartparams", gameObject);
			hash.Add("oncompletetarget", gameObject);
			hash.Add("oncomplete", "MoveDone");
			hash.Add("oncompleteparams", gameObject);
			
			iTween.MoveTo(mItemPageOBJ[i].gameObject, hash);
		}

	    UpdateSlot();

	}
	public virtual void NextPage(){
		mCurPage++;

		// With 3 pages, calling this on page 2 raises the index to 3, clamps it back to 2 and
		// returns without any tween.
		if(mCurPage > mItemPageOBJ.Count - 1){
			mCurPage = mItemPageOBJ.Count - 1;
			return ;
		}

		for(int i=0; i<mItemPageOBJ.Count; i++){
			Vector3 tar = new Vector3(mItemPageOBJ[i].transform.localPosition.x - PanelSize, 
			                          mItemPageOBJ[i].transform.localPosition.y,
			                          mItemPageOBJ[i].transform.localPosition.z);
			
			Hashtable hash = new Hashtable();
			hash.Add("position", tar);
			hash.Add("time", 0.2f);
			hash.Add("easetype", iTween.EaseType.linear);
			hash.Add("islocal", true);
			hash.Add("onstarttarget", gameObject);
			hash.Add("onstart", "MoveStart");
			hash.Add("onstartparams", gameObject);
			hash.Add("oncompletetarget", gameObject);
			hash.Add("oncomplete", "MoveDone");
			hash.Add("oncompleteparams", gameObject);
			
			iTween.MoveTo(mItemPageOBJ[i].gameObject, hash);
		}

	    UpdateSlot();

	}

}
