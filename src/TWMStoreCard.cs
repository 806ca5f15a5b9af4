/*
 * Converts a JSON array into store cards with public name and id fields. TWMAndroidPlugin caches
 * these cards and matches their ids against product ids.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TWMStoreCard 
{
	public string name;
	public string id;
	public static List<TWMStoreCard> fromJson(string json)
	{
		// Null or empty input returns null. TWMAndroidPlugin then stores that null as its card
		// list.
		if (string.IsNullOrEmpty(json))
		{
			return null;
		}
		List<TWMStoreCard> list = new List<TWMStoreCard>();
		ArrayList jarray = MiniJsonExtensions.arrayListFromJson(json);
		// Every element must be a Hashtable object, or the foreach cast throws
		// InvalidCastException.
		foreach (Hashtable item in jarray)
		{
			list.Add(cardFromHS(item));
		}
		return list;
	}
	public static TWMStoreCard cardFromHS(Hashtable ht)
	{
		TWMStoreCard flow = new TWMStoreCard();
		// A missing key leaves that field null, and TWMAndroidPlugin skips null ids when matching.
		if (ht.ContainsKey("storedCardName"))
		{
			flow.name = ht["storedCardName"].ToString();
		}
		if (ht.ContainsKey("storedCardId"))
		{
			flow.id = ht["storedCardId"].ToString();
		}
		Debug.Log("// TWMStoreCard " + flow);
		return flow;
	}
	public override string ToString()
	{
		return string.Format ("<TWMStoreCard> storedCardName: {0} storedCardId: {1}",
		                      name,
		                      id);
	}
}
