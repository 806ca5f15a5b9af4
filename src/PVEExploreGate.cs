/*
 * One explore entry point with ids, name, icon, action point cost and a lock state taken from a
 * condition list.
 */
using System;
using SelveLix.Data;
using UnityEngine;

[Serializable]
public class PVEExploreGate
{
	public const int OPEN = 1;
	public const int LOCK = 2;
	public string id;
	public string name;
	public int icon;
	public int state;
	public int costAP;
	public string level;
	public string requireGate;

	public PVEExploreGate ()
	{
	}

	public void LoadFromUJObject (UJObject param)
	{
		id = param.GetUtfString ("did");
		name = param.GetUtfString ("dname");
		icon = param.GetInt ("icon");
		costAP = param.GetInt ("actionpoint");
		level = param.GetUtfString ("desc");
		UJArray reqArr = param.GetUJArray ("condition");
		UJObject reqObj = null;
		// Only the first condition is read; with none, state stays 0 on a new gate, so IsOpen
		// returns false.
		if (reqArr != null && reqArr.Size () != 0) {
			reqObj = reqArr.GetUJObject (0);
		}
		if (reqObj != null) {
			state = reqObj.GetInt ("state");
			requireGate = reqObj.GetUtfString ("desc");
		}
	}

	public long RandomId {
		get {
			string[] values = id.Split (new char[]{ ',' });
			// id holds comma-separated numbers; the upper bound of the int Random.Range is
			// excluded, so "101,102,103" yields index 0, 1 or 2, and each read may differ.
			return Convert.ToInt64 (values [UnityEngine.Random.Range (0, values.Length)]);
		}
	}

	public bool IsOpen ()
	{
		return state == PVEExploreGate.OPEN;
	}
}
