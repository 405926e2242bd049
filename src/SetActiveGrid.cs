/*
 * Recycles a numbered row of ListPanel. Start records the panel's children once. Each move sorts
 * them by mCount, highest first, places this row 70 units below the highest row or above the
 * lowest one, takes the next or previous number, renames itself and shows mCount in its Name
 * label.
 */
using UnityEngine;
using System.Collections.Generic;


public class SetActiveGrid : MonoBehaviour {

	public int mCount;

	GameObject listpanel;

	int childCount;

	List<GameObject> mListchild = new List<GameObject>();

	void Start()
	{
		listpanel = GameObject.Find("ListPanel");
		
		for(int i = 0; i < listpanel.transform.childCount; i ++)
		{
			mListchild.Add(listpanel.transform.GetChild(i).gameObject);
		}
		
		childCount = listpanel.transform.childCount;
		
		Reset ();
	}

	void Reset()
	{
		transform.FindChild ("LabelPanel/Name").GetComponent<UILabel> ().text = mCount.ToString();
	}

	public void MoveBelowHighest(int maximum)
	{
		SetReposition(0,1);
		Reset ();
	}

	public void MoveAboveLowest(int minimun)
	{
		SetReposition(listpanel.transform.childCount - 1, -1);
		Reset ();
	}

	/// <summary>
	/// Every child of ListPanel must carry this component for the sort to work.
	/// </summary>
	static int Comparison(GameObject a, GameObject b)
	{
		if(a.transform.GetComponent<SetActiveGrid>().mCount > b.transform.GetComponent<SetActiveGrid>().mCount)
		{
			return -1;
		}
		else if(a.transform.GetComponent<SetActiveGrid>().mCount < b.transform.GetComponent<SetActiveGrid>().mCount)
		{
			return 1;
		}
		
		return 0;
		
	}

	void SetReposition(int index, int set)
	{

		GameObject childgrid = null;
		
		mListchild.Sort (Comparison);
		
		childgrid = mListchild[index];
		
		int mNumber = childgrid.transform.GetComponent<SetActiveGrid>().mCount;
		
		// Example: a highest row at y 100 with count 5 puts this row at y 30 with count 6; set -1
		// on a lowest row at y -200 with count 1 gives y -130 and count 0.
		gameObject.transform.localPosition = new Vector3(childgrid.transform.localPosition.x, childgrid.transform.localPosition.y - 70 * set, childgrid.transform.localPosition.z);
		
		mCount = mNumber + (1 * set);
		
		gameObject.name = "AchieveList_" + mCount;

	}



}
