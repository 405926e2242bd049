/*
 * Marks the object as an NPC: copies its name, sets the NPC layer, and adds a capsule collider one
 * unit up.
 */
using UnityEngine;

public class NPC : MonoBehaviour
{
	public string NameTag = string.Empty;

	void Start()
	{
		NameTag = gameObject.name;
		gameObject.layer = LayerMask.NameToLayer("NPC");

		CapsuleCollider cc = gameObject.AddComponent<CapsuleCollider>();
		cc.center = new Vector3(0,1,0);
	}
}
