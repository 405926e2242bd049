/// <summary>
/// The trigger that opens a zone when the hero walks in (the Dungeon/ZoneStartTrigger prefab that
/// ZoneMng places for a Start trigger of the map).
/// </summary>
public class ZoneStartDungeonTrigger : DungeonTrigger
{
	public ZoneStartDungeonTrigger()
	{
		m_eTriggerType = eTriggerType.Start;
	}
}
