using UnityEngine;

public class indicator : MonoBehaviour
{


    public Color tintcolor;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // Reapplied every frame, so tintcolor changes at runtime show immediately.
        GetComponent<MeshRenderer>().material.SetColor("_TintColor", tintcolor);
    }
}
