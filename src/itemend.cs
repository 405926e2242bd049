/*
 * Activates the assigned effect object each time VisibleEffect is called.
 */
using UnityEngine;

public class itemend : MonoBehaviour
{
    public GameObject effect;
    public void VisibleEffect()
    {
        effect.SetActive(true);
    }
}
