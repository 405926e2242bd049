/*
 * Plain data record for another player, with eight costume slots.
 */
using UnityEngine;

public class OtherPlayer
{
	public Vector3 position;
	public float rot;
	public byte job;
	public string nick;
	public int id;
	public GameObject gameObject;
	public int[] custume = new int[8];//코스튬 아이템개수 8
}
