/*
 * TempSortRaidBossUser holds an index, damage and AIDX; RaidBossUserRankInfo keeps a nickname,
 * previous and current rank and damage, and a Live flag.
 */
using System;
using UnityEngine;


public class TempSortRaidBossUser
{
	public int Index;
	public int Damage;
	public int AIDX;
}


public class RaidBossUserRankInfo : MonoBehaviour
{
	public string nick;
	public int PrevRank;
	public int CurRank;
	public int PrevDamage;
	public int CurDamage;
	public int AIDX;

	public bool Live = false;

	void Start () {}

	void Update () {}
}
