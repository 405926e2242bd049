/*
 * Tracks one enemy actor inside this trigger. Any collider whose Actor is on a different team from
 * the parent's Actor becomes obj on entry or while staying, and obj is cleared when that same
 * object exits.
 */
using UnityEngine;

public class PetAttackCollider : MonoBehaviour
{
    public GameObject obj;
    void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.GetComponent<Actor>() == null) return;

        if (transform.parent.GetComponent<Actor>().m_eTeam != col.gameObject.GetComponent<Actor>().m_eTeam) obj = col.gameObject;
    }

    void OnTriggerStay(Collider col)
    {
        if (col.gameObject.GetComponent<Actor>() == null) return;

        if (transform.parent.GetComponent<Actor>().m_eTeam != col.gameObject.GetComponent<Actor>().m_eTeam) obj = col.gameObject;
    }

    void OnTriggerExit(Collider col)
    {
        if (col.gameObject.GetComponent<Actor>() == null) return;

        if (obj == col.gameObject) obj = null;
    }
}
