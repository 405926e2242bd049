/*
 * Places a native web view over an NGUI panel and groups controllers under string keys in a static
 * registry. Init registers the controller, adds a WebViewObject and sizes it to the panel's
 * on-screen rectangle. Static Hide and Show switch views off and back on while each controller
 * remembers the visibility it last asked for. OnDestroy removes the controller from the registry.
 * The class also has static helpers for building a JSON-like field string and issuing a GET
 * request.
 */
using System.Collections.Generic;
using UnityEngine;

public class WebViewControler : MonoBehaviour {
private WebViewObject mWebView;
private UIPanel mUIPanel;
private bool mIsVisible;
private string m_KeyName;
/// <summary>
/// Map from key to its registered controllers. It is static, so it is shared by all instances and
/// keeps entries until Del removes them.
/// </summary>
private static Dictionary<string,List<WebViewControler>> m_DicWebList = new Dictionary<string,List<WebViewControler>>();
/// <summary>
/// Hides every registered view without changing mIsVisible, so a later Show restores each view's
/// last requested state.
/// </summary>
public static void Hide() {
    foreach (KeyValuePair<string,List<WebViewControler>> m_DicWeb in m_DicWebList) {
        List<WebViewControler> cur_List = m_DicWeb.Value;
        for (int i = 0; i < cur_List.Count; i++) {
            if (cur_List[i].mWebView != null) {
                cur_List[i].mWebView.SetVisibility(false);
            }
        }
    }
}
/// <summary>
/// An unknown key does nothing. For a known key, each controller reapplies its own stored
/// visibility.
/// </summary>
public static void Show(string keyName) {
    List<WebViewControler> cur_List = null;
    if (!m_DicWebList.TryGetValue(keyName,out cur_List)) {
        return ;
    }
    for (int i = 0; i < cur_List.Count; i++) {
        cur_List[i].SetVisible(cur_List[i].mIsVisible);
    }
}
/// <summary>
/// A null or empty key is never registered. There is no duplicate check, so the same controller can
/// appear twice in a list.
/// </summary>
public static void Add(string keyName, WebViewControler controler) {
    if (string.IsNullOrEmpty(keyName)) {
        return ;
    }
    List<WebViewControler> cur_List = null;
    if (!m_DicWebList.TryGetValue(keyName,out cur_List)) {
        cur_List = new List<WebViewControler>();
        m_DicWebList.Add(keyName,cur_List);
    }
    cur_List.Add(controler);
}
/// <summary>
/// Removes one occurrence of the controller and drops the key once its list is empty.
/// </summary>
public static void Del(string keyName, WebViewControler controler) {
    if (string.IsNullOrEmpty(keyName)) {
        return ;
    }
    Debug.Log("keyName : " + keyName + "======" + controler.ToString());
    List<WebViewControler> cur_List = null;
    if (!m_DicWebList.TryGetValue(keyName,out cur_List)) {
        return ;
    }
    cur_List.Remove(controler);
    if (cur_List.Count == 0) {
        m_DicWebList.Remove(keyName);
    }
}
public void OnDestroy() {
    // Unregisters on destroy so the static registry does not keep destroyed controllers.
    Del(m_KeyName, this);
}
/// <summary>
/// Registers the controller, uses the given panel for size, adds a WebViewObject with an empty
/// message callback, and positions it over the panel.
/// </summary>
public void Init(string keyName, UIPanel webPanel) {
    m_KeyName = keyName;
    Add(keyName, this);
    mUIPanel = webPanel;
    GetViewRect();
    mWebView = base.gameObject.AddComponent<WebViewObject>();
    mWebView.Init((System.Action<string>)delegate(string msg) {
        });
    UpdatePos();
}
/// <summary>
/// Uses this GameObject's own UIPanel. Without one, the controller stays registered but no web view
/// is created, so the visibility methods skip it.
/// </summary>
public void Init(string keyName) {
    m_KeyName = keyName;
    Add(keyName, this);
    mUIPanel = gameObject.GetComponent<UIPanel>();
    if (mUIPanel == null) {
        return ;
    }
    GetViewRect();
    mWebView = base.gameObject.AddComponent<WebViewObject>();
    mWebView.Init((System.Action<string>)delegate(string msg) {
        });
    UpdatePos();
}
/// <summary>
/// Panel size is scaled from a 1280x720 reference to the screen. On 1920x1080, a 640x360 panel
/// centered at (960, 540) gives a Rect of (480, 270, 960, 540).
/// </summary>
private Rect GetViewRect() {
    Vector3[] localCorners = mUIPanel.localCorners;
    float heightScale = Screen.height / 720f;
    float widthScale = Screen.width / 1280f;
    Vector3 position = base.transform.position;
    position = BiSingleton<UIMgr>.Instance.currentCamera.WorldToScreenPoint(position);
    // Screen points start at the bottom left, but the rectangle is measured from the top, so y is
    // flipped.
    position.y = Screen.height - position.y;
    float x = Mathf.Abs(localCorners[2].x - localCorners[0].x) * widthScale;
    float y = Mathf.Abs(localCorners[2].y - localCorners[0].y) * heightScale;
    float x2 = position.x - x / 2f;
    float y2 = position.y - y / 2f;
    return new Rect(x2, y2, x, y);
}
public void SetVisible(bool flag) {
    // The requested state is stored even without a web view, so Show can reapply it later.
    mIsVisible = flag;
    if (mWebView != null) {
        mWebView.SetVisibility(flag);
    }
}
/// <summary>
/// Acts only on controllers whose stored state is visible, and never changes mIsVisible. Views that
/// were hidden stay hidden through the toggle.
/// </summary>
public void SetVisibleforReconnect(bool flag) {
    if (mWebView != null) {
        if (flag && mIsVisible) {
            mWebView.SetVisibility(true);
        } else if (!flag && mIsVisible) {
            mWebView.SetVisibility(false);
        }
    }
}
public void UpdatePos() {
    Rect viewRect = GetViewRect();
    // Margins are the gaps on each side. In the example above, left, top, right and bottom are
    // 480, 270, 480 and 270.
    mWebView.SetMargins((int)viewRect.x, (int)viewRect.y, (int)(Screen.width - (viewRect.x + viewRect.width)), (int)(Screen.height - (viewRect.y + viewRect.height)));
    switch (Application.platform) {
    case RuntimePlatform.OSXEditor:
    case RuntimePlatform.OSXPlayer:
    case RuntimePlatform.IPhonePlayer:
    case RuntimePlatform.Android:
        // Installs window.Unity.call, which sends a message by loading a hidden iframe with a
        // unity: URL, plus a page click handler that calls it with 'clicked'.
        mWebView.EvaluateJS("window.addEventListener('load', function() {\twindow.Unity = {\t\tcall:function(msg) {\t\t\tvar iframe = document.createElement('IFRAME');\t\t\tiframe.setAttribute('src', 'unity:' + msg);\t\t\tdocument.documentElement.appendChild(iframe);\t\t\tiframe.parentNode.removeChild(iframe);\t\t\tiframe = null;\t\t}\t}}, false);");
        mWebView.EvaluateJS("window.addEventListener('load', function() {\twindow.addEventListener('click', function() {\t\tUnity.call('clicked');\t}, false);}, false);");
        break;
    case RuntimePlatform.OSXWebPlayer:
    case RuntimePlatform.WindowsWebPlayer:
        // In the browser players, the same call is routed through the parent page's
        // unityWebView.sendMessage. Other platforms get no script.
        mWebView.EvaluateJS("parent.$(function() {\twindow.Unity = {\t\tcall:function(msg) {\t\t\tparent.unityWebView.sendMessage('WebViewObject', msg)\t\t}\t};\tparent.$(window).click(function() {\t\twindow.Unity.call('clicked');\t});});");
        break;
    }
}
public void LoadURL(string URL) {
    Debug.Log("URL : " + URL);
    mWebView.LoadURL(URL);
}
public void Close() {
    // Destroying the GameObject runs OnDestroy, which unregisters the controller.
    UnityEngine.Object.Destroy(gameObject);
}
/// <summary>
/// Builds one "name":"values" pair per public field, with the values of all objects joined by
/// commas and no braces. Example: two objects with a=1, b=x and a=2, b=y give "a":"1,2","b":"x,y".
/// ToString is called on every field value, so none may be null.
/// </summary>
public static string ToJSonCode(System.Type type, object[] data) {
    System.Reflection.FieldInfo[] fields = type.GetFields();
    string[] pairs = new string[fields.Length];
    for (int i = 0;i < fields.Length; i++)     {
        pairs[i] += "\"" + fields[i].Name.ToString() + "\":\"";
    }
    for (int j = 0;j < data.Length; j++)     {
        for (int k = 0;k < fields.Length; k++)         {
            object value = fields[k].GetValue(data[j]);
            pairs[k] += value.ToString();
        }
        if (j != data.Length - 1) {
            for (int l = 0;l < fields.Length; l++) {
                pairs[l] += ",";
            }
        }
    }
    for (int m = 0;m < fields.Length; m++)     {
        pairs[m] += "\"";
    }
    string text = string.Empty;
    for (int n = 0;n < pairs.Length; n++)     {
        text += pairs[n];
        if (n != pairs.Length - 1) {
            text += ",";
        }
    }
    return text;
}
/// <summary>
/// Sends a GET request to url plus "?" plus postData and reads the whole body as UTF-8 into a
/// local. Nothing is returned, and a WebException is caught and ignored.
/// </summary>
public static void Try_HttpWebRequest(string url, string postData) {
    try {
            System.Net.HttpWebRequest httpWebRequest = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(BiUtil.GetWebURL(url + "?" + postData, false));
            httpWebRequest.Method = "GET";
            httpWebRequest.ServicePoint.Expect100Continue = false;
            string text = string.Empty;
            using (System.Net.HttpWebResponse httpWebResponse = (System.Net.HttpWebResponse)httpWebRequest.GetResponse()) {
                System.IO.Stream responseStream = httpWebResponse.GetResponseStream();
                System.IO.StreamReader streamReader = new System.IO.StreamReader(responseStream, System.Text.Encoding.GetEncoding("UTF-8"), true);
                text = streamReader.ReadToEnd();
            }
        }
    catch (System.Net.WebException) {
    }
}
}
