/// <summary>
/// One fighter's line of the damage statistics of a fight (gamemanager.statsList): a hero (job,
/// petcode 0) or a partner (petcode), the side it fights on and the damage it dealt so far.
/// instanceID ties the line to the fighter's object once it has dealt damage.
/// </summary>
public class StatsData
{
	public E_TEAM team;
	public gamemanager.Job_Type job;
	public int petcode;
	public int instanceID;
	public int level;
	public int grade;
	public string name;
	public string iconname;
	public double damage;
}
