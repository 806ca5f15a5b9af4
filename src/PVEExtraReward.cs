/*
 * One extra reward, looked up by id through PVEBattle.GetExtraRewardById, giving experience, fame
 * and a list of Trophies items.
 */
using System;
using System.Collections.Generic;
using SelveLix.Data;
using UnityEngine;

[Serializable]
public class PVEExtraReward
{

	public int id;
	public int exp;
	public int fame;
	public List<Trophies> itemList;

	public PVEExtraReward ()
	{
	}

	public void LoadFromUJObject (UJObject param)
	{
		id = param.GetInt ("id");
		exp = param.GetInt ("exp");
		fame = param.GetInt ("fame");
		// itemList is always created, so it is empty rather than null when "items" is absent.
		itemList = new List<Trophies> ();
		UJArray itemArr = param.GetUJArray ("items");
		if (itemArr != null) {
			for (int j = 0; j < itemArr.Size (); j++) {
				UJObject itemObj = itemArr.GetUJObject (j);
				Trophies extraItem = new Trophies ();
				extraItem.LoadFromUJObject (itemObj);
				itemList.Add (extraItem);
			}
		}
	}
}
