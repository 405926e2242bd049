/*
 * Holds a game object paired with a float distance, both set by the constructor and publicly
 * writable.
 */
using UnityEngine;

public class Target
{
    public GameObject           m_object = null;
    public float                m_distance = 0.0f;

    public Target (GameObject obj, float distance)
    {
        m_object = obj;
        m_distance = distance;

    }
}
