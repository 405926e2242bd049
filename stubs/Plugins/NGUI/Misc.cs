// Stands in for NGUI 3.x helpers (RealTime, NGUITools, NGUIText) and add-ons (HUDText, UIFollowTarget, UISpriteAnimation).
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>Time that ignores the time scale.</summary>
public static class RealTime
{
	static int mFrame = -1;
	static float mLast, mDelta;

	public static float time { get { return Time.realtimeSinceStartup; } }

	public static float deltaTime
	{
		get
		{
			int frame = Time.frameCount;
			if (frame != mFrame)
			{
				float now = Time.realtimeSinceStartup;
				mDelta = (frame == mFrame + 1) ? Mathf.Clamp(now - mLast, 0f, 1f) : 0f;
				if (mDelta == 0f && Time.timeScale > 0f) mDelta = Time.deltaTime / Time.timeScale;
				mLast = now;
				mFrame = frame;
			}
			return mDelta;
		}
	}
}

public static class NGUITools
{
	/// <summary>A copy of prefab placed under parent at its origin, on the parent's layer.</summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = (prefab != null) ? Object.Instantiate(prefab) as GameObject : new GameObject();
		if (go != null && parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	/// <summary>The first T on the object or any of its parents.</summary>
	public static T FindInParents<T>(GameObject go) where T : Component
	{
		if (go == null) return null;
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			T comp = t.GetComponent<T>();
			if (comp != null) return comp;
		}
		return null;
	}
}

public static class NGUIText
{
	static readonly Regex mSymbols = new Regex(@"\[(?:-|/?[biusc]|/?su[bp]|/url|url=[^\]]*|[0-9a-fA-F]{8}|[0-9a-fA-F]{6}|[0-9a-fA-F]{2})\]");

	/// <summary>The text without NGUI's markup: colors [rrggbb] [-], styles [b] [i] [u] [s] [c], [sub] [sup], links.</summary>
	public static string StripSymbols(string text)
	{
		return string.IsNullOrEmpty(text) ? text : mSymbols.Replace(text, "");
	}
}

/// <summary>The HUD Text add-on: floating texts that stay a while and go.</summary>
public class HUDText : MonoBehaviour
{
	class Entry { public string text; public Color color; public float left; }

	readonly List<Entry> mList = new List<Entry>();

	/// <summary>Shows obj (a number or text) in a color for stayDuration seconds (plus a fade).</summary>
	public void Add(object obj, Color c, float stayDuration, float fadeDuration)
	{
		if (obj == null) return;
		mList.Add(new Entry { text = obj.ToString(), color = c, left = stayDuration + Mathf.Max(0f, fadeDuration) });
	}


	void Update()
	{
		for (int i = mList.Count - 1; i >= 0; i--)
		{
			mList[i].left -= Time.deltaTime;
			if (mList[i].left <= 0f) mList.RemoveAt(i);
		}
	}
}

/// <summary>Keeps a UI object over a 3D target as seen by the game camera.</summary>
public class UIFollowTarget : MonoBehaviour
{
	public Transform target;
	public Camera gameCamera;
	public Camera uiCamera;

	void LateUpdate()
	{
		if (target == null || uiCamera == null) return;
		Camera game = gameCamera != null ? gameCamera : Camera.main;
		if (game == null) return;
		Vector3 vp = game.WorldToViewportPoint(target.position);
		transform.position = uiCamera.ViewportToWorldPoint(vp);
		Vector3 lp = transform.localPosition;
		transform.localPosition = new Vector3((float)System.Math.Round(lp.x), (float)System.Math.Round(lp.y), 0f);
	}
}

/// <summary>Plays a sprite's frames from its atlas; without atlases only the rate is kept.</summary>
public class UISpriteAnimation : MonoBehaviour
{
	public int framesPerSecond = 30;
}
