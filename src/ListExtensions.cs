/*
 * List helpers: CloneList copies references into a new list, Clone makes a new list of each item's
 * own Clone, Swap exchanges two slots, Shuffle scrambles in place and Select picks a random
 * element.
 */
using System.Collections.Generic;
using UnityEngine;

public static class ListExtensions
{
	public static List<T> CloneList<T>(this List<T> source)
	{
		List<T> list = new List<T>();
		for (int i = 0; i < source.Count; i++)
		{
			list.Add(source[i]);
		}
		return list;
	}

	public static void Swap<T>(this List<T> source, int src, int dest)
	{
		T value = source[src];
		source[src] = source[dest];
		source[dest] = value;
	}

	/// <summary>
	/// Shuffles in place with 100 random swaps, so it is not a uniform shuffle.
	/// </summary>
	public static void Shuffle<T>(this List<T> source)
	{
		for (int i = 0; i < 100 && source.Count > 0; i++)
		{
			int index = Random.Range(0, source.Count);
			int index2 = Random.Range(0, source.Count);
			T value = source[index];
			source[index] = source[index2];
			source[index2] = value;
		}
	}

	public static List<T> Clone<T>(this List<T> source) where T : System.ICloneable
	{
		List<T> list = new List<T>();
		for (int i = 0; i < source.Count; i++)
		{
			// Clone returns object, so each copy is cast back to T.
			T item = (T)source[i].Clone();
			list.Add(item);
		}
		return list;
	}

	public static T Select<T>(this List<T> source)
	{
		// Random.Range with int bounds excludes Count, so any index from 0 to Count-1 can come
		// back.
		int index = Random.Range(0, source.Count);
		return source[index];
	}
}
