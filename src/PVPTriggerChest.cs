/*
 * Holds a PVP chest trigger with a reward map from type to count, built from the "arr" array.
 */
using System.Collections.Generic;
using SelveLix.Data;

public class PVPTriggerChest
{
	public int id;
	public long aid;
	public Dictionary<int, int> rewardMap;
	public void LoadFromUJObject(UJObject param)
	{
		id = param.GetInt("id");
		aid = param.GetLong("aid");

		rewardMap = new Dictionary<int, int>();
		UJArray arrayType = param.GetUJArray("arr");
		if (arrayType != null)
		{
			int size = arrayType.Size();
			for (int i = 0; i < size; i++)
			{
				UJObject ujobj = arrayType.GetUJObject(i);
				// The indexer overwrites existing keys, so a repeated type keeps the count of its
				// last entry instead of throwing.
				rewardMap[ujobj.GetInt("type")] = ujobj.GetInt("count");
			}
		}
	}
}
