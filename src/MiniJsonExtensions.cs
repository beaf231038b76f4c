/*
 * Converts MiniJSON's Hashtable and ArrayList output to typed objects by handing each decoded
 * Hashtable to a new T's FromJson.
 */
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Helpers between MiniJSON's Hashtable/ArrayList and the game's JsonInterface objects.
/// </summary>
public static class MiniJsonExtensions
{
	public static ArrayList arrayListFromJson(string json)
	{
		// Null when the text is not valid JSON or its top value is not an array.
		return MiniJSON.jsonDecode(json) as ArrayList;
	}

	public static List<T> toList<T>(this ArrayList list) where T : JsonInterface, new()
	{
		List<T> result = new List<T>();
		if (list == null)
			return result;
		foreach (object entry in list)
		{
			Hashtable table = entry as Hashtable;
			// Entries that are not objects are skipped, so the result can be shorter than the
			// input.
			if (table == null)
				continue;
			T item = new T();
			item.FromJson(table);
			result.Add(item);
		}
		return result;
	}

	public static List<T> asList<T>(this ArrayList list)
	{
		List<T> result = new List<T>();
		if (list != null)
			foreach (object entry in list)
				result.Add((T)entry);
		return result;
	}

	public static T toObject<T>(this string json) where T : JsonInterface, new()
	{
		Hashtable table = MiniJSON.jsonDecode(json) as Hashtable;
		// Null for invalid JSON or for a top value that is not an object.
		if (table == null)
			return null;
		T result = new T();
		result.FromJson(table);
		return result;
	}
}
