/*
 * Stores its GameObject in the static go on Awake; each later instance to awake replaces it.
 */
using UnityEngine;

public class DungeonUIManagerRoot : MonoBehaviour
{
    public static GameObject go;

    void Awake()
    {
        go = gameObject;
    }
}
