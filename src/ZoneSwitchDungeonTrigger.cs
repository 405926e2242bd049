/// <summary>
/// A switch of a zone (the Dungeon/ZoneSwitchTrigger prefab, with the switch model under it). The
/// PlayMaker action ZoneSwitchOnOff turns it on; the Switch clear condition (CheckClearBlock)
/// asks whether it is on.
/// </summary>
public class ZoneSwitchDungeonTrigger : DungeonTrigger
{
	bool m_bSwitch = false;

	public ZoneSwitchDungeonTrigger()
	{
		m_eTriggerType = eTriggerType.Switch;
	}

	public bool GetSwitch()
	{
		return m_bSwitch;
	}

	public void SetSwitch(bool bSwitch)
	{
		m_bSwitch = bSwitch;
	}
}
