using UnityEngine;

public class outparent : MonoBehaviour {

	// Update is called once per frame
	void Update ()
    {
        // Checked every frame, so the object returns to the root even if something re-parents it
        // later. The world position is kept.
        if (transform.parent)
        {
            transform.parent = null;
        }
	}

}
