// Stand-in for the HUDFps script (the Unity-wiki frame counter): HUDFps.go is its object, and while
// enabled it counts frames and writes the rate, every half second, to the GUIText on its object.
using UnityEngine;

public class HUDFps : MonoBehaviour
{
    public static GameObject go;

    public float updateInterval = 0.5f;

    private float m_Accum;
    private int m_Frames;
    private float m_TimeLeft;

    private void Awake() { go = gameObject; }

    private void OnDestroy() { if (go == gameObject) go = null; }

    private void Update()
    {
        m_TimeLeft -= Time.deltaTime;
        m_Accum += Time.deltaTime > 0f ? Time.timeScale / Time.deltaTime : 0f;
        m_Frames++;
        if (m_TimeLeft > 0f) return;
        float fps = m_Frames > 0 ? m_Accum / m_Frames : 0f;
        var text = GetComponent<GUIText>();
        if (text != null) text.text = fps.ToString("F2") + " FPS";
        m_TimeLeft = updateInterval;
        m_Accum = 0f;
        m_Frames = 0;
    }
}
