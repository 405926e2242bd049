/*
 * When OnRemoveTrail is invoked, removes the first TrailRenderer found on this object or its
 * children after one second, leaving the object itself.
 */
using UnityEngine;

public class RemoveTrail : MonoBehaviour {
    void OnRemoveTrail()
    {
        Destroy(GetComponentInChildren<TrailRenderer>(),1.0f);
    }
}
