/// <summary>
/// The state of a crusade (underground dungeon) fight, carried from the floor screen
/// (UnderDgFormUI) into the fight (CrusadeMode) and back into the result packets
/// (CrusadeDungeonUI): the hero's and the four partners' hp in percent, the five enemy partners of
/// the floor (codes from the team table, hp in percent and their level) and the floor's five buffs.
/// It gathers Net.UnderDungeonPlayerList (CharIDX, HP) and Net.UnderDungeonFloorList (EnemyLV,
/// Enemy1-5HP, BuffCode1-5, BuffValue1-5).
/// </summary>
public class CrusaderData
{
	public const int MAX_PET = 4;
	public const int MAX_ENEMY = 5;
	public const int MAX_BUFF = 5;

	public long[] petIDX = new long[MAX_PET];
	public float[] petHp = new float[MAX_PET];
	public float characterHP;

	public int[] enemyCode = new int[MAX_ENEMY];
	public float[] enemyHP = new float[MAX_ENEMY];
	public int enemyLV;

	public int[] buff = new int[MAX_BUFF];
	public int[] buffVal = new int[MAX_BUFF];

	public void Reset()
	{
		petIDX = new long[MAX_PET];
		petHp = new float[MAX_PET];
		characterHP = 0f;
		enemyCode = new int[MAX_ENEMY];
		enemyHP = new float[MAX_ENEMY];
		enemyLV = 0;
		buff = new int[MAX_BUFF];
		buffVal = new int[MAX_BUFF];
	}
}
