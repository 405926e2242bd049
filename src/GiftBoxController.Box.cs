using UnityEngine;

/// <summary>
/// The gift box slots: the five boxes of the view (BoxPanel/Box0..Box4), each drawn locked or empty
/// by the clan-level locks BoxLockCheck worked out. Cards placed later redraw their slot.
/// </summary>
public partial class GiftBoxController
{
	const string BOX_PANEL_PATH = "BoxPanel";

	void BoxSet()
	{
		boxOBJList.Clear();

		Transform panel = transform.FindChild(BOX_PANEL_PATH);
		if (panel == null)
			return;

		for (int i = 0; i < OnBoxLock.Count; i++)
		{
			Transform box = panel.FindChild("Box" + i);
			// Slots are addressed by index, so the list stops at the first missing box.
			if (box == null)
				break;
			boxOBJList.Add(box.gameObject);
			BoxReset(OnBoxLock[i] ? BoxState.Lock : BoxState.None, i);
		}
	}
}
