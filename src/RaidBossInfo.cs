/// <summary>
/// The raid boss quest chosen on the baron quest screen (gamemanager.raidBossInfo).
/// </summary>
public class RaidBossInfo
{
	public int bossCode;
	public int questCode;
	public string questName;
}
