/*
 * Removes this object's MeshRenderer, if it has one, on Awake, so its mesh is not drawn.
 */
using UnityEngine;

public class MeshRenderOffStart : MonoBehaviour
{
    void Awake()
    {
        if (gameObject.GetComponent<MeshRenderer>() != null)
        {
            Destroy(gameObject.GetComponent<MeshRenderer>());
        }
    }

    void Update()
    {

    }



}
