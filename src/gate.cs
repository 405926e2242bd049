using UnityEngine;

/// <summary>
/// Stores two Inspector-set strings; nothing in this class reads them.
/// </summary>
public class gate : MonoBehaviour
{
    public string from;
    public string to;
    
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
    
 }
