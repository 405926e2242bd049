using UnityEngine;

/// <summary>
/// The decoy of the hero that a skill leaves behind (SkillManager.MakeDummyPlayer, from the
/// DummyPlayer prefab): a Player of the hero's job that the partners follow, run by AutoPlay.
/// isEditor and isRender switch off its editor and model set-up.
/// </summary>
public class dummyplayer : Player
{
	public bool isEditor = true;
	public bool isRender = true;
}
