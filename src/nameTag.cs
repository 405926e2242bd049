/*
 * Each frame, pins this object over a world-space anchor by projecting it to screen space,
 * centring it, and scaling it to a 720-unit-tall coordinate system.
 */
using UnityEngine;

public class nameTag : MonoBehaviour {

    public Transform putpos = null;
    
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update ()
    {
        if (putpos != null)
        {
            float ratio = 720.0f / Screen.height;
            Vector3 pos = BiSingleton<CameraMgr>.Instance.WorldToScreenPoint(putpos.position);
            pos = new Vector3(pos.x - Screen.width * 0.5f, pos.y - Screen.height * 0.5f, 0.0f) * ratio;
            transform.localPosition = pos;
        }
	}

}
