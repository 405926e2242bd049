/*
 * Plain record holding a zone id, path index and world position.
 */
using UnityEngine;

public class ZonePath
{
	public int zoneid;
	public int pathindex;
	public Vector3 position;
}
