// Plain stand-in for the unity-webview plugin's WebViewObject (a native browser view over the game),
// with the members WebViewControler calls. There is no browser: it logs the page it was asked to show,
// its margins and visibility and the scripts it was asked to run, and keeps them as its state.
using System;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
    private Action<string> m_Callback;

    /// <summary>The last address asked for.</summary>
    public string Url { get; private set; }
    public bool Visible { get; private set; }

    public void Init(Action<string> callback)
    {
        m_Callback = callback;
        Debug.Log("[WebView] Init on " + name + " (stand-in: no browser)");
    }

    public void LoadURL(string url)
    {
        Url = url;
        Debug.Log("[WebView] LoadURL " + url);
    }

    public void SetMargins(int left, int top, int right, int bottom)
    {
        Debug.Log("[WebView] SetMargins " + left + "," + top + "," + right + "," + bottom);
    }

    public void SetVisibility(bool visibility)
    {
        Visible = visibility;
        Debug.Log("[WebView] " + (visibility ? "shown" : "hidden") + (Url != null ? ": " + Url : ""));
    }

    public void EvaluateJS(string js)
    {
        Debug.Log("[WebView] EvaluateJS (" + js.Length + " chars; not run)");
    }
}
