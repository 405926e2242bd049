/*
 * Pressing Space starts Play, which enables and plays the legacy Animation on test1 through test5
 * in order, m_EachDelayTime seconds apart, so the last one starts 4 × m_EachDelayTime after the
 * first.
 */
using UnityEngine;
using System.Collections;

[ExecuteInEditMode()]
public class TestUIAnimation : MonoBehaviour {

	public GameObject test1;
	public GameObject test2;
	public GameObject test3;
	public GameObject test4;
	public GameObject test5;
	public float m_EachDelayTime;
	bool m_Play = false;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.GetKeyUp(KeyCode.Space))
		{
			// Each press starts a separate coroutine, so pressing again during a run makes two
			// sequences overlap.
			StartCoroutine(Play());
		}
	}

	IEnumerator Play()
	{
		test1.GetComponent<Animation>().enabled = true;
		test1.GetComponent<Animation>().Play();
		// Even a zero delay yields, so each step waits at least one frame.
		yield return new WaitForSeconds(m_EachDelayTime);
		test2.GetComponent<Animation>().enabled = true;
		test2.GetComponent<Animation>().Play();
		yield return new WaitForSeconds(m_EachDelayTime);
		test3.GetComponent<Animation>().enabled = true;
		test3.GetComponent<Animation>().Play();
		yield return new WaitForSeconds(m_EachDelayTime);
		test4.GetComponent<Animation>().enabled = true;
		test4.GetComponent<Animation>().Play();
		yield return new WaitForSeconds(m_EachDelayTime);
		test5.GetComponent<Animation>().enabled = true;
		test5.GetComponent<Animation>().Play();
	}
}
