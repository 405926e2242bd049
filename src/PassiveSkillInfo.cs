/// <summary>
/// One passive skill of the skill table (DataLoader.m_CharacterSkill.GetPassiveSkill(code)).
/// type is the E_PASSIVE_SKILL it grants and addvalue its amount.
/// </summary>
public class PassiveSkillInfo
{
	public int id;
	public string name;
	public string engname;
	public string iconname;
	/// <summary>
	/// 설명
	/// </summary>
	public string intro;
	public string tiername;
	public string tiericon;
	public int price;
	/// <summary>
	/// (int)E_PASSIVE_SKILL
	/// </summary>
	public int type;
	public float addvalue;
}
