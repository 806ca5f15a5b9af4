/*
 * Parses a chest drop: the base DropItem fields plus a loot array, mapped from class to count.
 * With no loot the map is empty, and a repeated class keeps its last count.
 */
using UnityEngine;
using SelveLix.Data;
using System.Collections.Generic;

public class ChestDropItem : DropItem {
	
	public Dictionary<int, int> rewardMap = new Dictionary<int, int>();
	
	public override void LoadFromUJObject(SelveLix.Data.UJObject param) {
		base.LoadFromUJObject(param);
		rewardMap = new Dictionary<int, int>();
		UJArray loot = param.GetUJArray("loot");
		
		if (loot != null) {
			int size = loot.Size();
			for (int i=0; i<size; i++) {
				var obj = loot.GetUJObject(i);
				rewardMap[obj.GetInt("class")] = obj.GetInt("count");
			}
		}
	}
}
