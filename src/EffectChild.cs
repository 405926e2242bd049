using UnityEngine;

/// <summary>
/// The effects a character or skill object uses and the points they appear at, set on its prefab:
/// effects[i] is an effect prefab name for EffectMgr.GetEffect, effectposition[i] where it goes.
/// EffectMgr.LoadByActorData loads the named effects when the actor wakes.
/// </summary>
public class EffectChild : MonoBehaviour
{
	public Transform[] effectposition = new Transform[0];
	public string[] effects = new string[0];
}
