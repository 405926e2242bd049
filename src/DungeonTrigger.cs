/// <summary>
/// Zone object that only records which trigger type it represents.
/// </summary>
public class DungeonTrigger : ObjectInfo
{
	public eTriggerType m_eTriggerType;
}
