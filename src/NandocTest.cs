/*
 * Writes a test string through the PlayPrefabsLoder singleton, then reads it back and discards the
 * result.
 */
using UnityEngine;

public class NandocTest : MonoBehaviour {

	// Use this for initialization
	void Start () {
		PlayPrefabsLoder.GetInstance().SetString("TestKey", "TestValue");
		PlayPrefabsLoder.GetInstance().GetString("TestKey");
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
