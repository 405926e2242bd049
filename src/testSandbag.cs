using UnityEngine;

public class testSandbag : MonoBehaviour {

	// Use this for initialization
	void Start ()
	{
		Init();
	}
	
	void OnEnable()
	{
	}
	/// <summary>
	/// Creates the sandbag HUD panel as a child in the same layer, so this object's camera draws
	/// it. The name "Panel" is part of the path TestManager looks up.
	/// </summary>
	void Init()
	{
		var handle = Instantiate(Resources.Load("P_SandbagHud"));
		GameObject hud = (GameObject)handle;
		hud.name = "Panel";
		hud.transform.parent = this.transform;
		hud.transform.localScale = Vector3.one;
		hud.transform.localPosition = Vector3.zero;
		hud.layer = transform.gameObject.layer;
	}
	// Update is called once per frame
	void Update ()	
	{
	
	}
}
