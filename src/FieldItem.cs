using UnityEngine;

/// <summary>
/// Gold, an item or the dungeon's relic that a monster dropped (Enemy.DropObject, from the prefabs
/// gamemanager.itemRes). When the local hero comes within m_PickupRange it is picked up: gold and
/// items go to the dungeon's gains (DungeonPlayInfo), which the result screen shows, and the object
/// goes away.
/// </summary>
public class FieldItem : MonoBehaviour
{
	public int itemID;
	public int gold;
	public bool IsRelic;
	public float m_PickupRange = 1.5f;

	bool m_bPicked = false;

	void Update()
	{
		if (m_bPicked)
			return;
		if (gamemanager.Instance == null || gamemanager.Instance.localplayer == null)
			return;

		Player player = gamemanager.Instance.localplayer;
		if (player.m_hp <= 0 || player.IsActorState(E_ACTOR_STATE.Death))
			return;

		Vector3 gap = player.transform.position - transform.position;
		gap.y = 0f;
		if (gap.magnitude > m_PickupRange)
			return;

		PickUp();
	}

	public void PickUp()
	{
		if (m_bPicked)
			return;
		m_bPicked = true;

		if (gold > 0)
		{
			DungeonPlayInfo.AddGainGold(gold);
		}

		if (itemID > 0)
		{
			if (IsRelic)
				DungeonPlayInfo.m_IsGainRelic = 1;

			DungeonPlayInfo.AddGainItem(itemID);
			DungeonPlayInfo.AddGainItemCount();
		}

		Destroy(gameObject);
	}
}
