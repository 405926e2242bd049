/*
 * Publishes its GameObject through a static field as soon as it awakes.
 */
using UnityEngine;

public class UIDgTimer : MonoBehaviour
{
	public static GameObject go;
	void Awake () { go = gameObject; }
}
