/*
 * Array helpers that leave the source array untouched: insert, add and remove return a new array
 * of adjusted length, lookups compare elements through IComparable.CompareTo, and Shuffle
 * scrambles a copy using Unity's random generator.
 */
using UnityEngine;

public static class ArrayExtensions
{
	public static T[] Insert<T>(this T[] source, int index, T dest)
	{
		// Walks the result, placing dest at index and copying source in order everywhere else;
		// e.g. [a,b,c] with index 1 gives [a,dest,b,c].
		T[] result = new T[source.Length + 1];
		int sourceIndex = 0;
		for (int i = 0; i < result.Length; i++)
		{
			if (i == index)
			{
				result[i] = dest;
			}
			else
			{
				result[i] = source[sourceIndex++];
			}
		}
		return result;
	}

	public static T[] Remove<T>(this T[] source, T value) where T : System.IComparable
	{
		// Keeps every element whose CompareTo against value is nonzero, filling an array one
		// shorter than source.
		T[] result = new T[source.Length - 1];
		int kept = 0;
		for (int i = 0; i < source.Length; i++)
		{
			if (source[i].CompareTo(value) != 0)
			{
				result[kept++] = source[i];
			}
		}
		return result;
	}

	public static T[] RemoveAt<T>(this T[] source, int index)
	{
		T[] result = new T[source.Length - 1];
		int kept = 0;
		for (int i = 0; i < source.Length; i++)
		{
			if (i != index)
			{
				result[kept++] = source[i];
			}
		}
		return result;
	}

	public static bool Contain<T>(this T[] source, T dest) where T : System.IComparable
	{
		for (int i = 0; i < source.Length; i++)
		{
			if (source[i].CompareTo(dest) == 0)
			{
				return true;
			}
		}
		return false;
	}

	public static T[] Add<T>(this T[] source, T dest)
	{
		T[] result = new T[source.Length + 1];
		System.Array.Copy(source, result, source.Length);
		result[source.Length] = dest;
		return result;
	}

	/// <summary>
	/// Returns the first matching position, or -1 when nothing compares equal.
	/// </summary>
	public static int IndexTo<T>(this T[] source, T dest) where T : System.IComparable
	{
		for (int i = 0; i < source.Length; i++)
		{
			if (source[i].CompareTo(dest) == 0)
			{
				return i;
			}
		}
		return -1;
	}

	public static T[] Shuffle<T>(this T[] source) where T : new()
	{
		T[] copy = new T[source.Length];
		for (int i = 0; i < copy.Length; i++)
		{
			copy[i] = source[i];
		}
		// Does 100 swaps of two random slots; Random.Range with int bounds excludes the upper one,
		// and the length check keeps an empty array from being indexed.
		for (int j = 0; j < 100 && copy.Length > 0; j++)
		{
			int first = Random.Range(0, copy.Length);
			int second = Random.Range(0, copy.Length);
			T swap = copy[first];
			copy[first] = copy[second];
			copy[second] = swap;
		}
		return copy;
	}
}
