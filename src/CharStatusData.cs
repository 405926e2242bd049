/// <summary>
/// The base stats of one character class (DataLoader.m_CharStatusDataList.GetData((int)job)).
/// Ability is indexed by eSTATUS_ABILITY_TYPE; the four base stats grow by the *IncPerLevel values
/// each level.
/// </summary>
public class CharStatusData
{
	public int job;
	/// <summary>
	/// One entry per eSTATUS_ABILITY_TYPE: Str, Dex, Vit, Int, KnockDist, DownPW, StunP, KnocP,
	/// PoisP, PearP, then the six resistances Fre, Ire, Tre, Pre, Hre, Dre.
	/// </summary>
	public int[] Ability = new int[(int)eSTATUS_ABILITY_TYPE.eABL_MAX];
	public int StrengthIncPerLevel;
	public int AgilityIncPerLevel;
	public int VitalityIncPerLevel;
	public int IntelligencIncPerLevel;
	public int Weight;
	public int BlowChance;
	public float AtkRange;
	public float AtkDelay;
	public int HitSound;
}
