/*
 * Each time the object is enabled, the next Update repositions the grid, resets the scroll view
 * and refreshes the panel, once.
 */
using UnityEngine;

public class InsocketGemListReposition : MonoBehaviour {

	public UIGrid m_Grid;
	public GameObject m_Panel;
	bool m_bOnce;

	void Start () {

	
	}

    void OnEnable()
    {
        m_bOnce = false;

    }

	// Update is called once per frame
	void Update () {
	
		if( m_bOnce == false )
		{
			m_Grid.Reposition();

			m_Panel.GetComponent<UIScrollView>().ResetPosition();
			m_Panel.GetComponent<UIPanel>().Refresh();

			m_bOnce = true;
		}
	
	}
}
