/*
 * Progress-bar value with optional step snapping, running in edit mode as well as play mode.
 */
using UnityEngine;

[ExecuteInEditMode()]
public class TestScript : MonoBehaviour {
	public float test3;
	public Transform test2;
	/// <summary>
	/// Currently active progress bar (you can subscribe OnChange notifications to it, for example).
	/// </summary>

	static public UIProgressBar current;

	/// <summary>
	/// Number of steps (1 for a smooth slider).
	/// </summary>

	public int numberOfSteps = 0;

	protected float mValue = 1f;

	/// <summary>
	/// Value of the progress bar. Will be snapped based on the number of steps set.
	/// </summary>

	public float value
	{
		get
		{
			if (numberOfSteps > 1)
				return Mathf.Round(mValue * (numberOfSteps - 1)) / (numberOfSteps - 1);
			return mValue;
		}
		set
		{
			float val = Mathf.Clamp01(value);

			if (mValue != val)
			{
				mValue = val;
				// Only a real change clears the shared static current; setting the same clamped
				// value does nothing.
				current = null;
			}
		}
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
