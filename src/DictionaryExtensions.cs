/*
 * Dictionary helpers built on LINQ: Shuffle rebuilds a dictionary in a random insertion order,
 * Clone copies entries into a new dictionary, and Select takes the first entry of a shuffled copy
 * as a random pick.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public static class DictionaryExtensions
{
	public static Dictionary<TKey, TValue> Shuffle<TKey, TValue>(this Dictionary<TKey, TValue> source)
	{
		Random r = new Random();
		return (from x in source
			orderby r.Next()
			select x).ToDictionary((KeyValuePair<TKey, TValue> item) => item.Key, (KeyValuePair<TKey, TValue> item) => item.Value);
	}

	public static Dictionary<TKey, TValue> Clone<TKey, TValue>(this Dictionary<TKey, TValue> source)
	{
		Dictionary<TKey, TValue> dictionary = new Dictionary<TKey, TValue>();
		foreach (KeyValuePair<TKey, TValue> item in source)
		{
			dictionary.Add(item.Key, item.Value);
		}
		return dictionary;
	}

	public static KeyValuePair<TKey, TValue> Select<TKey, TValue>(this Dictionary<TKey, TValue> source)
	{
		// On an empty dictionary, First throws InvalidOperationException.
		Dictionary<TKey, TValue> source2 = source.Shuffle();
		return source2.First();
	}
}
