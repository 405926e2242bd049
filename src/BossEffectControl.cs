/*
 * Keeps one pre-instantiated, hidden instance per effect prefab, each parented to the anchor with
 * the same index, and reveals one by index through setEffect. Showing an effect sets playing and
 * calls OnBossEffectPlay with the index; AllUnActive hides every instance in one pass.
 */
using UnityEngine;

public class BossEffectControl : MonoBehaviour {
	public Transform[] effectposition;
	public GameObject[] effects;
	GameObject[] PollingOBJ;
	private bool playing;
	public delegate void BossEffectPlay (int type);
	public BossEffectPlay OnBossEffectPlay;
	// Use this for initialization
	void Start () {
		PollingOBJ = new GameObject[effects.Length];
		for (int i = 0; i < effects.Length; i++) 
		{
			GameObject go = Instantiate(effects[i]) as GameObject;
			PollingOBJ[i] = go;
			PollingOBJ[i].SetActive(false);
			// effectposition needs at least as many entries as effects, since instance i is
			// parented to anchor i.
			PollingOBJ[i].transform.parent= effectposition[i];
		}
	}

	void onEffect(int type){		
		setEffect(type);

	}
	void onEffectChild(int type){
		setEffect(type);
	}
	
	void setEffect(int type){		
		PollingOBJ[type].transform.position = effectposition[type].position;
		PollingOBJ[type].transform.rotation = effectposition[type].rotation;
		PollingOBJ[type].SetActive (true);
		playing = true;
		if(OnBossEffectPlay != null)
			OnBossEffectPlay(type);
	}

	public void AllUnActive()
	{
		if(!playing)
			return;
		for (int i = 0; i < PollingOBJ.Length; i++) 
		{
			PollingOBJ[i].SetActive (false);
		}
		playing = false;
	}
}
