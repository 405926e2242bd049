/*
 * Holds the last awakened instance in a static field; Remove destroys its object and clears that
 * field.
 */
using UnityEngine;

public class MonoClearner : MonoBehaviour
{
    public static MonoClearner instance;
    
    public void Awake()
    {
        instance = this;
    }

    public void Remove()
    {
        Destroy(gameObject);
        instance = null;
    }
}
