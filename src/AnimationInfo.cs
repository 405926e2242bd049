using UnityEngine;

/// <summary>
/// The speed and wrap mode AnimationControler keeps for one clip and applies when it plays it.
/// </summary>
public class AnimationInfo
{
	public float speed;
	public WrapMode mode;

	public AnimationInfo(AnimationState state)
	{
		speed = state.speed;
		mode = state.wrapMode;
	}
}
