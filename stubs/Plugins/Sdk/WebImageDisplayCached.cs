// Stand-in for the "web image display (cached)" add-on: a component that shows the picture at imageUrl
// on the UITexture of its object, with the members MessangerListKakao calls. ReSetTexture shows mDefault at
// once, then downloads imageUrl (WWW; kept in a cache by address) and shows it when it arrives; an empty
// address or a failed download leaves mDefault.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WebImageDisplayCached : MonoBehaviour
{
    private static readonly Dictionary<string, Texture> s_Cache = new Dictionary<string, Texture>();

    public Texture mDefault;
    public string imageUrl = string.Empty;

    public void ReSetTexture()
    {
        Show(mDefault);
        StopAllCoroutines();
        if (string.IsNullOrEmpty(imageUrl)) return;
        Texture cached;
        if (s_Cache.TryGetValue(imageUrl, out cached)) { Show(cached); return; }
        if (gameObject.activeInHierarchy) StartCoroutine(Download(imageUrl));
    }

    private IEnumerator Download(string url)
    {
        var www = new WWW(url);
        yield return www;
        if (!string.IsNullOrEmpty(www.error)) { Debug.Log("[WebImage] " + url + ": " + www.error); yield break; }
        int w, h;
        if (!ImageSize(www.bytes, out w, out h)) { Debug.Log("[WebImage] " + url + ": not a PNG or JPEG image"); yield break; }
        var tex = new Texture2D(w, h);
        tex.name = url;
        s_Cache[url] = tex;
        if (url == imageUrl) Show(tex);
    }

    // The size from a PNG or JPEG header (the stand-in textures hold no pixels).
    private static bool ImageSize(byte[] d, out int w, out int h)
    {
        w = h = 0;
        if (d == null || d.Length < 24) return false;
        if (d[0] == 0x89 && d[1] == (byte)'P' && d[2] == (byte)'N' && d[3] == (byte)'G')
        {
            w = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
            h = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
            return true;
        }
        if (d[0] != 0xFF || d[1] != 0xD8) return false;
        for (int i = 2; i + 8 < d.Length;)
        {
            if (d[i] != 0xFF) { i++; continue; }
            byte m = d[i + 1];
            if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC)
            {
                h = (d[i + 5] << 8) | d[i + 6];
                w = (d[i + 7] << 8) | d[i + 8];
                return true;
            }
            i += 2 + ((d[i + 2] << 8) | d[i + 3]);
        }
        return false;
    }

    private void Show(Texture texture)
    {
        var ui = GetComponent<UITexture>();
        if (ui != null) ui.mainTexture = texture;
    }
}
