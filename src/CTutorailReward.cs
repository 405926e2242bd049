using UnityEngine;

/// <summary>
/// Amounts given as a tutorial reward.
/// </summary>
public class CTutorailReward
{
	public int	Gold;						// 보상 골드량
	public int	Exp;						// 보상 경험치
	public int	Cubic;						// 보상 큐빅
}
