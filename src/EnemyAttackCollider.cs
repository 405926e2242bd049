/*
 * Remembers which collider tagged with a tag containing Player or Pet overlaps this trigger,
 * clearing it only when that same object leaves.
 */
using UnityEngine;

public class EnemyAttackCollider : MonoBehaviour
{
	public GameObject obj;

	private void OnTriggerEnter(Collider col)
	{
		if (col.tag.Contains("Player") || col.tag.Contains("Pet"))
		{
			obj = col.gameObject;
		}
	}

	private void OnTriggerStay(Collider col)
	{
		if (col.tag.Contains("Player") || col.tag.Contains("Pet"))
		{
			obj = col.gameObject;
		}
	}

	private void OnTriggerExit(Collider col)
	{
		if (col.gameObject == obj)
		{
			obj = null;
		}
	}
}
