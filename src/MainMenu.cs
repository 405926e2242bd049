/*
 * Component that only resets its timer field to zero on Start.
 */
using UnityEngine;
using System.Xml.Serialization;

public class MainMenu : MonoBehaviour
{
    float timer;

    // Use this for initialization
    void Start()
    {
        timer = 0;
    }

    void FixedUpdate()
    {

    }
}
