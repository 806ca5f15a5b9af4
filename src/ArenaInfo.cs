using UnityEngine;
using SelveLix.Data;

/// <summary>
/// Read-only holder for arena entries, filled by one of three loaders: reward items, ranking
/// entries, or one numbered slot state. The fields a loader does not set keep their defaults of 0
/// or null.
/// </summary>
public class ArenaInfo {
	private int count;
	private string name;
	private int itemid;
	private int display;
	
	private int stateNum;
	
	private int ranking;
	private int avatar;
	private UJArray stateArray;
	
	public ArenaInfo () {		
	}
	public void LoadFromUJObject(UJObject param)
	{
		count = param.GetInt("count");
		name = param.GetUtfString("name");
		itemid = param.GetInt("itemid");
		display = param.GetInt("display");
	}

	public void LoadFromUJObjRank(UJObject param)
	{
		name = param.GetUtfString("name");
		avatar = param.GetInt("avatar");
		ranking = param.GetInt("ranking");
	}

	/// <summary>
	/// Reads the key spelled as the decimal of i, so i = 3 reads key "3".
	/// </summary>
	public void LoadOtherFromUJObject (UJObject param, int i) {
		stateNum = param.GetInt((i).ToString());
	}
	
	public int Count
    {
        get{ return count; }
    }
	
	public string Name
    {
        get{ return name; }
    }
	
	public int Display
    {
        get{ return display; }  
    }
	
	public int Itemid
    {
        get{ return itemid; }       
    }
	
	public int Avatar
	{
		get{ return avatar; }
	}
	
	public int Ranking
	{
		get{ return ranking; }
	}
	
	public int StateNum
	{
		get{ return stateNum; }
	}
	
}
