using UnityEngine;

/// <summary>
/// Destroys its object once the Animation has played and stopped; an object whose animation never
/// starts is never destroyed.
/// </summary>
public class DestroyGameobjectAnimationEnd : MonoBehaviour {
    Animation ani;
    bool m_IsPlaing;
	// Use this for initialization
	void Start () {
        ani = GetComponent<Animation>();
	}
	
	// Update is called once per frame
	void Update () {
        if (ani.isPlaying == true)
            m_IsPlaing = true;

        if (m_IsPlaing == true && ani.isPlaying == false)
        {
            m_IsPlaing = false;
            Destroy(gameObject);
        }
	}
}
