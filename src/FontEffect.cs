/*
 * Enlarges the label's height and line height at start; test, once running, adds a red "-1" HUD
 * text every second.
 */
using UnityEngine;
using System.Collections;

public class FontEffect : MonoBehaviour {

	public HUDText mText;
	public UILabel label;
	// Use this for initialization
	void Start () {
		label.height = 500;
		label.lineHeight = 1000;
	}


	IEnumerator test()
	{

		yield return new WaitForSeconds(1f);
		mText.Add("-1",Color.red,  1f, 1f);

		StartCoroutine(test());
	}

	// Update is called once per frame
	void Update () {
	
	}
}
