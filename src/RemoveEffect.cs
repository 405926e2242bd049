/*
 * Destroys its object removetime seconds after Start; the default 0 removes it at the end of that
 * frame.
 */
using UnityEngine;

public class RemoveEffect : MonoBehaviour {

    void Start() 
    {
        Destroy(gameObject, removetime);
    }

    public float removetime = 0;
}
