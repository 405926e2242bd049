/*
 * A static store shared by the game: a queue of item codes, plus a relic code and a partner code
 * that both start at 0.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DropItemInfo
{
	public static Queue<int> m_QueItemCode = new Queue<int>();
    public static int m_RelicCode = 0;  // 유물 
    public static int m_RewardPartnerCode = 0; // 분신 
}
