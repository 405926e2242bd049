using UnityEngine;

public static class ArrayExtensions
{
	/// <summary>
	/// Returns a new array one longer; index may go from 0 to Length, and Length appends.
	/// </summary>
	public static T[] Insert<T>(this T[] source, int index, T dest)
	{
		T[] array = new T[source.Length + 1];
		int num = 0;
		for (int i = 0; i < array.Length; i++)
		{
			if (i == index)
			{
				array[i] = dest;
			}
			else
			{
				array[i] = source[num++];
			}
		}
		return array;
	}

	/// <summary>
	/// Assumes exactly one match; with no match the copy overflows, and with several the tail stays
	/// default.
	/// </summary>
	public static T[] Remove<T>(this T[] source, T value) where T : System.IComparable
	{
		T[] array = new T[source.Length - 1];
		int num = 0;
		for (int i = 0; i < source.Length; i++)
		{
			if (source[i].CompareTo(value) != 0)
			{
				array[num++] = source[i];
			}
		}
		return array;
	}

	/// <summary>
	/// index must be within range, or the last element copy overflows the shorter array.
	/// </summary>
	public static T[] RemoveAt<T>(this T[] source, int index)
	{
		T[] array = new T[source.Length - 1];
		int num = 0;
		for (int i = 0; i < source.Length; i++)
		{
			if (i != index)
			{
				array[num++] = source[i];
			}
		}
		return array;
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
		T[] array = new T[source.Length + 1];
		System.Array.Copy(source, array, source.Length);
		array[source.Length] = dest;
		return array;
	}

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

	/// <summary>
	/// 100 random swaps on a copy; this mixes small arrays well but is not a uniform shuffle. The
	/// source is left unchanged.
	/// </summary>
	public static T[] Shuffle<T>(this T[] source) where T : new()
	{
		T[] array = new T[source.Length];
		for (int i = 0; i < array.Length; i++)
		{
			array[i] = source[i];
		}
		for (int j = 0; j < 100 && array.Length > 0; j++)
		{
			int num = Random.Range(0, array.Length);
			int num2 = Random.Range(0, array.Length);
			T val = array[num];
			array[num] = array[num2];
			array[num2] = val;
		}
		return array;
	}
}
