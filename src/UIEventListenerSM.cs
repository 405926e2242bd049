using UnityEngine;

/// <summary>
/// The game's event listener: NGUI's UIEventListener plus an index (Count) that lists store on
/// each item, so one handler can tell which item was clicked.
/// </summary>
public class UIEventListenerSM : UIEventListener
{
	public int Count;

	/// <summary>
	/// The listener on this object, added if missing.
	/// </summary>
	public static new UIEventListenerSM Get(GameObject go)
	{
		UIEventListenerSM listener = go.GetComponent<UIEventListenerSM>();
		if (listener == null)
		{
			listener = go.AddComponent<UIEventListenerSM>();
		}
		return listener;
	}
}
