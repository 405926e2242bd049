// Stands in for NGUI 3.x controls (UIProgressBar, UISlider, UIScrollBar, UIToggle, UIInput, UIButtonColor, UIButton, UIPlaySound).
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
	/// <summary>The widget that shows the filled part; its draw region follows the value.</summary>
	public UIWidget foregroundWidget;
	public UIWidget backgroundWidget;
	[SerializeField] protected float mValue = 1f;
	float mAlpha = 1f;

	public float value
	{
		get { return mValue; }
		set
		{
			// Clamps and redraws only; NGUI also snaps to numberOfSteps and runs onChange
			// callbacks, which this stub lacks.
			mValue = Mathf.Clamp01(value);
			UISprite fg = foregroundWidget as UISprite;
			if (fg != null) fg.drawRegion = new Vector4(0f, 0f, mValue, 1f);
		}
	}

	public float alpha
	{
		get
		{
			if (foregroundWidget != null) return foregroundWidget.alpha;
			if (backgroundWidget != null) return backgroundWidget.alpha;
			return mAlpha;
		}
		set
		{
			mAlpha = value;
			if (foregroundWidget != null) foregroundWidget.alpha = value;
			if (backgroundWidget != null) backgroundWidget.alpha = value;
		}
	}
}

public class UISlider : UIProgressBar
{
	/// <summary>Dragging the slider moves its value by the drag's share of the bar's width.</summary>
	public void OnDrag(Vector2 delta)
	{
		UIWidget w = backgroundWidget != null ? backgroundWidget : GetComponent<UIWidget>();
		float span = (w != null) ? w.width : 100f;
		// NGUI sets the value from the touch position on the bar; this stub adds drag x over
		// width, so 50 on a 200-wide bar adds 0.25.
		value = mValue + delta.x / Mathf.Max(1f, span);
	}
}

public class UIScrollBar : UISlider
{
}

public class UIToggle : MonoBehaviour
{
	static readonly List<UIToggle> mList = new List<UIToggle>();

	/// <summary>Toggles sharing a non-zero group behave as radio buttons.</summary>
	public int group = 0;
	public bool startsActive = false;
	public bool optionCanBeNone = false;
	/// <summary>Shown when checked, hidden otherwise.</summary>
	public UIWidget activeSprite;
	bool mIsActive;
	bool mStarted;

	public bool value
	{
		get { return mStarted ? mIsActive : startsActive; }
		set { if (!mStarted) startsActive = value; else Set(value); }
	}

	public bool isChecked { get { return value; } set { this.value = value; } }

	void Awake() { mList.Add(this); }
	void OnDestroy() { mList.Remove(this); }

	void Start()
	{
		if (mStarted) return;
		mStarted = true;
		mIsActive = !startsActive;
		Set(startsActive);
	}

	void OnClick()
	{
		if (!enabled) return;
		if (group != 0 && value && !optionCanBeNone) return;
		value = !value;
	}

	void Set(bool state)
	{
		if (!mStarted) { startsActive = state; return; }
		if (mIsActive == state) return;
		if (state && group != 0)
		{
			foreach (UIToggle t in mList.ToArray())
				if (t != this && t != null && t.group == group && t.mStarted) t.Set(false);
		}
		mIsActive = state;
		if (activeSprite != null) activeSprite.alpha = state ? 1f : 0f;
	}
}

public class UIInput : MonoBehaviour
{
	/// <summary>The label that shows the typed text, or the default text while empty.</summary>
	public UILabel label;
	[SerializeField] string mValue = "";
	string mDefaultText;

	public string defaultText
	{
		get { Init(); return mDefaultText; }
		set { Init(); mDefaultText = value ?? ""; UpdateLabel(); }
	}

	public string value
	{
		get { return mValue; }
		set { Init(); mValue = value ?? ""; UpdateLabel(); }
	}

	void Awake() { Init(); }

	void Init()
	{
		if (mDefaultText != null) return;
		if (label == null) label = GetComponentInChildren<UILabel>();
		mDefaultText = (label != null) ? label.text : "";
		if (!string.IsNullOrEmpty(mValue)) UpdateLabel();
	}

	void UpdateLabel()
	{
		if (label != null) label.text = string.IsNullOrEmpty(mValue) ? mDefaultText : mValue;
	}
}

public class UIButtonColor : MonoBehaviour
{
	public enum State { Normal, Hover, Pressed, Disabled }

	protected State mState = State.Normal;

	public State state { get { return mState; } set { SetState(value, false); } }

	/// <summary>
	/// Only records the state; NGUI also tweens the widget color to match.
	/// </summary>
	public virtual void SetState(State state, bool instant) { mState = state; }
}

public class UIButton : UIButtonColor
{
	/// <summary>As in NGUI: a button is enabled while it and its collider are.</summary>
	public bool isEnabled
	{
		get
		{
			if (!enabled) return false;
			Collider c = GetComponent<Collider>();
			return c != null && c.enabled;
		}
		set
		{
			Collider c = GetComponent<Collider>();
			if (c != null) c.enabled = value;
			SetState(value ? State.Normal : State.Disabled, false);
		}
	}
}

public class UIPlaySound : MonoBehaviour
{
	public enum Trigger { OnClick, OnMouseOver, OnMouseOut, OnPress, OnRelease, Custom, OnEnable, OnDisable }

	/// <summary>
	/// Nothing plays in this stub; NGUI plays the clip when the trigger fires.
	/// </summary>
	public Trigger trigger = Trigger.OnClick;
}
