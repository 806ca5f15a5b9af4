/*
 * Wraps a map search result as an array of MapSearchLordData, one per element of the "data" array,
 * each parsed by its own LoadFromUJObject. The array exists only after that call, so the accessors
 * and HasLordData depend on it.
 */
using System;
using SelveLix.Data;

public class MapSearchData
{
	private MapSearchLordData[] mapSearchLordData;

	public MapSearchData ()
	{
	}

	public void LoadFromUJObject (UJObject param)
	{
		UJArray arr = param.GetUJArray ("data");
		int len = arr.Size ();
		mapSearchLordData = new MapSearchLordData[len];
		for (int i = 0; i < mapSearchLordData.Length; i++) {
			mapSearchLordData[i] = new MapSearchLordData ();
			mapSearchLordData[i].LoadFromUJObject (arr.GetUJObject (i));
		}
	}

	public MapSearchLordData[] MapSearchLordData {
		get {
			return mapSearchLordData;
		}
	}

	public MapSearchLordData GetSingleLordData (int index)
	{
		// Rejects any index at or past the end: with 2 entries, index 2 gives 2+1-2 = 1 > 0.
		if (index < 0 || index + 1 - mapSearchLordData.Length > 0) {
			throw new ArgumentOutOfRangeException ("GetSingleLordData no index with " + index);
		}
		return mapSearchLordData[index];
	}

	public bool HasLordData ()
	{
		return !(mapSearchLordData.Length == 0);
	}
}
