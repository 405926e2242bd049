/*
 * Pairs a type code with a counter; clear conditions keep six as progress slots.
 */
using UnityEngine;

public class ZoneArchive
{
	public int nType;
	public int nValue;
}
