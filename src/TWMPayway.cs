/*
 * Converts a JSON array into a list of payment methods, each with an optional name and id. Because
 * the fields are private, ToString is the only way to read them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TWMPayway  {
	private string name;
	private string id;
	public static List<TWMPayway> fromJson(string json)
	{
		// Null or empty input returns null rather than an empty list.
		if (string.IsNullOrEmpty(json))
		{
			return null;
		}
		List<TWMPayway> list = new List<TWMPayway>();
		ArrayList jarray = MiniJsonExtensions.arrayListFromJson(json);
		// Every array element must be a Hashtable object, or the foreach cast throws
		// InvalidCastException.
		foreach (Hashtable item in jarray)
		{
			list.Add(wayFromHS(item));
		}
		return list;
	}
	public static TWMPayway wayFromHS(Hashtable ht)
	{
		TWMPayway flow = new TWMPayway();
		// A missing key leaves that field null.
		if (ht.ContainsKey("paywayName"))
		{
			flow.name = ht["paywayName"].ToString();
		}
		if (ht.ContainsKey("paywayId"))
		{
			flow.id = ht["paywayId"].ToString();
		}
		Debug.Log("// TWMPayway " + flow);
		return flow;
	}
	public override string ToString()
	{
		return string.Format ("<TWMPayway> paywayName: {0} id: {1} ",
		                      name,
		                      id);
	}
}
