/*
 * Debug panel: each click of the top-left button lowers TestOBJ's m_hp by 10, with no lower bound
 * applied here.
 */
using UnityEngine;

public class BossTestManager : MonoBehaviour {

	// Use this for initialization
	public Enemy TestOBJ;
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnGUI()
	{
		if(GUI.Button(new Rect(0, 0, 100, 100), "HP  -10"))
		{
			TestOBJ.m_hp -= 10f;
			EnemyAi enemyAi = TestOBJ.transform.GetComponentInChildren<EnemyAi>();

		}
	}
}
