// Stands in for NGUI 3.x event handling (UIEventListener, UICamera): the console's taps reach objects as NGUI messages.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public delegate void BoolDelegate(GameObject go, bool state);
	public delegate void VectorDelegate(GameObject go, Vector2 delta);

	// Delegates are not serialized in Unity, so a copy of the object starts without handlers.
	[System.NonSerialized] public VoidDelegate onClick;
	[System.NonSerialized] public BoolDelegate onPress;
	[System.NonSerialized] public BoolDelegate onHover;
	[System.NonSerialized] public BoolDelegate onSelect;
	[System.NonSerialized] public VectorDelegate onDrag;

	// The messages UICamera sends; they are public so the derived listener answers them too.
	public void OnClick() { if (onClick != null) onClick(gameObject); }
	public void OnPress(bool isPressed) { if (onPress != null) onPress(gameObject, isPressed); }
	public void OnHover(bool isOver) { if (onHover != null) onHover(gameObject, isOver); }
	public void OnSelect(bool selected) { if (onSelect != null) onSelect(gameObject, selected); }
	public void OnDrag(Vector2 delta) { if (onDrag != null) onDrag(gameObject, delta); }

	/// <summary>The listener on this object, added if missing.</summary>
	public static UIEventListener Get(GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (listener == null) listener = go.AddComponent<UIEventListener>();
		return listener;
	}
}

[RequireComponent(typeof(Camera))]
public class UICamera : MonoBehaviour
{
	public enum ControlScheme { Mouse, Touch, Controller }

	static readonly List<UICamera> mList = new List<UICamera>();

	/// <summary>The object under the finger while a touch lasts; null otherwise.</summary>
	public static GameObject hoveredObject;
	public static ControlScheme currentScheme = ControlScheme.Touch;
	static GameObject mPressed;
	static GameObject mSelected;

	/// <summary>Layers whose objects receive events through this camera.</summary>
	public LayerMask eventReceiverMask = -1;
	Camera mCam;

	public Camera cachedCamera
	{
		get
		{
			if (mCam == null) mCam = GetComponent<Camera>();
			if (mCam == null) mCam = gameObject.AddComponent<Camera>();
			return mCam;
		}
	}

	public new Camera camera { get { return cachedCamera; } }

	/// <summary>The camera of the first UI camera that is on.</summary>
	public static Camera mainCamera
	{
		get
		{
			foreach (UICamera c in mList)
				if (c != null && c.enabled && c.gameObject.activeInHierarchy) return c.cachedCamera;
			return mList.Count > 0 && mList[0] != null ? mList[0].cachedCamera : null;
		}
	}

	void Awake()
	{
		if (!mList.Contains(this)) mList.Add(this);
		DeviceHooks.Tap = Tap;
		DeviceHooks.Press = Press;
		DeviceHooks.Drag = Drag;
		DeviceHooks.Type = Type;
		DeviceHooks.Describe = Describe;
	}

	void OnDestroy() { mList.Remove(this); }

	/// <summary>Whether NGUI would hit this object: active, with an enabled collider, on a layer some live UI camera listens to.</summary>
	static bool CanReceive(GameObject go, out string why)
	{
		why = null;
		if (go == null) { why = "no such object"; return false; }
		if (!go.activeInHierarchy) { why = "inactive"; return false; }
		Collider col = go.GetComponent<Collider>();
		if (col == null || !col.enabled) { why = "no enabled collider"; return false; }
		int bit = 1 << go.layer;
		// As NGUI: a camera reaches the layers it both draws (cullingMask) and takes events from.
		foreach (UICamera c in mList)
			if (c != null && c.enabled && c.gameObject.activeInHierarchy && (c.cachedCamera.cullingMask & c.eventReceiverMask.value & bit) != 0) return true;
		why = "layer " + go.layer + " takes no events now";
		return false;
	}

	static bool Check(GameObject go, string what)
	{
		string why;
		if (CanReceive(go, out why)) return true;
		Debug.Log("[ui] " + what + " " + (go != null ? go.name : "?") + " ignored: " + why);
		return false;
	}

	static void Notify(GameObject go, string message, object arg)
	{
		if (go == null) return;
		if (arg == null) go.SendMessage(message, SendMessageOptions.DontRequireReceiver);
		else go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
	}

	static void Select(GameObject go)
	{
		if (mSelected == go) return;
		if (mSelected != null) Notify(mSelected, "OnSelect", false);
		mSelected = go;
		if (go != null) Notify(go, "OnSelect", true);
	}

	static void BeginPress(GameObject go)
	{
		currentScheme = ControlScheme.Touch;
		hoveredObject = go;
		mPressed = go;
		Notify(go, "OnPress", true);
		Select(go);
	}

	static void EndPress(GameObject go, bool click)
	{
		Notify(go, "OnPress", false);
		if (click && go != null && go.activeInHierarchy) Notify(go, "OnClick", null);
		mPressed = null;
		hoveredObject = null;
	}

	/// <summary>A tap: press, release, click.</summary>
	static void Tap(GameObject go)
	{
		if (!Check(go, "tap")) return;
		BeginPress(go);
		EndPress(go, true);
	}

	static void Press(GameObject go, bool pressed)
	{
		if (pressed)
		{
			if (!Check(go, "press")) return;
			BeginPress(go);
		}
		else if (mPressed != null)
		{
			// A release after a press on the same object counts as a click, as in NGUI.
			GameObject was = mPressed;
			EndPress(was, was == go);
		}
	}

	/// <summary>A drag; wrapped in a press and a release unless the object is already held.</summary>
	static void Drag(GameObject go, Vector2 delta)
	{
		bool held = mPressed != null && mPressed == go;
		if (!held && !Check(go, "drag")) return;
		if (!held) BeginPress(go);
		Notify(go, "OnDragStart", null);
		Notify(go, "OnDrag", delta);
		Notify(go, "OnDragEnd", null);
		if (!held) EndPress(go, false);
	}

	static void Type(GameObject go, string text)
	{
		UIInput input = (go != null) ? go.GetComponent<UIInput>() : null;
		if (input == null && go != null) input = NGUITools.FindInParents<UIInput>(go);
		if (input == null) { Debug.Log("[ui] type: " + (go != null ? go.name : "?") + " has no UIInput"); return; }
		Select(input.gameObject);
		input.value = text;
	}

	/// <summary>What the screen shows on this object: text, sprite, value.</summary>
	static string Describe(GameObject go)
	{
		if (go == null) return "";
		StringBuilder sb = new StringBuilder();
		UIInput input = go.GetComponent<UIInput>();
		if (input != null) Append(sb, "input=\"" + input.value + "\"");
		UILabel label = go.GetComponent<UILabel>();
		if (label != null && label.enabled) Append(sb, "\"" + NGUIText.StripSymbols(label.text).Replace("\n", "\\n") + "\"");
		UISprite sprite = go.GetComponent<UISprite>();
		if (sprite != null && sprite.enabled && !string.IsNullOrEmpty(sprite.spriteName)) Append(sb, "sprite=" + sprite.spriteName);
		UIProgressBar bar = go.GetComponent<UIProgressBar>();
		if (bar != null) Append(sb, "value=" + bar.value.ToString("0.###", System.Globalization.CultureInfo.InvariantCulture));
		UIToggle toggle = go.GetComponent<UIToggle>();
		if (toggle != null) Append(sb, toggle.value ? "[x]" : "[ ]");
		UIButton button = go.GetComponent<UIButton>();
		if (button != null && button.state == UIButtonColor.State.Disabled) Append(sb, "(disabled)");
		return sb.ToString();
	}

	static void Append(StringBuilder sb, string s)
	{
		if (sb.Length > 0) sb.Append(' ');
		sb.Append(s);
	}
}

/// <summary>NGUI's Button Message: a view wires a button to a method of another object by name (the click calls
/// target.functionName(gameObject), or the method without the argument; target null = this object).</summary>
public class UIButtonMessage : MonoBehaviour
{
	public enum Trigger { OnClick, OnMouseOver, OnMouseOut, OnPress, OnRelease, OnDoubleClick }

	public GameObject target;
	public string functionName;
	public Trigger trigger = Trigger.OnClick;

	void OnClick()
	{
		if (trigger == Trigger.OnClick) Send();
	}

	void Send()
	{
		if (string.IsNullOrEmpty(functionName)) return;
		GameObject t = target != null ? target : gameObject;
		t.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}
