using UnityEngine;

/// <summary>
/// A ranking row's previous and current rank, read by the rank-change animation
/// (SortAnimationTest); the same data as a raid boss ranking row.
/// </summary>
public class SortAniInfo : RaidBossUserRankInfo
{
}
