using UnityEngine;

/// <summary>
/// A point a character walks through in town: where, facing which way and doing what
/// (Player.waypoint and movelist). It is the town status record of a character
/// (Net.TownGetStatusCharacterInfo) under the name the movement code uses, with pos for postion.
/// </summary>
public class PositionInfo : Net.TownGetStatusCharacterInfo
{
	public PositionInfo()
	{
	}

	public PositionInfo(int characterId, Vector3 pos, float angle, byte action)
	{
		this.characterId = characterId;
		this.postion = pos;
		this.angle = angle;
		this.action = action;
	}

	public Vector3 pos
	{
		get { return postion; }
		set { postion = value; }
	}
}
