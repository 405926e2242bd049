using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's centering list. Unlike NGUI's UICenterOnChild, which scrolls the panel, it moves
/// its own object (the list) so that the chosen item lands on AddCenter, a point in the list's
/// parent space.
/// </summary>
public class UICenterOnChildSM : UICenterOnChild
{
	public Vector2 AddCenter = Vector2.zero;

	/// <summary>
	/// Centers the item that is nearest to AddCenter now.
	/// </summary>
	public override void Recenter()
	{
		Transform best = null;
		float bestDist = float.MaxValue;
		Vector3 listPos = transform.localPosition;

		List<Transform> items = Items();
		for (int i = 0; i < items.Count; i++)
		{
			Vector3 p = LocalTo(items[i], transform) + listPos;
			float dx = p.x - AddCenter.x;
			float dy = p.y - AddCenter.y;
			float dist = dx * dx + dy * dy;
			if (dist < bestDist)
			{
				bestDist = dist;
				best = items[i];
			}
		}

		if (best != null)
		{
			CenterOn(best);
		}
	}

	/// <summary>
	/// Moves the list so that target, an item anywhere under it, sits on AddCenter.
	/// </summary>
	public override void CenterOn(Transform target)
	{
		if (target == null)
		{
			return;
		}

		Vector3 p = LocalTo(target, transform);
		transform.localPosition = new Vector3(AddCenter.x - p.x, AddCenter.y - p.y, transform.localPosition.z);
		mCenteredObject = target.gameObject;
	}
}
