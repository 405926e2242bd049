/*
 * Bundles a parent GameObject, summon cap and mob id from its constructor.
 */
using UnityEngine;

public class SummonInfo
{
	public GameObject parent;
	public int nMaxSummon;
	public int nMobID;

	public SummonInfo(GameObject _parent, int _MaxSummon, int _nMobID)
	{
		parent = _parent;
		nMaxSummon = _MaxSummon;
		nMobID = _nMobID;
	}
}
