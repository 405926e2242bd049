using UnityEngine;

/// <summary>
/// The loading gauge. It drives the UIProgressBar on the same object: SetValue moves the bar to a
/// value over some seconds, SetValueDir puts it there at once.
/// </summary>
public class UICustomSlider : MonoBehaviour
{
	private UIProgressBar mBar;
	private float mFrom;
	private float mTo;
	private float mTime;
	private float mDuration;
	private bool mMoving;

	private float value
	{
		get { return bar != null ? bar.value : mTo; }
	}

	private UIProgressBar bar
	{
		get
		{
			if (mBar == null)
			{
				mBar = GetComponent<UIProgressBar>();
			}
			return mBar;
		}
	}

	/// <summary>
	/// Moves the bar from where it is to target over duration seconds.
	/// </summary>
	public void SetValue(float target, float duration)
	{
		mFrom = value;
		mTo = Mathf.Clamp01(target);
		mTime = 0f;
		mDuration = duration;
		mMoving = true;

		if (duration <= 0f)
		{
			SetValueDir(mTo);
		}
	}

	/// <summary>
	/// Puts the bar at target at once, ending any move under way.
	/// </summary>
	public void SetValueDir(float target)
	{
		mTo = Mathf.Clamp01(target);
		mMoving = false;

		if (bar != null)
		{
			bar.value = mTo;
		}
	}

	void Update()
	{
		if (!mMoving)
		{
			return;
		}

		mTime += RealTime.deltaTime;
		float t = Mathf.Clamp01(mTime / mDuration);

		if (bar != null)
		{
			bar.value = Mathf.Lerp(mFrom, mTo, t);
		}

		if (t >= 1f)
		{
			mMoving = false;
		}
	}
}
