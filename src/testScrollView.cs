/*
 * Adds log rows to a scroll view: AddString instantiates the "P_SandbagItem" prefab under the
 * "Grid" child, stacks it 30 units below the previous row, wires it for dragging, moves the scroll
 * bar and sets its "Label" text.
 */
using UnityEngine;

public class testScrollView : MonoBehaviour {

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	public void		OnBtn1()
	{
		
	}	
	public void		AddString( string str )
	{
		var handle = Instantiate(Resources.Load("P_SandbagItem"));
		GameObject item = (GameObject)handle;
		item.name = "item";
		item.transform.parent = transform.FindChild("Grid");
		// The count already includes the new item, so the first row sits at y = -30 and the third
		// at y = -90.
		int childnum = item.transform.parent.childCount;
		item.transform.localPosition = new Vector3(0f,-30*childnum,0f);
		item.transform.localScale = Vector3.one;
		item.layer = item.transform.parent.gameObject.layer;
		UIScrollView scroll = transform.GetComponent<UIScrollView>();
		// Dragging the new row scrolls this view.
		item.GetComponent<UIDragScrollView>().scrollView = scroll;
		scroll.UpdatePosition();
		// Moves the vertical bar to the end of its range after the position update.
		scroll.verticalScrollBar.value = 1f;

		Transform lbl = item.transform.FindChild("Label");
		lbl.GetComponent<UILabel>().text = str;
	}
	
}
