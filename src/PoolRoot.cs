/*
 * Exposes its own GameObject statically once Awake runs.
 */
using UnityEngine;

public class PoolRoot : MonoBehaviour
{
	public static GameObject go;

	void Awake()
	{
		go = gameObject;
	}
}
